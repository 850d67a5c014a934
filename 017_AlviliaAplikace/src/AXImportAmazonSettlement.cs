/*
 * Turns a settlement report XML file into one BLBankovniVypis. Transactions are added in a fixed
 * group order: orders, refunds, other transactions, advertising transactions, then a closing
 * payout line. Each group is sorted by its own posted date, so the final list is not in date order
 * across groups. Reserve balance entries are not added as transactions; they set the opening and
 * closing balances, which otherwise stay 0. GetTransactionAmazonSettlement only checks that the
 * account number is numeric and then hands the file path to DownloadVypisAmazonSettlement.
 */
using Alvilia.Aplikace.AmazonSettlementSchema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public class AXImportAmazonSettlement : AXImportBanky
    {
        public async Task<BLBankovniVypis?> DownloadVypisAmazonSettlement(long MerchantIdentifier, string kodMeny, string jmenoSouborXML, int cisloVypisu)
        {

            // The report is read from the file path given. When parsing yields null, the method
            // returns null and no statement is built.
            AmazonEnvelope result = new AmazonSettlementReportParser().ParseXml(jmenoSouborXML);
            if (result != null)
            {
                // The period comes from the settlement's start and end dates, and the year comes
                // from the start date alone. A settlement that starts in late December and ends in
                // January is therefore filed under the earlier year. The statement number comes
                // from the caller, not from the report.
                BLBankovniVypis blBankovniVypis = new BLBankovniVypis()
                {
                    NazevBanky = "AmazonSettlement",
                    DatumOd = result.Messages.SettlementReport.SettlementData.StartDate,
                    DatumDo = result.Messages.SettlementReport.SettlementData.EndDate,
                    CiziID = result.Messages.SettlementReport.SettlementData.AmazonSettlementID,
                    RokVypisu = result.Messages.SettlementReport.SettlementData.StartDate.Year,
                    CisloVypisu = cisloVypisu,
                    PocatecniZustatek = 0,
                    KonecnyZustatek = 0,
                    Transakce = new List<BLBankovniTransakce>()
                };

                // Each order becomes a single transaction. Its amount is the sum of all price
                // components of all its items, and item fees and promotions together go into
                // Poplatky. For example, components 20 and 3, a fee of -4 and a promotion of -1
                // give Castka 23 and Poplatky -5.
                foreach (Order order in result.Messages.SettlementReport.Orders.OrderBy(o => o.Fulfillment.PostedDate))
                {

                    decimal amount = 0;
                    decimal fees = 0;
                    decimal promotion = 0;

                    foreach (Item item in order.Fulfillment.Items)
                    {

                        // An item without a price, fee list or promotion adds nothing for that
                        // part, because the null-conditional reads and checks make each part
                        // optional per item.
                        List<Component> components = item.ItemPrice?.Components;
                        if (components != null)
                        {
                            foreach (var comp in components)
                            {
                                decimal castka = comp.Amount.Value;
                                amount = amount + castka;
                            }
                        }

                        List<Fee> poplatky = item.ItemFees?.Fees;
                        if (poplatky != null)
                        {
                            foreach (var comp in poplatky)
                            {
                                decimal castka = comp.Amount.Value;
                                fees = fees + castka;
                            }
                        }

                        var promotionAmount = item.Promotion?.Amount?.Value;
                        if (promotionAmount != null)
                        {
                            decimal castka = promotionAmount.Value;
                            promotion = promotion + castka;
                        }
                    }

                    blBankovniVypis.Transakce.Add(new BLBankovniTransakce()
                    {
                        IDTransakce = order.AmazonOrderID,
                        Datum = order.Fulfillment.PostedDate,
                        Castka = amount,
                        Poplatky = fees + promotion,
                        ProtiucetCislo = "",
                        ProtiucetNazev = "",
                        Komentar = "Order " + order.AmazonOrderID,
                        Typ = "Order"
                    });
                }

                // Refunds are summed the same way from the adjusted items, but price, fee and
                // promotion adjustments all go into Castka and Poplatky is left unset. For
                // example, components -20, a fee adjustment of 3 and a promotion adjustment of 1
                // give Castka -16. The transaction id is the adjustment id, while the comment
                // carries the order id.
                foreach (Refund refund in result.Messages.SettlementReport.Refunds.OrderBy(o => o.Fulfillment.PostedDate))
                {
                    decimal amount = 0;
                    decimal fees = 0;
                    decimal promotion = 0;

                    foreach (AdjustedItem item in refund.Fulfillment.AdjustedItems)
                    {

                        List<Component> components = item.ItemPriceAdjustments?.Components;
                        if (components != null)
                        {
                            foreach (var comp in components)
                            {
                                decimal castka = comp.Amount.Value;
                                amount = amount + castka;
                            }
                        }

                        List<Fee> poplatky = item.ItemFeeAdjustments?.Fees;
                        if (poplatky != null)
                        {
                            foreach (var comp in poplatky)
                            {
                                decimal castka = comp.Amount.Value;
                                fees = fees + castka;
                            }
                        }

                        var promotionAmount = item.PromotionAdjustment?.Amount?.Value;
                        if (promotionAmount != null)
                        {
                            decimal castka = promotionAmount.Value;
                            promotion = promotion + castka;
                        }
                    }

                    blBankovniVypis.Transakce.Add(new BLBankovniTransakce()
                    {
                        IDTransakce = refund.AdjustmentID,
                        Datum = refund.Fulfillment.PostedDate,
                        Castka = amount + promotion + fees,
                        ProtiucetCislo = "",
                        ProtiucetNazev = "",
                        Komentar = "Refund " + refund.AmazonOrderID,
                        Typ = "Refund"
                    });
                }


                foreach (var item in result.Messages.SettlementReport.OtherTransactions.OrderBy(o => o.PostedDate))
                {
                    // The two reserve entries are matched by their exact type text. If either
                    // appears more than once, the one with the latest posted date wins, because
                    // the loop runs in ascending date order and each assignment overwrites the
                    // previous one.
                    if (item.TransactionType == "Previous Reserve Amount Balance")
                    {
                        blBankovniVypis.PocatecniZustatek = item.Amount.Value; 
                    } else if (item.TransactionType == "Current Reserve Amount")
                    {
                        // A reported reserve of 150 becomes a closing balance of -150.
                        blBankovniVypis.KonecnyZustatek = -1 * item.Amount.Value; // aktuálně mi výpis z SellerCentralu ukazuje kladnou hodnotu, ale to odporuje historickým čísílům které se defakto rovnají čísílm v reálném bankovním účtu
                    } else
                    {
                        // Any other type is kept as a transaction. When it has no Amount, its
                        // Charge amount is used, and when that is also missing the amount is 0.
                        blBankovniVypis.Transakce.Add(new BLBankovniTransakce()
                        {
                            IDTransakce = item.TransactionID,
                            Datum = item.PostedDate,
                            Castka = item.Amount == null ? (item.Charge?.Amount?.Value).GetValueOrDefault() : item.Amount.Value,
                            Komentar = item.TransactionType,
                            Typ = "Other"
                        });
                    }
                }

                // Advertising entries use the invoice id as the transaction id and take the
                // transaction amount with its sign unchanged.
                foreach (var item in result.Messages.SettlementReport.AdvertisingTransactions.OrderBy(o => o.PostedDate))
                {
                    blBankovniVypis.Transakce.Add(new BLBankovniTransakce()
                    {
                        IDTransakce = item.InvoiceId,
                        Datum = item.PostedDate,
                        Castka = item.TransactionAmount.Value,
                        Komentar = item.TransactionType,
                        Typ = "Advertising"
                    });
                }

                // A nonzero settlement total is booked as an outgoing transfer dated at the end of
                // the period, with its sign reversed. A total of 500 therefore adds a transaction
                // of -500, while a zero total adds no line at all.
                if (result.Messages.SettlementReport.SettlementData.TotalAmount.Value != 0)
                {
                    blBankovniVypis.Transakce.Add(new BLBankovniTransakce()
                    {
                        IDTransakce = result.Messages.SettlementReport.SettlementData.AmazonSettlementID,
                        Datum = blBankovniVypis.DatumDo,
                        Castka = -1 * result.Messages.SettlementReport.SettlementData.TotalAmount.Value,
                        Komentar = "převod na účet",
                        Typ = "Other"
                    });
                }

                return blBankovniVypis;
            }
            return null;
        }

        /// <summary>
        /// If the account number does not parse as a long, null is returned and the settlement file
        /// is never read.
        /// </summary>
        public async Task<BLBankovniVypis?> GetTransactionAmazonSettlement(BankovniUcet bankovniUcet, string jmenoSouborXML, int cisloVypisu)
        { 
            long merchantId = 0;
            if (long.TryParse(bankovniUcet.Cislo, out merchantId))
            {
                return await this.DownloadVypisAmazonSettlement(merchantId, bankovniUcet.Mena.MezinarodniKod, jmenoSouborXML, cisloVypisu);
            }
            return null;
        }
    }
}
