/*
 * Uploads issued-invoice PDFs to the eMAG marketplace API as order attachments and stamps each
 * uploaded invoice with an export date. The public entry points wrap ExportInvoiceToOrder with
 * start and end timestamps and write its log to the event log. ExportInvoiceToOrder finds the
 * eshop and checks its API settings, then passes either one invoice or every unexported invoice in
 * the eshop's order series to ZpracujFakturu. ZpracujFakturu reads the eMAG order number from the
 * linked incoming order and sends an attachment pointing at a PDF URL. Only when the send succeeds
 * is the invoice locked, dated and saved by OznacFakturuJakoExportovanou.
 */
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using static Alvilia.Komunikace.Core.EmagMarketplaceAPI;
using System.Text.RegularExpressions;
using static System.Net.Mime.MediaTypeNames;

namespace Alvilia.Aplikace
{
    public class KomunikaceEmagMarketplace : object
    {
        /// <summary>
        /// Runs a full export for the eshop code "EmagRo", covering every invoice not yet exported,
        /// and logs the collected text under one event.
        /// </summary>
        [Torravio.Framework.GodFunction()]
        public static async Task ExportInvoicePdf_EmagRo()
        {
            string log = "";
            // Format argument 1 is the timestamp and 0 the newline, so each line reads as the time
            // followed by a line break.
            log += String.Format("Začátek exportu {1}{0}", Environment.NewLine, DateTime.Now);
            log += await ExportInvoiceToOrder("EmagRo");
            log += String.Format("Konec exportu {1}{0}", Environment.NewLine, DateTime.Now);

            Torravio.Framework.SupervisorCore.LogEvent("EMAG - ExportInvoiceToOrder", log);
        }
        [Torravio.Framework.GodFunction()]
        public static async Task ExportInvoicePdf_test()
        {
            string log = "";
            Torravio.Framework.SupervisorCore.LogEvent("EMAG - ExportInvoiceToOrder ", "Začátek exportu " + DateTime.Now.ToString());
            // Exports a single invoice chosen by a fixed GUID instead of the whole backlog.
            log += await ExportInvoiceToOrder("EmagRo", Guid.Parse("4405eae2-a809-4170-8429-75876a55c777"));
            Torravio.Framework.SupervisorCore.LogEvent("EMAG - ExportInvoiceToOrder - Konec exportu " + DateTime.Now.ToString(), log);

        }
        /// <summary>
        /// Exportuje PDF faktury na EMAG API 
        /// </summary>
        /// <param name="eshopKod">Kód eshopu s nastavením EMAG API</param>
        /// <param name="id">GUID faktury; bez něj se exportují všechny dosud neexportované faktury</param>
        /// <returns>Log exportu</returns>

        public static async Task<string> ExportInvoiceToOrder(string eshopKod, Guid? id = null)
        {
            string log = "";

            string apiUsername = string.Empty;
            string apiToken = string.Empty;
            string baseUrl = string.Empty;
            Eshop? eshop = null;
            // get token and username for api from esohp setting

            using (var session = Torravio.Framework.SupervisorCore.GetSession())
            {
                // Only eshops with type code 22 are matched. When none matches, eshop stays null
                // and the check below returns "not found".
                if (session.Query<Eshop>().Any(x => (int)x.Typ == 22 && x.Kod == eshopKod))
                {
                    eshop = session.Query<Eshop>().FirstOrDefault(x => (int)x.Typ == 22 && x.Kod == eshopKod);
                    apiUsername = eshop?.ApiUserName;
                    apiToken = eshop?.Token;
                    baseUrl = eshop?.APIUrlExport;

                    // A missing token, username or URL stops the export with an empty return
                    // value; the reason goes to the event log only.
                    if (string.IsNullOrEmpty(apiToken))
                    {
                        Torravio.Framework.SupervisorCore.LogEvent("Export faktur na EMAG API se nezdařil", "Nevyplněn API token pro export na EMAG API");
                        return log;
                    }
                    if (string.IsNullOrEmpty(apiUsername))
                    {
                        Torravio.Framework.SupervisorCore.LogEvent("Export faktur na EMAG API se nezdařil", "Nevyplněn API username pro export na EMAG API");
                        return log;
                    }
                    if (string.IsNullOrEmpty(baseUrl))
                    {
                        Torravio.Framework.SupervisorCore.LogEvent("Export faktur na EMAG API se nezdařil", "Nevyplněn API addresa pro export na EMAG API");
                        return log;
                    }
                }

                if (eshop == null)
                {
                    log += $"Eshop {eshopKod} nenalezen.{Environment.NewLine}";
                    return log;
                }

                if (id.HasValue)
                {
                    FakturaVystavena? faktura = session.Query<FakturaVystavena>()
                        .FirstOrDefault(x => x.GUID.GUID == id.Value);

                    if (faktura != null)
                    {
                        log += await ZpracujFakturu(faktura, eshop);
                    }
                    else
                    {
                        log += $"Faktura s GUID {id} nenalezena.";
                    }
                }
                else
                {
                    // Selects invoices with no export date, in the eshop's order series, and
                    // captured on or after the eshop's last export date.
                    List<FakturaVystavena> fakturyList = session.Query<FakturaVystavena>()
                        .Where(x => x.DatumExportu == null
                        && x.RadaDokladu.Rada == eshop.KodRadyObjednavek
                        && x.DatumPorizeni >= eshop.DatumPoslednihoExportu)
                        .ToList();

                    foreach (var fakturaItem in fakturyList)
                    {
                        // Invoices are sent one after another. An exception from marking an
                        // invoice leaves this loop, so later invoices are not sent.
                        log += await ZpracujFakturu(fakturaItem, eshop);
                    }
                }
                return log;
            }
        }

        private static async Task<string> ZpracujFakturu(FakturaVystavena faktura, Eshop eshop)
        {
            int emagOrderId = 0;
            string logZpracovani = "";

            string HS_Obj = "";
            using (var ses = Torravio.Framework.SupervisorCore.GetSession())
            {
                // The incoming order with the same HS_Obj supplies its Popis, which should contain
                // the eMAG order number. It is null when no order matches.
                HS_Obj = ses.Query<ObjednavkaDosla>().Where(x => x.HS_Obj == faktura.HS_Obj).Select(x => x.Popis).FirstOrDefault();
            }
            // An invoice without a GUID falls back to Guid.Empty in the PDF URL.
            Guid UuidGuidFaktury = faktura.GUID?.GUID ?? Guid.Empty;
            string fakturaApiPdfUrl = $"https://eshop-api.example/api/Emag/GetInvoicePdf?id={UuidGuidFaktury}";

            if (HS_Obj != null)
            {
                // 2. Regex pro vyhledání sekvence číslic
                Match match = Regex.Match(HS_Obj, @"\d+");
                // 3. Pokud nalezeno, pokus se převést na int
                if (match.Success && int.TryParse(match.Value, out int nalezenaHodnota))
                {
                    emagOrderId = nalezenaHodnota;
                }
            }

            // Zero means no order number was found, and the invoice is skipped without being
            // marked.
            if (emagOrderId == 0)
            {
                logZpracovani += $"Nezpacovaný doklad {faktura.ThisString}. Důvod: Nezjištěno číslo EMAG objednávky.{Environment.NewLine}";
                return logZpracovani;
            }
            // The API receives only the PDF URL, not the file, and the invoice's display string
            // becomes the attachment name.
            List<EmagOrderAttachment>? pdfAttachment = new List<EmagOrderAttachment>(){ new EmagOrderAttachment()
            {
                OrderId = emagOrderId,
                Name = faktura.ThisString,
                Url = fakturaApiPdfUrl,
                Type = 1,
                ForceDownload = 1
            }};
            // A new client is created for each invoice and disposed of when the method returns.
            using var api = new EmagMarketplaceAPI(eshop.Token, eshop.ApiUserName, eshop.APIUrlExport);
            bool? attachmentResult = await api.SendAttachmentsAsync(pdfAttachment);
            // A null result is treated the same as false, so the invoice stays unexported and is
            // picked up again on the next run.
            if (attachmentResult == true)
            {
                logZpracovani += $"OK. Doklad {faktura.ThisString} byl úspěšně exportován. EMAG objednávka {emagOrderId}. {Environment.NewLine}";

                // označím Fakturu jako exportovanou
                await OznacFakturuJakoExportovanou(faktura);
            }
            else
            {
                logZpracovani += $"ERROR. Export faktury {faktura.ThisString} selhal. EMAG objednávka {emagOrderId}. {Environment.NewLine}";
            }

            return logZpracovani;
        }

        private static async Task OznacFakturuJakoExportovanou(FakturaVystavena faktura)
        {
            using var ses = Torravio.Framework.SupervisorCore.GetSession();
            {
                // The invoice must be locked before it is changed; a failed lock throws instead of
                // saving.
                if (!faktura.ZablokujKOprave())
                {
                    throw new Exception("Nepodařilo se zablokovat fakturu " + faktura.ThisString + " k opravě!");
                }
                faktura.DatumExportu = DateTime.Now;
                faktura.Save();
                // Releases the lock taken above once the export date is saved.
                faktura.OdblokujCislo(false);
            }
        }
    }
}
