/*
 * Checks a DIČ against the VAT payer register's SOAP service and returns the payer's reliability
 * flag and published bank accounts. The request body comes from a resource template with the DIČ
 * substituted and is posted to AdresaSluzby. The response is parsed by local element names, so
 * namespace prefixes do not matter. A fault, a non-zero status, a mismatched DIČ or an unknown
 * reliability value raises InvalidOperationException instead of returning partial data.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Linq;

/// <summary>
/// https://adisrws.mfcr.cz/dpr/axis2/services/rozhraniCRPDPH.rozhraniCRPDPHSOAP?wsdl
/// </summary>
namespace Alvilia.Komunikace.Core
{
    /// <summary>
    /// AdresaSluzby is static and read on every request, so assigning it redirects all later calls
    /// in the process.
    /// </summary>
    public static class OvereniPlatceDPH
    {
        /// <summary>Adresa registru plátců DPH (nastavení: proměnná prostředí OVERENI_DPH_ADRESA).</summary>
        public static string AdresaSluzby { get; set; } = Environment.GetEnvironmentVariable("OVERENI_DPH_ADRESA") ?? "https://adisrws.mfcr.cz/dpr/axis2/services/rozhraniCRPDPH.rozhraniCRPDPHSOAP";

        /// <summary>
        /// Nespolehlivý plátce DPH
        /// </summary>
        public enum NespolehlivyPlatceType
        {
            NENALEZEN,

            ANO,

            NE,
        }

        /// <summary>
        /// Standardní bankovní účet
        /// </summary>
        public class StandardniUcetType
        {
            private string cisloField;

            private string kodBankyField;

            private string predcisliField;

            public string cislo
            {
                get
                {
                    return this.cisloField;
                }
                set
                {
                    this.cisloField = value;
                }
            }

            public string kodBanky
            {
                get
                {
                    return this.kodBankyField;
                }
                set
                {
                    this.kodBankyField = value;
                }
            }

            public string predcisli
            {
                get
                {
                    return this.predcisliField;
                }
                set
                {
                    this.predcisliField = value;
                }
            }
        }

        /// <summary>
        /// Informace o statusu plátce
        /// </summary>
        public class InformaceOPlatciType
        {

            /// <summary>
            /// Příznak nespolehlivého plátce
            /// </summary>
            public NespolehlivyPlatceType nespolehlivyPlatce { get; set; }

            /// <summary>
            /// Seznam zveřejněných standardních účtů
            /// </summary>
            public StandardniUcetType[] zverejneneUcty { get; set; }
        }

        /// <summary>
        /// Ověření, zda je plátce DPH
        /// </summary>
        public static async Task<InformaceOPlatciType> OverPlatceDPH(string dic)
        {
            using HttpClient client = new();
            // Creates a client for this one call and disposes it when the request finishes.
            return await OverPlatceDPH(dic, client);
        }

        /// <summary>
        /// The caller owns the given client; it is used here but not disposed.
        /// </summary>
        public static async Task<InformaceOPlatciType>  OverPlatceDPH(string dic, HttpClient? client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            // SecurityElement.Escape turns characters such as < and & into XML entities before
            // every ${dic} occurrence in the template is replaced.
            using var content = new StringContent(
                Properties.Resources.overeniplatcebody.Replace("${dic}", SecurityElement.Escape(dic)),
                Encoding.UTF8,
                "application/xml");
            using var response = await client.PostAsync(
                AdresaSluzby,
                content);
            // A non-success HTTP status throws HttpRequestException before the body is parsed.
            response.EnsureSuccessStatusCode();

            // Malformed response XML throws here; a Fault element at any depth then aborts before
            // any data is read.
            var xml = XElement.Parse(await response.Content.ReadAsStringAsync());
            if (xml.Descendants().Any(x => x.Name.LocalName == "Fault"))
            {
                throw new InvalidOperationException("Registr plátců DPH nevrátil výsledek ověření DIČ.");
            }

            // SingleOrDefault also throws when the response contains more than one matching
            // element.
            var data = xml.Descendants()
                .SingleOrDefault(x => x.Name.LocalName == "StatusNespolehlivyPlatceResponse");
            var status = data?.Elements().SingleOrDefault(x => x.Name.LocalName == "status");
            string? statusCode = status?.Attribute("statusCode")?.Value;
            // A missing response element, status element or statusCode attribute leaves statusCode
            // null, which fails this check too.
            if (statusCode != "0")
            {
                throw new InvalidOperationException(
                    $"Registr plátců DPH nevrátil úspěšnou odpověď (statusCode: {statusCode ?? "chybí"}, {status?.Attribute("statusText")?.Value}).");
            }

            var statusPlatce = data?.Elements()
                .SingleOrDefault(x => x.Name.LocalName == "statusPlatceDPH");
            // The returned dic attribute must match the input exactly with an ordinal,
            // case-sensitive comparison, so surrounding spaces in the input, for example, cause a
            // failure.
            if (statusPlatce == null || statusPlatce.Attribute("dic")?.Value != dic)
            {
                throw new InvalidOperationException("Registr plátců DPH nevrátil výsledek pro požadované DIČ.");
            }

            // Matching is case-sensitive; any other value or a missing attribute throws rather
            // than defaulting.
            var unreliable = statusPlatce.Attribute("nespolehlivyPlatce")?.Value switch
            {
                "ANO" => NespolehlivyPlatceType.ANO,
                "NE" => NespolehlivyPlatceType.NE,
                "NENALEZEN" => NespolehlivyPlatceType.NENALEZEN,
                _ => throw new InvalidOperationException("Registr plátců DPH vrátil neznámý nebo chybějící stav plátce."),
            };

            // Accounts are collected from standardniUcet elements at any depth under
            // statusPlatceDPH; missing attributes become null properties, and no accounts give an
            // empty array.
            return new InformaceOPlatciType()
            {
                nespolehlivyPlatce = unreliable,
                zverejneneUcty = [.. statusPlatce.Descendants()
                                        .Where(x => x.Name.LocalName == "standardniUcet")
                                        .Select(x => new StandardniUcetType()
                                        {
                                            cislo = x.Attribute("cislo")?.Value,
                                            kodBanky = x.Attribute("kodBanky")?.Value,
                                            predcisli = x.Attribute("predcisli")?.Value
                                        })]
            };
        }
    }
}
