/*
 * Downloads bank statements as JSON over a fresh HTTP client per call and maps them to
 * BLBankovniVypis, or fetches a single statement as PDF bytes. The public Get methods only build a
 * request URL from the account token and a date range or statement id. They then pass it to
 * DownloadVypisFio or GetVypisFioPdf. Both download methods report request and parsing failures
 * through the protocol text and IsSuccess of AXTaskResult, and set Value only on success.
 */
using Alvilia.Aplikace.FioSchema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public class AXImportBankyFio : AXImportBanky
    {

        /// <summary>
        /// Returns a result whose protocol always gets one line describing the outcome: success,
        /// HTTP failure, an API error text, or an exception.
        /// </summary>
        public async Task<AXTaskResult<BLBankovniVypis>> DownloadVypisFio(string url)
        {
            AXTaskResult<BLBankovniVypis> vysledek = new AXTaskResult<BLBankovniVypis>();

            using (var client = CreateFioHttpClient())
            {
                try
                {
                    HttpResponseMessage response = await client.GetAsync(url);

                    // The body is read before the status check, so an error response's text is
                    // included in the protocol line below.
                    string json = await response.Content.ReadAsStringAsync();

                    if (!response.IsSuccessStatusCode)
                    {
                        vysledek.AppendLineToProtocol($"Stažení výpisu selhalo. Status kód: {(int)response.StatusCode} - {response.ReasonPhrase} - {json}");
                        vysledek.IsSuccess = false;
                        return vysledek;
                    }

                    // Deserializace
                    var root = Newtonsoft.Json.JsonConvert.DeserializeObject<AccountStatementDto>(json);
                    // An error text inside a response with a success status still fails the
                    // download. If the body deserializes to null, this check passes and the
                    // mapping below throws, which the general catch records as a processing
                    // failure.
                    if (!string.IsNullOrEmpty(root?.AccountStatement?.Info?.Error))
                    {
                        vysledek.AppendLineToProtocol("Fio API vrátilo chybu: " + root.AccountStatement.Info.Error);
                        vysledek.IsSuccess = false;
                        return vysledek;
                    }

                    // Statement number and year fall back to 0 when the response omits them. Each
                    // movement in the response maps one to one onto a BLBankovniTransakce with the
                    // same amount and symbols.
                    var vypis = new BLBankovniVypis
                    {
                        NazevBanky = "Fio",
                        DatumOd = root.AccountStatement.Info.DateStart,
                        DatumDo = root.AccountStatement.Info.DateEnd,
                        CisloVypisu = root.AccountStatement.Info.IdList.GetValueOrDefault(),
                        RokVypisu = root.AccountStatement.Info.YearList.GetValueOrDefault(),
                        PocatecniZustatek = root.AccountStatement.Info.OpeningBalance,
                        KonecnyZustatek = root.AccountStatement.Info.ClosingBalance,
                        Transakce = root.AccountStatement.TransactionList.Transactions.Select(x => new BLBankovniTransakce
                        {
                            IDTransakce = x.IdPohybu,
                            Datum = x.DatumPohybu,
                            Castka = x.Objem,
                            ProtiucetCislo = x.Protiucet,
                            KodBanky = x.KodBanky,
                            ProtiucetNazev = x.NazevProtiuctu,
                            UzivatelskaIdentifikace = x.UID,
                            KS = x.KS,
                            VS = x.VS,
                            SS = x.SS,
                            ZpravaProPrijemce = x.ZpravaProPrijemce,
                            Komentar = x.Komentar,
                            Typ = x.TypPohybu
                        }).ToList()

                    };

                    vysledek.IsSuccess = true;
                    vysledek.AppendLineToProtocol("Výpis úspěšně stažen a zpracován.");
                    vysledek.Value = vypis;
                }
                catch (HttpRequestException ex)
                {
                    // Network and protocol failures add the inner exception's type and message. A
                    // timeout after the client's two minutes raises a cancellation exception
                    // instead, which lands in the general catch below.
                    vysledek.AppendLineToProtocol("Výjimka při volání Fio API: " + ex.Message + DejTextInnerException(ex));
                    vysledek.IsSuccess = false;
                }
                catch (Exception ex)
                {
                    vysledek.AppendLineToProtocol("Výjimka při zpracování výpisu: " + ex.Message);
                    vysledek.IsSuccess = false;
                }
            }

            return vysledek;
        }

        public async Task<AXTaskResult<BLBankovniVypisPDF>> GetVypisFioPdf(string url)
        {
            AXTaskResult<BLBankovniVypisPDF> vysledek = new AXTaskResult<BLBankovniVypisPDF>();
            using (var client = CreateFioHttpClient())
            {
                try
                {
                    // Every PDF request first waits 30 seconds, so each call takes at least that
                    // long even when the download then fails.
                    await Task.Delay(TimeSpan.FromSeconds(30));

                    HttpResponseMessage response = await client.GetAsync(url);

                    // Speciální chyba 409 – příliš časté dotazy
                    if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
                    {
                        vysledek.AppendLineToProtocol("API vrátilo chybu 409 - pravděpodobně jste odeslali požadavek příliš brzy po předchozím.");
                        vysledek.IsSuccess = false;
                        return vysledek;
                    }

                    if (!response.IsSuccessStatusCode)
                    {
                        vysledek.AppendLineToProtocol($"Stažení PDF selhalo. Status kód: {response.StatusCode} ({response.ReasonPhrase})");
                        vysledek.IsSuccess = false;
                        return vysledek;
                    }

                    // PDF má Content-Type: application/x-download
                    // Nebudeme kontrolovat typ obsahu, protože to je povoleno

                    // Stažení obsahu jako byte[]
                    byte[] pdfData = await response.Content.ReadAsByteArrayAsync();

                    // An empty body counts as a failure even when the status code was a success.
                    if (pdfData == null || pdfData.Length == 0)
                    {
                        vysledek.AppendLineToProtocol("Stažený PDF soubor je prázdný.");
                        vysledek.IsSuccess = false;
                        return vysledek;
                    }
                    vysledek.IsSuccess = true;
                    vysledek.AppendLineToProtocol("PDF výpis úspěšně stažen.");
                    BLBankovniVypisPDF blBankovniVypisPDF = new BLBankovniVypisPDF();
                    blBankovniVypisPDF.PdfVypis = pdfData;
                    vysledek.Value = blBankovniVypisPDF;
                }
                catch (HttpRequestException ex)
                {
                    vysledek.AppendLineToProtocol("Výjimka při volání Fio API: " + ex.Message + DejTextInnerException(ex));
                    vysledek.IsSuccess = false;
                }
                catch (Exception ex)
                {
                    vysledek.AppendLineToProtocol("Výjimka při stahování PDF: " + ex.Message);
                    vysledek.IsSuccess = false;
                }
            }
            return vysledek;
        }

        /// <summary>
        /// Each call builds its own handler and client. When a caller's using block disposes the
        /// client, the handler is disposed with it. Requests time out after two minutes.
        /// </summary>
        private static HttpClient CreateFioHttpClient()
        {
            var httpClientHandler = new HttpClientHandler
            {
                // 🔒 Povinně TLS 1.2+
                SslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13
            };

            var client = new HttpClient(httpClientHandler)
            {
                Timeout = TimeSpan.FromMinutes(2)
            };

            // 👤 Dobrá praxe – přidat User-Agent
            client.DefaultRequestHeaders.UserAgent.ParseAdd("TorravioERP/1.0");

            return client;
        }




        /// <summary>
        /// Only the first level of inner exception is reported. The leading space lets the text be
        /// appended straight after the outer message, and the empty string leaves that message
        /// unchanged.
        /// </summary>
        private static string DejTextInnerException(Exception ex)
        {
            if (ex.InnerException != null) return " Inner exception: " + ex.InnerException.GetType().Name + ": " + ex.InnerException.Message;
            return "";
        }

        public async Task<AXTaskResult<BLBankovniVypis>> GetVypisFio(BankovniUcet bankovniUcet)
        {
            // The account token is part of the URL path, and no query parameters are sent.
            string url = $"https://fioapi.fio.cz/v1/rest/last/{bankovniUcet.Token}/transactions.json";
            return await this.DownloadVypisFio(url);
        }

        public async Task<AXTaskResult<BLBankovniVypis>> GetVypisFioZaObdobi(BankovniUcet bankovniUcet,
            DateTime odDne, DateTime poDen)
        {
            // Both dates are formatted as yyyy-MM-dd, so their time parts are dropped and the
            // period is requested in whole days.
            string url = $"https://fioapi.fio.cz/v1/rest/periods/{bankovniUcet.Token}/{odDne.ToString("yyyy-MM-dd")}/{poDen.ToString("yyyy-MM-dd")}/transactions.json";
            return await this.DownloadVypisFio(url);
        }

        public Task<AXTaskResult<BLBankovniVypis>> GetVypisFioDenni(BankovniUcet bankovniUcet)
        {
            // The period runs from yesterday to today by the local clock, so calls on consecutive
            // days request overlapping days.
            DateTime odDne = DateTime.Today.AddDays(-1);
            DateTime poDen = DateTime.Today;
            return this.GetVypisFioZaObdobi(bankovniUcet, odDne, poDen);
        }

        public async Task<AXTaskResult<BLBankovniVypis>> GetVypisZUctuFioDenni(BankovniUcet bankovniUcet,
            int rokVypisu, int cisloVypisu)
        {
            // Year and statement number select one statement by id. The PDF variant below uses the
            // same path with a pdf suffix.
            string url = $"https://fioapi.fio.cz/v1/rest/by-id/{bankovniUcet.Token}/{rokVypisu}/{cisloVypisu}/transactions.json";
            return await this.DownloadVypisFio(url);
        }
        public async Task<AXTaskResult<BLBankovniVypisPDF>> GetVypisZUctuFioDenniPdf(BankovniUcet bankovniUcet,
            int rokVypisu, int cisloVypisu)
        {
            string url = $"https://fioapi.fio.cz/v1/rest/by-id/{bankovniUcet.Token}/{rokVypisu}/{cisloVypisu}/transactions.pdf";
            return await this.GetVypisFioPdf(url);
        }
    }
}
