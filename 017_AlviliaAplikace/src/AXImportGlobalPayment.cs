/*
 * Downloads one day's transactions from a payment API that requires a client certificate. It pages
 * until no pages remain and returns both the mapped statement and the raw response bytes.
 * GetTransactionGlobalPayment takes the merchant id from the account number and the certificate
 * serial from the account token. Request and parsing errors are not caught here and reach the
 * caller.
 */
using static Alvilia.Aplikace.AplikaceHelperCore;
using Alvilia.Aplikace.GlobalPaymentSchema;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public class AXImportGlobalPayment : AXImportBanky
    {
        public async Task<(BLBankovniVypis?, byte[]?)> DownloadVypisGlobalPayment(DateTime datumOd, string serieCertifikatu, long merchantId, string kodMeny)
        {
            using (var httpClientHandler = new HttpClientHandler())
            {
                // If no certificate is found for the given serial, no request is made and both
                // tuple items are null.
                var cert = Implementace.DejCertifikatPodpisuCislo(serieCertifikatu);
                if (cert == null)
                {
                    return (null, null);
                }

                httpClientHandler.ClientCertificates.Add(cert);
                httpClientHandler.ClientCertificateOptions = ClientCertificateOption.Manual;

                httpClientHandler.SslProtocols = SslProtocols.Tls12;

                httpClientHandler.ServerCertificateCustomValidationCallback =
                (message, serverCert, chain, errors) =>
                {
                    // Pokud trust chain validuje, akceptovat certifikát
                    return errors == SslPolicyErrors.None;
                };

                using (HttpClient httpClient = new HttpClient(httpClientHandler))
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        try
                        {
                            int page = 1;

                            // The statement covers only the day datumOd and is numbered by its day
                            // of the year, so the 32nd day of a year gets number 32. The balances
                            // stay 0.
                            BLBankovniVypis blBankovniVypis = new BLBankovniVypis()
                            {
                                NazevBanky = "GlobalPayment",
                                DatumOd = datumOd,
                                DatumDo = datumOd,
                                CisloVypisu = datumOd.DayOfYear,
                                RokVypisu = datumOd.Year,
                                PocatecniZustatek = 0,
                                KonecnyZustatek = 0,
                                Transakce = new List<BLBankovniTransakce>()
                            };

                            // The query time is local midnight with the local UTC offset valid on
                            // that day.
                            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.SpecifyKind(datumOd.Date, DateTimeKind.Unspecified));
                            // TimeSpan custom formats drop the sign, so it is added by hand. A
                            // plus is written URL-encoded as %2B, because a raw plus in a query is
                            // read as a space. An offset of +01:00 gives %2B0100 and -05:00 gives
                            // -0500.
                            string offsetText = (offset < TimeSpan.Zero ? "-" : "%2B") + offset.ToString("hhmm");
                            // The time parameter is local midnight of that day with its colons
                            // URL-encoded, ending for example in T00%3A00%3A00.000%2B0100. The
                            // page number is appended per request.
                            string url = "https://gpnmerchant.com:4120/oms-api-provider/api/v2/transactions?messageId=Vypistransakci&time=" + datumOd.ToString("yyyy-MM-dd") + "T00%3A00%3A00.000" + offsetText + "&merchantIds=" + merchantId.ToString();
                            TransactionStatement result = null;
                            do
                            {
                                // Each page is requested twice: once as text for deserializing and
                                // once as bytes for the raw copy.
                                string responseJson = await httpClient.GetStringAsync(url + "&page=" + page);
                                byte[] responseData = await httpClient.GetByteArrayAsync(url + "&page=" + page);

                                result = JsonConvert.DeserializeObject<TransactionStatement>(responseJson);
                                // A page without a transaction list still has its raw bytes
                                // stored, and its RemainingPages is still checked. If the body
                                // deserializes to null, reading Transactions throws and the
                                // exception propagates.
                                if (result.Transactions != null)
                                {
                                    // Only transactions in the given currency and for this
                                    // merchant are kept. Fees are the base fee plus the additional
                                    // fee, and VS falls back to the order number when there is no
                                    // reference number.
                                    var blTransakce = result.Transactions
                                        .Where(x => x.AccountCurrency == kodMeny && x.MerchantId == merchantId)
                                        .Select(x => new BLBankovniTransakce
                                        {
                                            IDTransakce = x.Id,
                                            Datum = x.TransactionTime,
                                            Castka = x.GrossAmountInAC,
                                            Poplatky = x.FeeInAc + x.AdditionalFeeInAc,
                                            VynosyDCC = x.DccReward,
                                            ProtiucetCislo = "",
                                            KodBanky = "",
                                            ProtiucetNazev = "",
                                            UzivatelskaIdentifikace = x.PanMasked,
                                            KS = "",
                                            VS = x.ReferenceNumber != null ? x.ReferenceNumber : x.OrderNumber,
                                            SS = "",
                                            ZpravaProPrijemce = "",
                                            Komentar = x.TerminalId,
                                            Typ = x.MainType,
                                            PayDate = x.PayDate,
                                            SummaryNumber = x.SummaryNumber
                                        })
                                    .ToList();

                                    blBankovniVypis.Transakce.AddRange(blTransakce);
                                }
                                // The raw bytes of all pages are written back to back, so the
                                // returned array is a sequence of JSON documents rather than a
                                // single one.
                                memoryStream.Write(responseData, 0, responseData.Length);
                                // Paging starts at 1 and continues while the latest response
                                // reports remaining pages.
                                page++;
                            } while (result.RemainingPages > 0);

                            return (blBankovniVypis, memoryStream.ToArray());
                        }
                        finally
                        {
                            memoryStream.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns (null, null) when the account number does not parse as a long. The account token
        /// is passed on as the certificate serial.
        /// </summary>
        public async Task<(BLBankovniVypis? vypis, byte[]? xml)> GetTransactionGlobalPayment(BankovniUcet bankovniUcet, DateTime odDne)
        {
            long merchantId = 0;
            if(long.TryParse(bankovniUcet.Cislo, out merchantId))
            {
                return await this.DownloadVypisGlobalPayment(odDne, bankovniUcet.Token, merchantId, bankovniUcet.Mena.MezinarodniKod);
            }
            return (null, null);
        }
    }
}
