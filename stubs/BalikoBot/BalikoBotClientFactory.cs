// Stand-in for the BalikoBot client library: the configuration the clients take and the factory
// that holds one client per carrier. The API address is set for the run: ApiUrl, by default the
// environment variable BALIKOBOT_API_URL, else a service on this machine.
using System;
using System.Net.Http;

namespace BalikoBot
{
    public interface IBalikoBotConfiguration
    {
        string Username { get; }

        string Password { get; }
    }

    public class BalikoBotClientFactory : IDisposable
    {
        public static string ApiUrl { get; set; } = Environment.GetEnvironmentVariable("BALIKOBOT_API_URL") ?? "http://localhost:8070/";

        public BalikoBotClientFactory(IBalikoBotConfiguration configuration, IHttpClientFactory httpClientFactory)
        {
            BalikoBotClient client(Carriers carrier) => new BalikoBotClient(carrier, configuration, httpClientFactory, ApiUrl);
            CpClient = client(Carriers.CP);
            DhlClient = client(Carriers.DHL);
            DpdClient = client(Carriers.DPD);
            GeisClient = client(Carriers.GEIS);
            GlsClient = client(Carriers.GLS);
            PplClient = client(Carriers.PPL);
            ToptransClient = client(Carriers.TOPTRANS);
            ZasilkovnaClient = client(Carriers.ZASILKOVNA);
            SchenkerClient = client(Carriers.SCHENKER);
            Kurier123Client = client(Carriers.KURIER_123);
            FOFRClient = client(Carriers.FOFR);
            SDSClient = client(Carriers.SDS);
            QDLClient = client(Carriers.QDL);
            SPSClient = client(Carriers.SPS);
        }

        public BalikoBotClient CpClient { get; }
        public BalikoBotClient DhlClient { get; }
        public BalikoBotClient DpdClient { get; }
        public BalikoBotClient GeisClient { get; }
        public BalikoBotClient GlsClient { get; }
        public BalikoBotClient PplClient { get; }
        public BalikoBotClient ToptransClient { get; }
        public BalikoBotClient ZasilkovnaClient { get; }
        public BalikoBotClient SchenkerClient { get; }
        public BalikoBotClient Kurier123Client { get; }
        public BalikoBotClient FOFRClient { get; }
        public BalikoBotClient SDSClient { get; }
        public BalikoBotClient QDLClient { get; }
        public BalikoBotClient SPSClient { get; }

        public void Dispose()
        {
        }
    }
}
