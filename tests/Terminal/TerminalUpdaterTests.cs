/*
 * Runs TerminalUpdater.TryStartAsync against a local HTTP server that plays both the version API
 * and the install site. The tests check the requests it makes and that it returns false when no
 * update starts. Another test checks which published version strings TerminalRelease.IsNewer
 * accepts as newer. Being in the SupervisorCore collection keeps xUnit from running these in
 * parallel with the login test, which sets the same API variable.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.ZalriVel.DotykovyTerminal;
using Torravio.Tests.Komunikace;
using Xunit;

namespace Torravio.Tests.Terminal
{
    /// <summary>The terminal's start asks the release service for a newer version and goes on without one.</summary>
    [Collection("SupervisorCore")]
    public class TerminalUpdaterTests
    {
        /// <summary>
        /// Points both URLs at the server for one call and clears them afterwards, even if the call
        /// throws; they are set to null, not to earlier values.
        /// </summary>
        private static async Task<bool> CheckAgainst(LocalHttpServer server)
        {
            Environment.SetEnvironmentVariable("TORRAVIO_API_URL", server.BaseUrl);
            Environment.SetEnvironmentVariable("TORRAVIO_INSTALL_URL", server.BaseUrl + "/install");
            try
            {
                return await TerminalUpdater.TryStartAsync();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TORRAVIO_API_URL", null);
                Environment.SetEnvironmentVariable("TORRAVIO_INSTALL_URL", null);
            }
        }

        [Fact]
        public async Task WithoutAPublishedReleaseTheStartGoesOnAfterAskingForTheTerminalsLastVersion()
        {
            using var server = new LocalHttpServer(r => (404, ""));

            // The version request gets 404, so the start goes on; exactly one POST is made, with
            // the application number 12 in its body.
            Assert.False(await CheckAgainst(server));

            var request = server.Requests.Single();
            Assert.Equal("POST", request.Method);
            Assert.Equal("/api/CheckVersion/LastVersion", request.PathAndQuery);
            Assert.Contains("\"aplikace\":12", request.Body);
        }

        [Fact]
        public async Task AnInstallerWhoseChecksumDiffersIsNotStarted()
        {
            // Answers with a newer version, a checksum of 64 zeros, and an installer body that
            // cannot match that checksum.
            using var server = new LocalHttpServer(r =>
                r.PathAndQuery == "/api/CheckVersion/LastVersion" ? (200, "{\"version\":\"26.12.13.1200\"}")
                : r.PathAndQuery.EndsWith(".sha256") ? (200, new string('0', 64))
                : (200, "MZ not the published installer"));

            string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Torravio", "DotykovyTerminal", "Logs", "update.log");
            // The log's current length is taken first, so the assertion reads only the text
            // appended by this run.
            int logged = File.Exists(logPath) ? File.ReadAllText(logPath).Length : 0;

            Assert.False(await CheckAgainst(server));

            // The version is requested, then the checksum, then the installer; the mismatch is
            // logged and the installer is not started.
            Assert.Equal(new[] { "/api/CheckVersion/LastVersion", "/install/DotykovyTerminal/26.12.13.1200/TorravioDotykovyTerminal.exe.sha256", "/install/DotykovyTerminal/26.12.13.1200/TorravioDotykovyTerminal.exe" },
                server.Requests.Select(r => r.PathAndQuery).ToArray());
            Assert.Contains("Kontrolní součet instalátoru nesouhlasí.", File.ReadAllText(logPath).Substring(logged));
        }

        [Theory]
        [InlineData("26.12.13.1200", true)]
        [InlineData("26.2.30.1200", false)]   // no 30th of February
        [InlineData("26.12.13", false)]       // the time part is required
        [InlineData("26.12.13.1275", false)]  // minute 75
        [InlineData("nonsense", false)]
        public void OnlyAPublishedVersionThatIsAValidDateAndTimeCountsAsNewer(string published, bool newer)
        {
            Assert.Equal(newer, TerminalRelease.IsNewer(published, new Version(26, 1, 1, 0)));
        }
    }
}
