/*
 * Checks TerminalLoginStore's file. A complete login reads back whole without the database
 * password appearing as plain text. A login without passwords is refused with an exception and
 * leaves the saved one in place. Unreadable content loads as null. Each test uses its own
 * temporary path and deletes it afterwards.
 */
using System;
using System.IO;
using Alvilia.Win;
using Alvilia.ZalriVel.DotykovyTerminal;
using Xunit;

namespace Torravio.Tests.Terminal
{
    /// <summary>The terminal keeps its last good login protected for the user and never overwrites it with an incomplete one.</summary>
    public class TerminalLoginStoreTests
    {
        /// <summary>
        /// Builds complete arguments with both passwords filled, varying only the application user
        /// name.
        /// </summary>
        private static TorravioStartupArguments Login(string user) => new TorravioStartupArguments
        {
            Server = "localhost", Database = "zalrivel", DatabaseType = "MS SQL",
            ApplicationUserName = user, ApplicationPassword = "heslo", DatabaseUserName = "sa", DatabasePassword = "sql-heslo",
        };

        [Fact]
        public void ASavedLoginIsReadBackAndAnIncompleteOneDoesNotReplaceIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "terminal-login-" + Guid.NewGuid().ToString("N"));
            var store = new TerminalLoginStore(Path.Combine(folder, "login.dat"));
            try
            {
                store.Save(Login("dilna"));
                // Checks only that the plain database password does not appear in the file's text.
                Assert.DoesNotContain("sql-heslo", File.ReadAllText(Path.Combine(folder, "login.dat")));

                // Lacks both passwords, so Save throws and the earlier login must survive.
                var incomplete = new TorravioStartupArguments { Server = "localhost", Database = "zalrivel", DatabaseType = "MS SQL", ApplicationUserName = "jiny" };
                Assert.Throws<InvalidOperationException>(() => store.Save(incomplete));

                var loaded = store.Load();
                Assert.Equal("dilna", loaded.ApplicationUserName);
                Assert.Equal("sql-heslo", loaded.DatabasePassword);
                // The refused save leaves no pending login behind.
                Assert.Null(store.LoadPending());
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ACorruptFileCountsAsNoStoredLogin()
        {
            string path = Path.Combine(Path.GetTempPath(), "terminal-login-" + Guid.NewGuid().ToString("N") + ".dat");
            // Three bytes that are not a stored login; Load returns null instead of throwing.
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            try
            {
                Assert.Null(new TerminalLoginStore(path).Load());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
