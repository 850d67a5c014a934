/*
 * Tests the credentials provider against a server without the startup endpoint. ResolveStartup
 * answers 404 and GetActualVersionWithCredentials answers 401, and only the Klubko call returns
 * credentials. The test expects exactly these three calls in this order.
 */
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Komunikace;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    public class TorravioDatabaseCredentialsTests
    {
        [Fact]
        public async Task OldServerWithoutStartupEndpointIsAskedThroughTheLegacyCalls()
        {
            using var server = new LocalHttpServer(r =>
                r.PathAndQuery.StartsWith("/api/Installer/ResolveStartup") ? (404, "") :
                r.PathAndQuery.StartsWith("/api/Installer/GetActualVersionWithCredentials?") ? (401, "") :
                (200, "{\"sqlServer\":\"sql01\",\"sqlUser\":\"klient_db1\",\"sqlPassword\":\"p&w=1\"}"));
            var provider = new TorravioDatabaseCredentialsProvider();
            provider.Configure(server.BaseUrl, "novak", "heslo&1");

            // The database name is trimmed, so " DB1 " is sent as DB1.
            TorravioDatabaseCredentials credentials = await provider.GetAsync(" DB1 ");

            Assert.Equal(new TorravioDatabaseCredentials("sql01", "klient_db1", "p&w=1"), credentials);
            var requests = server.Requests.ToArray();
            Assert.Equal(3, requests.Length);
            Assert.Equal("POST", requests[0].Method);
            Assert.Contains("\"database\":\"DB1\"", requests[0].Body);
            // The "&" in the password is escaped as %26 in the query.
            Assert.Equal("/api/Installer/GetActualVersionWithCredentials?database=DB1&login=novak&password=heslo%261&isTest=False", requests[1].PathAndQuery);
            Assert.Equal("/api/Installer/GetActualVersionWithCredentialsKlubko?database=DB1&login=novak&password=heslo%261", requests[2].PathAndQuery);
        }
    }
}
