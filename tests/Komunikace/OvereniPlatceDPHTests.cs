/*
 * Checks the VAT payer lookup against LocalHttpServer, which returns a fixed SOAP reply.
 * NaLocalHost redirects every request to that server but keeps its path and query, so
 * OverPlatceDPH builds the request exactly as it would for the real host. The test checks that the
 * reply is parsed into the payer status and one published account. It also checks that the request
 * is a POST whose body asks about the given DIC.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    public class OvereniPlatceDPHTests
    {
        /// <summary>Sends the client's request to the local listener instead of the register's host.</summary>
        private sealed class NaLocalHost : DelegatingHandler
        {
            private readonly string _baseUrl;
            /// <summary>
            /// A new HttpClientHandler is the inner handler that actually sends the redirected
            /// request.
            /// </summary>
            public NaLocalHost(string baseUrl) : base(new HttpClientHandler()) { _baseUrl = baseUrl; }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Only the scheme, host and port change; the path and query of the original URI
                // are appended to the local base URL.
                request.RequestUri = new Uri(_baseUrl + request.RequestUri.PathAndQuery);
                return base.SendAsync(request, cancellationToken);
            }
        }

        [Fact]
        public async Task PayerStatusAndPublishedAccountsAreReadForTheAskedDic()
        {
            using var server = new LocalHttpServer(r => (200,
                "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" +
                "<StatusNespolehlivyPlatceResponse xmlns=\"http://adis.mfcr.cz/rozhraniCRPDPH/\"><status statusCode=\"0\" statusText=\"OK\"/>" +
                "<statusPlatceDPH dic=\"27074358\" nespolehlivyPlatce=\"NE\"><zverejneneUcty><ucet>" +
                "<standardniUcet predcisli=\"19\" cislo=\"2000145399\" kodBanky=\"0800\"/></ucet></zverejneneUcty></statusPlatceDPH>" +
                "</StatusNespolehlivyPlatceResponse></soapenv:Body></soapenv:Envelope>"));
            using var client = new HttpClient(new NaLocalHost(server.BaseUrl));

            var informace = await OvereniPlatceDPH.OverPlatceDPH("27074358", client);

            Assert.Equal(OvereniPlatceDPH.NespolehlivyPlatceType.NE, informace.nespolehlivyPlatce);
            var ucet = Assert.Single(informace.zverejneneUcty);
            // The prefix, number and bank code are joined as prefix-number/bank, so 19, 2000145399
            // and 0800 give 19-2000145399/0800.
            Assert.Equal("19-2000145399/0800", $"{ucet.predcisli}-{ucet.cislo}/{ucet.kodBanky}");
            var request = server.Requests.Single();
            Assert.Equal("POST", request.Method);
            Assert.Contains("<StatusNespolehlivyPlatceRequest xmlns=\"http://adis.mfcr.cz/rozhraniCRPDPH/\"><dic>27074358</dic>", request.Body);
        }
    }
}
