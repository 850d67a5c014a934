/*
 * Builds a Pohoda issued-invoice object from an issued invoice and wraps it in a data pack item
 * for export. ExportFakturyDoPohodyXml rejects a null invoice, calls Create, and reports progress
 * and failure as Czech text in an ExportResult, turning any exception into a failed result. Create
 * fills the header from invoice and partner data. It then maps each row to an item priced in home
 * or foreign currency and builds a summary in the matching currency. ResolveDanovaSkupina turns a
 * VAT rate kind into a Pohoda rate band for both the items and the totals.
 */
using System.Text;

namespace Alvilia.Aplikace.PohodaXMLSchema;

using System;
using System.Collections.Generic;
using System.Linq;

public class Pohoda
{
    #region static funkce > pro export
    
    /// <summary>
    /// Vytvoří XML objekt faktury pro export do Pohody.
    /// </summary>
    /// <param name="fv">Vystavená faktura.</param>
    /// <returns>Výsledek exportu.</returns>
    public static ExportResult ExportFakturyDoPohodyXml(FakturaVystavena fv)
    {
        var vysledek = new StringBuilder();
        // Exceptions thrown from Create, for example on a null payment method or currency, are
        // caught below and become a failed result carrying the exception message.
        try
        {
            if (fv == null)
            {
                vysledek.AppendLine($"CHYBA: Faktura nebyla nalezena.");
                return new ExportResult { Success = false, Message = vysledek.ToString() };
            }
            
            vysledek.AppendLine($"FV {fv.ThisString}: Zahajuji export...");
            Invoice invoice = Create(fv);
            
            if (invoice == null)
            {
                vysledek.AppendLine($"CHYBA: Nebylo možné vytvořit objekt Invoice.");
                return new ExportResult { Success = false, Message = vysledek.ToString() };
            }
            
            // Each call gets a new GUID id, so repeated exports of the same invoice give different
            // pack item ids.
            DataPackItem d = new DataPackItem()
            {
                Id = Guid.NewGuid().ToString(),
                Version = "2.0",
                Invoice = new List<Invoice>(){invoice}

            };    

            vysledek.AppendLine("OK: XML objekt faktury vytvořen.");
            return new ExportResult { Success = true, Message = vysledek.ToString(),DataPackItem=d};
        }
        catch (System.Exception ex)
        {
            vysledek.AppendLine("CHYBA: Výjimka při exportu -> " + ex.Message);
            return new ExportResult { Success = false, Message = vysledek.ToString() };
        }
    }
    
    /// <summary>
    /// Requires PohybSaldokonta, ZpusobUhrady, Mena, Radky and RadkyDPH to be non-null, because
    /// they are dereferenced without a check. Only the due date and the partner address parts
    /// tolerate nulls.
    /// </summary>
    public static Invoice Create(FakturaVystavena fv)
    {
        var invoice = new Invoice();
        invoice.Version = "2.0";

        InvoiceHeader header = new InvoiceHeader();
        header.InvoiceType = "issuedInvoice";
        header.Number = new InvoiceNumber { NumberRequested = fv.Cislo.ToString() };

        header.SymVar = fv.VariabilniSymbol;
        header.Date = fv.DatumPorizeni;
        header.DateTax = fv.DUZP;
        if (fv.PohybSaldokonta.PolozkaSalda != null)
        {
            header.DateDue = fv.PohybSaldokonta.PolozkaSalda.DatumSplatnosti;
        }

        string pohodaKod = fv.ZpusobUhrady.Kod;

        // Codes not listed, including null, fall to "Příkazem".
        var pohodaString = pohodaKod switch
        {
            "DOB" => "Dobírkou",
            "HOT" => "Hotově",
            "KAR" => "Plat.kartou",
            "ZAL" => "Zálohou",
            _ => "Příkazem"
        };

       

        header.PaymentType = new PaymentType
        {
            Ids = pohodaString
        };

        // Street, city and ZIP become null when SubjektSidlo is null, and the country then falls
        // back to CZ.
        header.PartnerIdentity = new PartnerIdentity
        {
            Address = new Address
            {
                Company = fv.PravniSubjektJmeno,
                Street = fv.SubjektSidlo?.Ulice ,
                City = fv.SubjektSidlo?.Obec,
                Zip = fv.SubjektSidlo?.PSC,
                Ico = fv.Ico,
                Dic = fv.DIC,
                Country = new Country
                {
                    Ids = fv.SubjektSidlo?.Zeme?.Kod ?? "CZ"
                }
            }
        };


        invoice.InvoiceHeader = header;

        invoice.InvoiceDetail = new InvoiceDetail
        {
            InvoiceItems = fv.Radky.Select(r =>
            {
                // Text is cut to its first 90 characters, so a 120-character text keeps 90 and a
                // null text stays null. A row with no VAT group is treated as the base rate, which
                // gives band high.
                var item = new InvoiceItem
                {
                    Text = r.Text?.Length > 90 ? r.Text.Substring(0, 90) : r.Text,
      
                    Quantity = (decimal)r.Mnozstvi,
                    Unit = r.Jednotka?.ToString() ?? "",
                    RateVAT = ResolveDanovaSkupina(r.SkupinaDPH?.DruhSazby ?? DruhSazbyDPHEnum.Základní_sazba).ToString(),
                    PayVAT = true
                };

                // Home-currency items take the Kč amounts and foreign ones take the amounts in the
                // invoice currency. In both, VAT is gross minus net, e.g. 121 − 100 = 21, and the
                // unit price is the discounted price with VAT.
                if (fv.Mena.JeNarodniMena)
                {
                    item.HomeCurrency = new HomeCurrency
                    {
                        UnitPrice = (decimal)r.CenaSDPHPoSleve,
                        PriceVAT = r.CastkaSDphKc - r.CastkaBezDphKc,
                        Price = r.CastkaBezDphKc
                    };
                }
                else
                {
                    item.ForeignCurrency = new ForeignCurrency
                    {
                        UnitPrice = (decimal)r.CenaSDPHPoSleve,
                        PriceVAT = r.CastkaSDph - r.CastkaBezDph,
                        Price = r.CastkaBezDph
                    };
                }
                
                return item;
     
            }).ToList()
        };

        InvoiceSummary s = new InvoiceSummary();
        // Zero decimal places give math2one and two give none. Any other count leaves
        // RoundingDocument unset.
        if (fv.DesetinnychMistZaokrohleni == 0)
        {
            s.RoundingDocument = TypeRoundingDocument.math2one.ToString();
        }

        if (fv.DesetinnychMistZaokrohleni == 2)
        {
            s.RoundingDocument =  TypeRoundingDocument.none.ToString();
        }
        //HomeCurrency
        if (fv.Mena.JeNarodniMena)
        {
            // The invoice's VAT rows summed by the VAT band their rate kind gives, as its rows are.
            var souhrn = new HomeCurrencySummary();
            // Rows without a VAT group are skipped. A row whose band resolves to historyLow
            // matches no case, so it adds to no total.
            foreach (var rdph in fv.RadkyDPH.Where(x => x.SkupinaDPH != null))
            {
                switch (ResolveDanovaSkupina(rdph.SkupinaDPH.DruhSazby))
                {
                    case TypeRateVat.none: souhrn.PriceNone += rdph.ZakladKC; break;
                    case TypeRateVat.low: souhrn.PriceLow += rdph.ZakladKC; souhrn.PriceLowVAT += rdph.DanPovinnostKC; break;
                    case TypeRateVat.high: souhrn.PriceHigh += rdph.ZakladKC; souhrn.PriceHighVAT += rdph.DanPovinnostKC; break;
                }
            }
            // Each sum is base plus VAT for its band, e.g. a low base of 1000 and VAT of 120 give
            // 1120.
            souhrn.PriceLowSum = souhrn.PriceLow + souhrn.PriceLowVAT;
            souhrn.PriceHighSum = souhrn.PriceHigh + souhrn.PriceHighVAT;
            s.HomeCurrency = souhrn;
        }
        //ForeignCurrency
        else
        {
            // The foreign summary takes the invoice total and currency code, with the rate taken
            // from KurzMeny and Amount fixed at 1.
            s.ForeignCurrency = new ForeignCurrencySummary
            {
                PriceSum = fv.Castka,
                Currency = new Currency
                {
                    Ids = fv.Mena.Kod
                },
                Rate = (decimal)fv.KurzMeny,
                Amount = 1
            };
        }
        invoice.InvoiceSummary = s;

    
        return invoice;
    }

    
    /// <summary>
    /// Exempt and out-of-scope kinds both map to none, and any unlisted kind falls back to high.
    /// </summary>
    private static TypeRateVat ResolveDanovaSkupina(DruhSazbyDPHEnum druhSazby)
    {
        return druhSazby switch
        {
            DruhSazbyDPHEnum.Není_předmětem_DPH => TypeRateVat.none,
            DruhSazbyDPHEnum.Druhá_snížená_Sazba => TypeRateVat.historyLow,
            DruhSazbyDPHEnum.Snížená_sazba => TypeRateVat.low,
            DruhSazbyDPHEnum.Základní_sazba => TypeRateVat.high,
            DruhSazbyDPHEnum.Osvobozeno => TypeRateVat.none,
            _ => TypeRateVat.high
        };
    }
    /// <summary>
    /// DataPackItem is set only on success. Message holds every progress line appended before the
    /// return.
    /// </summary>
    public class ExportResult
    {
        public bool Success { get; set; }
        public string Message { get; set; } = "";
        public DataPackItem? DataPackItem { get; set; }
    }
    
    #endregion
}
