/*
 * Adjusts how products of this kind are checked, coded, named and indexed, and imports stock from
 * two supplier feeds. The instance overrides add rules on top of ProduktValidace and then call the
 * base versions, so base behavior still runs. Both static importers follow the same path: parse
 * CSV rows, find the supplier by company ID, delete that supplier's code records with raw SQL,
 * then update matching products or create unapproved new ones, and save everything through one
 * data space.
 */
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Komunikace;

namespace Alvilia.ZalriVel.Data;

/// <summary>
/// Registered through AXProxy for Produkt, so these overrides handle Produkt objects in place of
/// the plain base rules.
/// </summary>
[AXProxy(typeof(Produkt))]
public class ValidaceProduktuSolrozo : ProduktValidace
{
    public ValidaceProduktuSolrozo(AXSpace dataSpace) : base(dataSpace)
    {
    }

    public override void OnChanged(Produkt data, IAXObjectChangedEventArgs e)
    {
        // The base checks run first, so an error set below replaces any error the base put on e.
        base.OnChanged(data, e);
        // Only the After stage is checked, and only for products not yet saved that have Typ2 set,
        // so existing products keep their current breakdown.
        if ((e.Reason ==IAXObjectChangedReasonEnum.After ) && data.IsNew && data.Typ2!=null)
        {
            

            // For type codes 20, 21 or 40, any breakdown other than serial numbers is rejected by
            // setting e.Error.
            if (data.Typ2.Kod == "20" || data.Typ2.Kod == "21" || data.Typ2.Kod == "40")
            {
                if (data.DalsiCleneni != DalsiCleneniProduktu.Výrobní_čísla)
                    e.Error = "Pro tento typ produktu je platné pouze členění na výrobní čísla.";
             
            } 
        }
    }

    public override string GenerujKodProduktu(Produkt produkt, Session session, string prefix = null)
    {
        var typ = produkt.Typ2?.Kod;
        var výrobce = produkt.Vyrobce?.Kod;
        // Any prefix passed in is replaced by type code and maker code joined with dots; for
        // example type 20 and maker ABC give "20.ABC.", and a missing maker gives "20..". The base
        // method then builds the full code from this prefix.
        prefix = $"{typ}.{výrobce}.";
        return base.GenerujKodProduktu(produkt, session, prefix);

    }

    public override string GenerujNazevProduktu(Produkt produkt, Session session)
    {
        var data = produkt;
        var výrobce = produkt.Vyrobce?.Nazev;
        // Each parameter is looked up by its code and read from the selected value, trimmed; a
        // missing parameter or selection yields null, which prints as nothing in the name below.
        var profíle = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "profile")?.HodnotaVybrana?.Hodnota
            ?.Trim();
        var šířka = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "width")?.HodnotaVybrana?.Hodnota
            ?.Trim();
        var výška = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "height")?.HodnotaVybrana?.Hodnota
            ?.Trim();
        var průměr = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "diameter")?.HodnotaVybrana?.Hodnota
            ?.Trim();
        var zatížení = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "li")?.HodnotaVybrana?.Hodnota
            ?.Trim();
        var rychloindex = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "si")?.HodnotaVybrana?.Hodnota
            ?.Trim();
        var WG = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "wet grip")?.HodnotaVybrana?.Hodnota
            ?.Trim();
        var RR = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "rolling resistance")
            ?.HodnotaVybrana?.Hodnota?.Trim();
        var hluk = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "noise")?.HodnotaVybrana?.Hodnota
            ?.Trim();
        // A custom name is built only when maker, width, height and diameter are all present;
        // otherwise the base naming is used.
        if (!string.IsNullOrWhiteSpace(výrobce) && !string.IsNullOrWhiteSpace(šířka) &&
            !string.IsNullOrWhiteSpace(výška) && !string.IsNullOrWhiteSpace(průměr))
        {
            // Example: width 205, height 55, diameter 16, maker X, profile P, load 91, speed V,
            // wet grip B, rolling C, noise 71 give "205/55 R16 X P 91V BC 71db".
            var ok= $"{šířka}/{výška} R{průměr} {výrobce} {profíle} {zatížení}{rychloindex} {WG}{RR} {hluk}db";
            if (ok != null)
            {
                if (produkt.Typ2!=null)
                    if (produkt.Typ2.Kod == "20" || produkt.Typ2.Kod == "21" || produkt.Typ2.Kod == "30" || produkt.Typ2.Kod == "40")
                        ok = produkt.Typ2.Nazev+" " + ok;
                        
            }
           

            // Double spaces left by empty parts are collapsed, and " db" is removed, so the unit
            // disappears when the noise value is empty.
            return ok.Replace("  ", " ").Replace(" db", "");

        }


        return base.GenerujNazevProduktu(produkt, session);
    }

    public override void UpravKlicoveSlova(Produkt data, List<object> slova)
    {
        // Reads the parameter's own Hodnota, not the selected value the name uses.
        var šířka = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "width")?.Hodnota
            ?.Trim();
        var výška = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "height")?.Hodnota
            ?.Trim();
        // Straight and curly inch marks are removed so that "16\"" becomes "16".
        var průměr = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "diameter")?.Hodnota
            ?.Replace("\"", "").Replace("”", "")
            .Trim();
        // Adds one keyword with the size digits run together, e.g. "205", "55", "16" give
        // "2055516"; missing parts add nothing. It is added before the base method runs.
        slova.Add(šířka + výška + průměr);
        base.UpravKlicoveSlova(data, slova);
    }


    [GodFunction]
    public static async Task StahniFeedNokian()
    {
            try
            {
               
                var server = "feed.example";
                var uzivatel = "<FTP_USER>";
                var heslo = "<FTP_PASSWORD>";
                int port = 2121;
                string slozka = "FTPdata";
                string soubor = "Nokian_stockreport.csv";
                // 4. Retrieve the file
                byte[] data = FTP.StahniZFTP(server, slozka, uzivatel, heslo, soubor, port);
                // Convert the byte array to a UTF-8 string

                string input = Encoding.UTF8.GetString(data);

                // Skips three header lines and keeps rows with at least seven semicolon fields.
                // Column 2 is the code, 3 the EAN, 4 the name and 6 the quantity. A quantity that
                // does not parse becomes 0, so the row is later dropped by the positive-quantity
                // filter. The query is lazy and runs during the loop.
                var list = input.Split(["\r\n", "\r", "\n"], StringSplitOptions.None).Skip(3)
                    .Select(x => x.Split(';'))
                    .Where(x => x.Length >= 7).Select(
                        x =>
                        {
                            double.TryParse(x[6], NumberStyles.Any, CultureInfo.InvariantCulture, out double datum);
                            return (new { kod = x[2], EAN = x[3], nazev = x[4], mnozstvi = datum });
                        });
               

                // stáhni informace o stock pröchozího sklađu
                using var ds = new DatovyProstor<KodProduktuProSubjekt>();
            // The supplier is found by company ID. The template product is one of that supplier's
            // valid products with stock, and new products take their unit from it.
            var dodavatel = ds.Query<Subjekt>().FirstOrDefault(x => x.Firma.Ico == "45794375");
            var podkladLogu = ds.Query<Produkt>()
                .FirstOrDefault(x =>
                    x.Dodavatel.Oid == dodavatel.Oid
                    && x.ZustatekNaSkladech > 0
                    && x.JePlatny);
            if (dodavatel != null)
            {
                // All of the supplier's code records are deleted in the database before rows are
                // applied. Products missing from the feed, or with zero quantity, end up with no
                // code for this supplier.
                ds.Session.ExecuteNonQuery($"DELETE FROM KodProduktuProSubjekt WHERE Subjekt = {dodavatel.Oid}");
                // Maps each supplier code to the highest Oid among products sharing it, so only
                // one product per code is updated.
                var produkty = ds.Query<Produkt>().Where(x => !string.IsNullOrEmpty(x.KodDodavatele))
                    .GroupBy(x => x.KodDodavatele).Select(x => new { Oid = x.Max(y => y.Oid), Kod = x.Key }).ToDictionary(x => x.Kod);
                // Keyed by product Oid; ToDictionary throws if a product has two codes for this
                // supplier, and the outer catch logs that.
                var vsechnyKodyProSubjekt = ds.Session.Query<KodProduktuProSubjekt>()
                    .Where(x => x.Subjekt.Oid == dodavatel.Oid)
                    .ToDictionary(x => x.Produkt.Oid);
                // Only rows with a positive quantity are applied.
                foreach (var produkt in list.Where(x=>x.mnozstvi>0))
                {
                    if (produkty.TryGetValue(produkt.kod, out var produkttvm))
                    {
                        var p = ds.Session.GetObjectByKey<Produkt>(produkttvm.Oid);
                        p.EAN = produkt.EAN;
                        // Refreshes an existing code record for the product, or adds a new one
                        // marked in stock with the feed name and quantity.
                        if (vsechnyKodyProSubjekt.TryGetValue(produkttvm.Oid, out var kod))
                        {
                            kod.Nazev = produkt.nazev;
                            kod.Skladem = true;
                            kod.Mnozstvi = produkt.mnozstvi;
                        }
                        else
                        {
                            p.Kody.Add(new KodProduktuProSubjekt(ds.Session)
                            {
                                Kod = produkt.kod, Subjekt = dodavatel, Nazev = produkt.nazev,
                                Skladem = true, Mnozstvi = produkt.mnozstvi, 
                            });
                        }
                    }
                    else
                    {
                            
                        // Codes not found in the catalog become new products. They stay unapproved
                        // and valid, use the standard VAT rate and material group Oid 1, and get
                        // their first supplier code record.
                        var novyProdukt = new Produkt(ds.Session)
                        {
                            Kod = produkt.kod,
                            KodDodavatele = produkt.kod,
                            Nazev = produkt.nazev,
                            EAN = produkt.EAN,
                            MS =  ds.Query<MaterialovaSkupina>().FirstOrDefault(x =>  x.Oid == 1),
                            Jednotka = podkladLogu.Jednotka,
                            Schvaleno = false,
                            JePlatny = true,
                            DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba,
                        };
                        novyProdukt.Kody.Add(new KodProduktuProSubjekt(ds.Session)
                        {
                            Kod = produkt.kod,Subjekt = dodavatel, Skladem = true, Nazev= produkt.nazev, Mnozstvi= produkt.mnozstvi, 
                        });
                    }
                }
            }

            // All changes, including the SQL delete run earlier, are settled by this single save.
            // A failed save is shown, while the HTTP importer only logs it.
            if (!ds.Save())
                SupervisorCore.ShowException(ds.Exception);

        }
            catch (Exception e)
            {
                // Any exception in download, parsing or lookup is logged and not rethrown, so
                // callers see the task complete normally.
                SupervisorCore.LogException(e);
            }
    }

    [GodFunction]
    public static  async Task StahniFeedHankok()
    {
        // Create an Http instance with async operations
        try
        {
                 
            using var client = new HttpClient();
            var response = await client.GetAsync("http://euedi.hankooktire.com/CAM/LINK/CZSTOCK/stock_hankook.csv");
            var data = await response.Content.ReadAsByteArrayAsync();
            // Convert the byte array to a UTF-8 string

            string input = Encoding.UTF8.GetString(data);

            // Skips one header line and keeps rows with at least eighteen fields. Column 1 is the
            // code and column 10 the EAN.
            var list = input.Split(["\r\n", "\r", "\n"], StringSplitOptions.None).Skip(1)
                    .Select(x => x.Split(';'))
                    .Where(x => x.Length >= 18).Select(x =>
                    {
                        // A leading plus is removed before parsing, so "+20" gives 20. Unparseable
                        // values give 0 and are filtered out later.
                        double.TryParse(x[17]?.Replace("+", "").Trim(),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture, out double datum);
                        // The name joins columns 0, 2, 3, 4, 8 and 5 into "A W/H RD X Y" form; for
                        // example "M", "205", "55", "16", "91V", "K" give "M 205/55 R16 91V K".
                        return
                            new
                            {
                                kod = x[1],
                                EAN = x[10],
                                nazev =x[0]+ " " +x[2] + "/" + x[3] + " R" + x[4] + " "+ x[8]+" "+x[5],
                                mnozstvi = datum
                            };
                    });
            // stáhni informace o stock pröchozího sklađu
            using var ds = new DatovyProstor<KodProduktuProSubjekt>();
            var dodavatel = ds.Query<Subjekt>().FirstOrDefault(x => x.Firma.Ico == "03653005");
            
            var podkladLogu = ds.Query<Produkt>()
                .FirstOrDefault(x =>
                    x.Dodavatel.Oid == dodavatel.Oid
                    && x.ZustatekNaSkladech > 0
                    && x.JePlatny);
            if (dodavatel != null)
            {
                ds.Session.ExecuteNonQuery($"DELETE FROM KodProduktuProSubjekt WHERE Subjekt = {dodavatel.Oid}");
                // Unlike the FTP importer, every product that shares a supplier code is kept in a
                // list and updated, not just the highest Oid.
                var produkty = ds.Query<Produkt>().Where(x => !string.IsNullOrEmpty(x.KodDodavatele))
                    .Select(x => new { x.Oid, x.KodDodavatele }).ToArray()
                    .GroupBy(x => x.KodDodavatele)
                    .ToDictionary(x => x.Key, x => x.ToList());
                var vsechnyKodyProSubjekt = ds.Session.Query<KodProduktuProSubjekt>()
                    .Where(x => x.Subjekt.Oid == dodavatel.Oid)
                    .ToDictionary(x => x.Produkt.Oid);
                foreach (var produkt in list.Where(x=>x.mnozstvi>0))
                {
                    if (produkty.TryGetValue(produkt.kod, out var produktytvm))
                    {
                        foreach (var produkttvm in produktytvm)
                        {
                            var p = ds.Session.GetObjectByKey<Produkt>(produkttvm.Oid);
                         
                            p.EAN = produkt.EAN;
                            if (vsechnyKodyProSubjekt.TryGetValue(produkttvm.Oid, out var kod))
                            {
                                kod.Nazev = produkt.nazev;
                                kod.Skladem = true;
                                kod.Mnozstvi = produkt.mnozstvi; 
                            }
                            else
                            {
                                p.Kody.Add(new KodProduktuProSubjekt(ds.Session)
                                {
                                    Kod = produkt.kod, Subjekt = dodavatel, Nazev = produkt.nazev,
                                    Skladem = true, Mnozstvi = produkt.mnozstvi
                                });
                            }
                        }
                    }
                    else
                    {
                            
                        // New products copy both material group and unit from the template
                        // product, so at least one stocked, valid product of this supplier must
                        // exist.
                        var novyProdukt = new Produkt(ds.Session)
                        {
                            Kod = produkt.kod,
                            KodDodavatele = produkt.kod,
                            Nazev = produkt.nazev,
                            EAN = produkt.EAN,
                            MS =  podkladLogu.MS,
                            Jednotka = podkladLogu.Jednotka,
                            Schvaleno = false,
                            JePlatny = true,
                            DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba,
                        };
                        novyProdukt.Kody.Add(new KodProduktuProSubjekt(ds.Session)
                        {
                            Kod = produkt.kod,Subjekt = dodavatel, Skladem = true,  Nazev= produkt.nazev, Mnozstvi = produkt.mnozstvi
                        });
                    }
                }
            }

            // A failed save is logged here rather than shown to the user.
            if (!ds.Save())
                SupervisorCore.LogException(ds.Exception);
        }
        catch (Exception e)
        {
            SupervisorCore.LogException(e);
        }
    }
}
