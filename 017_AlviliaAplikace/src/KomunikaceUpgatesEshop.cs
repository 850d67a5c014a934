using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static Alvilia.Komunikace.Core.UpgatesEshopAPI.UpgatesEshopProductsAPI;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída pro integraci s Upgates API.
    /// Zajišťuje stahování a zpracování produktů a objednávek.
    /// </summary>
    public static partial class KomunikaceUpgatesEshop
    {
        /// <summary>
        /// Zahájí import produktového katalogu z Upgates API.
        /// </summary>
        [GodFunction]
        public static async Task ImportProduktuZUpgatesEshop()
        {
            await ImportProduktuUpgatesFromDate(null);
        }

        /// <summary>
        /// Zahájí aktulizaci produktového katalogu z Upgates API.
        /// </summary>
        [GodFunction]
        public static async Task ImportPrezehleniProduktuZUpgatesEshop()
        {
            await AktualizaceProduktuZUpgatesEshop();
        }

        /// <summary>
        /// Zahájí aktualizaci importovaného produktu v upgates eshop
        /// </summary>
        /// <param name="product">Produkt z upgates api</param>
        private static async Task<bool> ImportAktualizaceProduktuUpgates(Product product)
        {
            return true;
        }

        private static async Task<bool> ZpracovaniImportovanychProduktu(Alvilia.Komunikace.Core.UpgatesEshopAPI.ProductResponse product)
        {
            string log = "";
            bool result = true;

            string productCode = product.Code;
            using (DatovyProstor<Produkt> session = new DatovyProstor<Produkt>(null, true))
                try
                {
                    // Mute is paired with Talk in finally, so logging is switched back on even
                    // after a failure.
                    SupervisorCore.Mute();

                    // When the shop did not insert the product, its messages are logged and
                    // nothing is saved in Torravio.
                    if (!product.InsertedYn)
                    {
                        log = log + (session.Exception?.ToStringAdv() ?? ("Produkt " + productCode + " nebyl naimportován. Popis chyb: "));
                        if (product.Messages.Count > 0)
                        {
                            foreach (var message in product.Messages)
                            {
                                log = log + message.Level + ": " + message.Property + " - " + message.Message + ";\n";
                            }
                        }

                        SupervisorCore.LogEvent("Založení produktů na Upgates API se nezdařilo", log);
                        result = false;
                        return result;
                    }

                    // Aktualizace IdEshop v Aplexu
                    var produktTorravio = session.Query<Produkt>().FirstOrDefault(x => x.Kod == product.Code); // najdu produkt podle kódu
                    if (produktTorravio != null)
                    {
                        // The shop's ProductId is stored both as CiziOid and as IDpolozkyEshop.
                        produktTorravio.CiziOid = product.ProductId.ToString();
                        produktTorravio.IDpolozkyEshop = product.ProductId.ToString();
                        produktTorravio.Url = product.ProductUrl;
                    }

                    // The save runs only when the code lookup found a product and something
                    // changed. Otherwise the method returns true without logging.
                    if (result && session.NumberOfObjectsToCommit > 0)
                    {
                        // With allowExceptions the save reports failure through its return value
                        // and session.Exception.
                        if (session.Save())
                        {
                            log = log + (session.Exception?.ToStringAdv() ?? ("Produkt " + productCode + " byl naimportován."));
                            if (product.Messages.Count > 0)
                            {
                                foreach (var message in product.Messages)
                                {
                                    log = log + message.Level + ": " + message.Property + " - " + message.Message + ";\n";
                                }
                            }

                            SupervisorCore.LogEvent("Založení produktů na Upgates API proběhlo v pořádku", log);
                        }
                        else
                        {
                            log = log + " Nepodařil se uložit import produktu " + productCode + session.Exception?.ToStringAdv();
                            if (session.Exception != null) SupervisorCore.LogException(session.Exception);
                            SupervisorCore.LogEvent("Založení produktů na Upgates API proběhlo, ale nedošlo k uložení IdEshop do Aplexu z důvodu chyby", log);
                            result = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                    log = log + "Nepodařil se uložit import produktu " + productCode + ex.ToStringAdv();
                    result = false;
                }
                finally
                {SupervisorCore.Talk();}
            return result;
        }

        /// <summary>
        /// Zahájí import produktového katalogu z Upgates API.
        /// </summary>
        [GodFunction]
        public static async Task ImportProduktuZUpgatesEshopFirst()
        {
            await ImportProduktuZUpgatesEshop(false);
        }

        /// <summary>
        /// Importuje/ověřuje produkty z Upgates API.
        ///  --- funguje dobře při jednom eshopu ---
        /// </summary>
        public static async Task ImportProduktuZUpgatesEshop(bool onlyCreate = false)
        {
            string log = "Začátek importu katalogu zboží v " + DateTime.Now.ToString() + Environment.NewLine;
            SupervisorCore.LogEvent("Spuštění funkce ImportProduktuZUpgatesEshopFirst", log);
            log = "";
            // Načtení údajů z aktivního Upgates e-shopu
            var (apiLogin, apiURL, apiPassword, datumPoslednihoImportu) = ZiskatAPIUdaje();
            // All three values must be non-empty, otherwise the import stops before any call to
            // the API.
            if (string.IsNullOrEmpty(apiLogin) || string.IsNullOrEmpty(apiURL) || string.IsNullOrEmpty(apiPassword))
            {
                SupervisorCore.LogEvent("Import produktu z Upgates API se nezdařil", "Chybí API přihlašovací údaje.");
                return;
            }

            SortedSet<string> existujiciKodyProduktu = ZiskatExistujiciKodyProduktu();

            using var upgatesApi = new Alvilia.Komunikace.Core.UpgatesEshopAPI(apiURL, apiLogin, apiPassword);

            var allProducts = await upgatesApi.GetProductsAsync(1);

            // Page 1 is fetched before the loop so that NumberOfPages is known. Each later page is
            // fetched at the top of its own pass. If NumberOfPages is 0 the loop never runs and
            // nothing is imported.
            for (int currentPage = 1; currentPage <= allProducts.NumberOfPages ; currentPage++) //Pokud je víc než 200 produktů
            {
                if (currentPage > 1) { allProducts = await upgatesApi.GetProductsAsync(currentPage); }

                // Each page gets its own session and its own save. Pages already saved stay
                // committed if a later page throws.
                using (DatovyProstor<Produkt> session = new DatovyProstor<Produkt>(null, true))
                {
                    try
                    {
                        SupervisorCore.Mute();
                        // Import produktů
                        await CreateOrUpdateProductsAsync(log, session, allProducts, existujiciKodyProduktu, onlyCreate);

                        // This runs after CreateOrUpdateProductsAsync on the same session. It
                        // finds the products just created by code through that session, before
                        // anything is saved.
                        await UpdateProductDetailsAsync(log, session, allProducts);
                    }
                    catch (Exception ex)
                    {
                        log = log + "Nepodařil se import zboží: " + ex.Message + Environment.NewLine;
                    }
                    finally
                    {
                        SupervisorCore.Talk();
                    }

                    // Uložení
                    if (!session.Save()) throw session.Exception;
                }
            }
            SupervisorCore.LogEvent("Dokončen import katalogu zboží z API Upgates", log);

        }

        /// <summary>
        /// Získá API údaje z konfigurace Upgates e-shopu.
        /// </summary>
        private static (string Login, string URL, string Password, DateTime DatumPoslednihoImportu) ZiskatAPIUdaje()
        {
            using (DatovyProstor<Eshop> eshopSession = new DatovyProstor<Eshop>(null, true))
            {
                // Only the first Upgates e-shop marked for import is used. A second such e-shop is
                // ignored.
                var eshop = eshopSession.Query<Eshop>()
                    .FirstOrDefault(x => x.Typ == EshopyEnum.Upgates && x.Importovat);

                // Without a matching e-shop, nulls come back and the caller stops at its empty
                // check.
                return eshop == null
                    ? (null, null, null, DateTime.Today)
                    : (eshop.ApiUserName, eshop.Token, eshop.APIUrlImport, eshop?.DatumPoslednihoImportu ?? DateTime.Today);
            }
        }

        /// <summary>
        /// Načte všechny existující kódy produktů do seřazené množiny pro rychlé porovnání.
        /// </summary>
        private static SortedSet<string> ZiskatExistujiciKodyProduktu()
        {
            using (var session = new DatovyProstor<Produkt>(null, true))
            {
                // Null codes are left out and duplicates are dropped, giving one ordered set for
                // quick lookups by code.
                return new SortedSet<string>(
                    session.Query<Produkt>()
                        .Where(x => x.Kod != null)
                        .Select(x => x.Kod)
                        .Distinct()
                );
            }
        }

        /// <summary>
        /// Vytvoří nebo aktualizuje produkty s optimalizovaným dotazováním na ceny.
        /// </summary>
        private static async Task CreateOrUpdateProductsAsync(string log, DatovyProstor<Produkt> session, ProductList allProducts, SortedSet<string> existujiciKodyProduktu, bool onlyCreate)
        {            
            try
            {
                SupervisorCore.Mute();
                // Dotaz na všechny platné ceníky najednou
                var platneCeniky = session.Query<CenikNaObdobi>()
                    .Where(x => x.PlatnyOd <= DateTime.Now && DateTime.Today <= x.PlatnyDo)
                    .ToList()
                    .GroupBy(x => x.Cenik.Nazev)
                    .ToDictionary(g => g.Key, g => g.First());
                
                // Načtu všechny existující kategorie najednou a uložím do Dictionary pro rychlé porovnání
                Dictionary<string, KategorieProduktu> existujiciKategorie = session.Query<KategorieProduktu>()
                        .Where(x => x.Kod != null)
                        .ToDictionary(x => x.Kod);


                // The DlKod of the country with code "cz" is used. When there is no such country,
                // the preferred locale from settings is used instead.
                string dlKodCzk = session.Query<Zeme>().FirstOrDefault(x => x.Kod.ToLower() == "cz")?.Kod ?? System.Globalization.CultureInfo.CurrentCulture.Name;

                // Zpracování produktů
                foreach (var product in allProducts.Products)
                {
                    try
                    {
                        SupervisorCore.Mute();
                       
                        // Najít nebo vytvořit produkt
                        var produkt = NajitNeboVytvoritProdukt(log, session, product);
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex);
                        log = log + "Nepodařil se import zboží: " + ex.Message + Environment.NewLine;
                    }
                    finally
                    {
                        SupervisorCore.Talk();
                    }
                }
            } catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                log = log + "Nepodařil se import zboží saveTime: " + ex.Message + Environment.NewLine;
            }
        }

        /// <summary>
        /// Najde existující produkt nebo vytvoří nový.
        /// </summary>
        private static Produkt NajitNeboVytvoritProdukt(string log, DatovyProstor<Produkt> session, Product product)
        {
            // Products are matched on Kod equal to the shop code. A duplicate code in Torravio
            // matches only the first product found.
            var produkt = session.Query<Produkt>().FirstOrDefault(x => x.Kod == product.Code);

            if (produkt == null)
            {
                produkt = new Produkt(session.Session)
                {
                    Kod = product.Code, MS = session.Session.GetObjectByKey<MaterialovaSkupina>(1),
                    Jednotka = session.Session.GetObjectByKey<Jednotka>(1)
                };
            }

            // Every imported product is set to the base VAT rate, whatever its earlier rate was.
            produkt.DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba;
            produkt.KodDodavatele = product.Metas
                .FirstOrDefault(x => x.Key == "custom_key_1")?
                .Value.SubstringEx(100);
            produkt.EAN = product.Ean;
            // A product with no Czech description gets a placeholder name instead of null.
            produkt.Nazev = product.Descriptions.FirstOrDefault(x => x.Language == "cs")?.Title ?? "Neznámý název produktu";
            // CiziOid holds the shop's product id, so later lookups can match this product to the
            // shop.
            produkt.CiziOid = product.ProductId;
            produkt.JePlatny = product.ActiveYn;
            // The weight is divided by 1000 before it is stored as kilograms, for example 2500
            // becomes 2.5. A missing weight gives 0.
            produkt.VahaKg = (double?)product.Weight / 1000 ?? 0;
            produkt.Url = product.AdminUrl;

            string jedn = product.Descriptions.FirstOrDefault(el => el.Language == "cs")?.Unit;
            // When the Czech description has no unit, the product keeps its current unit.
            if (jedn != null)
            {
                var stairof = session.Query<Jednotka>().Where(el => el.Kod == jedn).FirstOrDefault();
                if (stairof != null)
                {
                    produkt.Jednotka = stairof;
                }
                else
                {
                    // nemám jednotku => default
                    produkt.Jednotka = produkt.Session.GetObjectByKey<Jednotka>(1); // 1 kd default pro ks
                }
            }
            return produkt;
        }


        private static async Task UpdateProductDetailsAsync(string log, DatovyProstor<Produkt> session, ProductList allProducts)
        {
            // Category codes are loaded once per page, so categories added while the page is
            // processed are not seen.
            var platneCenik = session.Query<Zeme>().FirstOrDefault(x => x.Kod.ToLower() == "pl");
            var kategorie = session.Query<KategorieProduktu>()
                .Where(x => x.Kod != null)
                .ToDictionary(x => x.Kod);

            foreach (var product in allProducts.Products)
            {
                try
                {
                    SupervisorCore.Mute();
                    var produkt = session.Query<Produkt>().FirstOrDefault(x => x.Kod == product.Code);
                    // Products that could not be found or created are skipped without a log entry.
                    if (produkt == null) continue;


                    // Import kategorií - optimalizovaný přístup
                    ImportovatKategorie(session, produkt, product, kategorie);

                    // Import cen - optimalizovaný přístup
                    ImportovatCeny(session, produkt, product);

                    // Import obrázků
                    await ImportovatObrazky(produkt, product);
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                    log = log + "Nepodařil se import zboží " + product.Code + ": " + ex.Message + Environment.NewLine;
                }
                finally
                {
                    SupervisorCore.Talk();
                }
            }
        }

        /// <summary>
        /// Importuje kategorie pro produkt s optimalizovaným dotazováním.
        /// </summary>
        private static void ImportovatKategorie(DatovyProstor<Produkt> session, Produkt produkt, Product product, Dictionary<string, KategorieProduktu> kategorie)
        {
            // Hlavní kategorie
            string kategorieCode = product.Categories.FirstOrDefault(x => x.MainYn)?.Code;

            // Only the category marked as main is linked, and only when its code already exists in
            // Torravio. Unknown codes are ignored.
            if (string.IsNullOrEmpty(kategorieCode)) return;

            if (kategorie.TryGetValue(kategorieCode, out var katProduktu) && !produkt.Kategorie.Any(x => x.Kategorie == katProduktu))
            {
                produkt.Kategorie.Add(new VazbaProduktKategorie(produkt.Session) { Kategorie = katProduktu });
            }
        }

        /// <summary>
        /// Importuje ceny pro produkt s optimalizovaným dotazováním.
        /// </summary>
        private static void ImportovatCeny(DatovyProstor<Produkt> session, Produkt produkt, Product product)
        {
            // Import cen - optimalizovaný přístup
            var priceData = product.Prices.FirstOrDefault(x => x.Currency == "CZK")?.Pricelists;
            if (priceData == null) return;

            foreach (var pr in priceData)
            {
                // Najdu ceník podle názvu z Upgates
                var cenik = session.Query<CenikNaObdobi>().FirstOrDefault(x => x.PlatnyOd <= DateTime.Now && DateTime.Today <= x.PlatnyDo && x.Cenik.Nazev == pr.Name);
                // The throw is caught per product in UpdateProductDetailsAsync. That product's
                // remaining price lists and its image are skipped, while other products carry on.
                if (cenik == null) throw new Exception("Nenalezen platný ceník :" + pr.Name);


                // Aktualizace nebo vytvoření ceny
                decimal cena = Convert.ToDecimal(pr.PriceWithVat);

                var existingPrice = produkt.Ceny.FirstOrDefault(x => x.CenikNaObdobi?.Oid == cenik.Oid);
                // A price is written only when it is missing or differs. Unchanged prices do not
                // add objects to commit.
                if (existingPrice == null || existingPrice.Cena != cena)
                {
                    var cenaProduktu = existingPrice ?? new CenaProduktu(session.Session) { Produkt = produkt, CenikNaObdobi = cenik };
                    cenaProduktu.Cena = cena;
                }
            }
        }

        /// <summary>
        /// Importuje obrázky pro produkt.
        /// </summary>
        private static async Task ImportovatObrazky(Produkt produkt, Product product)
        {
            Uri url = product.Images.FirstOrDefault(x => x.Url != null)?.Url;
            if (url == null) return;

            var slozka = produkt.DejFotogalerii();
            // Without a gallery folder there is nowhere to store the image, so the picture is left
            // unchanged.
            if (slozka == null) return;

            // Kontrola existujícího obrázku
            var existujiciObrazek = slozka.Soubory.FirstOrDefault()?.Soubor;

            if (existujiciObrazek == null)
            {
                existujiciObrazek = await DokumentyHelperCore.Implementace.NahrejSouborDoSlozky(url.ToString(), slozka);
            }

            // A freshly uploaded file passes through this check too. The current version is
            // replaced only when its URL differs from the first image URL in the shop.
            if (existujiciObrazek.UrlAktualniVerze != url.ToString())
            {
                await DokumentyHelperCore.Implementace.PrehrejSoubor(existujiciObrazek, url.ToString());
            }

            produkt.GUID.Obrazek = existujiciObrazek;
        }


        /// <summary>
        /// Aktualizuje produkty na Upgates e-shopu podle produktů z Aplexu.
        /// </summary>
        public static async Task AktualizaceProduktuZUpgatesEshop()
        {
        }

        /// <summary>
        /// Spustí fakturaci objednávek z Upgates e-shopu.
        /// </summary>
        [GodFunction]
        public static async Task ObjednavkyFakturaceZUpgatesEshop()
        {
            await AktualizaceStavuObjednavekZUpgatesEshop();
        }


        /// <summary>
        /// Aktualizuje stav objednávek na Upgates e-shopu podle objednávek z Aplexu.
        /// </summary>
        public static async Task AktualizaceStavuObjednavekZUpgatesEshop()
        {
        }
        /// <summary>
        /// Importuje objednávky z Upgates e-shopu.
        /// </summary>
        [GodFunction]
        public static async Task ImportObjednavekZUpgatesEshop()
        {
            // A null start date is passed here, unlike the overview variant, which passes a fixed
            // date.
            await ImportObjednavekZUpgatesEshop(null);
        }

        /// <summary>
        /// Importuje objednávky z Upgates e-shopu.
        /// </summary>
        [GodFunction]
        public static async Task ImportObjednavekZUpgatesEshopPrezehleni()
        {
            // The order import looks back two days from today, so it covers the last two days
            // again.
            await ImportObjednavekZUpgatesEshop(DateTime.Today.AddDays(-2));
        }

        /// <summary>
        /// Importuje objednávky z Upgates e-shopu.
        /// </summary>
        /// <param name="odData">Datum od kdy se mají načíst objednávky</param>
        public static async Task ImportObjednavekZUpgatesEshop(DateTime? odData)
        {
        }

        /// <summary>
        /// Aktualizuje objednávky produktů ceníky skladu na Upgates e-shopu podle dat z Aplexu.
        /// </summary>
        [GodFunction]
        public static async Task AktualizaceObjednavekProduktuCenikuNaUpgatesEshop()
            => await AktualizaceNaUpgatesEshop(produkty: true, objednavky: true, ceny: true);

        /// <summary>
        /// Aktualizuje objednávky a produkty na Upgates e-shopu podle dat z Aplexu.
        /// </summary>
        [GodFunction]
        public static async Task AktualizaceObjednavekProduktuNaUpgatesEshop()
            => await AktualizaceNaUpgatesEshop(produkty: true, objednavky: true, ceny: false);

        /// <summary>
        /// Aktualizuje objednávky na Upgates e-shopu podle dat z Aplexu.
        /// </summary>
        [GodFunction]
        public static async Task AktualizaceObjednavekNaUpgatesEshop()
            => await AktualizaceNaUpgatesEshop(produkty: false, objednavky: true, ceny: false);

        /// <summary>
        /// Aktualizuje produkty na Upgates e-shopu podle dat z Aplexu.
        /// </summary>
        [GodFunction]
        public static async Task AktualizaceProduktuNaUpgatesEshop()
            => await AktualizaceNaUpgatesEshop(produkty: true, objednavky: false, ceny: false);

        /// <summary>
        /// Aktualizuje ceníky na Upgates e-shopu podle dat z Aplexu.
        /// </summary>
        [GodFunction]
        public static async Task AktualizaceCenikuNaUpgatesEshop()
            => await AktualizaceNaUpgatesEshop(produkty: false, objednavky: false, ceny: true);

        
        [GodFunction]
        public static async Task ZalozProduktNaUpgates()
        {
            await ZalozeniProduktuToUpgates();
        }


        /// <summary>
        /// Hlavní metoda pro aktualizaci dat na Upgates e-shopu podle dat z Aplexu.
        /// </summary>
        public static async Task AktualizaceNaUpgatesEshop(bool produkty, bool objednavky, bool ceny)
        {
            try
            {
                var apiKey = string.Empty;
                var idEshop = string.Empty;
                var url = string.Empty;
                using var session = SupervisorCore.GetSession();
                var eshop = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Upgates && x.Exportovat).FirstOrDefault();
                if (eshop != null)
                {
                    apiKey = eshop.ApiUserName;
                    idEshop = eshop.Token;
                    // The export URL falls back to the import URL when it is null. An empty string
                    // does not fall back and is rejected below.
                    url = eshop.APIUrlExport ?? eshop?.APIUrlImport;
                    // When no export has been recorded yet, LastImport falls back to today's date.
                    DateTime LastImport = eshop?.DatumPoslednihoExportu ?? DateTime.Today;


                    DateTime zacatek = DateTime.Now;
                    if (string.IsNullOrEmpty(idEshop))
                    {
                        SupervisorCore.LogEvent("Export do Upgates API se nezdařil", "Nenalezen API klíč pro export do Upgates API");
                        return;
                    }
                    if (string.IsNullOrEmpty(url))
                    {
                        SupervisorCore.LogEvent("Export do Upgates API se nezdařil", "Nevyplněn API addresa pro import z Upgates API");
                        return;
                    }
                    if (string.IsNullOrEmpty(apiKey))
                    {
                        SupervisorCore.LogEvent("Export do Upgates API se nezdařil", "Nevyplněn API username pro import z Upgates API");
                        return;
                    }

                    var exportObjednavekDokoncen = false;
                    var exportSkladuDokoncen = false;
                    var exportCenDokoncen = false;

                    if (objednavky)
                    {
                        // Every export step gets the same LastImport. If one step throws, the
                        // later steps are skipped, the date is not stored and the exception is
                        // shown with low severity.
                        await AktualizaceObjednavekNaUpgatesEshopInternal(LastImport);
                        exportObjednavekDokoncen = true;
                    }

                    if (produkty)
                    {

                        await AktualizaceSkladuNaUpgatesEshopInternal(LastImport);
                        exportSkladuDokoncen = true;
                    }

                    if (ceny)
                    {
                        await AktualizaceCenikuNaUpgatesEshopInternal(LastImport);
                        exportCenDokoncen = true;
                    }

                    // Ukládáme datum poslední synchronizace pouze v případě, že byly exportovány 
                    // všechny požadované složky (objednávky a sklad).
                    if (exportObjednavekDokoncen && exportSkladuDokoncen)
                    {
                        // Pokud exportujeme i ceny, pak se datum ukládá až po jejich úspěšném exportu
                        // nebo pokud nebylo požadováno exportovat ceny.
                        if (!ceny || (ceny && exportCenDokoncen))
                        {
                            // zacatek is taken before any export starts. Records changed while the
                            // export runs are therefore newer than the stored date and get picked
                            // up again next time.
                            eshop.DatumPoslednihoExportu = zacatek;
                            eshop.Save();
                            SupervisorCore.LogEvent("Export do Upgates API dokončen", ceny ? "Export objednávek, skladu i cen byl úspěšně dokončen." : "Export objednávek a skladu byl úspěšně dokončen.");
                        }
                    }

                }


            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex, LogSeverityEnum.Low);
            }
        }

        /// <summary>
        /// Vnitřní metoda pro exportování objednávek na Upgates.
        /// </summary>
        private static async Task AktualizaceObjednavekNaUpgatesEshopInternal(DateTime datumPoslednihoExportu)
        {
        }

        /// <summary>
        /// Vnitřní metoda pro exportování skladu na Upgates.
        /// </summary>
        private static async Task AktualizaceSkladuNaUpgatesEshopInternal(DateTime datumPoslednihoExportu)
        {
        }


    }
}
