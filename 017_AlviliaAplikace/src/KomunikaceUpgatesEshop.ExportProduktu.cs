/*
 * Sends product data from the local database to an Upgates e-shop, and cancels a local received
 * order by its order number. Both sync routines use the first Upgates shop that has Exportovat
 * set. They read its user name, token and URL, taking the export URL first and the import URL as
 * fallback, and stop with a logged event if any of these is empty. The price update sends only
 * recently recalculated prices of listed products through PutProductsAsync. Product creation
 * builds a full JSON body for each product without an e-shop item ID, using the public
 * Export…ToUpgates helpers, and posts these bodies in batches. The cancel helper logs every
 * failure and turns it into false.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public static partial class KomunikaceUpgatesEshop
    {
        /// <summary>
        /// Sends to Upgates only the price lists of products whose price in the shop's newest price
        /// period was recalculated after datumPoslednihoExportu, so the caller controls how far
        /// back changes are picked up.
        /// </summary>
        private static async Task AktualizaceCenikuNaUpgatesEshopInternal(DateTime datumPoslednihoExportu)
        {
            string apiName = string.Empty;
            string apiToken = string.Empty;
            string apiUrlUpgates = String.Empty;
            CenikNaObdobi cenikEshop;
            // The session stays open across the awaited PUT, so the products and prices queried
            // here remain usable while the request runs.
            using (var session = new DatovyProstor<Produkt>())
            {
                if (session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Upgates && x.Exportovat).Any())
                {
                    #region Připojení k eshopu

                    // The gate above checks Exportovat, and the connection data is read from the
                    // shop flagged Exportovat. When no such shop exists, eshop is null and all
                    // three fields stay null, so the checks below return early.
                    var eshop = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Upgates && x.Exportovat).FirstOrDefault();
                    apiName = eshop?.ApiUserName;
                    apiToken = eshop?.Token;
                    // A null export URL falls back to the import URL, but an empty export string
                    // does not, and the check below then stops the run.
                    apiUrlUpgates = eshop?.APIUrlExport ?? eshop?.APIUrlImport;
                    if (String.IsNullOrEmpty(apiToken))
                    {
                        SupervisorCore.LogEvent("Export cen produktů na Upgates API se nezdařil", "Nenalezen API klíč pro import z Upgates API");
                        return;
                    }
                    if (String.IsNullOrEmpty(apiName))
                    {
                        SupervisorCore.LogEvent("Export cen produktů na Upgates API se nezdařil", "Nenalezen API klíč pro import z Upgates API");
                        return;
                    }
                    if (String.IsNullOrEmpty(apiUrlUpgates))
                    {
                        SupervisorCore.LogEvent("Export cen produktů na Upgates API se nezdařil", "Nenalezen API klíč pro import z Upgates API");
                        return;
                    }
                    #endregion

                    // This holds every product the shop's feed selects; the filter in the loop
                    // below narrows it to products whose prices changed.
                    var produkty = Feeds.productFeed3Helper.DejProduktyEshopu(eshop, session);

                    // When the shop has no price list, nothing is sent and nothing is logged.
                    if (eshop.Cenik != null)
                    {
                        // The period with the latest PlatnyOd wins even if it starts in the future
                        // or has already ended, because PlatnyDo is not checked here.
                        cenikEshop = session.Query<CenikNaObdobi>().Where(x => x.Cenik.Oid == eshop.Cenik.Oid)
                            .OrderByDescending(x => x.PlatnyOd).FirstOrDefault();
                        if (cenikEshop == null)
                        {
                            SupervisorCore.LogEvent("Export cen produktů na Upgates API se nezdařil", "Nenalezeno období ceníku eshopu");
                            return;
                        }

                        List<string> priceList = new List<string>();
                        // Only products with a price in this period row whose last recalculation
                        // is strictly newer than the last export are sent. If the shop has no
                        // price rows at all, the method returns above.
                        foreach (var produkt in produkty.Where(x => x.Ceny.Any(y => y.CenikNaObdobi.Oid == cenikEshop.Oid && y.PosledniZmenaNapoctu > datumPoslednihoExportu)))
                        {
                            // Each entry is raw JSON for one product. For product code X1 it reads
                            // {"code":"X1","prices":[…]}, where the array is the one-element list
                            // built by ExportPricesToUpgates for the same period.
                            priceList.Add($"{{\"code\":\"{produkt.Kod}\",\"prices\":{JsonConvert.SerializeObject(ExportPricesToUpgates(produkt, cenikEshop))}}}");
                        }
                        if (priceList.Any())
                        {
                            // The API client is created only when at least one price changed, so a
                            // run with no changes makes no HTTP call.
                            using (var upgatesApi = new UpgatesEshopAPI(apiToken, apiName, apiUrlUpgates))
                            {
                                await upgatesApi.PutProductsAsync(priceList);

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the gallery image list for one product. The product must be exported to this shop
        /// and have a photo-gallery subfolder, otherwise the result is an empty list.
        /// </summary>
        public static List<UpgatesEshopAPI.Image> ExportObrazkyToUpgates(Eshop eshop, Produkt produkt = null)
        {
            using (var session = SupervisorCore.GetSession())
            {
                var response = new List<UpgatesEshopAPI.Image>();
                // The Oid condition limits the query to the single product passed in; the other
                // conditions only decide whether it qualifies.
                var produkty = session.Query<Produkt>().Where(x => x.KodyEshop.Any(y => y.Exportovat && y.Eshop.Oid == eshop.Oid) && x.GUID.Slozka.Podslozky.Any(y => y.JeFotogalerie) && x.Oid == produkt.Oid);
                if (produkty.Any())
                {
                    var pole = produkty.ToArray();
                    // Loads the folder, subfolder and file graph in one step before the loop walks
                    // it.
                    session.PreFetch(pole, "GUID.Slozka.Podslozky.Soubory");

                    foreach (var produktForeach in pole)
                    {
                        // Only the first gallery subfolder is used, and its files are sorted by
                        // name, so renaming files changes the image order in the shop.
                        var soubory = produktForeach.GUID?.Slozka?.Podslozky.FirstOrDefault(y => y.JeFotogalerie)?.Soubory.Where(y => y.Soubor != null)
                            .OrderBy(y => y.Soubor.Nazev).ToArray();
                        if (soubory != null && soubory.Any())
                        {
                            // poradi counts every file in sorted order, including those skipped
                            // below, so positions can have gaps.
                            var poradi = 0;
                            var isMain = true;
                            var isList = false;
                            foreach (var souborVeSlozce in soubory)
                            {
                                poradi++;
                                var url = souborVeSlozce.Soubor?.CelyNazev;
                                if (url != null && eshop != null)
                                {
                                    var pripona = souborVeSlozce.Soubor?.Pripona.ToLower();
                                    url = url.Split('.').First() + "." + pripona;
                                    var urlVerze = souborVeSlozce.Soubor?.AktualniVerze?.Url;
                                    // Example: for sorted files a.jpg, b.jpg, c.jpg the positions
                                    // are 1, 2 and 3; position 1 is main and not listed, and
                                    // positions 2 and 3 are listed and not main. If the first file
                                    // has no CelyNazev, it is skipped but still counted, so no
                                    // image is marked main.
                                    if(poradi > 1)
                                    {
                                        isMain = false;
                                        isList = true;
                                    }
                                    // FileId stays null, and the URL sent is the current version's
                                    // Url rather than the file name built above.
                                    response.Add(new UpgatesEshopAPI.Image { FileId = null, Url = urlVerze, MainYn = isMain, ListYn = isList, Position = poradi });
                                }
                            }
                        }
                    }
                }

                return response;
            }
        }
        /// <summary>
        /// Returns the Czech description first, followed by one entry for each localization row of
        /// the product. A null product throws, despite the default value.
        /// </summary>
        public static List<UpgatesEshopAPI.Description> ExportDescriptionsToUpgates(Produkt produkt = null)
        {
            using (var session = SupervisorCore.GetSession())
            {
                var response = new List<UpgatesEshopAPI.Description>();
                // The Czech entry uses Text1 for both the short and the long description.
                response.Add(new UpgatesEshopAPI.Description { Language = "cs", ActiveYn = true, Title = produkt.Nazev, ShortDescription = produkt.Text1, LongDescription = produkt.Text1 });
                var produkty = session.Query<LokalizaceProduktu>().Where(x => x.Produkt.Oid == produkt.Oid);
                if (produkty.Any())
                {
                    foreach (var produktForeach in produkty)
                    {
                        // The language code is taken from ThisString of the localization row.
                        response.Add(new UpgatesEshopAPI.Description { Language = produktForeach.ThisString, ActiveYn = true, Title = produktForeach.Nazev, ShortDescription = produktForeach.Nazev1, LongDescription = produktForeach.Popis });
                    }
                }

                return response;
            }
        }
        /// <summary>
        /// Maps each product–category link to one Upgates category; MainYn is always false, so no
        /// category is sent as the main one.
        /// </summary>
        public static List<UpgatesEshopAPI.Category> ExportCategoriesToUpgates(Produkt produkt = null)
        {
            using (var session = SupervisorCore.GetSession())
            {
                var response = new List<UpgatesEshopAPI.Category>();
                var produkty = session.Query<VazbaProduktKategorie>().Where(x => x.Produkt.Oid == produkt.Oid);
                if (produkty.Any())
                {
                    foreach (var produktForeach in produkty)
                    {
                        int idCategory = 0;
                        // CiziOid is the category's ID in the shop. A missing or non-numeric value
                        // leaves CategoryId at 0, and the category can then be matched only by
                        // Code.
                        if (Int32.TryParse(produktForeach.Kategorie.CiziOid, out int result))
                        {
                            idCategory = result;
                        }

                        response.Add(new UpgatesEshopAPI.Category { CategoryId = idCategory, Code = produktForeach.Kategorie.Kod, MainYn = false, Position = produktForeach.Kategorie.Poradi });
                    }
                }

                return response;
            }
        }
        /// <summary>
        /// Returns a single Czech price entry whose price list holds the product's gross price for
        /// the given period. Without a period, the method falls back to the currently valid period
        /// of price list "A".
        /// </summary>
        public static List<UpgatesEshopAPI.Price> ExportPricesToUpgates(Produkt produkt = null, CenikNaObdobi cenikEshop = null)
        {
            using (var session = SupervisorCore.GetSession())
            {
                var response = new List<UpgatesEshopAPI.Price>();
                var ceny = new List<UpgatesEshopAPI.Pricelist>();
                if (cenikEshop == null)
                {
                    // Validity is checked against Now for the start and Today for the end. With no
                    // ordering, the query picks whichever matching period comes first when several
                    // overlap.
                    cenikEshop = session.Query<CenikNaObdobi>().Where(x => DateTime.Now >= x.PlatnyOd && DateTime.Today <= x.PlatnyDo && x.Cenik.Kod == "A").FirstOrDefault();
                }
                if (cenikEshop == null)
                {
                    // The exception is not caught here, so a missing fallback period aborts the
                    // caller, for example the whole product creation run.
                    throw new Exception("Nenalezen platný ceník A.");
                }
                else
                {
                    // This takes the highest gross price of the product in the chosen period. No
                    // price list entry is added when the product has no price in that period, and
                    // null prices are ignored by Max.
                    var cena = produkt.Ceny.Where(x => x.CenikNaObdobi?.Oid == cenikEshop.Oid).Select(y => (decimal?)y.CenaSDph).Max();
                    // When the product has no price in the period, Pricelists stays empty, but the
                    // Price entry is still returned.
                    if (cena != null)
                    {
                        // Example: gross prices 99 and 120.50 in the period give PriceOriginal
                        // 120.5, converted to float.
                        ceny.Add(new UpgatesEshopAPI.Pricelist { Name = "Výchozí", PriceOriginal = (float)cena.Value });
                    }
                }

                response.Add(new UpgatesEshopAPI.Price { Language = "cs", PriceCommon = null, PricePurchase = null, Pricelists = ceny });

                return response;
            }
        }
        /// <summary>
        /// Serializes one product as the JSON object that ZalozeniProduktuToUpgates posts.
        /// includeVariants, includeParameters and includeLabels add nothing to the body.
        /// </summary>
        public static string GenerateProductJsonBodies(Eshop eshop, Produkt product, CenikNaObdobi cenikEshop, bool includeImages = true,
            bool includeDescriptions = true, bool includeVariants = true, bool includeCategories = true, bool includePrices = true,
            bool includeParameters = true, bool includeLabels = true)
        {
            // Stock is always included. A switched-off section is serialized as null. Weight is
            // sent in grams and rounded to a whole number, for example VahaKg 0.3456 becomes 346.
            return JsonConvert.SerializeObject(new
            {
                code = product.Kod,
                supplierCode = product.KodDodavatele,
                activeYn = product.JePlatny,
                ean = product.EAN,
                descriptions = includeDescriptions ? ExportDescriptionsToUpgates(product) : null,
                stock = ExportStockAvailabilityToUpgates(eshop, product),
                locationCode = product.VychoziLokace,
                manufacturerCode = product.Vyrobce,
                weight = Math.Round(product.VahaKg * 1000, 0),
                images = includeImages ? ExportObrazkyToUpgates(eshop, product) : null,
                categories = includeCategories ? ExportCategoriesToUpgates(product) : null,
                prices = includePrices ? ExportPricesToUpgates(product, cenikEshop) : null
            });
        }
        /// <summary>
        /// Množství produktu k dispozici na skladu eshopu; eshop bez skladu posílá součet všech skladů.
        /// </summary>
        public static double ExportStockAvailabilityToUpgates(Eshop eshop, Produkt produkt)
        {
            // Stock rows with no warehouse are left out when the shop has a warehouse. A product
            // with no stock rows sums to 0.
            return produkt.SkladoveZustatky
                .Where(x => eshop?.Sklad == null || x.Sklad?.Oid == eshop.Sklad.Oid)
                .Sum(x => x.MnozstviKDispozici);
        }

        /// <summary>
        /// Creates on Upgates the products the shop exports that have no e-shop item ID yet, and
        /// passes each created product from the API response on for local processing.
        /// </summary>
        private static async Task ZalozeniProduktuToUpgates()
        {
            string apiName = string.Empty;
            string apiToken = string.Empty;
            string apiUrlUpgates = String.Empty;
            using (var session = new DatovyProstor<Produkt>())
            {
                if (session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Upgates && x.Exportovat).Any())
                {
                    #region Připojení k eshopu

                    var eshop = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Upgates && x.Exportovat).FirstOrDefault();
                    apiName = eshop?.ApiUserName;
                    apiToken = eshop?.Token;
                    apiUrlUpgates = eshop?.APIUrlExport ?? eshop?.APIUrlImport;
                    if (String.IsNullOrEmpty(apiToken))
                    {
                        SupervisorCore.LogEvent("Založení produktů na Upgates API se nezdařil", "Nenalezen API klíč pro import z Upgates API");
                        return;
                    }
                    if (String.IsNullOrEmpty(apiName))
                    {
                        SupervisorCore.LogEvent("Založení produktů na Upgates API se nezdařil", "Nenalezen API klíč pro import z Upgates API");
                        return;
                    }
                    if (String.IsNullOrEmpty(apiUrlUpgates))
                    {
                        SupervisorCore.LogEvent("Založení produktů na Upgates API se nezdařil", "Nenalezen API klíč pro import z Upgates API");
                        return;
                    }
                    #endregion

                    // The period stays null when the shop has no price list or no period.
                    // ExportPricesToUpgates then uses its fallback to price list "A" and throws if
                    // that also fails.
                    CenikNaObdobi cenikNaObdobi = null;

                    if (eshop.Cenik != null)
                    {
                        cenikNaObdobi = session.Query<CenikNaObdobi>().Where(x => x.Cenik.Oid == eshop.Cenik.Oid)
                            .OrderByDescending(x => x.PlatnyOd).FirstOrDefault();
                    }

                    // An empty IDpolozkyEshop marks a product not yet created in the shop, and
                    // KodyEshop must have an export code for this shop.
                    var produkty = Feeds.productFeed3Helper.DejProduktyEshopu(eshop, session).Where(x => string.IsNullOrEmpty(x.IDpolozkyEshop) && x.KodyEshop
                            .Any(y => y.Exportovat && y.Eshop.Oid == eshop.Oid)).ToArray();
                    
                    List<string> productList = new List<string>();
                    foreach (var produktForeach in produkty)
                    {
                        productList.Add(GenerateProductJsonBodies(eshop, produktForeach, cenikNaObdobi));
                    }
                    
                    if (productList.Any())
                    {
                        using (var upgatesApi = new UpgatesEshopAPI(apiToken, apiName, apiUrlUpgates))
                        {
                            // Bodies are sent in groups formed by EnumerateInBatches with size
                            // 100, so a failure in a later batch does not undo products created in
                            // earlier ones.
                            foreach (var batch in productList.EnumerateInBatches(100))
                            {
                                // Sestav JSON s produkty
                                var content = new StringContent(
                                    "{\"products\":[" + string.Join(",", batch) + "]}"
                                );

                                // Each batch is wrapped as {"products":[…]} by joining the already
                                // serialized product bodies with commas.
                                UpgatesEshopAPI.ResponsetCreateProduct createdProducts = await upgatesApi.PostProductsAsync(content);

                                // The null-conditional check treats a missing Products list the
                                // same as an empty one, and nothing is processed for that batch.
                                if (createdProducts.Products?.Count > 0)
                                {
                                    foreach (var productResponse in createdProducts.Products)
                                    {
                                        // Responses are processed one at a time, each finishing
                                        // before the next starts.
                                        await ZpracovaniImportovanychProduktu(productResponse);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns true only when a local received order with the same order number exists, cancels
        /// without an error text and is saved. Every other outcome returns false.
        /// </summary>
        private static bool ZkusStornovatObjednavku(UpgatesEshopAPI.Orders.Order order)
        {
            try
            {
                var cisloObjednavky = order.OrderNumber;
                using (DatovyProstor datovyProstor = new DatovyProstor<ObjednavkaDosla>())
                {
                    // Orders are matched by HS_Obj alone; when several match, only the first is
                    // cancelled.
                    var objednavkaDosla = datovyProstor.Query<ObjednavkaDosla>().FirstOrDefault(q => q.HS_Obj == cisloObjednavky);
                    if (objednavkaDosla == null) { return false; }
                    string error = null;
                    // When Stornovat returns an error text, it is logged, nothing is saved and
                    // the result is false.
                    objednavkaDosla.Stornovat(ref error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        SupervisorCore.LogEvent("Storno objednávky se nezdařilo", error);
                        return false;
                    }

                    // A failed save is logged only if the data space recorded an exception, but
                    // false is returned either way.
                    if (!datovyProstor.Save())
                    {
                        if (datovyProstor.Exception != null)
                            SupervisorCore.LogException(datovyProstor.Exception);

                        return false;
                    }
                }
                return true;                    
            }
            catch (Exception ex)
            {
                // Any exception from the lookup, the cancellation or the save is logged here
                // instead of reaching the caller.
                SupervisorCore.LogException(ex);
            }
             
            return false;
        }
    }

}
