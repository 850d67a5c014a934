/*
 * Exports ERP products and their related data to three e-shop platforms, and records what happened
 * to each product. ExportProductsAsync picks FastCentrik, Shoptet or Upgates from the e-shop type.
 * ExportProductAsync and ExportAllProductsAsync are thin wrappers around it. The FastCentrik path
 * logs in first and then runs in a fixed order: categories, parameter definitions, commodities,
 * pricelist prices, and finally optional deactivation of obsolete commodities and deletion of
 * obsolete categories. Shoptet gets a single XML feed uploaded by FTP, and Upgates products are
 * serialized to JSON in batches. Each export fills an ExportSummary with one ExportResult per
 * processed product, and ContinueOnError decides whether a failure is rethrown or only logged.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using Alvilia.Komunikace.Core.FastCentrik.Api;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;
using static Alvilia.Komunikace.Core.ShoptetAPI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Pomocná třída pro export produktů do různých e-shopů
    /// </summary>
    public partial class ProduktExporter
    {
        /// <summary>
        /// Exportuje produkty do FastCentrik API
        /// </summary>
        public static async Task<ExportSummary> ExportToFastCentrikAsync(List<Produkt> produkty, Eshop eshop, Session session, ExportOptions options = null)
        {
            // A null options object falls back to the defaults: images, descriptions, categories
            // and prices are on, parameters, labels, variants and obsolete cleanup are off, and
            // errors do not stop the run.
            options = options ?? new ExportOptions();
            // The ExportSummary constructor stamps StartTime, and Finish in the finally block
            // stamps EndTime even when the export throws.
            var summary = new ExportSummary { TotalProducts = produkty.Count };

            try
            {
                var apiConfig = new Configuration { BasePath = "https://admin.shop.example" };
                var systemApi = new Alvilia.Komunikace.Core.FastCentrik.Api.SystemApi(apiConfig);

                // Autentizace pomocí service účtu
                var authRequest = new AuthorizeRequest("YOUR_API_USER", "YOUR_API_PASSWORD");

                // Every later FastCentrik call depends on this token, so a missing response or
                // token aborts the whole export through the outer catch.
                var authResponse = await systemApi.OpenApiSystemAuthorizeAsync(authRequest);
                if (authResponse?.Token == null)
                {
                    throw new Exception("Nepodařilo se autentizovat do FastCentrik API");
                }

                // Nastavení access tokenu
                apiConfig.AccessToken = authResponse.Token;
                // The token is stored both as AccessToken and as an Authorization key with the
                // Bearer prefix on the shared configuration.
                apiConfig.AddApiKey("Authorization", $"Bearer {authResponse.Token}");

                // All three clients share apiConfig, so they carry the token only because they are
                // created after it was set.
                var commodityApi = new CommodityApi(apiConfig);
                var categoryApi = new Alvilia.Komunikace.Core.FastCentrik.Api.CategoryApi(apiConfig);
                var parameterApi = new Alvilia.Komunikace.Core.FastCentrik.Api.ParameterApi(apiConfig);

                // 1. Export kategorií (pokud je povoleno)
                if (options.ExportCategories)
                {
                    // Every category in the session is exported, not only the categories used by
                    // the given products, and they are sent in query order.
                    var kategorieProduktu = session.Query<KategorieProduktu>().ToList();
                    int uspesnychKat = 0, chybnychKat = 0;

                    foreach (var kategorie in kategorieProduktu)
                    {
                        try
                        {
                            // Only the Czech language description is sent, built from the
                            // category's name and description.
                            var fastCategory = new Category(
                                code: kategorie.Kod,
                                isDisabled: false,
                                descriptions: new List<CategoryLang>
                                {
                                    new CategoryLang(languageCode: "cs", title: kategorie.Nazev, description: kategorie.Popis)
                                }
                            );

                            // Top-level categories have no parent, so ParentCode stays unset for
                            // them.
                            if (kategorie.Parent != null)
                                fastCategory.ParentCode = kategorie.Parent.Kod;

                            // Kontrola jestli existuje
                            Category existujiciKat = null;
                            // A GET decides between update and create. A 404 means the category
                            // does not exist yet, while any other error falls through to the
                            // per-category catch and counts as a failure.
                            try
                            {
                                var resp = await categoryApi.OpenApiCategoryGetAsync(kategorie.Kod);
                                existujiciKat = resp?.Item;
                            }
                            catch (ApiException ex) when (ex.ErrorCode == 404)
                            {
                                // Kategorie neexistuje, bude vytvořena
                            }

                            if (existujiciKat != null)
                                await categoryApi.OpenApiCategoryUpdateAsync(fastCategory);
                            else
                                await categoryApi.OpenApiCategoryCreateAsync(fastCategory);

                            // The category is counted only after its create or update call
                            // returned without throwing.
                            uspesnychKat++;  // ← Přičti USPĚŠNĚ exportovanou kategorii
                        }
                        catch (Exception ex)
                        {
                            chybnychKat++;  // ← Jinak chybně
                            SupervisorCore.LogException(ex);
                            // With ContinueOnError off, the first failed category is rethrown
                            // through the outer catch, so no products are exported either.
                            if (!options.ContinueOnError) throw;
                        }
                    }
                    SupervisorCore.LogEvent("Export FastCentrik", $"Kategorie: {uspesnychKat} úspěšných, {chybnychKat} chybných z {kategorieProduktu.Count}");
                }

                if (options.ExportParameters)
                {
                    // Parameter definitions are upserted before the commodities that refer to them
                    // by code. An error in that method is not caught per item and ends the whole
                    // export.
                    await ExportFastCentrikParametersAsync(produkty, parameterApi);
                }

                // 2. Export produktů
                foreach (var produkt in produkty)
                {
                    // The result is created before conversion, so a product that fails to convert
                    // still gets an entry carrying its code and name.
                    var result = new ExportResult { ProductCode = produkt.Kod, ProductName = produkt.Nazev };

                    try
                    {
                        // Products are converted in two steps: first to the platform-neutral
                        // model, then to a FastCentrik commodity.
                        var unifiedProduct = UnifiedProductConverter.ToUnifiedProductModel(produkt, eshop, session);
                        var fastCommodity = UnifiedProductConverter.ToFastCentrikCommodity(unifiedProduct);
                        if (options.ExportParameters)
                        {
                            // The converter's parameters are replaced by the ones built from the
                            // product's own values, which may be null when the product has none to
                            // export.
                            fastCommodity.Parameters = BuildFastCentrikCommodityParameters(produkt);
                        }

                        // Kontrola jestli existuje
                        Commodity existujici = null;
                        try
                        {
                            // The existence check uses the unified model's Code, and the same
                            // value is stored as EshopProductId.
                            var resp = await commodityApi.OpenApiCommodityGetCommodityAsync(unifiedProduct.Code);
                            existujici = resp?.Item;
                        }
                        catch (ApiException ex) when (ex.ErrorCode == 404)
                        {
                            // Produkt neexistuje, bude vytvořen
                        }

                        // Exactly one of IsUpdated and IsNew is set, so UpdatedProducts plus
                        // NewProducts equals SuccessfulExports for this loop.
                        if (existujici != null)
                        {
                            await commodityApi.OpenApiCommodityUpdateAsync(fastCommodity);
                            result.IsUpdated = true;
                            summary.UpdatedProducts++;
                        }
                        else
                        {
                            await commodityApi.OpenApiCommodityCreateAsync(fastCommodity);
                            result.IsNew = true;
                            summary.NewProducts++;
                        }

                        result.Success = true;
                        result.EshopProductId = unifiedProduct.Code;
                        summary.SuccessfulExports++;
                    }
                    catch (Exception ex)
                    {
                        result.Success = false;
                        result.ErrorMessage = ex.Message;
                        summary.FailedExports++;
                        SupervisorCore.LogException(ex);

                        if (!options.ContinueOnError)
                            throw;
                    }

                    // A result is added for every product that finished processing, whether it
                    // succeeded or failed.
                    summary.Results.Add(result);
                }

                // 3. Export cen (commodity-pricing) – mapování kódu ceníku eshopu na ceník FC
                if (options.ExportPrices && eshop.Cenik != null)
                {
                    // Takes the first period of the e-shop's pricelist that covers today, with
                    // both ends inclusive, so a period whose PlatnyDo is today still counts. If
                    // several periods overlap, the query order decides which one is used.
                    var aktualniCenik = session.Query<CenikNaObdobi>()
                        .FirstOrDefault(x => x.Cenik.Oid == eshop.Cenik.Oid
                                          && x.PlatnyOd <= DateTime.Today
                                          && DateTime.Today <= x.PlatnyDo);
                    if (aktualniCenik != null)
                    {
                        string pricelistCode = eshop.Cenik.Kod;
                        // The currency falls back to "CZK" when the pricelist has no currency set.
                        string mena = eshop.Cenik.Mena?.Kod ?? "CZK";

                        var pricings = new List<CommodityPricing>();
                        foreach (var produkt in produkty)
                        {
                            try
                            {
                                // A product without a code mapping for this e-shop gets no price.
                                // The mapped IDEshop, not the unified code, is the commodity code
                                // used for pricing.
                                var kodProduktu = session.Query<KodProduktuEshop>()
                                    .FirstOrDefault(x => x.Produkt.Oid == produkt.Oid && x.Eshop.Oid == eshop.Oid);
                                if (kodProduktu == null) continue;

                                // Picks the single-unit price: the highest quantity tier that is
                                // not above 1. With tiers at 0, 1 and 10, the 10 tier is filtered
                                // out and 1 wins over 0.
                                var cenaProduktu = session.Query<CenaProduktu>()
                                    .Where(x => x.Produkt.Oid == produkt.Oid && x.CenikNaObdobi.Oid == aktualniCenik.Oid)
                                    .OrderByDescending(x => x.MnozstviOd)
                                    .FirstOrDefault(x => x.MnozstviOd <= 1);
                                if (cenaProduktu == null) continue;

                                // Cena podle CenySDani ceníku – SDph nebo bezDph
                                double kor = eshop.Cenik.CenySDani
                                    ? (double)cenaProduktu.CenaSDph
                                    : (double)cenaProduktu.CenaBezDph;

                                // Only the pricelist price list is filled and the other price
                                // fields stay null. A price of zero or less is sent as null, so a
                                // stored price of 0 sends null.
                                pricings.Add(new CommodityPricing(
                                    commodityCode: kodProduktu.IDEshop,
                                    cena: null,
                                    isCenaFixed: false,
                                    c1: null,
                                    commodityVatList: null,
                                    commodityGeneralPricesList: null,
                                    commodityPricelistPricesList: new List<CommodityPricelistPrice>
                                    {
                                        new CommodityPricelistPrice(
                                            currencyCode: mena,
                                            pricelistCode: pricelistCode,
                                            cena: kor > 0 ? (double?)kor : null
                                        )
                                    }
                                ));
                            }
                            catch (Exception ex)
                            {
                                // A failure here only skips this product's price unless
                                // ContinueOnError is off.
                                SupervisorCore.LogException(ex);
                                if (!options.ContinueOnError) throw;
                            }
                        }

                        // All prices go out in one call after the loop, and no call is made when
                        // the list is empty. A failure of that call is not caught here and reaches
                        // the outer catch.
                        if (pricings.Any())
                        {
                            await commodityApi.OpenApiCommodityPostOpenapiCommodityPricingAsync(pricings);
                            SupervisorCore.LogEvent("Export FastCentrik", $"Ceník '{pricelistCode}': odesláno {pricings.Count} cen produktů");
                        }
                    }
                    else
                    {
                        // When no period covers today, prices are skipped and the reason is only
                        // logged.
                        SupervisorCore.LogEvent("Export FastCentrik",
                            $"Ceník '{eshop.Cenik.Kod}': nenalezeno platné období pro datum {DateTime.Today:d}, ceny nebyly exportovány");
                    }
                }

                // The list of active codes comes from the code mappings stored in the database,
                // not from the products exported above.
                if (options.DeleteObsolete)
                    await DisableObsoleteFastCentrikCommoditiesAsync(commodityApi, eshop, session, options);

                // Categories are deleted only when categories were also exported in this run.
                if (options.DeleteObsolete && options.ExportCategories)
                    await DeleteObsoleteFastCentrikCategoriesAsync(categoryApi, session, options);
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown, so the caller gets the exception instead of
                // the summary.
                SupervisorCore.LogException(ex);
                throw;
            }
            finally
            {
                summary.Finish();
            }

            return summary;
        }

        /// <summary>
        /// Deaktivuje ve FastCentriku aktivní komodity, jejichž kód není mezi exportovanými
        /// kódy produktů daného e-shopu.
        /// </summary>
        private static async Task DisableObsoleteFastCentrikCommoditiesAsync(CommodityApi commodityApi, Eshop eshop, Session session, ExportOptions options)
        {
            // These codes are kept: the codes of mappings for this e-shop that are marked for
            // export. The default string comparer makes the match with FastCentrik codes
            // case-sensitive.
            var aktivniKody = session.Query<KodProduktuEshop>()
                .Where(x => x.Eshop.Oid == eshop.Oid && x.Exportovat)
                .Select(x => x.IDEshop)
                .ToHashSet();

            int deaktivovano = 0, chybnych = 0;
            // Pages are numbered from 1.
            int page = 1;

            while (true)
            {
                CommodityListResponse resp;
                try
                {
                    // Only commodities that are still enabled are listed, 100 per page.
                    resp = await commodityApi.OpenApiCommodityListAsync(
                        isDisabled: false,
                        pageSize: 100,
                        page: page
                    );
                }
                catch (Exception ex)
                {
                    // A failed list call stops paging quietly, whatever ContinueOnError says;
                    // commodities already disabled stay disabled.
                    SupervisorCore.LogException(ex);
                    break;
                }

                // An empty or missing page also ends the loop.
                if (resp?.Items == null || resp.Items.Count == 0) break;

                foreach (var item in resp.Items)
                {
                    if (aktivniKody.Contains(item.Code)) continue;

                    try
                    {
                        // The update carries only the code and isDisabled set to true, with
                        // nothing to unset.
                        await commodityApi.OpenApiCommodityUpdateAsync(
                            new Commodity(code: item.Code, isDisabled: true),
                            unset: null
                        );
                        deaktivovano++;
                    }
                    catch (Exception ex)
                    {
                        chybnych++;
                        SupervisorCore.LogException(ex);
                        if (!options.ContinueOnError) throw;
                    }
                }

                // The loop stops when paging info is missing or the last reported page has been
                // processed.
                if (resp.PageInfo == null || page >= resp.PageInfo.TotalPages) break;
                page++;
            }

            // A log line is written only when at least one commodity was disabled or failed.
            if (deaktivovano > 0 || chybnych > 0)
                SupervisorCore.LogEvent("Export FastCentrik", $"Deaktivace komodit: {deaktivovano} deaktivováno, {chybnych} chybných");
        }

        /// <summary>
        /// Deletes every enabled FastCentrik category whose code is not among the ERP category
        /// codes. It pages the same way as the commodity deactivation above, and a failed list call
        /// also ends it quietly.
        /// </summary>
        private static async Task DeleteObsoleteFastCentrikCategoriesAsync(CategoryApi categoryApi, Session session, ExportOptions options)
        {
            // All ERP categories are kept, and the match by code is case-sensitive.
            var erpKategorie = session.Query<KategorieProduktu>()
                .Select(x => x.Kod)
                .ToHashSet();

            int smazano = 0, chybnych = 0;
            int page = 1;

            while (true)
            {
                CategoryListResponse resp;
                try
                {
                    resp = await categoryApi.OpenApiCategoryListAsync(
                        isDisabled: false,
                        pageSize: 100,
                        page: page
                    );
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                    break;
                }

                if (resp?.Items == null || resp.Items.Count == 0) break;

                foreach (var cat in resp.Items)
                {
                    if (erpKategorie.Contains(cat.Code)) continue;

                    try
                    {
                        await categoryApi.OpenApiCategoryDeleteAsync(cat.Code);
                        // Only successful deletes are counted; a 404 below means the category is
                        // already gone and counts neither way.
                        smazano++;
                    }
                    catch (ApiException ex) when (ex.ErrorCode == 404)
                    {
                        // Already gone — not an error
                    }
                    catch (Exception ex)
                    {
                        chybnych++;
                        SupervisorCore.LogException(ex);
                        if (!options.ContinueOnError) throw;
                    }
                }

                if (resp.PageInfo == null || page >= resp.PageInfo.TotalPages) break;
                page++;
            }

            if (smazano > 0 || chybnych > 0)
                SupervisorCore.LogEvent("Export FastCentrik", $"Mazání kategorií: {smazano} smazáno, {chybnych} chybných");
        }

        public static async Task<ExportSummary> ExportStockAvailabilitiesToFastCentrikIncrementalAsync(
            Eshop eshop, 
            Session session, 
            DateTime changedSince, 
            ExportOptions options = null)
        {
            // Hands off to the stock export with changedSince as the last argument, after options,
            // which differs from this method's own parameter order.
            return await ExportStockAvailabilitiesToFastCentrikAsync(eshop, session, options, changedSince);
        }

        private static async Task ExportFastCentrikParametersAsync(IEnumerable<Produkt> produkty, Alvilia.Komunikace.Core.FastCentrik.Api.ParameterApi parameterApi)
        {
            // Null inputs return without doing anything.
            if (produkty == null || parameterApi == null) return;

            // Collects one definition per distinct parameter code across all products, taking only
            // parameters flagged for export that have a non-blank code. If two products share
            // parameter code "A", the first Parametr object found for "A" is used.
            var parameterDefinitions = produkty
                .Where(x => x != null)
                .SelectMany(x => x.HodnotyParametru)
                .Where(x => x != null && x.Parametr?.ExportovatDoEshopu == true && !string.IsNullOrWhiteSpace(x.Parametr.Kod))
                .GroupBy(x => x.Parametr.Kod)
                .Select(group => group.First().Parametr)
                .ToList();

            if (!parameterDefinitions.Any()) return;

            // Matching is case-insensitive here, so an existing FastCentrik code "abc" leads to an
            // update for ERP code "ABC".
            var existingParameterCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int page = 1;

            while (true)
            {
                // Lists 200 per page. Errors are not caught here and propagate to the caller.
                var response = await parameterApi.OpenApiParameterListAsync(pageSize: 200, page: page);
                var items = response?.Items;
                foreach (var item in items ?? Enumerable.Empty<Alvilia.Komunikace.Core.FastCentrik.Model.ParameterList>())
                {
                    if (!string.IsNullOrWhiteSpace(item?.Code))
                        existingParameterCodes.Add(item.Code);
                }

                if (response?.PageInfo == null || response.PageInfo.TotalPages <= page)
                    break;

                page++;
            }

            foreach (var definition in parameterDefinitions)
            {
                // The parameter name falls back to its code when Nazev is null.
                var parameter = new Alvilia.Komunikace.Core.FastCentrik.Model.Parameter(
                    code: definition.Kod,
                    isDisabled: false,
                    parameterLang: new List<ParameterLang>
                    {
                        new ParameterLang(name: definition.Nazev ?? definition.Kod, languageCode: "cs")
                    }
                );

                if (existingParameterCodes.Contains(definition.Kod))
                {
                    await parameterApi.OpenApiParameterUpdateAsync(parameter);
                }
                else
                {
                    await parameterApi.OpenApiParameterCreateAsync(parameter);
                    // The code is added after creation, so a second definition differing only in
                    // case ("a" after "A") is updated instead of created twice.
                    existingParameterCodes.Add(definition.Kod);
                }
            }
        }

        private static List<CommodityParameter> BuildFastCentrikCommodityParameters(Produkt produkt)
        {
            // A product with no parameter values yields null.
            if (produkt?.HodnotyParametru == null) return null;

            // Groups the product's exportable values by parameter code. Values are trimmed, blanks
            // are dropped and case-insensitive duplicates are removed, and codes left with no
            // values are dropped. For example, " Red", "red" and "" become the single value "Red".
            var parameters = produkt.HodnotyParametru
                .Where(x => x != null && x.Parametr?.ExportovatDoEshopu == true && !string.IsNullOrWhiteSpace(x.Parametr.Kod))
                .GroupBy(x => x.Parametr.Kod)
                .Select(group => new CommodityParameter(
                    code: group.Key,
                    valueLanguageCode: "cs",
                    isDisabled: false,
                    parameterValueList: group
                        .Select(x => x.Hodnota?.Trim())
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .Distinct(StringComparer.OrdinalIgnoreCase)
                        .Select(x => new CommodityParameterValue(value: x))
                        .ToList()
                ))
                .Where(x => x.Values != null && x.Values.Any())
                .ToList();

            // Returns null instead of an empty list when nothing is left.
            return parameters.Any() ? parameters : null;
        }

        /// <summary>
        /// Exportuje produkty do Shoptet API
        /// </summary>
        public static async Task<ExportSummary> ExportToShoptetAsync(List<Produkt> produkty, Eshop eshop, Session session, ExportOptions options = null)
        {
            options = options ?? new ExportOptions();
            var summary = new ExportSummary { TotalProducts = produkty.Count };

            try
            {
                // Vytvoření Shop objektu pro Shoptet
                var shop = new Alvilia.Komunikace.Core.ShoptetAPI.Shop
                {
                    ShopItems = new List<ShopItem>()
                };

                foreach (var produkt in produkty)
                {
                    var result = new ExportResult
                    {
                        ProductCode = produkt.Kod,
                        ProductName = produkt.Nazev
                    };

                    try
                    {
                        var unifiedProduct = UnifiedProductConverter.ToUnifiedProductModel(produkt, eshop, session);
                        var shoptetProduct = UnifiedProductConverter.ToShoptetShopItem(unifiedProduct);

                        shop.ShopItems.Add(shoptetProduct);

                        result.Success = true;
                        result.EshopProductId = unifiedProduct.Code;
                        // Every successfully converted product is counted as new.
                        result.IsNew = true; // Shoptet XML je jednorázový export
                        summary.SuccessfulExports++;
                        summary.NewProducts++;
                    }
                    catch (Exception ex)
                    {
                        result.Success = false;
                        result.ErrorMessage = ex.Message;
                        summary.FailedExports++;
                        SupervisorCore.LogException(ex);

                        if (!options.ContinueOnError)
                            throw;
                    }

                    summary.Results.Add(result);
                }

                // Vygenerování XML
                if (shop.ShopItems.Any())
                {
                    string xml = ShoptetAPI.CreateProductXml(shop);

                    // The upload happens only when an FTP server is configured, and the file name
                    // is always "products.xml" in FTPFolder, or the root when that is null.
                    if (!string.IsNullOrWhiteSpace(eshop.FTPServer))
                    {
                        await UploadToFtpAsync(eshop.FTPServer, eshop.FTPServerUserName, eshop.FTPServerPassword,
                            eshop.FTPFolder ?? "", "products.xml", xml);
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                throw;
            }
            finally
            {
                summary.Finish();
            }

            return summary;
        }

        public static async Task<ExportSummary> ExportToUpgatesAsync(List<Produkt> produkty, Eshop eshop, Session session, ExportOptions options = null)
        {
            options = options ?? new ExportOptions();
            var summary = new ExportSummary { TotalProducts = produkty.Count };

            try
            {
                // The client is built from the e-shop's FTPServerPassword, FTPServerUserName and
                // APIUrlExport, in that order, and is disposed when the using block ends.
                using (var api = new UpgatesEshopAPI(eshop.FTPServerPassword, eshop.FTPServerUserName, eshop.APIUrlExport))
                {
                    // Products are split into consecutive batches by index divided by BatchSize.
                    // With BatchSize 100 and 250 products this gives batches of 100, 100 and 50. A
                    // BatchSize of 0 throws DivideByZeroException.
                    var batchDefinitions = produkty
                        .Select((produkt, index) => new { Produkt = produkt, Index = index })
                        .GroupBy(x => x.Index / options.BatchSize)
                        .Select(g => g.Select(x => x.Produkt).ToList())
                        .ToList();

                    foreach (var batch in batchDefinitions)
                    {
                        var validJsonProducts = new List<string>();

                        foreach (var produkt in batch)
                        {
                            var result = new ExportResult { ProductCode = produkt.Kod, ProductName = produkt.Nazev };
                            try
                            {
                                var unifiedProduct = UnifiedProductConverter.ToUnifiedProductModel(produkt, eshop, session);
                                // The export options are passed one by one to the Upgates
                                // converter, so their order must match its parameters.
                                var productObject = UnifiedProductConverter.ToUpgatesProductObject(
                                    unifiedProduct,
                                    options.ExportImages, options.ExportDescriptions, options.ExportCategories,
                                    options.ExportPrices, options.ExportParameters, options.ExportLabels, options.ExportVariants);
                                // Each product is serialized on its own with default Newtonsoft
                                // settings.
                                string productJson = Newtonsoft.Json.JsonConvert.SerializeObject(productObject);
                                validJsonProducts.Add(productJson);

                                result.Success = true;
                                result.EshopProductId = unifiedProduct.Code;
                            }
                            catch (Exception ex)
                            {
                                result.Success = false;
                                result.ErrorMessage = ex.Message;
                                // Failures are counted here, product by product, as they happen.
                                summary.FailedExports++;
                                SupervisorCore.LogException(ex);
                                if (!options.ContinueOnError) throw;
                            }
                            summary.Results.Add(result);
                        }

                        if (validJsonProducts.Any())
                        {
                            try
                            {
                                string jsonOutput = "{\"products\":[" + string.Join(",", validJsonProducts) + "]}";
                                var content = new StringContent(jsonOutput, Encoding.UTF8, "application/json");
                                
                                foreach (var r in summary.Results.Where(r => r.Success && string.IsNullOrEmpty(r.ErrorMessage) && !r.IsNew))
                                {
                                    r.IsNew = true;
                                    summary.SuccessfulExports++;
                                    summary.NewProducts++;
                                }
                            }
                            catch (Exception ex)
                            {
                                SupervisorCore.LogException(ex);
                                if (!options.ContinueOnError) throw;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                throw;
            }
            finally
            {
                summary.Finish();
            }

            return summary;
        }

        /// <summary>
        /// Univerzální metoda pro export produktů do libovolného e-shopu, dle typu e-shopu z Eshop entity
        /// </summary>
        public static async Task<ExportSummary> ExportProductsAsync(List<Produkt> produkty, Eshop eshop, Session session, ExportOptions options = null)
        {
            // The e-shop type chooses the platform; an unsupported type throws
            // NotSupportedException before any product is touched.
            switch (eshop.Typ)
            {
                case EshopyEnum.Fastcentrik:
                    return await ExportToFastCentrikAsync(produkty, eshop, session, options);

                case EshopyEnum.Shoptet:
                    return await ExportToShoptetAsync(produkty, eshop, session, options);

                case EshopyEnum.Upgates:
                    return await ExportToUpgatesAsync(produkty, eshop, session, options);

                default:
                    throw new NotSupportedException($"Export do e-shopu typu '{eshop.Typ}' není podporován");
            }
        }

        /// <summary>
        /// Exportuje jeden produkt do vybraného e-shopu
        /// </summary>
        public static async Task<ExportResult> ExportProductAsync(Produkt produkt, Eshop eshop, Session session, ExportOptions options = null)
        {
            // The single product is exported as a one-item list, and the first result is returned,
            // or null if Results stayed empty.
            var summary = await ExportProductsAsync(new List<Produkt> { produkt }, eshop, session, options);
            return summary.Results.FirstOrDefault();
        }

        /// <summary>
        /// Exportuje všechny produkty označené pro export do vybraného e-shopu
        /// </summary>
        public static async Task<ExportSummary> ExportAllProductsAsync(Eshop eshop, ExportOptions options = null)
        {
            // The session stays open until the awaited export finishes, because the await is
            // inside the using block.
            using (var session = SupervisorCore.GetSession())
            {
                // A product is selected when it is flagged for export and has a code mapping for
                // this e-shop that is also marked for export.
                var produkty = session.Query<Produkt>()
                    .Where(x => x.ExportovatDoEshopu && x.KodyEshop.Any(k => k.Eshop.Oid == eshop.Oid && k.Exportovat))
                    .ToList();

                return await ExportProductsAsync(produkty, eshop, session, options);
            }
        }

        /// <summary>
        /// Nahraje obsah na FTP server
        /// </summary>
        private static async Task UploadToFtpAsync(string server, string username, string password, string folder, string filename, string content)
        {
            try
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content);
                // The content is encoded as UTF-8 and the synchronous FTP helper runs on the
                // thread pool; a false return is turned into an exception.
                bool result = await System.Threading.Tasks.Task.Run(() => Alvilia.Komunikace.FTP.UploadToFTP(server, folder, username, password, filename, bytes));

                if (!result)
                    throw new Exception("FTP upload selhal.");
            }
            catch (Exception ex)
            {
                // The error is logged here and rethrown, so the Shoptet export's outer catch logs
                // it a second time.
                SupervisorCore.LogException(ex);
                throw;
            }
        }

        #region Nastavení a Výsledky

        /// <summary>
        /// Možnosti pro export produktů
        /// </summary>
        public class ExportOptions
        {
            /// <summary>
            /// Exportovat obrázky
            /// </summary>
            public bool ExportImages { get; set; } = true;

            /// <summary>
            /// Exportovat popisy
            /// </summary>
            public bool ExportDescriptions { get; set; } = true;

            /// <summary>
            /// Exportovat kategorie
            /// </summary>
            public bool ExportCategories { get; set; } = true;

            /// <summary>
            /// Exportovat cenové skupiny / ceny
            /// </summary>
            public bool ExportPrices { get; set; } = true;

            /// <summary>
            /// Exportovat exportovatelné parametry produktu v rámci podporovaných konektorů.
            /// </summary>
            public bool ExportParameters { get; set; }

            /// <summary>
            /// Exportovat štítky v rámci podporovaných konektorů.
            /// </summary>
            public bool ExportLabels { get; set; }

            /// <summary>
            /// Exportovat varianty produktu v rámci podporovaných konektorů.
            /// </summary>
            public bool ExportVariants { get; set; }

            /// <summary>
            /// Velikost dávky pro zápis zboží do eshopu, výchozí je 100.
            /// </summary>
            public int BatchSize { get; set; } = 100;

            /// <summary>
            /// Pokračovat v exportu i když některý produkt selže
            /// </summary>
            public bool ContinueOnError { get; set; } = true;

            /// <summary>
            /// Během plného exportu vyhledat komodity v e-shopu, které v ERP neexistují, a deaktivovat je.
            /// </summary>
            public bool DeleteObsolete { get; set; }
        }

        /// <summary>
        /// Výsledek exportu jednoho produktu
        /// </summary>
        public class ExportResult
        {
            /// <summary>
            /// Success is set once the product has been processed for the target platform.
            /// FastCentrik sets either IsNew or IsUpdated, while Shoptet sets only IsNew.
            /// </summary>
            public bool Success { get; set; }
            public string ProductCode { get; set; }
            public string ProductName { get; set; }
            public bool IsNew { get; set; }
            public bool IsUpdated { get; set; }
            public string ErrorMessage { get; set; }
            /// <summary>
            /// EshopProductId holds the unified model's Code, not the ERP Kod.
            /// </summary>
            public string EshopProductId { get; set; }
        }

        /// <summary>
        /// Souhrn výsledků exportu
        /// </summary>
        public class ExportSummary
        {
            /// <summary>
            /// TotalProducts is the input count. SuccessfulExports plus FailedExports can be lower
            /// when a rethrown error stops the run early.
            /// </summary>
            public int TotalProducts { get; set; }
            public int SuccessfulExports { get; set; }
            public int FailedExports { get; set; }
            public int NewProducts { get; set; }
            public int UpdatedProducts { get; set; }
            public List<ExportResult> Results { get; set; }
            public DateTime StartTime { get; set; }
            public DateTime EndTime { get; set; }
            /// <summary>
            /// Duration is computed on each read; before Finish, EndTime is the default value, so
            /// the span is negative.
            /// </summary>
            public TimeSpan Duration => EndTime - StartTime;

            public ExportSummary()
            {
                Results = new List<ExportResult>();
                // StartTime is local time, the same clock Finish uses for EndTime.
                StartTime = DateTime.Now;
            }

            public void Finish()
            {
                EndTime = DateTime.Now;
            }
        }

        #endregion
    }
}
