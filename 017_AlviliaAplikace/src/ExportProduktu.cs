/*
 * Exports the product catalogue, stock, prices and customer-specific terms from the XPO database
 * to the configured e-shops. Each export opens its own session, finds the Eshop record of its
 * type, selects the products marked for that shop and projects them into flat rows. It then writes
 * the rows as Windows-1250 CSV or XML and uploads them to the shop's FTP server, a file store or
 * an HTTP endpoint. Most exports record a summary through ZalogujExport.
 * SynchronizaceProduktuSEshopem maps an EshopyEnum value to its export, and
 * ExportProduktuNaEshop(bool) runs it for every shop type flagged Exportovat.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace;

public static partial class ExportProduktu
{
    public static async Task ExportProduktuNaEshop(params int[] produkty)
    {


    }


    /// <summary>
    /// Runs the synchronisation once for each shop type that has at least one Eshop record with
    /// Exportovat set. No product filter is passed, so every export works on its whole catalogue.
    /// </summary>
    public static async Task ExportProduktuNaEshop(bool full)
    {
        using var session = SupervisorCore.GetSession();
        // The grouping by Typ collapses several records of the same type into one key. Two
        // Exportovat records of type Mall therefore trigger the Mall export only once.
        var eshopy = session.Query<Eshop>()
                            .Where(x => x.Exportovat)
                            .GroupBy(x => x.Typ)
                            .Select(x => x.Key);
        // The types are exported one after another, and each is awaited before the next starts.
        // The key query is enumerated while this session is still open.
        foreach (var eshop in eshopy)
        {
            await ExportProduktu.SynchronizaceProduktuSEshopem(eshop, null, full);
        }
    }

    /// <summary>
    /// Fetches the document at the fixed URL and writes the raw bytes to a fixed local path.
    /// WriteAllBytes replaces any file already at that path, and nothing is parsed or imported
    /// here.
    /// </summary>
    [GodFunction]
    public static async Task StahniKataloguZTordevelu()
    {
        var url = "http://www.katalog-eshop.example/winklasik/xml/?agenda=stock&hash=HASH_PLACEHOLDER";
        using (var client = new HttpClient())
        {
            var odpoved = await client.GetByteArrayAsync(url);
            File.WriteAllBytes(@"c:\zrus\kompletnikatalogbrirovan.xml", odpoved);
        }
    }

    /// <summary>
    /// Starts the Velnolio export as a background task by handing the PrubehBehuUlohy overload
    /// below to BeziciUloha.SpustUlohu. The returned task carries that run's progress object.
    /// </summary>
    public static Task<PrubehBehuUlohy> ExportKataloguYpsilon() => BeziciUloha.SpustUlohu( ExportKataloguYpsilon);

    /// <summary>
    /// Task body: runs the ref-string export and stores its protocol text in the task log. The same
    /// text is shown in a dialog whether the export succeeded, stopped on a validation error or
    /// threw.
    /// </summary>
    public static void ExportKataloguYpsilon(PrubehBehuUlohy p) 
    {
        string hlaseni = null;
        try
        {
            ExportKataloguYpsilon(ref hlaseni);
        }
        catch (Exception ex)
        {
            // An exception replaces whatever protocol lines were already collected, so only the
            // error message reaches the log and the dialog.
            hlaseni = $"Neočekávaná chyba:{Environment.NewLine}{ex.Message}";
        }
        p.TextLogu = hlaseni;
        SupervisorCore.ShowDialogMessage(hlaseni);
    }

    /// <summary>
    /// Builds four semicolon-separated files for the Velnolio shop and uploads them in turn to
    /// FTP_Objednavky/export: KATALOG.csv with price list C, KATALOGSK.csv with price list ZZ,
    /// NETTOCENY.csv and SLEVY.csv. Each file is uploaded as soon as it is built. A later failure
    /// therefore leaves the earlier files already on the server.
    /// </summary>
    public static void ExportKataloguYpsilon(ref string protokol)
    {
        var vysledek = "";
        int pocet = 0;
        using (var session = SupervisorCore.GetSession())
        {
            // Only the first Velnolio e-shop record is used; a missing record and a record without
            // an FTP server give the same error.
            var ypsilon = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Velnolio).FirstOrDefault();
            if (ypsilon?.FTPServer == null)
            {
                protokol = "Chyba, nezadán ftp server pro eshop";
                return;
            }
            // Takes, among the valid periods of price list C, the one with the latest PlatnyOd.
            // Its Oid is then used to pick each product's price.
            var cenik = session.Query<CenikNaObdobi>().Where(x => x.Cenik != null && x.Cenik.Kod == "C" && x.JePlatny).OrderByDescending(x => x.PlatnyOd).FirstOrDefault();
            if (cenik == null)
            {
                protokol = "Chyba, nenalezen platný ceník C";
                return;
            }
            // Only stock items with a non-empty code that are flagged for e-shop export are
            // included. Per-shop KodyEshop flags are not consulted here, unlike the Norbero, Kasa
            // and CSV exports.
            var produkty = session.Query<Produkt>()
                                  .Where(x => x.JeSkladovaPolozka && !String.IsNullOrEmpty(x.Kod) && x.ExportovatDoEshopu);

            // The price is the highest price row of the chosen period. Free stock is summed over
            // all warehouse balances before any clamping. For example, balances 10−3 and 4−6 give
            // 7 + (−2) = 5.
            var katalog = produkty
                .Select(x => new
                {
                    oid = x.Oid,
                    kod = x.Kod,
                    nazev = x.Nazev,
                    skupinaslevy = x.SkupinaSlevy.Kod,
                    cena = x.Ceny.Where(y => y.CenikNaObdobi != null && y.CenikNaObdobi.Oid == cenik.Oid).Max(z => z.Cena),
                    zustatek = x.SkladoveZustatky.Sum(y => y.ZustatekMnozstvi - y.ObjednaneMnozstvi),
                    ean = x.EAN
                }).ToList();
            var sb = new System.Text.StringBuilder();
            foreach (var p in katalog)
            {
                // Columns: code;name;price;discount group;free stock. Negatives are clamped to
                // zero, and the price keeps three decimals: −5 becomes 0.000 and 12.3456 becomes
                // 12.346. Both numbers are formatted with the current culture, so its decimal
                // separator is used.
                var radek = string.Join(";",
                    new string[]
                    {
                        p.kod, p.nazev, Math.Max(p.cena,0m).ToString("#0.000"), p.skupinaslevy??"",Math.Max(p.zustatek,0).ToString("#0.00")
                    });
                sb.AppendLine(radek);
                pocet++;
            }
            // The whole text is encoded as Windows-1250 in one step and uploaded from an in-memory
            // stream. No header row is written.
            using (var ms = new MemoryStream(System.Text.Encoding.GetEncoding(1250).GetBytes(sb.ToString())))
            {
                ypsilon.NahrejNaFTP(ms, "FTP_Objednavky/export", "KATALOG.csv", false);
            }

            // The runner passes protokol as null; string concatenation treats null as empty, so
            // this line starts the text.
            protokol += $"Vyexportováno {pocet} položek katalogu do souboru {vysledek}{Environment.NewLine}";
            pocet = 0;
            // The second catalogue uses the latest valid period of price list ZZ. It is queried
            // only after KATALOG.csv has already been uploaded.
            var cenikSK = session.Query<CenikNaObdobi>().Where(x => x.Cenik != null && x.Cenik.Kod == "ZZ" && x.JePlatny).OrderByDescending(x => x.PlatnyOd).FirstOrDefault();
            if (cenikSK == null)
            {
                // This assignment replaces the protocol rather than appending to it. The KATALOG
                // line is lost from the report even though that file was uploaded.
                protokol = "Chyba, nenalezen platný ceník ZZ";
                return;
            }

            var produktySk = session.Query<Produkt>()
                                  .Where(x => x.JeSkladovaPolozka && !String.IsNullOrEmpty(x.Kod) && x.ExportovatDoEshopu);

            // Same product set and columns as KATALOG.csv, priced from the ZZ period. The price is
            // written with two decimals instead of three.
            var katalogSK = produktySk
                .Select(x => new
                {
                    oid = x.Oid,
                    kod = x.Kod,
                    nazev = x.Nazev,
                    skupinaslevy = x.SkupinaSlevy.Kod,
                    cena = x.Ceny.Where(y => y.CenikNaObdobi.Oid == cenikSK.Oid).Max(z => z.Cena),
                    zustatek = x.SkladoveZustatky.Sum(y => y.ZustatekMnozstvi - y.ObjednaneMnozstvi),
                    ean = x.EAN
                }).ToList();
            sb = new System.Text.StringBuilder();
            foreach (var p in katalogSK)
            {
                var radek = string.Join(";",
                    new string[]
                    {
                        p.kod, p.nazev, Math.Max(p.cena,0m).ToString("#0.00"), p.skupinaslevy??"",Math.Max(p.zustatek,0).ToString("#0.00")
                    });

                sb.AppendLine(radek);
                pocet++;
            }
            using (var ms = new MemoryStream(System.Text.Encoding.GetEncoding(1250).GetBytes(sb.ToString())))
            {
                ypsilon.NahrejNaFTP(ms, "FTP_Objednavky/export", "KATALOGSK.csv", false);
            }
            protokol += $"Vyexportováno {pocet} položek kataloguSK do souboru {vysledek}{Environment.NewLine}";
            pocet = 0;

            // Net prices are exported only for companies (Subjekt is Firma) and only for products
            // that pass the same export filter as the catalogue.
            IQueryable<NettocenaProSubjekt> nettoceny = session.Query<NettocenaProSubjekt>()
                                                                     .Where(x => x.Produkt != null &&
                                                                                x.Produkt.JeSkladovaPolozka &&
                                                                                !String.IsNullOrEmpty(x.Produkt.Kod) &&
                                                                                x.Produkt.ExportovatDoEshopu &&
                                                                                x.Subjekt is Firma
                                                                           );
            // The currency comes from the company's own price list, not from the product or the
            // shop.
            var nettocenyKExportu = nettoceny.Select(x => new { ico = ((Firma)x.Subjekt).Ico,
                kod = x.Produkt.Kod,
                cena = x.Cena,
                mena = x.Subjekt.Cenik.Mena.Kod
            }).ToList();

            sb = new System.Text.StringBuilder();
            foreach (var p in nettocenyKExportu)
            {
                // Columns: IČO;product code;net price;currency code. The currency is trimmed and
                // upper-cased, and a null currency becomes an empty last field because string.Join
                // writes null items as empty strings. For example, " czk" becomes "CZK".
                var radek = string.Join(";",
                    new string[]
                    {
                        p.ico,
                        p.kod,
                        p.cena.ToString("#0.00"),
                        p.mena?.Trim().ToUpper()
                    });

                sb.AppendLine(radek);
                pocet++;
            }
            using (var ms = new MemoryStream(System.Text.Encoding.GetEncoding(1250).GetBytes(sb.ToString())))
            {
                ypsilon.NahrejNaFTP(ms, "FTP_Objednavky/export", "NETTOCENY.csv", false);
            }
            protokol += $"Vyexportováno {pocet} nettocen do souboru {vysledek}{Environment.NewLine}";
            pocet = 0;

            // Only company discounts with a discount group and a positive percentage are exported;
            // zero and negative discounts are dropped.
            IQueryable<SlevaProSubjekt> slevyProSubjekty = session.Query<SlevaProSubjekt>()
                                                                   .Where(x => x.SkupinaSlevy != null &&
                                                                               x.Sleva > 0m &&
                                                                               x.Subjekt is Firma
                                                                          );

            var slevyKExportu = slevyProSubjekty.Select(x => new { ico = ((Firma)x.Subjekt).Ico,
                kod = x.SkupinaSlevy.Kod,
                sleva = x.Sleva
            }).ToList();

            sb = new System.Text.StringBuilder();
            foreach (var p in slevyKExportu)
            {
                // Columns: IČO;discount group code;discount. Each discount is formatted with two
                // decimals, so 5 becomes 5.00.
                var radek = string.Join(";",
                    new string[]
                    {
                        p.ico,
                        p.kod,
                        p.sleva.ToString("#0.00")
                    });

                sb.AppendLine(radek);
                pocet++;
            }
            using (var ms = new MemoryStream(System.Text.Encoding.GetEncoding(1250).GetBytes(sb.ToString())))
            {
                ypsilon.NahrejNaFTP(ms, "FTP_Objednavky/export", "SLEVY.csv", false);
            }
            protokol += $"Vyexportováno {pocet} slev do souboru {vysledek}{Environment.NewLine}";
        }
    }

    /// <summary>
    /// Starts the Norbero export as a background task through BeziciUloha.SpustUlohu, in the same
    /// way as the Velnolio export.
    /// </summary>
    public static Task<PrubehBehuUlohy> ExportKataloguNorbero() => BeziciUloha.SpustUlohu(ExportKataloguNorbero);

    /// <summary>
    /// Task body: stores the protocol in the task log and shows it in a dialog. Any exception is
    /// turned into a single error message.
    /// </summary>
    public static void ExportKataloguNorbero(PrubehBehuUlohy p)
    {
        string hlaseni = null;
        try
        {
            ExportKataloguNorbero(ref hlaseni);
        }
        catch (Exception ex)
        {
            hlaseni = $"Neočekávaná chyba:{Environment.NewLine}{ex.Message}";
        }
        p.TextLogu = hlaseni;
        SupervisorCore.ShowDialogMessage(hlaseni);
    }

    /// <summary>
    /// Uploads one catalogue CSV for the Norbero shop to eshop/export/KATALOG.csv. The prices come
    /// from the latest valid period of the price list set as the shop's CenikKatalog.
    /// </summary>
    public static void ExportKataloguNorbero(ref string protokol)
    {
        var vysledek = "";
        int pocet = 0;
        using (var session = SupervisorCore.GetSession())
        {
            var norbero = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Norbero).FirstOrDefault();
            if (norbero?.FTPServer == null)
            {
                protokol = "Chyba, nazadán ftp server pro eshop";
                return;
            }

            // The initial "A" is never used for the query: either CenikKatalog supplies the code
            // or the method returns. The type pattern also fails when CenikKatalog is null.
            string kodCeniku = "A";
            if (norbero.CenikKatalog is Cenik cenik)
            {
                kodCeniku = cenik.Kod;
            }
            else
            {
                protokol = "Chyba, nazadán ceník pro export katalogu";
                return;
            }

            // As in the Velnolio export, only valid periods are considered; the valid period with
            // the latest PlatnyOd wins. The error text still names price list C
            // whatever kodCeniku holds.
            var ceniky = session.Query<CenikNaObdobi>().Where(x => x.Cenik != null && x.Cenik.Kod == kodCeniku && x.JePlatny).OrderByDescending(x => x.PlatnyOd).FirstOrDefault();
            if (ceniky == null)
            {
                protokol = "Chyba, nenalezen platný ceník C";
                return;
            }
            // Products are chosen by their per-shop KodyEshop row with Exportovat set for this
            // shop. The stock-item and code filters used for Velnolio are not applied.
            var produkty = session.Query<Produkt>().Where(x => x.KodyEshop.Any(y => y.Exportovat && y.Eshop.Oid == norbero.Oid) );

            var katalog = produkty
                .Select(x => new
                {
                    oid = x.Oid,
                    kod = x.Kod,
                    nazev = x.Nazev,
                    skupinaslevy = x.SkupinaSlevy.Kod,
                    cena = x.Ceny.Where(y => y.CenikNaObdobi != null && y.CenikNaObdobi.Oid == ceniky.Oid).Max(z => z.Cena),
                    zustatek = x.SkladoveZustatky.Sum(y => y.ZustatekMnozstvi - y.ObjednaneMnozstvi),
                    ean = x.EAN,
                    vaha = x.VahaKg
                }).ToList();


            var sb = new System.Text.StringBuilder();
            foreach (var p in katalog)
            {
                // Columns: code;name;discount group;price;EAN;weight in kg. Negative prices are
                // written as 0.00. Free stock is computed in the projection but not written, and
                // the weight uses its default ToString in the current culture.
                var radek = string.Join(";",
                    new string[]
                    {
                    p.kod, p.nazev, p.skupinaslevy??"",Math.Max(p.cena,0m).ToString("#0.00") ,p.ean,p.vaha.ToString()
                    }
                    );
                sb.AppendLine(radek);
                pocet++;
            }
            using (var ms = new MemoryStream(System.Text.Encoding.GetEncoding(1250).GetBytes(sb.ToString())))
            {
                norbero.NahrejNaFTP(ms, "eshop/export", "KATALOG.csv", false);
            }

            protokol += $"Vyexportováno {pocet} položek katalogu do souboru {vysledek}{Environment.NewLine}";
        }
    }

    /// <summary>
    /// Builds an XML stock feed for the Kasa shop. It saves the feed to the shop's file store and
    /// uploads it by FTP when those are set, logs a summary and returns the XML. It returns null
    /// when no Kasa record exists.
    /// </summary>
    public static XElement ExportDoKasa(DevExpress.Data.Filtering.CriteriaOperator omezeniProduktu = null)
    {
        string uzivatelskeHlaseni = null;
        int OidSklad = 0;
        XElement vratit = new XElement("Export");
        using (DevExpress.Xpo.Session session = SupervisorCore.GetSession())
        {
            DateTime odKdy = DateTime.Now;
            // Only the first Kasa record is used. Its Sklad limits the stock sum to one warehouse;
            // OidSklad stays 0 when no warehouse is set.
            var eshopMall = session.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Kasa);
            if (eshopMall == null)
            {
                uzivatelskeHlaseni = $"KASA - nenalezen v číselníku Eshopů";
                return null;
            }
            if (eshopMall.Sklad != null)
            {
                OidSklad = eshopMall.Sklad.Oid;
            }
            var produkty = session.Query<Produkt>().Where(x => x.KodyEshop.Any(y => y.Eshop.Oid == eshopMall.Oid && y.Exportovat));
            // Availability is on hand plus in transit minus reserved, summed over the shop's
            // warehouse or over every warehouse when OidSklad is 0. For example, 10 + 2 − 3 = 9.
            var katalog = produkty
                .Select(x => new
                {
                    kod = x.Kod,
                    oidEshop = x.KodyEshop.FirstOrDefault(y => y.Eshop.Oid == eshopMall.Oid).IDEshop,
                    nazev = x.Nazev,
                    nazev2 = x.Nazev2,
                    kDispozici = x.SkladoveZustatky.Where(y => y.Sklad.Oid == OidSklad || OidSklad == 0).Sum(y => y.ZustatekMnozstvi + y.NaCeste - y.RezervaceMnozstvi),
                    ean = x.EAN
                }).ToList();
            foreach (var item in katalog)
            {
                var dostupnost = item.kDispozici;
                // Each Item carries ean, zustatek (two decimals), polozka (product code), nazev
                // and nazev2. No price is exported for this shop.
                XElement evel = new XElement("Item",
                    new XElement("ean", item.ean),
                    new XElement("zustatek", dostupnost.ToString("#0.00")),
                    new XElement("polozka", item.kod),
                    new XElement("nazev", item.nazev),
                    new XElement("nazev2", item.nazev2)
                );
                vratit.Add(evel);
            }
            uzivatelskeHlaseni = $"KASA - vybráno {katalog.Count()} produktů{Environment.NewLine}";
            if (!string.IsNullOrWhiteSpace(eshopMall.SouboroveUloziste))
            {
                string adresar = eshopMall.SouboroveUloziste;
                // A set NazevSouboru is used as the full path as it stands. Only the default name
                // is placed in the SouboroveUloziste folder.
                string soubor = eshopMall.NazevSouboru ?? $"{adresar}\\export_sigma.xml";
                try
                {
                    // Save replaces an existing file. A write error is added to the message
                    // instead of stopping the FTP upload and the log entry.
                    vratit.Save(soubor);
                    uzivatelskeHlaseni += $"{Environment.NewLine}Exportováno do souboru {soubor}";
                }
                catch (Exception ex)
                {
                    uzivatelskeHlaseni += $"{Environment.NewLine}CHYBA při exportu do souboru {soubor}:{Environment.NewLine}{ex.Message}";
                }
            }
            if (!string.IsNullOrWhiteSpace(eshopMall.FTPServer))
            {
                // The FTP upload receives the XElement and returns text that is appended to the
                // message.
                uzivatelskeHlaseni += $"{Environment.NewLine}" + eshopMall.NahrejNaFTP(vratit, false);

            }
            // The log entry is stamped with the time taken before the query ran, not the time the
            // export finished.
            eshopMall.ZalogujExport(uzivatelskeHlaseni, odKdy);

        }
        return vratit;
    }

    /// <summary>
    /// Starts the Dalvotia catalogue export as a background task through BeziciUloha.SpustUlohu.
    /// </summary>
    public static Task<PrubehBehuUlohy> ExportKataloguDalvotia() => BeziciUloha.SpustUlohu(ExportKataloguDalvotia);

    /// <summary>
    /// Task body: stores the protocol in the task log and shows it in a dialog. Any exception
    /// replaces it with an error message.
    /// </summary>
    public static void ExportKataloguDalvotia(PrubehBehuUlohy p)
    {
        string hlaseni = null;
        try
        {
            ExportKataloguDalvotia(ref hlaseni);
        }
        catch (Exception ex)
        {
            hlaseni = $"Neočekávaná chyba:{Environment.NewLine}{ex.Message}";
        }
        p.TextLogu = hlaseni;
        SupervisorCore.ShowDialogMessage(hlaseni);
    }


    /// <summary>
    /// Dalvotia uses the shared CSV catalogue export below.
    /// </summary>
    public static void ExportKataloguDalvotia(ref string protokol) => ExportKataloguCsv(EshopyEnum.Dalvotia, ref protokol);

    /// <summary>
    /// Starts the Skolaservis catalogue export as a background task through BeziciUloha.SpustUlohu.
    /// </summary>
    public static Task<PrubehBehuUlohy> ExportKataloguSkolaservis() => BeziciUloha.SpustUlohu(ExportKataloguSkolaservis);

    /// <summary>
    /// Task body: stores the protocol in the task log and shows it in a dialog. Any exception
    /// replaces it with an error message.
    /// </summary>
    public static void ExportKataloguSkolaservis(PrubehBehuUlohy p)
    {
        string hlaseni = null;
        try
        {
            ExportKataloguSkolaservis(ref hlaseni);
        }
        catch (Exception ex)
        {
            hlaseni = $"Neočekávaná chyba:{Environment.NewLine}{ex.Message}";
        }
        p.TextLogu = hlaseni;
        SupervisorCore.ShowDialogMessage(hlaseni);
    }

    /// <summary>
    /// Skolaservis uses the same shared CSV catalogue export as Dalvotia; only the shop type
    /// differs.
    /// </summary>
    public static void ExportKataloguSkolaservis(ref string protokol) => ExportKataloguCsv(EshopyEnum.Skolaservis, ref protokol);

    /// <summary>
    /// CSV katalog eshopu (kód;název;EAN;cena;k dispozici) z produktů označených k exportu na tento eshop, s cenou
    /// posledního období ceníku katalogu eshopu, nahraný na FTP eshopu (soubor NazevSouboru, jinak KATALOG.csv).
    /// </summary>
    static void ExportKataloguCsv(EshopyEnum typ, ref string protokol)
    {
        using (var session = SupervisorCore.GetSession())
        {
            var eshop = session.Query<Eshop>().FirstOrDefault(x => x.Typ == typ);
            if (eshop?.FTPServer == null)
            {
                protokol = "Chyba, nazadán ftp server pro eshop";
                return;
            }
            // The catalogue price list takes precedence, and the shop's general price list is the
            // fallback.
            var cenik = eshop.CenikKatalog ?? eshop.Cenik;
            if (cenik == null)
            {
                protokol = "Chyba, nazadán ceník pro export katalogu";
                return;
            }
            // Unlike the Velnolio and Norbero exports, JePlatny is not checked here. The period
            // with the latest PlatnyOd is used even if it is not flagged valid.
            var obdobi = session.Query<CenikNaObdobi>().Where(x => x.Cenik != null && x.Cenik.Oid == cenik.Oid).OrderByDescending(x => x.PlatnyOd).FirstOrDefault();
            if (obdobi == null)
            {
                protokol = $"Chyba, nenalezen platný ceník {cenik.Kod}";
                return;
            }
            // Stock here is the sum of MnozstviKDispozici over all warehouse balances; the shop's
            // Sklad is not used as a filter.
            var katalog = session.Query<Produkt>().Where(x => x.KodyEshop.Any(y => y.Exportovat && y.Eshop.Oid == eshop.Oid))
                .Select(x => new
                {
                    kod = x.Kod,
                    nazev = x.Nazev,
                    ean = x.EAN,
                    cena = x.Ceny.Where(y => y.CenikNaObdobi != null && y.CenikNaObdobi.Oid == obdobi.Oid).Max(z => z.Cena),
                    zustatek = x.SkladoveZustatky.Sum(y => y.MnozstviKDispozici)
                }).ToList();
            var sb = new System.Text.StringBuilder();
            foreach (var p in katalog)
                sb.AppendLine(string.Join(";", p.kod, p.nazev, p.ean, Math.Max(p.cena, 0m).ToString("#0.00"), p.zustatek.ToString()));
            // Without NazevSouboru the file is named KATALOG.csv. It goes through the two-argument
            // NahrejNaFTP overload, so the target folder is decided there.
            string soubor = eshop.NazevSouboru ?? "KATALOG.csv";
            using (var ms = new MemoryStream(System.Text.Encoding.GetEncoding(1250).GetBytes(sb.ToString())))
            {
                // The upload result text comes first in the protocol, followed by the count line.
                protokol += eshop.NahrejNaFTP(ms, soubor) + Environment.NewLine;
            }
            protokol += $"Vyexportováno {katalog.Count} položek katalogu do souboru {soubor}{Environment.NewLine}";
            // The logged text is the whole protocol, including whatever the caller passed in
            // through the ref parameter.
            eshop.ZalogujExport(protokol, DateTime.Now);
        }
    }

    /// <summary>
    /// XML feed pro FORDIST: kód, EAN, název, cena posledního období ceníku eshopu a množství k dispozici na skladu
    /// eshopu (všechny sklady, když eshop žádný nemá); uloží se do souborového úložiště a na FTP eshopu, jsou-li zadány.
    /// </summary>
    public static XElement ExportDoFordist(DevExpress.Data.Filtering.CriteriaOperator omezeniProduktu = null)
    {
        // Taken before the queries run, so the log entry is stamped with the export's start time.
        DateTime odKdy = DateTime.Now;
        XElement vratit = new XElement("Export");
        using (DevExpress.Xpo.Session session = SupervisorCore.GetSession())
        {
            var eshop = session.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Fordist);
            if (eshop == null)
                return null;
            // No warehouse on the shop gives 0, which the stock filter below treats as all
            // warehouses.
            int OidSklad = eshop.Sklad?.Oid ?? 0;
            // Selecting Oid before FirstOrDefault gives 0 when no period exists, the same value as
            // a shop without a price list. Validity is not checked, so the latest period by
            // PlatnyOd wins.
            int OidCenikNaObdobi = eshop.Cenik == null ? 0 : session.Query<CenikNaObdobi>().Where(x => x.Cenik.Oid == eshop.Cenik.Oid).OrderByDescending(x => x.PlatnyOd).Select(x => x.Oid).FirstOrDefault();
            var produkty = session.Query<Produkt>().Where(x => x.KodyEshop.Any(y => y.Eshop.Oid == eshop.Oid && y.Exportovat));
            // The optional criteria further narrow the product query. ReferenceEquals is used
            // because CriteriaOperator overloads ==.
            if (!ReferenceEquals(omezeniProduktu, null))
                produkty = produkty.AddWherePart(omezeniProduktu);
            // Stock is the sum of MnozstviKDispozici over the shop's warehouse, or over all
            // warehouses when OidSklad is 0.
            var katalog = produkty.Select(x => new
            {
                kod = x.Kod,
                ean = x.EAN,
                nazev = x.Nazev,
                cena = x.Ceny.Where(y => y.CenikNaObdobi != null && y.CenikNaObdobi.Oid == OidCenikNaObdobi).Max(z => z.Cena),
                kDispozici = x.SkladoveZustatky.Where(y => y.Sklad.Oid == OidSklad || OidSklad == 0).Sum(y => y.MnozstviKDispozici)
            }).ToList();
            foreach (var item in katalog)
            {
                // Item elements use English names: code, ean, name, price and instock. Both
                // numbers have two decimals, and the price is not clamped at zero here.
                vratit.Add(new XElement("Item",
                    new XElement("code", item.kod),
                    new XElement("ean", item.ean),
                    new XElement("name", item.nazev),
                    new XElement("price", item.cena.ToString("#0.00")),
                    new XElement("instock", item.kDispozici.ToString("#0.00"))));
            }
            string hlaseni = $"FORDIST - vybráno {katalog.Count} produktů{Environment.NewLine}";
            if (!string.IsNullOrWhiteSpace(eshop.SouboroveUloziste))
            {
                // The file name defaults to expfordist.xml and is always combined with the file
                // store folder. Save is not wrapped, so a write error propagates before the FTP
                // upload and the log entry.
                string soubor = eshop.NazevSouboru ?? "expfordist.xml";
                vratit.Save(Path.Combine(eshop.SouboroveUloziste, soubor));
                hlaseni += $"Exportováno do souboru {soubor}{Environment.NewLine}";
            }
            if (!string.IsNullOrWhiteSpace(eshop.FTPServer))
                hlaseni += eshop.NahrejNaFTP(vratit, false);
            eshop.ZalogujExport(hlaseni, odKdy);
        }
        return vratit;
    }

    /// <summary>
    /// Builds the Mall price and stock feed and saves and uploads it like the Kasa export. It shows
    /// a wait window for the duration. Errors after the lookup are logged and swallowed, and the
    /// XML built so far is returned.
    /// </summary>
    public static XElement ExportDoMall(DevExpress.Data.Filtering.CriteriaOperator omezeniProduktu = null)
    {
        string uzivatelskeHlaseni = null;
        DateTime odKdy = DateTime.Now;
        // The wait window is shown before the try block. Both exits therefore hide it: the early
        // return does so itself, and every other path uses the call after the catch.
        SupervisorCore.ShowWaitWindow("Exportuji data pro mall.cz ...");
        int OidCenikNaObdobi = 0;
        int OidSklad = 0;

        XElement vratit = new XElement("Export");
        try
        {
            using (DevExpress.Xpo.Session session = SupervisorCore.GetSession())
            {
                var eshopMall = session.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Mall);
                if (eshopMall == null)
                {
                    uzivatelskeHlaseni = $"MALL - nenalezen v číselníku Eshopů";
                    SupervisorCore.HideWaitForm();
                    return null;
                }
                if (eshopMall.Sklad != null)
                {
                    OidSklad = eshopMall.Sklad.Oid;
                }
                // The price period is the latest one by PlatnyOd of the shop's price list. It
                // stays 0 when the shop has no price list or the list has no period.
                if (eshopMall.Cenik != null)
                {
                   var aktualniCenikNaObdobi = session.Query<CenikNaObdobi>()
                                                     .Where(x => x.Cenik.Oid == eshopMall.Cenik.Oid)
                                                     .OrderByDescending(x => x.PlatnyOd).FirstOrDefault();
                    if (aktualniCenikNaObdobi != null)
                    {
                        OidCenikNaObdobi = aktualniCenikNaObdobi.Oid;
                    }
                }
                var produkty = session.Query<Produkt>().Where(x => x.KodyEshop.Any(y => y.Eshop.Oid == eshopMall.Oid && y.Exportovat));
                // Availability is on hand plus in transit minus reserved, as in the Kasa export,
                // limited to the shop's warehouse unless OidSklad is 0.
                var katalog = produkty
                    .Select(x => new
                    {
                        oid = x.Oid,
                        kod = x.Kod,
                        oidEshop = x.KodyEshop.FirstOrDefault(y => y.Eshop.Oid == eshopMall.Oid).IDEshop,
                        nazev = x.Nazev,
                        cena = x.Ceny.Where(y => y.CenikNaObdobi != null && y.CenikNaObdobi.Oid == OidCenikNaObdobi).Max(z => z.Cena),
                        kDispozici = x.SkladoveZustatky.Where(y => y.Sklad.Oid == OidSklad || OidSklad == 0).Sum(y => y.ZustatekMnozstvi + y.NaCeste - y.RezervaceMnozstvi),
                        ean = x.EAN
                    }).ToList();
                foreach (var item in katalog)
                {
                    var dostupnost = item.kDispozici;
                    var cena = item.cena;

                    // Only ean, price and instock are written, both numbers with two decimals.
                    // Products are identified to the shop by EAN alone.
                    XElement evel = new XElement("Item",
                        new XElement("ean", item.ean),
                        new XElement("price", cena.ToString("#0.00")),
                        new XElement("instock", dostupnost.ToString("#0.00"))
                    );
                    vratit.Add(evel);
                }
                uzivatelskeHlaseni = $"MALL - vybráno {katalog.Count()} produktů{Environment.NewLine}";
                if (!string.IsNullOrWhiteSpace(eshopMall.SouboroveUloziste))
                {
                    string adresar = eshopMall.SouboroveUloziste;
                    // The default name already contains the folder. Path.Combine below returns the
                    // second path unchanged when it is rooted.
                    string soubor = eshopMall.NazevSouboru ?? $"{adresar}\\expmall.xml";
                    try
                    {
                        // Save replaces any existing file. Failures are caught here, so the FTP
                        // upload and the log entry still run.
                        vratit.Save(Path.Combine(eshopMall.SouboroveUloziste, soubor));
                        uzivatelskeHlaseni += $"{Environment.NewLine}Exportováno do souboru {soubor}";
                    }
                    catch (Exception ex)
                    {
                        uzivatelskeHlaseni += $"{Environment.NewLine}CHYBA při exportu do souboru {soubor}:{Environment.NewLine}{ex.Message}";
                    }
                }
                if (!string.IsNullOrWhiteSpace(eshopMall.FTPServer))
                {
                    // The FTP upload receives the XElement and returns text that is appended after
                    // a newline.
                    uzivatelskeHlaseni += $"{Environment.NewLine}" + eshopMall.NahrejNaFTP(vratit, false);

                }
                eshopMall.ZalogujExport(uzivatelskeHlaseni, odKdy);
            }
        }
        catch (Exception ex)
        {
            // Exceptions from the query, the upload or the logging are only logged. The caller
            // gets the partly or fully built XML, not null.
            SupervisorCore.LogException(ex);
        }
        // The early return inside try skips this line, so it hides the wait window itself when
        // no Mall record exists.
        SupervisorCore.HideWaitForm();
        return vratit;
    }

    /// <summary>
    /// Sends the whole catalogue of products flagged for e-shop export to the Nordadex endpoint in
    /// one XML post. A log entry is written on the Binargon record only when the post succeeds.
    /// </summary>
    [GodFunction]
    public static void ExportKataloguNordadexFull()
    {
        using (var session = SupervisorCore.GetSession())
        {
            // The Binargon record is read only for logging; the product selection does not depend
            // on it.
            var eshopBinargon = session.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Binargon);
            DateTime odKdy = DateTime.Now;
            var upravene = session.Query<Produkt>()
                                    .Where(x => x.ExportovatDoEshopu);
            // Stock for each product is split into two figures by warehouse code, "1" and "2".
            // These become sklademBaska and sklademCeladna.
            var katalog = upravene
                .Select(x => new
                {
                    produkt = x.Kod,
                    cena = x.Cena,
                    skladem1 = x.SkladoveZustatky.Where(y => y.Sklad.Kod == "1").Sum(y => y.MnozstviKDispozici),
                    skladem2 = x.SkladoveZustatky.Where(y => y.Sklad.Kod == "2").Sum(y => y.MnozstviKDispozici),
                }).ToList();

            // The price is written with XElement's default formatting, not a fixed number of
            // decimals.
            XElement pole = new XElement("export_katalogu_torravio");
            foreach (var item in katalog)
            {
                pole.Add(
                        new XElement("produkt",
                            new XElement("kod", item.produkt),
                            new XElement("cena", item.cena),
                            new XElement("sklademBaska", item.skladem1),
                            new XElement("sklademCeladna", item.skladem2)
                        )
                    );
            }
            // Nothing is posted and nothing is logged when no product qualifies.
            if (katalog.Any())
            {
                // Post returns a bool, and only true leads to a log entry. A false result leaves
                // the shop's export history unchanged.
                var odpoved = Alvilia.Komunikace.EshopNordadex.Post(pole);
                if (odpoved)
                {
                    eshopBinargon.ZalogujExport($"vyexportováno {katalog.Count()} produktů", odKdy);
                }
            }
        }

    }

    /// <summary>
    /// Incremental version of the full Nordadex export. It sends only products changed after the
    /// Binargon record's DatumPoslednihoExportu, in the same XML shape.
    /// </summary>
    [GodFunction]
    public static void ExportKataloguNordadex()
    {
        using (var session = SupervisorCore.GetSession())
        {
            var eshopBinargon = session.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Binargon);
            // The last export date is the lower bound. A product qualifies if its own change date,
            // any stock recalculation or any price recalculation is later than this date.
            var odKdy = eshopBinargon.DatumPoslednihoExportu;
            // Captured before the query and passed to ZalogujExport on success. The timestamp
            // therefore does not fall after changes made while the export was running.
            DateTime doKdy = DateTime.Now;
            var upravene = session.Query<Produkt>()
                                    .Where(x => x.ExportovatDoEshopu && (x.DatumPosledniZmeny > odKdy || x.SkladoveZustatky.Any(y => y.PosledniZmenaNapoctu > odKdy) || x.Ceny.Any(y => y.PosledniZmenaNapoctu > odKdy)));
            var katalog = upravene
                .Select(x => new
                {
                    produkt = x.Kod,
                    cena = x.Cena,
                    skladem1 = x.SkladoveZustatky.Where(y => y.Sklad.Kod == "1").Sum(y => y.MnozstviKDispozici),
                    skladem2 = x.SkladoveZustatky.Where(y => y.Sklad.Kod == "2").Sum(y => y.MnozstviKDispozici),
                }).ToList();
            XElement pole = new XElement("export_katalogu_torravio");
            foreach (var item in katalog)
            {
                pole.Add(
                        new XElement("produkt",
                            new XElement("kod", item.produkt),
                            new XElement("cena", item.cena),
                            new XElement("sklademBaska", item.skladem1),
                            new XElement("sklademCeladna", item.skladem2)
                        )
                    );
            }
            if (katalog.Any())
            {
                // As in the full export, the post happens only when at least one product changed.
                // The log entry is written only when Post returns true.
                var odpoved = Alvilia.Komunikace.EshopNordadex.Post(pole);
                if (odpoved)
                {
                    eshopBinargon.ZalogujExport($"vyexportováno {katalog.Count()} produktů", doKdy);
                }
            }
        }


    }

    /// <summary>
    /// Builds the Galmeria XML feed keyed by supplier code and saves and uploads it like the Mall
    /// export. It shows a wait window, logs and swallows errors, and returns the XML.
    /// </summary>
    public static XElement ExportDoGalmeria(DevExpress.Data.Filtering.CriteriaOperator omezeniProduktu = null)
    {
        string uzivatelskeHlaseni = null;
        SupervisorCore.ShowWaitWindow("Exportuji data pro galmeria group ...");


        XElement vratit = new XElement("Export");
        try
        {
            using (DevExpress.Xpo.Session session = SupervisorCore.GetSession())
            {
                DateTime odKdy = DateTime.Now;
                Eshop eshop = session.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Galmeria);
                if (eshop == null)
                {
                    uzivatelskeHlaseni = $"GALMERIA - nenalezen v číselníku Eshopů";
                    SupervisorCore.HideWaitForm();
                    return null;
                }
                // A null warehouse switches the stock source to the product's own KDispozici
                // instead of summing warehouse balances.
                int? oidSklad = eshop.Sklad?.Oid;
                // The period query is skipped when eshop.Cenik is null, as in the Mall
                // export; a null oidCenikNaObdobi switches the price to Produkt.Cena.
                int? oidCenikNaObdobi = eshop.Cenik == null ? null : session.Query<CenikNaObdobi>()
                                                   .Where(x => x.Cenik.Oid == eshop.Cenik.Oid)
                                                   .OrderByDescending(x => x.PlatnyOd).FirstOrDefault()?.Oid;
                var produkty = session.Query<Produkt>().Where(x => x.KodyEshop.Any(y => y.Eshop.Oid == eshop.Oid && y.Exportovat));
                // The code column is the supplier code (KodDodavatele), not the internal product
                // code. The price comes from the latest period of the shop's price list, or from
                // Produkt.Cena when there is none.
                var katalog = produkty
                    .Select(x => new
                    {
                        oid = x.Oid,
                        kod = x.KodDodavatele,
                        oidEshop = x.KodyEshop.FirstOrDefault(y => y.Eshop.Oid == eshop.Oid).IDEshop,
                        nazev = x.Nazev,
                        vyrobce = x.Vyrobce.Nazev,
                        cena = oidCenikNaObdobi != null ? (x.Ceny.Where(y => y.CenikNaObdobi != null && y.CenikNaObdobi.Oid == oidCenikNaObdobi).Max(z => z.Cena)) : x.Cena,
                        kDispozici = oidSklad != null ? (x.SkladoveZustatky.Where(y => y.Sklad.Oid == oidSklad).Sum(y => y.MnozstviKDispozici)) : x.KDispozici,
                        ean = x.EAN
                    }).ToList();
                foreach (var item in katalog)
                {
                    // The currency is fixed to "Kč" whatever price list is used. A null stock
                    // value is written as 0.00 through GetValueOrDefault.
                    XElement evel = new XElement("Item",
                        new XElement("ean", item.ean),
                        new XElement("koddodavatele", item.kod),
                        new XElement("cena", item.cena.ToString("#0.00")),
                        new XElement("mena", "Kč"),
                        new XElement("nazev", item.nazev),
                        new XElement("vyrobce", item.vyrobce),
                        new XElement("zasoba", item.kDispozici.GetValueOrDefault().ToString("#0.00"))
                    );
                    vratit.Add(evel);
                }
                uzivatelskeHlaseni = $"Galmeria - vybráno {katalog.Count()} produktů{Environment.NewLine}";
                if (!string.IsNullOrWhiteSpace(eshop.SouboroveUloziste))
                {
                    string adresar = eshop.SouboroveUloziste;
                    // As in the Kasa export, a set NazevSouboru is used as the path as it stands,
                    // and only the default is placed in the folder.
                    string soubor = eshop.NazevSouboru ?? $"{adresar}\\expgalmeria.xml";
                    try
                    {
                        // The file is saved to soubor directly, without Path.Combine. A failure is
                        // appended to the message, and the upload still runs.
                        vratit.Save(soubor);
                        uzivatelskeHlaseni += $"{Environment.NewLine}Exportováno do souboru {soubor}";
                    }
                    catch (Exception ex)
                    {
                        uzivatelskeHlaseni += $"{Environment.NewLine}CHYBA při exportu do souboru {soubor}:{Environment.NewLine}{ex.Message}";
                    }
                }
                if (!string.IsNullOrWhiteSpace(eshop.FTPServer))
                {
                    uzivatelskeHlaseni += $"{Environment.NewLine}" + eshop.NahrejNaFTP(vratit, false);

                }
                // The log entry is stamped with the time taken before the queries ran.
                eshop.ZalogujExport(uzivatelskeHlaseni, odKdy);
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged, and the method still hides the wait window and returns
            // vratit.
            SupervisorCore.LogException(ex);
        }
        SupervisorCore.HideWaitForm();
        return vratit;
    }


    /// <summary>
    /// Each branch checks the type and, for some types, the client flag; only the Tordevel and
    /// Fastcentrik branches use produkty and full, and the task-based exports are awaited while the
    /// others run synchronously.
    /// </summary>
    public static async Task SynchronizaceProduktuSEshopem(EshopyEnum eshop, IEnumerable<int> produkty, bool full)
    {
        // The branches are independent if statements, and at most one can match a given value.
        if (eshop == EshopyEnum.Velnolio)
        {
            await ExportKataloguYpsilon();
        }

        if (eshop == EshopyEnum.Norbero)
        {
            await ExportKataloguNorbero();
        }

        // Dalvotia runs only when the installation-wide JeDalvotia flag is set. A Binargon value
        // likewise needs JeNordadex, and Tordevel needs JeBrirovan.
        if (eshop == EshopyEnum.Dalvotia && SupervisorKlasikCore.JeDalvotia)
        {
            await ExportKataloguDalvotia();
        }

        if (eshop == EshopyEnum.Binargon && SupervisorKlasikCore.JeNordadex)
        {
            ExportKataloguNordadex();
        }

        if (eshop == EshopyEnum.Galmeria)
        {
            ExportDoGalmeria();
        }

        if (eshop == EshopyEnum.Mall)
        {
            ExportDoMall();
        }
        if (eshop == EshopyEnum.Kasa)
        {
            ExportDoKasa();
        }

        // The Tordevel branch does anything only on a full run.
        if (eshop == EshopyEnum.Tordevel && SupervisorKlasikCore.JeBrirovan && full)
        {
            // A non-empty product list imports just those products. A null or empty list imports
            // the whole catalogue and then runs the full catalogue export.
            if (produkty?.Any() ?? false)
            {

                await BLYpsilon.ImportZEshopTordevelKatalog(true, produkty);
            }
            else
            {
                await BLYpsilon.ImportZEshopTordevelKatalog(true, null);
                await BLYpsilon.ExportKataloguFull();
            }
        }
        // A full run exports the given products, or passes null when no list is given. A partial
        // run sends only changed products and ignores the list.
        if (eshop == EshopyEnum.Fastcentrik)
        {
            if (full)
            {
                await KomunikaceSFastcentrikemV2.ExportDoFastCentrinkuFullAsync(produkty?.ToArray());
            }
            else
            {
                KomunikaceSFastcentrikemV2.ExportDoFastCentrinkuPouzeZmenenych();
            }
        }
        // B2BPneu receives only product availability, through the older Fastcentrik communication
        // class.
        if (eshop == EshopyEnum.B2BPneu)
        {
            KomunikaceSFastcentrikem.ExportDostupnostiZboziDoB2BPneu();
        }
    }

}
