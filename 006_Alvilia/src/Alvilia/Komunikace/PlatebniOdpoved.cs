/*
 * Plain data holder for a card payment result: authorization code, card number, transaction id,
 * cancellation reference, receipt text, status code and description, and an amount that is null
 * when absent. Nothing here fills or checks it; VerifySignature is only a stored flag.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.IO.Compression;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Alvilia.Komunikace
{
    public class PlatebniOdpoved
    {
        public string AutorizacniKod { get; set; }
        public string CisloKarty { get; set; }
        public string IdTransakce { get; set; }
        public string ReferenceProStorno { get; set; }
        public string Uctenka { get; set; }
        public bool VerifySignature { get; set; }
        public string StavKod { get; set; }
        public string StavPopis { get; set; }
        public decimal? Castka { get; set; }
    }
}
