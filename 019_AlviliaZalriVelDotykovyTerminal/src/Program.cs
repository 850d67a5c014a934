/*
 * Runs the touch terminal as a single instance per user session and machine, using a named mutex
 * plus an exclusive lock file. It then lets the updater take over, upgrades the stored settings,
 * installs the application and platform supervisors and starts SupervisorCore. Login goes through
 * TerminalLoginForm with ConnectAsync as its connect step. On success, the server, database and
 * user name are saved without the password.
 */
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using Alvilia.Win;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    internal static class Program
    {
        internal static TorravioStartupArguments CurrentLogin { get; private set; }

        /// <summary>
        /// Touch mode is switched on before the login form is created. A pending configuration
        /// takes precedence over the saved one, and passing true asks the form to log in
        /// automatically with it.
        /// </summary>
        internal static bool LoginAtStartup()
        {
            DevExpress.XtraEditors.WindowsFormsSettings.TouchUIMode = DevExpress.LookAndFeel.TouchUIMode.True;
            var store = new TerminalLoginStore(null);
            using TerminalLoginForm form = new TerminalLoginForm(store, store.LoadPending() ?? store.Load(), ConnectAsync, true);
            if (form.ShowDialog() != DialogResult.OK) return false;

            CurrentLogin = form.Configuration;
            Properties.Settings parameters = Properties.Settings.Default;
            parameters.Server = CurrentLogin.Server;
            parameters.Databaze = CurrentLogin.Database;
            parameters.Uzivatel = CurrentLogin.ApplicationUserName;
            // The password is never kept in the application settings; only connection target and
            // user name are saved.
            parameters.Heslo = string.Empty;
            parameters.Save();
            return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Connection pooling is turned off for the whole attempt and
        /// turned back on only after every check has passed.
        /// </summary>
        private static Task<bool> ConnectAsync(TorravioStartupArguments configuration)
        {
            return Task.Run(async () =>
            {
                SupervisorCore.IsPoolingEnabled = false;
                SupervisorCore.IsPoolingPrecreationEnabled = false;
                try
                {
                    SupervisorKlasikCore.ResetProcessUserEnvironment();
                    SupervisorCore.DisconnectFromDatabase();
                    SupervisorKlasikCore.NastavRezimUzivatele(SupervisorCore.UserTypeEnum.Administrator);
                    // The type string "MS AZURE" selects the Azure database type; any other value
                    // connects as MSSQL.
                    SupervisorCore.PlatformSuperVisor.ConnectToDatabase(configuration.DatabaseType == "MS AZURE" ? SupervisorCore.AXDatabaseTypeEnum.Azure : SupervisorCore.AXDatabaseTypeEnum.MSSQL, configuration.Server, configuration.Database, configuration.DatabaseUserName, configuration.DatabasePassword, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                    SupervisorCore.SessionDictionary = SupervisorCore.GetXPDictionary(false);
                    // A failed application login throws, which sends control to the cleanup below
                    // and lets the login form show the message.
                    if (!await SupervisorCore.ApplicationSupervisor.LoginAsync(configuration.ApplicationUserName, configuration.ApplicationPassword)) throw new InvalidOperationException("Neplatný uživatel nebo heslo, případně chybí uživatelská role.");
                    SupervisorCore.ApplicationSupervisor.UpdateDictionary(SupervisorCore.SessionDictionary);
                    // A user whose role has no centre is rejected here, because
                    // DotykackaWinSupervisor.Stredisko and the document series codes depend on it.
                    if (Role.RolePrihlasenehouzivatele?.Stredisko == null) throw new InvalidOperationException("Přihlášený uživatel nemá v roli nastavené středisko.");
                    SupervisorCore.IsPoolingEnabled = true;
                    return true;
                }
                catch
                {
                    // The finally makes sure the database is disconnected even if resetting the
                    // user environment throws, and the original exception is then rethrown.
                    try { SupervisorKlasikCore.ResetProcessUserEnvironment(); }
                    finally { SupervisorCore.DisconnectFromDatabase(); }
                    throw;
                }
            });
        }


        /// <summary>
        /// Hlavní vstupní bod aplikace.
        /// </summary>
        [STAThread]
        static void Main()
        {
            using System.Threading.Mutex mutex = new System.Threading.Mutex(false, "Local\\Torravio.DotykovyTerminal");
            bool ownsMutex;
            // WaitOne(0) does not block. An abandoned mutex is still acquired by this thread, so
            // it counts as owned.
            try { ownsMutex = mutex.WaitOne(0); }
            catch (System.Threading.AbandonedMutexException) { ownsMutex = true; }
            // Any other instance in this session already holds the mutex, so this one exits
            // immediately.
            if (!ownsMutex) return;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(TerminalUpdater.InstanceLockPath)!);
                FileStream instanceLock;
                // FileShare.None makes the lock file exclusive, so a second session or user fails
                // to open it.
                try { instanceLock = new FileStream(TerminalUpdater.InstanceLockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                catch (IOException) { /* Another user/session instance owns this lock. */ return; }
                // The lock file stays open for the whole run and is released when Run returns.
                using (instanceLock) Run();
            }
            finally { mutex.ReleaseMutex(); }
        }

        private static void Run()
        {
            // The call blocks synchronously on the updater. When it reports true, the process ends
            // without showing any UI.
            if (TerminalUpdater.TryStartAsync().GetAwaiter().GetResult()) return;
            try
            {
                var store = Properties.Settings.Default;
                // Settings from an earlier install are carried over once; a failure is only
                // logged, and startup continues.
                if (store.UpgradeRequired) { store.Upgrade(); store.UpgradeRequired = false; store.Save(); }
            }
            catch (Exception ex) { TerminalUpdater.Log(ex.ToString()); }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            AXEnvironment.CacheDisabled = true;
            // Both supervisors are set here because the login step's ConnectAsync calls
            // ApplicationSupervisor.LoginAsync and PlatformSuperVisor.ConnectToDatabase.
            SupervisorCore.ApplicationSupervisor = new SolrozoSupervisor();
            SupervisorCore.PlatformSuperVisor = new DotykackaWinSupervisor();
            DevExpress.Skins.SkinManager.EnableFormSkins();
            Alvilia.Aplikace.AplikaceHelper.Start();
            DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle("Office 2019 Black");
            SupervisorCore.Start();
        }
    }
}
