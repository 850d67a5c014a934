/*
 * Turns Upgates e-shop order data into order lines and imports the shop's product categories. The
 * order helpers take an ObjednavkaDosla already bound to a session and add PozadavekNaProdukt rows
 * for goods and shipping, with rules chosen by the order's series code in objednavka.Rada.Rada;
 * none of them saves anything itself. The category import reads the credentials of the first
 * Upgates shop marked for import and walks the API page by page. It hands each category to
 * ImportAktualizaceKategoriiUpgates, which opens its own data space, upserts the category by Kod,
 * links its parent and image, and saves. The shop record is saved only when every category call
 * reports success.
 */
using Torravio.Framework;
using Torravio.WMS;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Category = Alvilia.Komunikace.Core.UpgatesEshopAPI.UpgatesEshopProductsAPI.Category;
using static Alvilia.Komunikace.Core.UpgatesEshopAPI;
using static Alvilia.Komunikace.Core.UpgatesEshopAPI.Orders;
using static Alvilia.Komunikace.Core.UpgatesEshopAPI.UpgatesEshopProductsAPI;

namespace Alvilia.Aplikace;

public static partial class KomunikaceUpgatesEshop
{
    #region funkce
    /// <summary>
    /// Adds the shipping charge as an order line. If the order has no delivery method yet, the
    /// line's product comes from the shop's code mapping. If the order already has a delivery
    /// method, its product is used, and only when the charge is positive.
    /// </summary>
    private static void DoplDopravne(Eshop eshop, Shipment shipment, ObjednavkaDosla objednavka)
    {
        DatovyProstor? datovyProstor = objednavka?.DatovyProstor;
        Session? session = objednavka?.Session;
        if (objednavka.ZpusobDodani == null)
        {
            var kod = shipment.Code?.ToLower();
            // The mapping matches IDEshop to the shipment code case-insensitively and only within
            // this shop. An empty code skips the query and leaves the line without a product; the
            // line is still created.
            Produkt produkt = string.IsNullOrEmpty(kod) ? null : session.Query<KodProduktuEshop>().Where(x => x.IDEshop.ToLower() == kod.ToLower() && x.Eshop.Oid == eshop.Oid).Select(x => x.Produkt).FirstOrDefault();

            // Setting Doklad at construction attaches the line to the order in the same session,
            // so it is committed together with the order.
            PozadavekNaProdukt pozadavek = new PozadavekNaProdukt(session) { Doklad = objednavka };
            pozadavek.Produkt = produkt;
            if (!string.IsNullOrWhiteSpace(shipment.Name))
            {
                pozadavek.Text1 = shipment.Name;
            }

            pozadavek.Mnozstvi = 1;
            pozadavek.CenaVynos = Convert.ToDecimal(shipment.Price);
        }
        else
        {
            if (objednavka.ZpusobDodani.Produkt != null)
            {
                // A free shipment (price 0 or less) adds no line when a delivery method exists, so
                // orders with free delivery carry no zero-value shipping row.
                if (shipment.Price > 0)
                {
                    PozadavekNaProdukt pozadavek = new PozadavekNaProdukt(session) { Doklad = objednavka };
                    pozadavek.Produkt = objednavka.ZpusobDodani.Produkt;
                    if (!string.IsNullOrWhiteSpace(shipment.Name))
                    {
                        pozadavek.Text1 = shipment.Name;
                    }

                    pozadavek.Mnozstvi = 1;
                    pozadavek.CenaVynos = Convert.ToDecimal(shipment.Price);
                }
            }
        }
    }

    /// <summary>
    /// Builds one order line per Upgates product, except skipped coupons. The out flag starts true
    /// and turns false as soon as any line falls below the required margin. The flag is not set
    /// back to true for later lines, so one low line decides the result.
    /// </summary>
    private static void NactiProduktyBkshop(Order order, ObjednavkaDosla objednavka, Sklad? sklad, bool kontrolaMarze, double? procentaMarze, out bool nizkamarze)
    {
        nizkamarze = true;
        DatovyProstor? datovyProstor = objednavka?.DatovyProstor;
        Session? session = objednavka?.Session;
        // Each coupon or discount rule applies only to its own series, and the title must match
        // exactly, case included.
        foreach (var item in order.Products)
        {
            if ((objednavka.Rada.Rada == "L7") && (item.Title == "kupón"))
            {// přeskočení kupónu
                continue;
            }

            PozadavekNaProdukt pozadavek = new PozadavekNaProdukt(session);
            pozadavek.Doklad = objednavka;
            var produktcode = item.Code;
            var nazev = item.Title;
            var quantity = (double)item.Quantity;
            var jcbezdph = (decimal)item.PricePerUnit;
            if ((objednavka.Rada.Rada == "L8") && (item.Title == "Total discount"))
            {// sleva SK
                // Rewriting the code makes the discount line resolve to the product whose Kod is
                // "Sleva" instead of the shop's own item code.
                produktcode = "Sleva";
            }

            if ((objednavka.Rada.Rada == "L13") && (item.Title == "Discount conform cod reducere: xxxxxxxxrte"))
            {// sleva RO
                produktcode = "Sleva";
            }

            if ((objednavka.Rada.Rada == "L14") && (item.Title == "Kupon kedvezmény: xxxxxxxti"))
            {// sleva HU
                produktcode = "Sleva";
            }

            // Lookup is by exact Kod. When no product matches, the line is still created with only
            // text, quantity and price.
            var prod = datovyProstor.Session.Query<Produkt>().Where(x => x.Kod == produktcode).FirstOrDefault();
            if (prod != null)
            {
                pozadavek.Produkt = prod;
            }
            if (sklad != null)
            {
                pozadavek.Sklad = sklad;
            }
            // Requested and actual quantity are set to the same value. For example, Quantity 2
            // gives Pozadovano = Mnozstvi = 2.
            pozadavek.Pozadovano = pozadavek.Mnozstvi = quantity;
            // PricePerUnit is stored as the revenue price without conversion.
            pozadavek.CenaVynos = jcbezdph;
            if (nazev != null)
            {
                pozadavek.Text1 = nazev;
            }

            if (kontrolaMarze)
            {
                // A null or non-positive margin limit disables the check. A nullable comparison
                // with null is false.
                if (procentaMarze > 0)
                {
                    // Example: with procentaMarze 15 and a line margin of 12, the line gets the
                    // note "Marže < 15 %" and nizkamarze becomes false.
                    if (pozadavek.MarzeProcenta < procentaMarze)
                    {
                        nizkamarze = false;
                        pozadavek.Poznamka = string.Format("Marže < {0} %", procentaMarze);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shipping handling for the series-based shops. Series L7, and series L13, L14 and L15, only
    /// set the order's delivery method from a fixed code, with a fallback, and add no shipping
    /// line. All other series follow the same rules as DoplDopravne.
    /// </summary>
    private static void DoplDopravneBkshop(Eshop eshop, Shipment shipment, ObjednavkaDosla objednavka)
    {
        DatovyProstor? datovyProstor = objednavka?.DatovyProstor;
        Session? session = objednavka?.Session;
        if (objednavka.Rada.Rada == "L7")
        {
            var zpusobDodani = session.Query<ZpusobDodani>().Where(x => x.Kod.ToLower() == "ALZA").FirstOrDefault();
            // ak nenajde zahardkodeny, skusi najst v hodnote zaznamu EshopZpusobDodaniUhrady.kod  (tak to bolo pred tym ako som si v ZpusobDodani hardkodol konkretne "kody")
            if (zpusobDodani == null)
            {
                // The fallback takes the first shop delivery/payment mapping whose Kod equals the
                // shipment name case-insensitively and which has a delivery method.
                var starykod = eshop.ZpusobyDodaniUhrady.FirstOrDefault(x => x.Kod?.ToLower() == shipment.Name?.ToLower() && x.ZpusobDodani != null);
                zpusobDodani = starykod?.ZpusobDodani;
            }
            // Assigned even when both lookups fail, which overwrites any earlier value with null.
            objednavka.ZpusobDodani = zpusobDodani;
        }
        else
        {
            if (objednavka.Rada.Rada == "L13" || objednavka.Rada.Rada == "L14" || objednavka.Rada.Rada == "L15")
            {
                var zpusobDodani = session.Query<ZpusobDodani>().Where(x => x.Kod.ToLower() == "PREPRAVA").FirstOrDefault();
                // ak nenajde zahardkodeny, skusi najst v hodnote zaznamu EshopZpusobDodaniUhrady.kod  (tak to bolo pred tym ako som si v ZpusobDodani hardkodol konkretne "kody")
                if (zpusobDodani == null)
                {
                    var starykod = eshop.ZpusobyDodaniUhrady.FirstOrDefault(x => x.Kod?.ToLower() == shipment.Name?.ToLower() && x.ZpusobDodani != null);
                    zpusobDodani = starykod?.ZpusobDodani;
                }
                objednavka.ZpusobDodani = zpusobDodani;
            }
            else
            {
                if (objednavka.ZpusobDodani == null)
                {
                    var kod = shipment.Code?.ToLower();
                    // Unlike in DoplDopravne, this query runs even when the shipment code is
                    // empty.
                    Produkt produkt = session.Query<KodProduktuEshop>().Where(x => x.IDEshop.ToLower() == kod && x.Eshop.Oid == eshop.Oid).Select(x => x.Produkt).FirstOrDefault();

                    PozadavekNaProdukt pozadavek = new PozadavekNaProdukt(session) { Doklad = objednavka };
                    pozadavek.Produkt = produkt;
                    if (!string.IsNullOrWhiteSpace(shipment.Name))
                    {
                        pozadavek.Text1 = shipment.Name;
                    }

                    pozadavek.Mnozstvi = 1;
                    pozadavek.CenaVynos = Convert.ToDecimal(shipment.Price);
                }
                else
                {
                    if (objednavka.ZpusobDodani.Produkt != null)
                    {
                        if (shipment.Price > 0)
                        {
                            PozadavekNaProdukt pozadavek = new PozadavekNaProdukt(session) { Doklad = objednavka };
                            pozadavek.Produkt = objednavka.ZpusobDodani.Produkt;
                            if (!string.IsNullOrWhiteSpace(shipment.Name))
                            {
                                pozadavek.Text1 = shipment.Name;
                            }

                            pozadavek.Mnozstvi = 1;
                            pozadavek.CenaVynos = Convert.ToDecimal(shipment.Price);
                        }
                    }
                }
            }
        }
    }
    #endregion
#region .
    /// <summary>
    /// Entry point with no arguments. It passes null, so the date falls back to today.
    /// </summary>
    [GodFunction]
    public static Task ImportKategoriiZUpgatesEshop() => ImportKategoriiUpgates(null);

    public static async Task ImportKategoriiUpgates(DateTime? odData)
    {
        string username = string.Empty,
            token = string.Empty,
            apiurl = string.Empty;

        DateTime odDat = odData ?? DateTime.Today;
        using (var session = SupervisorCore.GetSession())
        {
            // Only one shop is used: the first Upgates shop flagged for import, even if several
            // qualify.
            if (session.Query<Eshop>().Any(x => x.Typ == EshopyEnum.Upgates && x.Importovat))
            {
                DateTime zacatek = DateTime.Now;
                var eshop = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Upgates && x.Importovat).FirstOrDefault();
                username = eshop?.ApiUserName;
                token = eshop?.Token;
                apiurl = eshop?.APIUrlImport;
                // Each missing credential logs at Info level and ends the import before any API
                // call is made.
                if (string.IsNullOrEmpty(token))
                {
                    SupervisorCore.LogEvent("Import kategorií z Upgates API se nezdařil", $"Nevyplněn API token pro import z Upgates API", LogSeverityEnum.Info);
                    return;
                }
                if (string.IsNullOrEmpty(username))
                {
                    SupervisorCore.LogEvent("Import kategorií z Upgates API se nezdařil", $"Nevyplněn API username pro import z Upgates API", LogSeverityEnum.Info);
                    return;
                }
                if (string.IsNullOrEmpty(apiurl))
                {
                    SupervisorCore.LogEvent("Import kategorií z Upgates API se nezdařil", $"Nevyplněn API addresa pro import z Upgates API", LogSeverityEnum.Info);
                    return;
                }
                using (var upgatesApi = new Alvilia.Komunikace.Core.UpgatesEshopAPI(token, username, apiurl))
                {
                    // Page 1 is fetched once to learn NumberOfPages and is reused in the loop. For
                    // 3 pages, page 1 is loaded here and pages 2 and 3 are loaded inside the loop.
                    var allKategorie = await upgatesApi.GetCategoriesAsync(1);
                    var pages = allKategorie.NumberOfPages;
                    bool ulozit = true;

                    for (int i = 1; i <= pages; i++)
                    {
                        if (i > 1)
                        {
                            allKategorie = await upgatesApi.GetCategoriesAsync(i);
                        }
                        foreach (var item in allKategorie.Categories)
                        {
                            // The non-short-circuit &= means every remaining category is still
                            // imported after a failure; only the final flag remembers the failure.
                            ulozit &= await ImportAktualizaceKategoriiUpgates(item);
                        }
                    }

                    if (ulozit)
                    {
                        // The shop is saved only if all categories succeeded. Categories that did
                        // save stay saved either way, because each one commits in its own data
                        // space.
                        eshop.Save();
                        SupervisorCore.LogEvent("Dokončen import kategorií z API Upgates", "", LogSeverityEnum.Info);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Imports or updates one category in a fresh data space and returns false on any failed save
    /// or exception. Failures are logged, not rethrown.
    /// </summary>
    static async Task<bool> ImportAktualizaceKategoriiUpgates(Category category)
    {
        string log = "";
        bool ulozit = true;
        long? Code = category.CategoryId;
        using (var session = new DatovyProstor<KategorieProduktu>(null, true))
        {
            try
            {
                try
                {
                    // Muting is paired with Talk in the finally block, so it is undone even when
                    // an exception escapes the inner catch.
                    SupervisorCore.Mute();
                    // All coded categories are reloaded for every call, so categories saved by
                    // earlier calls in the same import can be found as parents. ToDictionary
                    // throws on a duplicate Kod; the catch below turns that into a false result.
                    var kategories = session.Query<KategorieProduktu>().Where(x => x.Kod != null).ToArray().ToDictionary(x => x.Kod);

                    // A null category.Code makes TryGetValue throw ArgumentNullException, which is
                    // caught below as a failed import.
                    kategories.TryGetValue(category.Code, out var kat);
                    if (kat == null)
                    {
                        // A new category is added to the dictionary so that a category naming
                        // itself as parent resolves to it.
                        kat = new KategorieProduktu(session) { CiziOid = category.CategoryId.ToString(), Kod = category.Code };
                        kategories.Add(kat.Kod, kat);
                    }
                    kat.Poradi = category.Position;
                    // Only the Czech description is used. Without one, a placeholder name is
                    // stored.
                    kat.Nazev = category.Descriptions.FirstOrDefault(x => x.Language == "cs")?.Name ?? "Neznámý název kategorie IMPORT UPGATES";
                    kat.SkrytNaEshopu = !category.ActiveYn;


                    string parentCode = null;
                    parentCode = category.ParentCode ?? null;
                    // The parent is linked only if it already exists. A parent that arrives later
                    // in the import is not linked on this run.
                    if (parentCode != null && kategories.TryGetValue(parentCode, out var parent))
                        kat.Parent = parent;

                    // Only the first image with a URL is used. The file is uploaded if the gallery
                    // is empty, and replaced only when the stored URL differs.
                    var fotogalerie = category.Images.FirstOrDefault(x => x.Url != null)?.Url;
                    if (fotogalerie != null)
                    {
                        var rada = kat.DejFotogalerii();
                        if (rada != null)
                        {
                            var soubor = rada.Soubory.FirstOrDefault()?.Soubor;
                            if (soubor == null)
                            {
                                soubor = await DokumentyHelperCore.Implementace.NahrejSouborDoSlozky(fotogalerie.ToString(), rada);
                            }
                            else
                            {
                                if (soubor.UrlAktualniVerze != fotogalerie.ToString())
                                {
                                    await DokumentyHelperCore.Implementace.PrehrejSoubor(soubor, fotogalerie.ToString());
                                }
                            }
                            kat.GUID.Obrazek = soubor;
                        }
                    }
                    // The save is skipped when nothing changed, which keeps a repeated import of
                    // unchanged data from writing.
                    if (ulozit && session.NumberOfObjectsToCommit > 0)
                    {
                        if (!session.Save(true))
                        {
                            log += session.Exception?.ToStringAdv() ?? $" neopdařilo se uložit kategorii {Code}";
                            if (session.Exception != null)
                            {
                                SupervisorCore.LogException(session.Exception, LogSeverityEnum.Chyba);
                            }
                            ulozit = false;
                        }

                    }

                }
                catch (Exception exxx)
                {
                    SupervisorCore.LogException(exxx, LogSeverityEnum.Chyba);
                    log += $"Nepodařil se import kategorie {Code}" + exxx.ToStringAdv();
                    ulozit = false;
                }

            }
            finally
            {
                SupervisorCore.Talk();
            }
        }

        return ulozit;
    }
#endregion
}
