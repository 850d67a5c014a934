/*
 * Drives the terminal's login form against a database seeded here and a local HTTP server that
 * answers the startup-resolve request with connection details. The test seeds a centre, a role and
 * a user, disconnects, and then enters a wrong password and a right one, pumping Windows Forms
 * messages until the form reacts. The process-wide state it changes is read first and written back
 * in finally: the supervisors, the system session, the API environment variable, the pooling flags
 * and the synchronization context. This keeps the other tests in the SupervisorCore collection
 * unaffected.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Win;
using Alvilia.ZalriVel.DotykovyTerminal;
using Torravio.Framework;
using Torravio.Tests.Komunikace;
using Xunit;

namespace Torravio.Tests.Terminal
{
    /// <summary>
    /// The terminal's login form resolves the database through the launcher API and connects with the program's own
    /// callback: the user's password is checked against his record, and his role must have a centre.
    /// </summary>
    [Collection("SupervisorCore")]
    public class TerminalLoginFormTests
    {
        /// <summary>
        /// Runs the message loop so the form's asynchronous connect can finish on this thread. It
        /// stops after 20 seconds without failing, so a timeout shows up as a failed assertion on
        /// the state that follows.
        /// </summary>
        private static void PumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void TheRightPasswordLogsInAWrongOneIsRefusedWithItsMessage()
        {
            var application = SupervisorCore.ApplicationSupervisor;
            var platform = SupervisorCore.PlatformSuperVisor;
            var server = SupervisorCore.ServerName;
            var database = SupervisorCore.DatabaseName;
            var apiUrl = Environment.GetEnvironmentVariable("TORRAVIO_API_URL");
            // Saved because creating a Windows Forms control installs its own synchronization
            // context on the thread; it is set back in finally.
            var context = SynchronizationContext.Current;
            var pooling = SupervisorCore.IsPoolingEnabled;
            var precreation = SupervisorCore.IsPoolingPrecreationEnabled;
            // The process's system session stays on the database it was first opened on; the login reads the users through it.
            var systemova = typeof(SupervisorKlasikCore).GetField("_SystemovaSession", BindingFlags.NonPublic | BindingFlags.Static);
            var systemSession = systemova.GetValue(null);
            string folder = Path.Combine(Path.GetTempPath(), "terminal-login-" + Guid.NewGuid().ToString("N"));
            // Only the resolve path gets the database name and credentials; any other request gets
            // 404.
            using var api = new LocalHttpServer(request => request.PathAndQuery.StartsWith("/api/Installer/ResolveStartup")
                ? (200, "{\"sqlServer\":\"localhost\",\"sqlDatabaze\":\"TerminalPrihlaseni\",\"sqlUser\":\"sa\",\"sqlPassword\":\"heslo\"}")
                : (404, ""));
            try
            {
                Environment.SetEnvironmentVariable("TORRAVIO_API_URL", api.BaseUrl);
                // Cleared so that the next use of the system session opens it on
                // TerminalPrihlaseni and not on the database it was first opened on.
                systemova.SetValue(null, null);
                SupervisorCore.ApplicationSupervisor = new SolrozoSupervisor();
                SupervisorCore.PlatformSuperVisor = new DotykackaWinSupervisor();
                SupervisorCore.PlatformSuperVisor.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, "localhost", "TerminalPrihlaseni", "sa", "heslo", DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                int oid;
                using (var session = SupervisorCore.GetSession())
                {
                    var stredisko = new Stredisko(session) { Kod = "DIL", Nazev = "Dílna" };
                    stredisko.Save();
                    var role = new Role(session) { Nazev = "Dílna", Stredisko = stredisko };
                    role.Save();
                    // The role has a centre, which a successful login needs; the assertions after
                    // login check that centre's code.
                    var uzivatel = new Uzivatel(session) { Name = "dilna", Password = "1234", Role = role };
                    uzivatel.Save();
                    oid = uzivatel.Oid;
                }
                // Disconnected so that the form has to connect by itself, through the resolved
                // details and the callback.
                SupervisorCore.DisconnectFromDatabase();

                // Binds the program's non-public static ConnectAsync as the callback the form
                // calls with the arguments entered in it.
                var connect = (Func<TorravioStartupArguments, Task<bool>>)Delegate.CreateDelegate(typeof(Func<TorravioStartupArguments, Task<bool>>),
                    typeof(Alvilia.ZalriVel.DotykovyTerminal.Program).GetMethod("ConnectAsync", BindingFlags.NonPublic | BindingFlags.Static));
                // The store file sits in a new temporary folder, so whatever it holds was written
                // by this login; the folder is deleted in finally.
                var store = new TerminalLoginStore(Path.Combine(folder, "login.dat"));
                using var form = new TerminalLoginForm(store, null, connect);
                form.Show();
                // Find searches nested controls by name. All flattens the control tree, with each
                // parent placed before its descendants.
                Control Find(string name) => form.Controls.Find(name, true).Single();
                Control[] All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => All(c).Prepend(c)).ToArray();
                // The status label is found by its initial text, so this lookup has to happen
                // before any click changes that text.
                var status = All(form).OfType<Label>().Single(l => l.Text == "Vyplňte databázi, uživatele a heslo.");
                var login = All(form).OfType<DevExpress.XtraEditors.SimpleButton>().Single(b => b.Text == "Přihlásit");
                // The three entries receive, in order, the database name, the user name and the
                // password.
                Find("login_0").Text = "TerminalPrihlaseni";
                Find("login_1").Text = "dilna";

                Find("login_2").Text = "9999";
                login.PerformClick();
                // Waits for both the failure text and the re-enabled button, so the second click
                // cannot land while the first attempt is still running.
                PumpUntil(() => status.Text.StartsWith("Přihlášení se nezdařilo") && login.Enabled);

                Assert.Equal("Přihlášení se nezdařilo. Neplatný uživatel nebo heslo, případně chybí uživatelská role.", status.Text);
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                // A refused login writes nothing to the store.
                Assert.Null(store.Load());

                Find("login_2").Text = "1234";
                login.PerformClick();
                PumpUntil(() => form.DialogResult == DialogResult.OK);

                Assert.Equal(DialogResult.OK, form.DialogResult);
                // After success, the static logged-in user and role point to the seeded records.
                Assert.Equal(oid, Uzivatel.OidPrihlasenehoUzivatele);
                Assert.Equal("DIL", Role.RolePrihlasenehouzivatele.Stredisko.Kod);
                Assert.Equal("dilna", store.Load().ApplicationUserName);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                SupervisorKlasikCore.ResetProcessUserEnvironment();
                systemova.SetValue(null, systemSession);
                Environment.SetEnvironmentVariable("TORRAVIO_API_URL", apiUrl);
                SupervisorCore.IsPoolingEnabled = pooling;
                SupervisorCore.IsPoolingPrecreationEnabled = precreation;
                // The reconnect goes through the test's platform supervisor, which is still set at
                // this point, before the saved supervisors are put back.
                SupervisorCore.PlatformSuperVisor?.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, server, database, null, null, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                SupervisorCore.ApplicationSupervisor = application;
                SupervisorCore.PlatformSuperVisor = platform;
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
