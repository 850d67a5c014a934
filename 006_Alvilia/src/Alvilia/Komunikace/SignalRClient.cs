/*
 * Keeps one shared SignalR hub connection at BaseUrl plus /cml for the whole process and uses it
 * for printing, printer registration and change notifications between clients. GetConnection
 * creates and starts it on first use through the parameterless StartAsync. That overload joins the
 * group named after SupervisorCore.DatabaseName, joins again and re-registers printers after
 * reconnects, and turns incoming DochazkaUpdated messages into the ZmenaDochazky event. The
 * StartAsync overload with a callback builds the same static connection with a print header and an
 * optional retry policy but no Join, so whichever overload runs first decides how the connection
 * is set up. A start failure is logged and clears the connection, so the next call builds a new
 * one.
 */
using System;
using System.Threading.Tasks;
using Torravio.Framework;
using Microsoft.AspNetCore.SignalR.Client;

namespace Alvilia.Komunikace
{
    /// <summary>
    /// Payload of the DochazkaUpdated hub message; OznamZmenuDochazky sends it and the handler set
    /// up in the parameterless StartAsync receives it.
    /// </summary>
    public class ZmenaDochazkyMessage
    {
        /// <summary>
        /// Same string as the literal used in connection.On and SendAsync below; the three must
        /// stay equal for messages to arrive.
        /// </summary>
        public const string HubMethodName = "DochazkaUpdated";
        public string Company { get; set; }
        public int[] ItemsIds { get; set; }
    }
    public static class SignalRClient
    {
        private static HubConnection connection;
        /// <summary>
        /// Last printer list passed to TiskovyServer, kept so the registrations can be sent again
        /// after a restart or a reconnect.
        /// </summary>
        private static string[] printerNames;
        /// <summary>
        /// Builds a connection only when none exists; an existing connection that is disconnected
        /// is returned as it is, without a restart.
        /// </summary>
        public static async Task<HubConnection> GetConnection()
        {
            if (connection == null)
            {
                await StartAsync();
            }
            return connection;
        }
        /// <summary>
        /// Hub root; /cml is appended when the connection is built, so the value is read only at
        /// that time.
        /// </summary>
        public static string BaseUrl { get; set; } = "https://hub.example";
        public static void Start()
        {
        }
        public static event EventHandler ZmenaVychystavani;
        public static event ZmenaDochazkyEventHandler ZmenaDochazky;
        public delegate void ZmenaDochazkyEventHandler(int[] oids);
        private static void OnZmenaVychystavani()
        {
            // The sender is a new object rather than a shared instance, and the args are empty.
            ZmenaVychystavani?.Invoke(new object(), new EventArgs());
        }
        private static void OnZmenaDochazky(ZmenaDochazkyMessage message)
        {
            // Handlers receive only the item ids; the Company of the message is not passed on.
            ZmenaDochazky?.Invoke(message.ItemsIds);
        }
        public static async Task StartAsync()
        {
            try
            {
                // An existing connection is restarted only when it is fully disconnected; while it
                // is connecting or reconnecting nothing is done.
                if (connection != null)
                {
                    if (connection.State == HubConnectionState.Disconnected)
                    {
                        await connection.StartAsync();
                        await connection.InvokeAsync("Join", SupervisorCore.DatabaseName);
                        if (printerNames?.Length > 0)
                        {
                            await TiskovyServer(SupervisorCore.DatabaseName, printerNames);
                        }
                    }
                }
                else
                {
                    // Uses BaseUrl when set and API.APIUrl otherwise; automatic reconnect follows
                    // the library's default delay schedule, after which the connection stays
                    // disconnected until the next StartAsync.
                    connection = new HubConnectionBuilder().WithUrl((BaseUrl ?? API.APIUrl) + "/cml").WithAutomaticReconnect().Build();
                    // Added only when the connection object is created, so the restart branch
                    // above never hooks it a second time.
                    connection.Reconnected += Connection_Reconnected;
                    await connection.StartAsync();
                    // Join is sent on a fresh connection and again when an existing connection
                    // is restarted.
                    if (connection.State == HubConnectionState.Connected)
                    {
                        await connection.InvokeAsync("Join", SupervisorCore.DatabaseName);
                    }
                    // Registered once per connection object; the handler stays attached across
                    // restarts and reconnects of that same object.
                    connection.On<ZmenaDochazkyMessage>("DochazkaUpdated", OnZmenaDochazky);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                // Cleared so that GetConnection builds a new connection next time instead of
                // returning this one.
                connection = null;
            }
        }
        /// <summary>
        /// Returns the shared connection, or null when starting failed.
        /// </summary>
        public static async Task<HubConnection> StartAsync(Action<HubConnection> onConnection = null, Microsoft.AspNetCore.SignalR.Client.IRetryPolicy retryPolicy = null)
        {
            try
            {
                if (connection != null)
                {
                    if (connection.State == HubConnectionState.Disconnected)
                    {
                        await connection.StartAsync();
                    }
                }
                else
                {
                    if (retryPolicy != null)
                    {
                        // Adds a fixed print header to the connection's requests; with a retry
                        // policy the connection reconnects by itself, and without one it stays
                        // down after a drop.
                        connection = new HubConnectionBuilder().WithUrl(BaseUrl + "/cml", opts => { opts.Headers.Add("print", "torravio"); }).WithAutomaticReconnect(retryPolicy).Build();
                    }
                    else
                    {
                        connection = new HubConnectionBuilder().WithUrl(BaseUrl + "/cml", opts => { opts.Headers.Add("print", "torravio"); }).Build();
                    }

                    // Runs before StartAsync, so handlers the caller registers here are in place
                    // before any message can arrive.
                    onConnection?.Invoke(connection);
                    await connection.StartAsync();
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                connection = null;
            }
            return connection;
        }
        /// <summary>
        /// After an automatic reconnect the company group is joined again and the printer
        /// registrations are sent again.
        /// </summary>
        private static async Task Connection_Reconnected(string arg)
        {
            // The new connection id passed in arg is not used.
            await connection.InvokeAsync("Join", SupervisorCore.DatabaseName);
            if (printerNames?.Length > 0)
            {
                await TiskovyServer(SupervisorCore.DatabaseName, printerNames);
            }
        }
        public static async Task TiskovyServer(string databaseName, params string[] printernames)
        {
            // A null list leaves the stored list unchanged; an empty one replaces it and registers
            // nothing.
            if (printernames != null)
            {
                // Stored before the connection check, so names given while offline are still sent
                // later by a StartAsync restart or by Connection_Reconnected.
                printerNames = printernames;

                // This may create and start the connection, and a freshly created connection
                // registers no printers itself, so the loop below is what sends them.
                var connection = await SignalRClient.GetConnection();
                if (connection?.State == HubConnectionState.Connected)
                {
                    foreach (string printer in printerNames)
                    {
                        // Blank entries are skipped here but stay in the stored list.
                        if (!string.IsNullOrWhiteSpace(printer))
                        {
                            await connection.InvokeAsync("RegisterPrinter", databaseName, printer);
                        }
                    }
                }
            }
        }
        public static async Task Vytiskni(string printername, string databaseName, int typeid, int oid, string reportname, int copies)
        {
            try
            {
                var connection = await SignalRClient.GetConnection();
                if (connection?.State == HubConnectionState.Connected)
                {
                    // Hub arguments go in a different order from this method's parameters:
                    // database name first, then printer name. When not connected nothing is sent
                    // and no error is raised.
                    await SignalRClient.connection?.InvokeAsync("Print", databaseName, printername, typeid, oid, reportname, copies);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user, not only logged.
                SupervisorCore.ShowException(ex);
            }
        }
        /// <summary>
        /// Passes a print job to the platform supervisor with the printer name moved to the last
        /// position; the result is null when no PlatformSuperVisor is set.
        /// </summary>
        private static Task OnTisk(int typeid, int oid, string reportname, int copies, string printername)
        {
            return SupervisorCore.PlatformSuperVisor?.Print(typeid, oid, reportname, copies, printername);
        }
        public static async Task OznamZmenaVuchystavani()
        {
            try
            {
                var connection = await GetConnection();
                if (connection?.State == HubConnectionState.Connected)
                {
                    // InvokeAsync waits for the hub method to finish, so a hub-side error surfaces
                    // in the catch below.
                    await connection?.InvokeAsync("OznamZmenuVychystavani");
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }
        public static async Task OznamZmenuDochazky(int[] oids)
        {
            try
            {
                var messageobj = new ZmenaDochazkyMessage() { Company = SupervisorCore.DatabaseName, ItemsIds = oids };
                var connection = await GetConnection();
                if (connection?.State == HubConnectionState.Connected)
                {
                    // SendAsync completes once the message has been sent and does not wait for the
                    // hub method to run, unlike the InvokeAsync calls elsewhere.
                    await connection.SendAsync("DochazkaUpdated", messageobj);
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged, whereas the print and picking notifications show
                // them to the user.
                SupervisorCore.LogException(ex);
            }
        }
    }
}
