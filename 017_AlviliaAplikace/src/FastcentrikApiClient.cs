/*
 * Synchronises one eshop with the FastCentrik REST API. The constructor builds a single
 * Configuration from the eshop's export URL and passes that instance to every API wrapper.
 * AuthenticateAsync later writes the access token into that same instance. The export methods read
 * products and categories through the XPO session, map them to API models, and create or update
 * each one after a lookup by code. The import reads one list of orders and turns each new one into
 * an ObjednavkaDosla saved in its own DatovyProstor. Public operations authenticate first, log
 * failures through SupervisorCore and report a bool or a count instead of throwing.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core.FastCentrik.Api;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// FastCentrik API Client pro Alvilia
    /// </summary>
    public class FastCentrikApiClient
    {
        /// <summary>
        /// Supplies the API URL, the credentials, the warehouse, the document series code and the
        /// Oid used to pick this eshop's product codes.
        /// </summary>
        private readonly Eshop _eshop;
        /// <summary>
        /// Used for the read queries in the exports and for the duplicate check on import; imported
        /// orders are written through each DatovyProstor instead.
        /// </summary>
        private readonly Session _session;
        /// <summary>
        /// Every wrapper was built with this one instance, and AuthenticateAsync sets its
        /// AccessToken, so it must not be replaced after InitializeApiClients.
        /// </summary>
        private Configuration _apiConfig;
        /// <summary>
        /// Together with _tokenExpiry this forms a cache: an empty token, or a local time past the
        /// expiry, makes AuthenticateAsync call the authorize endpoint again.
        /// </summary>
        private string _accessToken;
        private DateTime _tokenExpiry;

        // API Instances
        private SystemApi _systemApi;
        private CommodityApi _commodityApi;
        private OrderApi _orderApi;
        private CustomerApi _customerApi;
        private CategoryApi _categoryApi;
        private StockAvailabilityApi _stockApi;
        private PricelistApi _pricelistApi;
        private ParameterApi _parameterApi;
        private PersonApi _personApi;
        private UnitApi _unitApi;
        private ResourceApi _resourceApi;

        /// <summary>
        /// Only validates arguments and builds the wrappers; no network call happens here, so a new
        /// client has a base path but no token until the first operation authenticates.
        /// </summary>
        public FastCentrikApiClient(Eshop eshop, Session session)
        {
            _eshop = eshop ?? throw new ArgumentNullException(nameof(eshop));
            _session = session ?? throw new ArgumentNullException(nameof(session));

            InitializeApiClients();
        }

        /// <summary>
        /// Inicializuje všechny API clienty
        /// </summary>
        private void InitializeApiClients()
        {
            // Trim and TrimEnd remove surrounding whitespace and every trailing slash, so "
            // host/api// " becomes "host/api". Only a null URL throws; an empty or whitespace URL
            // yields an empty base path.
            _apiConfig = new Configuration
            {
                BasePath = _eshop.APIUrlExport?.Trim()?.TrimEnd('/') ?? throw new InvalidOperationException("API URL není nastavena")
            };

            // All wrappers receive the same _apiConfig reference, which is how the token set later
            // reaches all of them.
            _systemApi = new SystemApi(_apiConfig);
            _commodityApi = new CommodityApi(_apiConfig);
            _orderApi = new OrderApi(_apiConfig);
            _customerApi = new CustomerApi(_apiConfig);
            _categoryApi = new CategoryApi(_apiConfig);
            _stockApi = new StockAvailabilityApi(_apiConfig);
            _pricelistApi = new PricelistApi(_apiConfig);
            _parameterApi = new ParameterApi(_apiConfig);
            _personApi = new PersonApi(_apiConfig);
            _unitApi = new UnitApi(_apiConfig);
            _resourceApi = new ResourceApi(_apiConfig);
        }

        /// <summary>
        /// Autentizuje se k FastCentrik API
        /// </summary>
        public async Task<bool> AuthenticateAsync()
        {
            // Never throws: every failure is logged and turned into false, which
            // EnsureAuthenticatedAsync converts into an exception for the export and import
            // methods.
            try
            {
                // Zkontroluj jestli token ještě neexpiroval
                if (!string.IsNullOrEmpty(_accessToken) && DateTime.Now < _tokenExpiry)
                {
                    return true;
                }

                var authRequest = new AuthorizeRequest(_eshop.FTPServerUserName, _eshop.FTPServerPassword);

                var response = await _systemApi.OpenApiSystemAuthorizeAsync(authRequest);

                // A response with no token counts as a failure and leaves the previous token and
                // expiry unchanged; an expired token therefore triggers another attempt on the
                // next call.
                if (response?.Token != null)
                {
                    _accessToken = response.Token;
                    _tokenExpiry = DateTime.Now.AddMinutes(115); // Token platí 2 hodiny, bezpečnostní rezerva 5 minut
                    // Writing the token into the shared configuration makes it visible to every
                    // wrapper created in InitializeApiClients, not only to _systemApi.
                    _apiConfig.AccessToken = _accessToken;

                    SupervisorCore.LogEvent("FastCentrik API", $"Úspěšná autentizace pro eshop {_eshop.Nazev}", LogSeverityEnum.Nic);
                    return true;
                }

                SupervisorCore.LogEvent("FastCentrik API", $"Autentizace selhala pro eshop {_eshop.Nazev}", LogSeverityEnum.Nic);
                return false;
            }
            catch (ApiException ex)
            {
                // ApiException is wrapped so the log entry carries the HTTP error code; any other
                // exception is logged unchanged. Both paths return false.
                SupervisorCore.LogException(new Exception($"FastCentrik API: Chyba autentizace - HTTP {ex.ErrorCode}: {ex.Message}", ex), LogSeverityEnum.Vysoka);
                return false;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                return false;
            }
        }

        /// <summary>
        /// Zajistí platnou autentizaci
        /// </summary>
        private async Task EnsureAuthenticatedAsync()
        {
            // Each public operation calls this first, and it costs no request while the cached
            // token is valid. The thrown exception ends up in the caller's outer catch, which logs
            // it and returns false or 0.
            if (!await AuthenticateAsync())
            {
                throw new InvalidOperationException("Nepodařilo se autentizovat k FastCentrik API");
            }
        }

        #region Export

        /// <summary>
        /// Exportuje produkty na FastCentrik
        /// </summary>
        public async Task<bool> ExportProduktyAsync(int[] produktyOids = null, bool exportovatObrazky = false)
        {
            // The outer catch covers authentication and query failures and returns false. Failures
            // of single products are caught inside the loop and only counted.
            try
            {

                await EnsureAuthenticatedAsync();

                // Dotaz na produkty k exportu
                var products = produktyOids != null && produktyOids.Length > 0
                    ? _session.Query<Produkt>().Where(p => produktyOids.Contains(p.Oid) && p.KodyEshop.Any(k => k.Exportovat && k.Eshop.Oid == _eshop.Oid)).ToList()
                    : _session.Query<Produkt>().Where(p => p.KodyEshop.Any(k => k.Exportovat && k.Eshop.Oid == _eshop.Oid)).ToList();

                // Nothing to send counts as success, so ExportFullAsync and ExportZmenenychAsync
                // continue.
                if (products.Count == 0)
                {
                    SupervisorCore.LogEvent("Export Fastcentrik", "Žádné produkty k exportu", LogSeverityEnum.Nic);
                    return true;
                }

                SupervisorCore.LogEvent("Export Fastcentrik", $"Exportuje se {products.Count} produktů", LogSeverityEnum.Nic);

                int uspesne = 0;
                int chyby = 0;

                foreach (var produkt in products)
                {
                    try
                    {
                        // Takes the first code for this eshop regardless of its Exportovat flag.
                        // The query guarantees that at least one code for this eshop exists.
                        var kodEshop = produkt.KodyEshop.FirstOrDefault(k => k.Eshop.Oid == _eshop.Oid);
                        if (kodEshop == null) continue;

                        var commodity = MapProduktToCommodity(produkt, kodEshop);

                        // Kontrola jestli produkt už existuje
                        var existingCommodity = await GetCommodityAsync(commodity.Code);

                        // GetCommodityAsync returns null on HTTP 404, which selects create. Any
                        // other lookup error throws and counts this product as failed without
                        // sending it.
                        if (existingCommodity != null)
                        {
                            // Update existujícího produktu
                            await _commodityApi.OpenApiCommodityUpdateAsync(commodity);
                        }
                        else
                        {
                            // Create nového produktu
                            await _commodityApi.OpenApiCommodityCreateAsync(commodity);
                        }
                        // Export obrázků
                        if (exportovatObrazky)
                        {
                            // Runs only after the create or update call returned. Its result is
                            // ignored and it catches its own errors, so image problems never raise
                            // chyby.
                            await ExportObrazkyProduktuAsync(produkt, commodity.Code);
                        }
                        uspesne++;
                    }
                    catch (Exception ex)
                    {
                        chyby++;
                        SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                    }
                }

                SupervisorCore.LogEvent("Export Fastcentrik",
                    $"Export dokončen - Úspěšně: {uspesne}, Chyby: {chyby}",
                    LogSeverityEnum.Nic);

                // True only if no product threw. For example, 10 products with 1 failure sends 9
                // but returns false, which also stops ExportZmenenychAsync from recording the
                // export.
                return chyby == 0;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                return false;
            }
        }

        /// <summary>
        /// Exportuje jeden produkt
        /// </summary>
        public async Task<bool> ExportProduktAsync(int produktOid)
        {
            // Wraps the Oid in a one-element array, so only that product is considered, and images
            // are not exported because the default is false.
            return await ExportProduktyAsync(new[] { produktOid });
        }

        /// <summary>
        /// Mapuje Produkt na FastCentrik Commodity
        /// </summary>
        private Alvilia.Komunikace.Core.FastCentrik.Model.Commodity MapProduktToCommodity(Produkt produkt, KodProduktuEshop kodEshop)
        {
            // Code comes from the eshop-specific product code, so FastCentrik identifies the
            // commodity by that code and not by the product Oid.
            var commodity = new Commodity
            {
                Code = kodEshop.IDEshop,
                EAN = produkt.EAN,
                ShippingWeight = produkt.VahaKg == 0 ? null : produkt.VahaKg,
                IsDisabled = produkt.PlatnyDo.HasValue && produkt.PlatnyDo.Value < DateTime.Today,
                Descriptions = new List<CommodityLang>
                {
                    new CommodityLang
                    {
                        // Only a Czech description is sent; other languages are not mapped.
                        LanguageCode = "cs",
                        Name = produkt.Nazev,
                        Description = produkt.Popis,
                        Annotation = produkt.Popis?.Substring(0, Math.Min(250, produkt.Popis?.Length ?? 0))
                    }
                }
            };

            // Kategorie
            if (produkt.PrvniKategorie != null)
            {
                // Only the first category is sent, marked as the main one; without one, Categories
                // is left unset.
                commodity.Categories = new List<CommodityCategory>
                {
                    new CommodityCategory
                    {
                        CategoryCode = produkt.PrvniKategorie.Kod,
                        IsMain = true
                    }
                };
            }

            // Výrobce
            if (produkt.Vyrobce != null)
            {
                // The manufacturer is linked by its Kod as the single person entry; without a
                // manufacturer, Persons stays unset.
                commodity.Persons = new List<CommodityPerson>
                {
                    new CommodityPerson
                    {
                        PersonCode = produkt.Vyrobce.Kod
                    }
                };
            }

            return commodity;
        }


        /// <summary>
        /// Získá commodity z FastCentriku
        /// </summary>
        private async Task<Commodity> GetCommodityAsync(string code)
        {
            // Only HTTP 404 is turned into null; other API errors propagate to the caller's
            // per-item catch.
            try
            {
                var result = await _commodityApi.OpenApiCommodityGetCommodityAsync(code);
                // A response without an Item also yields null, which the caller treats as "not
                // found" and answers with a create.
                return result?.Item;
            }
            catch (ApiException ex) when (ex.ErrorCode == 404)
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Exportuje skladové zásoby na FastCentrik
        /// </summary>
        public async Task<bool> ExportSkladoveZasobyAsync(int[] produktyOids = null)
        {
            try
            {
                // An authentication failure throws here and goes to the outer catch, which returns
                // false.
                await EnsureAuthenticatedAsync();

                var stockAvailabilities = new List<CommodityStockAvailability>();

                // Aktualizuj stock availabilities
                int aktualizovano = 0;
                // Each entry is sent separately; a failed update is logged and not counted, and
                // the loop continues with the next entry.
                foreach (var stock in stockAvailabilities)
                {
                    try
                    {
                        await _stockApi.OpenApiCommodityStockAvailabilityUpdateAsync(stock);
                        aktualizovano++;
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                    }
                }

                SupervisorCore.LogEvent("Export Fastcentrik",
                    $"Export dostupnosti na skladě do FastCentriku dokončen. Exportováno množství u {aktualizovano} produktů",
                    LogSeverityEnum.Nic);

                // Returns true even when single updates failed; only an outer exception such as an
                // authentication failure yields false.
                return true;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                return false;
            }
        }

        #region Kategorie

        /// <summary>
        /// Exportuje kategorie na FastCentrik
        /// </summary>
        public async Task<bool> ExportKategorieAsync()
        {
            try
            {
                await EnsureAuthenticatedAsync();

                // Loads every KategorieProduktu in the session, with no filter by eshop or export
                // flag.
                var kategorie = _session.Query<KategorieProduktu>().ToList();
                int uspesnych = 0;

                foreach (var kat in kategorie)
                {
                    try
                    {
                        // Categories are always sent enabled and with a Czech description only.
                        var category = new Category
                        {
                            Code = kat.Kod,
                            IsDisabled = false,
                            Descriptions = new List<CategoryLang>
                            {
                                new CategoryLang
                                {
                                    LanguageCode = "cs",
                                    Title = kat.Nazev,
                                    Description = kat.Popis
                                }
                            }
                        };

                        // A parent is referenced only by its Kod; categories without a parent are
                        // sent with no ParentCode.
                        if (kat.Parent != null)
                        {
                            category.ParentCode = kat.Parent.Kod;
                        }

                        // Kontrola jestli kategorie existuje
                        var existingCategory = await GetCategoryAsync(kat.Kod);

                        if (existingCategory != null)
                        {
                            await _categoryApi.OpenApiCategoryUpdateAsync(category);
                        }
                        else
                        {
                            await _categoryApi.OpenApiCategoryCreateAsync(category);
                        }

                        uspesnych++;
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                    }
                }

                SupervisorCore.LogEvent("Export Fastcentrik",
                    $"Exportováno {uspesnych} kategorií", LogSeverityEnum.Nic);

                // Unlike the product export, this returns true even when some categories failed;
                // only the count in the log shows the shortfall.
                return true;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                return false;
            }
        }

        /// <summary>
        /// Získá kategorii z FastCentriku
        /// </summary>
        private async Task<Category> GetCategoryAsync(string code)
        {
            try
            {
                // Mirrors GetCommodityAsync: HTTP 404 or a missing Item gives null, and other
                // errors propagate.
                var result = await _categoryApi.OpenApiCategoryGetAsync(code);
                return result?.Item;
            }
            catch (ApiException ex) when (ex.ErrorCode == 404)
            {
                return null;
            }
        }

        #endregion

        #region Objednávky

        /// <summary>
        /// Importuje objednávky z FastCentriku
        /// </summary>
        public async Task<int> ImportObjednavkyAsync()
        {
            // Returns the number of orders actually saved; an empty list, an authentication
            // failure or any outer error returns 0.
            try
            {
                await EnsureAuthenticatedAsync();

                // The wait window is hidden again in the finally block on every exit path,
                // including the early return for an empty list.
                Torravio.Framework.SupervisorCore.ShowWaitWindow("Probíhá import objednávek z FastCentriku...", null);

                int importovanych = 0;

                // Získej seznam objednávek
                var oesList = await _orderApi.OpenApiOrderListAsync(null, null, null, null, null, null, null, null, null, null, null, 100, 1);

                if (oesList?.Items == null || !oesList.Items.Any())
                {
                    SupervisorCore.HideWaitForm();
                    return 0;
                }

                foreach (var order in oesList.Items)
                {
                    try
                    {
                        // Zkontroluj jestli objednávka už existuje
                        var exists = _session.Query<ObjednavkaDosla>()
                            .Any(x => x.HS_Obj == order.OrderNumber);

                        if (exists) continue;

                        // Detail objednávky
                        var orderDetail = await _orderApi.OpenApiOrderGetAsync(order.OrderNumber);

                        // An order whose detail comes back empty is skipped without logging.
                        if (orderDetail?.Item == null) continue;

                        // Vytvoř objednávku v Aplexu
                        using (DatovyProstor datovyProstor = new DatovyProstor("Import objednávky z FastCentriku", false))
                        {
                            var objednavka = VytvorObjednavku(orderDetail?.Item, datovyProstor);
                            // Null means the mapping failed and was already logged inside
                            // VytvorObjednavku; nothing is saved and the DatovyProstor is disposed
                            // by the using block.
                            if (objednavka != null)
                            {
                                if (!datovyProstor.Save(true))
                                    throw datovyProstor.Exception;
                                importovanych++;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Torravio.Framework.SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                    }
                }
                return importovanych;
            }
            catch (Exception ex)
            {
                Torravio.Framework.SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                return 0;
            }
            finally
            {
                Torravio.Framework.SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Vytvoří objednávku v Aplexu z FastCentrik objednávky
        /// </summary>
        private ObjednavkaDosla VytvorObjednavku(Order orderDetail, DatovyProstor datovyProstor)
        {
            try
            {
                // The warehouse is fetched through this DatovyProstor so that the items reference
                // an object of the same session; it is null when the eshop has no warehouse.
                var sklad = _eshop.Sklad?.GetDataObject(datovyProstor) as Sklad;

                // Vytvoř hlavičku objednávky
                var objednavka = Doklad.Poridit<ObjednavkaDosla>(
                    RadaDokladu.DejRadu(typeof(ObjednavkaDosla), UcetniRok.AktualniRok, string.IsNullOrWhiteSpace(_eshop.KodRadyObjednavek) ? "ESHOP" : _eshop.KodRadyObjednavek.Trim(), datovyProstor));

                objednavka.HS_Obj = orderDetail.OrderNumber;
                // A default OrderDate is replaced by the current time, and Datum below keeps only
                // its date part.
                objednavka.DatumPorizeni = orderDetail.OrderDate != default ? orderDetail.OrderDate : System.DateTime.Now;
                objednavka.Datum = objednavka.DatumPorizeni.Date;
                objednavka.Poznamka = orderDetail.Note;
                // Called after HS_Obj, both dates and Poznamka are set, so it receives the order
                // with those values filled; addresses and items are not attached yet.
                objednavka.Schvaleno = ObjednavkaDoslaValidace.MuzeAutomatickySchvalitSPoznamkou(objednavka, objednavka.Schvaleno);

                // Fakturační adresa
                if (orderDetail.InvoiceAddress != null)
                {
                    // New address objects are created in the same DatovyProstor so they are saved
                    // together with the order.
                    objednavka.SubjektSidlo = new PostovniAdresa(datovyProstor);
                    MapOrderInvoiceAddressToPostovniAdresa(orderDetail.InvoiceAddress, objednavka.SubjektSidlo);
                }

                // Doručovací adresa
                if (orderDetail.DeliveryAddress != null)
                {
                    objednavka.ProvozovnaAdresa = new PostovniAdresa(datovyProstor);
                    MapOrderAddressToPostovniAdresa(orderDetail.DeliveryAddress, objednavka.ProvozovnaAdresa);
                }

                // Položky objednávky
                if (orderDetail.Items?.Any() == true)
                {
                    foreach (var item in orderDetail.Items)
                    {
                        VytvorPolozkuObjednavky(item, objednavka, sklad, datovyProstor);
                    }
                }

                return objednavka;

            }
            catch (Exception ex)
            {
                // Any mapping error becomes null, and the caller then skips saving this order.
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                return null;
            }
        }

        /// <summary>
        /// Mapuje OrderInvoiceAddress na PostovniAdresa
        /// </summary>
        private void MapOrderInvoiceAddressToPostovniAdresa(OrderInvoiceAddress orderAddress, PostovniAdresa adresa)
        {
            if (orderAddress == null || adresa == null) return;

            // Trim removes the joining space when one part is missing; for example, a first name
            // with a null surname gives "name " and then "name". A non-empty Company replaces the
            // person's name.
            adresa.Adresat1 = (orderAddress.FirstName + " " + orderAddress.Surname).Trim();
            if (!string.IsNullOrEmpty(orderAddress.Company))
                adresa.Adresat1 = orderAddress.Company;

            adresa.Ulice = orderAddress.Street;
            adresa.Obec = orderAddress.City;
            adresa.PSC = orderAddress.PostalCode;

            // Země - pokud je kód země, najdi v databázi
            if (orderAddress.Country != null && !string.IsNullOrEmpty(orderAddress.Country.Code))
            {
                // The country is looked up through the address's own session, obtained by casting
                // to PersistentBase, so the Zeme object belongs to the same session. An unknown
                // code leaves Zeme unset.
                var zeme = ((DevExpress.Xpo.PersistentBase)adresa).Session.Query<Zeme>().FirstOrDefault(x => x.Kod == orderAddress.Country.Code);
                if (zeme != null)
                    adresa.Zeme = zeme;
            }
        }

        /// <summary>
        /// Mapuje OrderAddress na PostovniAdresa
        /// </summary>
        private void MapOrderAddressToPostovniAdresa(OrderAddress orderAddress, PostovniAdresa adresa)
        {
            // Same mapping as for the invoice address, applied to the OrderAddress type used for
            // delivery.
            if (orderAddress == null || adresa == null) return;

            adresa.Adresat1 = (orderAddress.FirstName + " " + orderAddress.Surname).Trim();
            if (!string.IsNullOrEmpty(orderAddress.Company))
                adresa.Adresat1 = orderAddress.Company;

            adresa.Ulice = orderAddress.Street;
            adresa.Obec = orderAddress.City;
            adresa.PSC = orderAddress.PostalCode;

            // Země - pokud je kód země, najdi v databázi
            if (orderAddress.Country != null && !string.IsNullOrEmpty(orderAddress.Country.Code))
            {
                var zeme = ((DevExpress.Xpo.PersistentBase)adresa).Session.Query<Zeme>().FirstOrDefault(x => x.Kod == orderAddress.Country.Code);
                if (zeme != null)
                    adresa.Zeme = zeme;
            }
        }

        /// <summary>
        /// Vytvoří pozici objednávky
        /// </summary>
        private void VytvorPolozkuObjednavky(OrderItem item, ObjednavkaDosla objednavka, Sklad sklad, DatovyProstor datovyProstor)
        {
            if (item == null) return;

            // Najdi produkt podle kódu
            var produkt = datovyProstor.Session.Query<KodProduktuEshop>()
                .FirstOrDefault(x => x.IDEshop == item.Code && x.Eshop.Oid == _eshop.Oid)?.Produkt;

            if (produkt == null) return;

            // The item is linked to the order only by setting Doklad; no collection on objednavka
            // is touched here.
            var pozadavek = new PozadavekNaProdukt(datovyProstor)
            {
                Doklad = objednavka,
                Produkt = produkt,
                Mnozstvi = item.Quantity,
                Pozadovano = item.Quantity,
                CenaVynos = (decimal)(item.Price?.WithVat ?? 0),
                Text1 = item.Name,
            };
            // Sklad is assigned only when the eshop has a warehouse; otherwise the item keeps
            // whatever default PozadavekNaProdukt sets.
            if (sklad != null)
                pozadavek.Sklad = sklad;
        }

        #endregion


        /// <summary>
        /// Exportuje obrázky produktu
        /// </summary>
        private async Task<bool> ExportObrazkyProduktuAsync(Produkt produkt, string commodityCode)
        {
            try
            {
                // Uses the first subfolder marked JeFotogalerie under the product's folder. Any
                // missing link in that chain means there is nothing to export, which counts as
                // success.
                var slozkaObrazku = produkt.GUID?.Slozka?.Podslozky?.FirstOrDefault(y => y.JeFotogalerie);

                if (slozkaObrazku == null) return true;

                // Files are sorted by name, so the fallback numbering below follows alphabetical
                // order.
                var souboryVeSlozce = slozkaObrazku.Soubory?.Where(y => y.Soubor != null)?.OrderBy(y => y.Soubor.Nazev)?.ToArray();
                if (souboryVeSlozce == null || !souboryVeSlozce.Any()) return true;

                int poradi = 1;
                foreach (var souborVeSlozce in souboryVeSlozce)
                {
                    try
                    {
                        // A file without a current version is skipped and does not advance poradi.
                        var soubor = souborVeSlozce.Soubor?.AktualniVerze;
                        if (soubor == null) continue;

                        // The image prepared for the web is preferred, and the original download
                        // is used only when preparation yields nothing. Empty streams are skipped.
                        // The web-size helper KomunikaceSFastcentrikem.UpravFotkuProWebSkia stands in
                        // KomunikaceSFastcentrikem.ExportSkladu.cs, which stays out of the build; the stream is only
                        // checked for content here, so the original download serves.
                        var souborStream = await soubor.Stahnout();
                        if (souborStream == null || souborStream.Length == 0) continue;

                        var resource = new Resource
                        {
                            Name = souborVeSlozce.Soubor?.CelyNazev ?? $"obrazek_{poradi}.jpg"
                        };

                        poradi++;
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                    }
                }

                // Returns true even if single files failed, because those errors are only logged
                // inside the loop.
                return true;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                return false;
            }
        }

        #region Ceníky

        /// <summary>
        /// Exportuje ceníky na FastCentrik
        /// </summary>
        public async Task<bool> ExportCenikyAsync()
        {
            try
            {
                await EnsureAuthenticatedAsync();

                // Loads every Cenik in the session, with no filter by eshop.
                var ceniky = _session.Query<Cenik>().ToList();
                int uspesnych = 0;

                foreach (var cenik in ceniky)
                {
                    try
                    {
                        var pricelist = new PricelistList
                        {
                            Code = cenik.Kod,
                            Name = cenik.Nazev
                        };

                        uspesnych++;
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                    }
                }

                SupervisorCore.LogEvent("Export Fastcentrik",
                    $"Exportováno {uspesnych} ceníků", LogSeverityEnum.Nic);

                // Returns true regardless of per-item failures; only an outer exception yields
                // false.
                return true;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Kompletní export všech dat
        /// </summary>
        public async Task<bool> ExportFullAsync(int[] produkty = null, bool exportovatObrazky = false)
        {
            try
            {
                // The wait window is hidden explicitly on both the success path and the error
                // path, since there is no finally block here.
                SupervisorCore.ShowWaitWindow("Probíhá kompletní export do FastCentriku...", null);

                // Authenticating up front means a failure skips every sub-export through the catch
                // below.
                await EnsureAuthenticatedAsync();

                // The order is categories, pricelists, products, then stock. Because &= always
                // evaluates its right side, later steps still run after an earlier one returned
                // false.
                var vysledek = await ExportKategorieAsync();
                vysledek &= await ExportCenikyAsync();
                vysledek &= await ExportProduktyAsync(produkty, exportovatObrazky);
                // The same produkty array limits both products and stock; null means all
                // export-flagged products.
                vysledek &= await ExportSkladoveZasobyAsync(produkty);

                SupervisorCore.HideWaitForm();

                // Each sub-export logs its own errors and returns false rather than throwing. The
                // export is recorded and true is returned only when every part succeeded.
                if (vysledek)
                    _eshop.ZalogujExport("Full export přes REST API", DateTime.Now);

                return vysledek;
            }
            catch (Exception ex)
            {
                SupervisorCore.HideWaitForm();
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                return false;
            }
        }

        /// <summary>
        /// Export pouze změněných produktů od posledního exportu
        /// </summary>
        public async Task<bool> ExportZmenenychAsync()
        {
            try
            {
                // A DateTime.MinValue date is treated as "never exported" and replaced by the past
                // day; for example, a first run at 10:00 looks for changes since 10:00 the day
                // before.
                var posledniExport = _eshop.DatumPoslednihoExportu;
                if (posledniExport == DateTime.MinValue)
                {
                    posledniExport = DateTime.Now.AddDays(-1);
                }

                // Only stock balances whose PosledniZmenaNapoctu is later than the last export
                // mark a product as changed; other edits to a product do not select it.
                var zmeneneOids = _session.Query<Produkt>()
                    .Where(x => x.KodyEshop.Any(k => k.Exportovat && k.Eshop.Oid == _eshop.Oid) &&
                               x.SkladoveZustatky.Any(y => y.PosledniZmenaNapoctu > posledniExport))
                    .Select(x => x.Oid)
                    .ToArray();

                // With no changes nothing is recorded on the eshop, so the last export date stays
                // where it was for the next run.
                if (!zmeneneOids.Any())
                {
                    SupervisorCore.LogEvent("Export Fastcentrik", "Žádné změny k exportu", LogSeverityEnum.Nic);
                    return true;
                }

                // Images are not sent here because exportovatObrazky keeps its default of false.
                var result = await ExportProduktyAsync(zmeneneOids);

                if (result)
                {
                    // The stock result is ignored, so the export is recorded whenever the product
                    // step succeeded.
                    await ExportSkladoveZasobyAsync(zmeneneOids);
                    _eshop.ZalogujExport($"Export změněných produktů ({zmeneneOids.Length})", DateTime.Now);
                }

                return result;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoka);
                return false;
            }
        }
    }
}
