/*
 * Builds a B2B store snapshot for every Eshop that has users, uploads it as feed.json into the
 * eshop's object folder, and imports pending B2B orders as ObjednavkaDosla documents. GenerujFeedy
 * walks the eshops and calls GenerojFeed. GenerojFeed calls GetStoreInternal, which assembles
 * addresses, colors, units, delivery and payment methods, parameters, categories, products and
 * documents from an XPO session and a product feed. UpdateStoreAvaivabilities then adds
 * per-warehouse stock before the store is serialized. Many store settings fall back to eshop.Rodic
 * when the eshop's own value is null. B2BZpracovaniObjednavek selects order oids through
 * DejOidObjednavekProDodatecnyB2BImport and imports each one separately, logging any failure so
 * later orders still run.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public static partial class B2BHelper
    {

        /// <summary>
        /// Shape of a product feed: header fields plus the Items list. GetStoreInternal turns each
        /// item of a feed into a store product. Items starts as an empty list, so ItemsCount is 0
        /// until items are added.
        /// </summary>
        public class FeedProduktu
        {
            public string subjekt { get; set; }
            public DateTime created { get; set; }
            public DateTime updated { get; set; }
            public DateTime? onlyItemsChangedAfter { get; set; }
            public string filter { get; set; }
            public string feedName { get; set; }
            public List<ProductFeedItem> Items { get; set; } = new List<ProductFeedItem>();
            public int ItemsCount => this == null ? 0 : Items.Count;
        }


        /// <summary>
        /// One product row of a feed. AddProduct in GetStoreInternal reads most of these fields and
        /// maps them onto an Axb2bProduct. Numeric prices arrive as double and are converted to
        /// decimal there.
        /// </summary>
        public class ProductFeedItem
        {
            /// <summary>
            /// AddProduct reads oid.Value, so an item with a null oid throws there, and
            /// GetStoreInternal's catch then returns a null store.
            /// </summary>
            public int? oid { get; set; }
            /// <summary>
            /// Every distinct parentOid in the feed marks the item with that oid as a parent.
            /// Parents are built in the first pass, and their values fill gaps in the children that
            /// point at them.
            /// </summary>
            public int? parentOid { get; set; }

            /// <summary>
            /// Key into the AXGUID image dictionary; the matching current image URL becomes the
            /// product's ImageUrl.
            /// </summary>
            public Guid? oguid { get; set; }

            public string external_id { get; set; }
            public string name { get; set; }
            public string name2 { get; set; }
            public string code { get; set; }
            /// <summary>
            /// Preferred over code for the store product's Code when it is not null.
            /// </summary>
            public string supplier_code { get; set; }
            public double? weight { get; set; }
            public string text1 { get; set; }
            public string ean { get; set; }
            public string description { get; set; }
            public string annotation { get; set; }

            /// <summary>
            /// odesilat skladovy zustatek k dispozici pro vsechny sklady dohromady
            /// </summary>
            public double? amount_in_stock { get; set; }

            public double? amount_in_stock_own { get; set; }

            public double? availability_in_days { get; set; }

            public double? availability_in_days_min { get; set; }

            public double? availability_in_days_max { get; set; }

            public string availability_name { get; set; }

            public string availability_type { get; set; }
            /// <summary>
            /// Copied into the product's SupplierAvailability. The two internal members below are
            /// skipped by System.Text.Json when an item is serialized, but they are still copied
            /// into the product's SupplierAvailability fields.
            /// </summary>
            public bool isSuppliervAvailability { get; set; }
            internal string isSuppliervAvailabilityName { get; set; }
            internal double isSuppliervAvailabilityAmount { get; set; }
            /// <summary>
            /// Each par_oid is looked up among the ParametrProduktu oids, and entries with no match
            /// are dropped. A child gets its parent's parameters first, then its own.
            /// </summary>
            public List<parameterFeedItem> parameters { get; set; } = new List<parameterFeedItem>();
            public List<pictureFeedItem> pictures { get; set; } = new List<pictureFeedItem>();
            /// <summary>
            /// Each oid becomes an Axb2bProductInCategory link. An empty list leaves the product's
            /// Categories untouched.
            /// </summary>
            public List<int> categories { get; set; } = new List<int>();
            /// <summary>
            /// want to this for multilevel unit support in b2b
            /// </summary>
            public string unit { get; set; }
            public decimal? recommendedRetailPriceInclVAT { get; set; }
            public decimal? recommendedRetailPriceExclVAT { get; set; }
            public decimal? priceInclVAT { get; set; }
            public decimal? priceExclVAT { get; set; }
            public string currency { get; set; }
            public double? vatRate { get; set; }
            public bool? in_action { get; set; }
            public bool? on_sale { get; set; }
            public bool? recommended { get; set; }
            public bool? new_product { get; set; }
            public DateTime? last_update { get; set; }
            public bool? visible { get; set; }

            public string type { get; set; }
            public bool? disabled { get; set; }
            public bool? unavailable { get; set; }
            public double? vat { get; set; }
            public bool? is_price_including_vat { get; set; }
            public bool? inactive { get; set; }
            public string manufacturer { get; set; }
            public double? recommendedRetailPrice { get; set; }
            public double? price { get; set; }
            public double? priceOriginal { get; set; }

            public List<amount_in_stockFeedItem> stock { get; set; } = new List<amount_in_stockFeedItem>();

            /// <summary>
            /// The store product's IsParent comes from the AddProduct pass, not from this flag.
            /// </summary>
            public bool isParent { get; set; }
        }

        /// <summary>
        /// Parameter value of a feed item. value and color are copied into an
        /// Axb2bProductParameterValue when par_oid matches a known ParametrProduktu.
        /// </summary>
        public class parameterFeedItem
        {
            public int par_oid { get; set; }
            public string par_name { get; set; }
            public string value { get; set; }
            public int? color { get; set; }
        }

        public class pictureFeedItem
        {
            public string url { get; set; }
            public int order { get; set; }
        }

        public class amount_in_stockFeedItem
        {
            public int warehouseOid { get; set; }
            public double amount_in_stock { get; set; }
        }






        /// <summary>
        /// Null stays null. Other values go through Convert.ToDecimal, which throws
        /// OverflowException for doubles outside the decimal range or for NaN.
        /// </summary>
        private static decimal? todecimal(double? value)
        {
            if (value.HasValue)
            {
                return Convert.ToDecimal(value.Value);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Regenerates the feed of each eshop in turn.
        /// </summary>
        [GodFunction]
        public static async Task GenerujFeedy()
        {
            // Only eshops with at least one entry in Uzivatele get a feed.
            var feedy = SupervisorCore.GetSession().Query<Eshop>().Where(x => x.Uzivatele.Any());

            foreach (var item in feedy)
            {
                // Awaited one at a time, so feeds are produced sequentially. A null result,
                // meaning the store could not be built, is ignored here.
                await GenerojFeed(item);
            }
        }

        /// <summary>
        /// Builds the store, adds stock, and uploads it as JSON. Returns null without uploading
        /// anything when GetStoreInternal failed.
        /// </summary>
        public static async Task<Axb2bStoreBase> GenerojFeed(Eshop eshop)
        {
            var store =  GetStoreInternal(eshop);
            if (store == null)
                return null;
            // Must follow GetStoreInternal because the stock query is keyed on the oids in
            // store.Products.
            UpdateStoreAvaivabilities( store);

            using var stream = new MemoryStream();
            await JsonSerializer.SerializeAsync(stream, store);
            // Rewinds after serialization; otherwise the upload would read from the end of the
            // stream and get no bytes.
            stream.Position = 0;

            // The upload targets eshop.GUID.Slozka, so the folder is created and saved first when
            // it does not exist yet.
            if (eshop.GUID?.Slozka == null)
            {
                eshop.GUID?.VytvorSlozkuObjektuPokudPotreba();
                eshop.GUID.Slozka.Save();

                eshop.GUID.Save();
            }


            // Uploads the stream as feed.json into the eshop's folder. A null result skips the
            // save.
            var file = await DokumentyHelperCore.Implementace.NahrejSouborDoSlozkyAsync(stream, "feed.json", eshop.GUID.Slozka);
            file?.Save();

            return store;
        }

        /// <summary>
        /// Doplní do obchodu zásoby jeho produktů po skladech (k dispozici a rezervováno) a sklady, ve kterých jsou.
        /// </summary>
        private static void UpdateStoreAvaivabilities(Axb2bStoreBase store)
        {
            // No store means there is nothing to enrich.
            if (store == null)
                return;

            using Session session = SupervisorCore.GetSession();

            // Oids of the products already placed in the store. An empty array makes the Contains
            // filter match no rows, so both lists below become empty.
            var produkty = store.Products.Select(x => x.Oid).ToArray();
            // One row per SkladovaKarta that has a warehouse and belongs to a store product. A
            // product stocked in three warehouses yields three rows.
            var zustatky = session.Query<SkladovaKarta>()
                .Where(x => x.Sklad != null && produkty.Contains(x.Polozka.Oid))
                .Select(x => new { ProduktOid = x.Polozka.Oid, SkladOid = x.Sklad.Oid, x.Sklad.Kod, x.Sklad.Nazev, x.MnozstviKDispozici, x.RezervaceMnozstvi })
                .ToList();

            // Replaces any previous list with one entry per stock row, carrying the available and
            // reserved amounts.
            store.StockAvaivabilities = zustatky.Select(x => new Axb2bStockAvaivability()
            {
                ProductOid = x.ProduktOid,
                WarehouseOid = x.SkladOid,
                WarehouseName = x.Nazev,
                InStock = x.MnozstviKDispozici,
                Reservations = x.RezervaceMnozstvi,
            }).ToList();

            // Deduplicates warehouses by oid, taking Kod and Nazev from the first row. For
            // example, cards for products 1 and 2 both in warehouse 5 give one Axb2bWarehouse with
            // Oid 5.
            store.Warehouses = zustatky.GroupBy(x => x.SkladOid).Select(g => new Axb2bWarehouse()
            {
                Oid = g.Key,
                Code = g.First().Kod,
                Name = g.First().Nazev,
            }).ToList();
        }

        /// <summary>
        /// Assembles the whole store from the eshop, its Rodic, and the product feed. Any exception
        /// is logged with severity Vysoká and turned into a null return, which GenerojFeed treats
        /// as "no feed".
        /// </summary>
        public static Axb2bStoreBase GetStoreInternal(Eshop eshop)
        {


            using Session session =  SupervisorCore.GetSession();

            try
            {
                Axb2bStoreBase store = new();

                if (eshop.Subjekt != null)
                {
                    // Uses the subject's DodaciAdresa when present, otherwise its Sidlo. A subject
                    // with neither adds no address.
                    void AddAddress(Subjekt? s)
                    {
                        var adresa = s?.DodaciAdresa ?? s?.Sidlo;
                        if (adresa != null) store.Adresses.Add(new Axb2bPostalAdress()
                        {
                            Street = adresa.Ulice,
                            City = adresa.Obec,
                            PostalCode = adresa.PSC,
                            CountryOid = adresa.Zeme?.Oid,
                        });
                    };
                    // The eshop's own subject comes first, followed by each Podsubjekt in order.
                    AddAddress(eshop.Subjekt);
                    foreach (var vazba in eshop.Subjekt.Podsubjekty)
                    {

                        AddAddress(vazba.Podsubjekt);
                    }

                }
                store.EshopOid = eshop.Oid;
                store.EshopCode = eshop.Kod;
                store.EshopName = eshop.Nazev;

                store.CompanyName = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;


                // Each of these settings uses the eshop's value and falls back to Rodic's value
                // only when the eshop's is null.
                store.InStockUpperBound = eshop.MaximalniZustatek ?? eshop.Rodic?.MaximalniZustatek;
                store.PrimaryColor = ToColorHash(eshop.PrimarnibarvaB2B ?? eshop.Rodic?.PrimarnibarvaB2B);
                store.SecondaryColor = ToColorHash(eshop.SekundarniBarvaB2B ?? eshop.Rodic?.SekundarniBarvaB2B);

                // A note that is empty or whitespace only counts as missing here, unlike the plain
                // null fallbacks above.
                store.Note = string.IsNullOrWhiteSpace(eshop.Upozorneni) ? eshop.Rodic?.Upozorneni : eshop.Upozorneni;

                // True when either the eshop or its Rodic has a CenikKatalog.
                store.RecommendedPrices = (eshop.CenikKatalog ?? eshop?.Rodic?.CenikKatalog) != null;

                store.SalesmanName = eshop.Subjekt?.ObchodniZastupce?.Osoba?.CeleJmeno;
                store.SalesmanEmail = eshop.Subjekt?.ObchodniZastupce?.Osoba?.VychoziEmail?.Email;
                store.SalesmanPhone = eshop.Subjekt?.ObchodniZastupce?.Osoba?.VychoziTelefon?.Cislo;
                store.SalesmanPictureUrl = eshop.Subjekt?.ObchodniZastupce?.Osoba?.GUID?.Obrazek?.UrlAktualniVerze;

                // Falls back to the eshop's name when there is no subject.
                store.UserName = eshop?.Subjekt?.ThisString ?? eshop?.Nazev;

                // Product feed for the eshop's subject and code. Its Items are the source of every
                // store product built below.
                var feeds = Feeds.productFeed3Helper.DejFeed(eshop.Subjekt?.Guid, true, false, false, false, eshop.Kod, null, null);
                feeds.Items = feeds.Items;


                // Units keyed by Kod, for the unit lookup in AddProduct. A duplicate or null Kod
                // makes ToDictionary throw, which ends in a null store.
                var units = session.Query<Jednotka>().Select(x => new Axb2bUnit()
                {
                    Code = x.Kod,
                    Name = x.Nazev,
                    Oid = x.Oid,
                }).ToDictionary(x => x.Code, x => x);

                // The eshop plus its Rodic when Rodic has a positive oid. Methods linked to either
                // one are offered.
                List<int> eshopOids = [eshop.Oid];

                if (eshop.Rodic?.Oid > 0)

                {
                    eshopOids.Add(eshop.Rodic.Oid);
                }

                store.Units.AddRange(units.Values);

                // Lists every link that has a ZpusobDodani, for both the eshop and Rodic. Typ 1
                // maps to Pickup and any other value maps to Undefined.
                store.DeliveryMethods = session.Query<EshopZpusobDodaniUhrady>().Where(x => eshopOids.Contains(x.Eshop.Oid) && x.ZpusobDodani != null).Select(x => new Axb2bDeliveryMethod()
                {
                    DeliveryType = (int)x.ZpusobDodani.Typ == 1 ? Axb2bDeliveryMethod.DeliveryTypeEnum.Pickup : Axb2bDeliveryMethod.DeliveryTypeEnum.Undefined,
                    Code = x.ZpusobDodani.Kod,
                    Name = x.ZpusobDodani.Nazev,
                    PickupAddres = x.ZpusobDodani.AdresaOdbernehoMista,
                    PickupAddresUrl = x.ZpusobDodani.UrlAdresyOdbernehoMista,
                    PricePerUnit = x.CenaZaJednotku,
                    PricePerOrder = x.CenaZaObjednavku,
                    FreeFrom = x.ZdarmaOd,
                    Oid = x.ZpusobDodani.Oid,
                }).ToList();

                store.PaymentMethods = GetPaymentMethods(session, eshop);

                store.Units.AddRange(units.Values);

                // Parameters keyed by Oid for matching feed par_oid values. FilterOrder is set
                // only for parameters shown in the parametric filter.
                var @params = session.Query<ParametrProduktu>().Select(x => new Axb2bProductParameter()
                {
                    Code = x.Kod,
                    Name = x.Nazev,
                    Oid = x.Oid,
                    ControlType = x.Vzhled,
                    FilterOrder = x.ParametrickyFiltr ? x.ParametrickyFiltrPoradi : null,
                }).ToDictionary(x => x.Oid, x => x);


                // Maps each object GUID to the URL of its current image version. Objects without
                // such a URL are absent, so their products get no ImageUrl from here.
                var img = session.Query<AXGUID>().Where(x => x.Obrazek.AktualniVerze.Url != null).Select(x => new
                {
                    x.GUID,
                    x.Obrazek.AktualniVerze.Url,
                }).ToDictionary(x => x.GUID, x => x.Url);


                // Sales movements of the last six months, counting only documents whose
                // DP.JeProdej is true, grouped per product.
                var pohyby = session.Query<PohybProduktu>().Where(x => x.Datum > DateTime.Today.AddMonths(-6) && x.DP.JeProdej).GroupBy(x => x.Produkt.Oid);
                // OnFire rank: products are sorted ascending by quantity sold and numbered by
                // position. For example, A sold 2, B sold 10 and C sold 5 give A 0, C 1, B 2, so
                // the best seller has the highest rank. Products with no sale get no entry and a
                // null OnFire.
                var sold1 = pohyby.Select(x => new { Key = x.Key, prodej = x.Sum(y => y.ObratMnozstvi) }).ToArray().OrderBy(x => x.prodej).Select((x, index) => new { x.Key, index }).ToDictionary(x => x.Key, x => x.index);

                {

                    store.ProductParameters.AddRange(@params.Values);

                    // Every product-to-category link, loaded into memory for the eshop-tree filter
                    // below.
                    var katProduktu = session.Query<VazbaProduktKategorie>()
                        .Select(x => new
                        {
                            produkt = x.Produkt.Oid,
                            kategorie = x.Kategorie.Oid
                        })
                        .ToArray();

                    // Ordered by Poradi, so store.Categories keeps that order.
                    var kategorie = session.Query<KategorieProduktu>().OrderBy(x => x.Poradi).Select(x => new
                    {
                        kategorie = x.Oid,
                        nazev = x.Nazev,
                        nadkategorie = x.Parent.Oid,
                        image = x.GUID.Obrazek.AktualniVerze.Url,
                        icon = x.IconCode
                    }).ToArray();

                    // cats holds every category by oid. prodcat maps each product to the first of
                    // its categories that lies inside the eshop's tree.
                    Dictionary<int, Axb2bCategory> cats = [];
                    Dictionary<int, int> prodcat = [];

                    // Without an eshop.Kategorie, store.Categories stays empty and no product gets
                    // a CategoryOid from prodcat.
                    if (eshop.Kategorie != null)
                    {
                        foreach (var kat in kategorie)
                        {

                            // The first entry per oid is kept. A parent oid that is not positive
                            // is treated as no parent.
                            if (!cats.TryGetValue(kat.kategorie, out var cat))
                            {
                                var vae = new Axb2bCategory()
                                {
                                    Name = kat.nazev,
                                    Oid = kat.kategorie,
                                    ImageUrl = kat.image,
                                    IconCode = kat.icon
                                }; vae.ParentCategoryOid = kat.nadkategorie > 0 ? kat.nadkategorie : null; cat = vae;



                                cats[kat.kategorie] = cat;

                            }


                        }

                        // Walks up the parent chain until it reaches eshop.Kategorie. With root 10
                        // and category 30 whose parent is 20, whose parent is 10, the walk
                        // 30→20→10 returns true. An unknown oid or a chain that ends elsewhere
                        // returns false.
                        bool inEshopCat(int oid)
                        {
                            if (cats.TryGetValue(oid, out var cat))


                            {

                                if (cat.Oid == eshop.Kategorie.Oid)
                                    return true;
                                else if (cat.ParentCategoryOid.HasValue)
                                {
                                    return inEshopCat(cat.ParentCategoryOid.Value);
                                }
                            }





                            return false;

                        }

                        // Only descendants of the eshop's root category are listed; the root
                        // itself is left out.
                        foreach (var cat in cats.Values)
                        {
                            if (cat.Oid != eshop.Kategorie.Oid)
                            {
                                if (inEshopCat(cat.Oid))
                                {


                                    store.Categories.Add(cat);
                                }
                            }
                        }

                        // The first qualifying link per product wins; any later links of the same
                        // product are ignored.
                        foreach (var item in katProduktu)
                        {
                            if (!prodcat.ContainsKey(item.produkt))
                            {
                                if (inEshopCat(item.kategorie))
                                {
                                    prodcat[item.produkt] = item.kategorie;

                                }
                            }
                        }
                        // Because the root is not listed, its direct children become top-level
                        // categories. This runs after all inEshopCat calls, which still needed the
                        // original parents.
                        foreach (var item in store.Categories)
                        {
                            if (item.ParentCategoryOid == eshop.Kategorie.Oid)
                            {
                                item.ParentCategoryOid = null;
                            }
                        }
                    }

                    var usedUnits = new HashSet<string>();

                    // Distinct parentOid values, including null, used to split the feed into
                    // parents and the rest.
                    int?[] parents = feeds.Items.Select(x => x.parentOid).Distinct().ToArray();

                    // Create the first Product and create parents
                    var productDict = new Dictionary<int, (ProductFeedItem item, Axb2bProduct product)>();

                    // With rodice true, adds items whose oid some other item names as parentOid;
                    // with rodice false, adds all the other items. Each product is recorded in
                    // productDict so that children can reach their parent.
                    void AddProduct(bool rodice)
                    {
                        var query = feeds.Items.Where(x => rodice ? parents.Contains(x.oid) : !parents.Contains(x.oid));

                        foreach (var item in query)
                        {
                            // Convert.ToDecimal on a null double? goes through the object overload
                            // and yields 0, so a missing price becomes 0. The child fallback below
                            // treats 0 as missing.
                            var product = new Axb2bProduct()
                            {
                                Oid = item.oid.Value,
                                Type = item.type,
                                Manufacturer = item.manufacturer,
                                Code = item.supplier_code ?? item.code,
                                Name = item.name,

                                Recommended = item.recommended,
                                OnSale = item.on_sale,
                                SpecialOffer = item.in_action,

                                OnFire = sold1.TryGetValue(item.oid.Value, out var ex) ? ex : null,
                                Price = (decimal?)Convert.ToDecimal(item.price),
                                PriceOriginal = (decimal?)Convert.ToDecimal(item.priceOriginal),
                                PriceCurrency = item.currency,

                                Anotation = item.annotation,
                                EAN = item.ean,
                                InStock = item.amount_in_stock,
                                RecommendedPrice = item.recommendedRetailPriceInclVAT,
                                SupplierAvailability = item.isSuppliervAvailability,
                                SupplierAvailabilityAmount = item.isSuppliervAvailabilityAmount,
                                SupplierAvailabilityName = item.isSuppliervAvailabilityName,
                                Weight = item.weight,
                                ImageUrl = item.oguid.HasValue && img.TryGetValue(item.oguid.Value, out var imgu) ? imgu : null,
                                CategoryOid = prodcat.TryGetValue(item.oid.Value, out var produktKat) ? produktKat : null,

                                IsParent = rodice,
                            };

                            if (item.categories.Any())
                            {
                                product.Categories = item.categories.Select(x => new Axb2bProductInCategory()
                                {

                                    CategoryOid = x,
                                    ProductOid = product.Oid,
                                }).ToList();
                            }


                            // Unknown unit codes leave UnitOid null, which a child may then
                            // inherit from its parent.
                            if (item.unit != null)
                            {
                                if (units.TryGetValue(item.unit, out var unit))
                                {
                                    product.UnitOid = unit.Oid;
                                }
                            }


                            var itemParams = item.parameters;

                            // Applies only to children whose parent was built in the first pass;
                            // children with an unknown parentOid keep just their own values.
                            if (!rodice && item.parentOid != null)
                            {
                                if (productDict.TryGetValue(item.parentOid.Value, out var parentProduct))
                                {
                                    product.ParentOid = item.parentOid;
                                    // The parent's parameters are listed before the child's, so
                                    // both sets end up on the product.
                                    itemParams = [.. parentProduct.item.parameters, .. itemParams];
                                    if (string.IsNullOrWhiteSpace(product.ImageUrl))
                                        product.ImageUrl = parentProduct.product.ImageUrl;
                                    // For example, a child with a null price converts to 0 and
                                    // then takes the parent's price of 12.5.
                                    if (product.Price == null || product.Price == 0) product.Price = parentProduct.product.Price;
                                    if (product.PriceCurrency == null) product.PriceCurrency = parentProduct.product.PriceCurrency;
                                    if (product.PriceOriginal == null || product.PriceOriginal == 0) product.PriceOriginal = parentProduct.product.PriceOriginal;

                                    if (product.RecommendedPrice == null) product.RecommendedPrice = parentProduct.product.RecommendedPrice;
                                    if (product.UnitOid == null) product.UnitOid = parentProduct.product.UnitOid;
                                    if (product.Type == null) product.Type = parentProduct.product.Type;
                                    if (product.Weight == null) product.Weight = parentProduct.product.Weight;
                                    if (product.CategoryOid == null) product.CategoryOid = parentProduct.product.CategoryOid;
                                    if (product.Manufacturer == null) product.Manufacturer = parentProduct.product.Manufacturer;
                                    if (string.IsNullOrWhiteSpace(product.EAN)) product.EAN = parentProduct.product.EAN;
                                    // These flags are combined: a parent that is on sale or
                                    // recommended forces the same flag on the child, but never
                                    // clears it.
                                    if (parentProduct.product.OnSale == true) product.OnSale = true;
                                    if (parentProduct.product.Recommended == true) product.Recommended = true;
                                    if (product.Anotation == null) product.Anotation = parentProduct.product.Anotation;
                                }
                            }

                            // Parameters whose par_oid is not a known ParametrProduktu are
                            // skipped.
                            foreach (var p in itemParams)
                            {
                                if (@params.TryGetValue(p.par_oid, out var par))
                                {
                                    product.Parameters.Add(new Axb2bProductParameterValue
                                    {
                                        ParameterOid = par.Oid,
                                        Value = p.value,
                                        Color = p.color,
                                    });
                                }
                            }



                            store.Products.Add(product);

                            // A later item with the same oid replaces the dictionary entry, but
                            // both products stay in store.Products.
                            productDict[item.oid.Value] = (item, product);

                        }
                    }
                    
                    // Parents must go first; otherwise children would find no entry in productDict
                    // and inherit nothing.
                    AddProduct(true);
                    AddProduct(false);





                    foreach (var item in usedUnits)
                    {
                        store.Units.Add(units[item]);
                    }


                    // Collects documents from the folders of the eshop and of its Rodic.
                    List<Guid> eshopGuids = [eshop.GUID.GUID];

                    if (eshop.Rodic?.GUID?.GUID != null)
                    {
                        eshopGuids.Add(eshop.Rodic.GUID.GUID);
                    }

                    foreach (var item in session.Query<SouborVeSlozce>().Where(x => eshopGuids.Contains(x.Slozka.Objekt.GUID)).Select(x => new { x.Soubor.CelyNazev, x.Soubor.UrlAktualniVerze }))
                    {
                        store.Documents.Add(new Axb2bFileInfo() { Name = item.CelyNazev, Url = item.UrlAktualniVerze });
                    }


                    // Translation runs only when a language is set and is not Neukladat.
                    if (eshop.Jazyk != null && eshop.Jazyk != JazykEnum.Neukladat)
                    {
                        TranslateStore(store, eshop.Jazyk.Value);
                    }



                    return store;
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoká);
                return null;
            }
        }

        /// <summary>
        /// Sets store.Language from the enum and translates visible names into it through
        /// SupervisorCore.Translate.
        /// </summary>
        private static void TranslateStore(Axb2bStoreBase store, JazykEnum jazyk)
        {

            switch (jazyk)
            {
                case JazykEnum.polski:
                    store.Language = "pl";
                    break;
                case JazykEnum.english:
                    store.Language = "en";
                    break;
                case JazykEnum.deutsch:
                    store.Language = "de";
                    break;
                default:
                    // Any other enum member uses its own name as the language string.
                    store.Language = jazyk.ToString();
                    break;
            }

            foreach (var item in store.ProductParameters)
            {
                item.Name = SupervisorCore.Translate(item.Name, store.Language);
            }

            foreach (var item in store.ProductParameterValues)
            {
                item.Value = SupervisorCore.Translate(item.Value, store.Language);
            }

            foreach (var item in store.Categories)
            {
                item.Name = SupervisorCore.Translate(item.Name, store.Language);
            }

            // Products are the only entries whose Anotation is also translated, alongside the
            // name.
            foreach (var item in store.Products)
            {
                item.Name = SupervisorCore.Translate(item.Name, store.Language);
                item.Anotation = SupervisorCore.Translate(item.Anotation, store.Language);
            }

            foreach (var item in store.DeliveryMethods)
            {
                item.Name = SupervisorCore.Translate(item.Name, store.Language);
            }

            foreach (var item in store.PaymentMethods)
            {
                item.Name = SupervisorCore.Translate(item.Name, store.Language);

            }

        }

        /// <summary>
        /// Turns a packed ARGB int into a CSS hex color. For example, 0xFF008000 (-16744448) masks
        /// to 0x008000 and gives "#008000"; X6 pads the value to six uppercase digits. Null gives
        /// null.
        /// </summary>
        private static string ToColorHash(int? argb)
        {
            if (argb == null)
                return null;

            // ignor alpha
            int rgb = argb.Value & 0x00FFFFFF;

            return $"#{rgb:X6}";
        }

        /// <summary>
        /// Payment methods linked to the eshop or its Rodic, one entry per method. When both link
        /// the same method, the eshop's own pricing wins.
        /// </summary>
        public static List<Axb2bPaymentMethod> GetPaymentMethods(Session session, Eshop eshop)
        {
            List<int> eshopOids = [eshop.Oid];

            if (eshop.Rodic?.Oid > 0)

            {
                eshopOids.Add(eshop.Rodic.Oid);
            }

            var query = session.Query<EshopZpusobDodaniUhrady>().Where(x => eshopOids.Contains(x.Eshop.Oid) && x.ZpusobUhrady != null).Select(x => new
            {
                RelationOid = x.Oid,
                EshopOid = x.Eshop.Oid,
                PaymentOid = x.ZpusobUhrady.Oid,
                Code = x.ZpusobUhrady.Kod,
                Name = x.ZpusobUhrady.Nazev,
                x.CenaZaJednotku,
                x.CenaZaObjednavku,
                x.ZdarmaOd,
            });

            // Sorted in memory with the eshop's own rows first and then by link oid, and the first
            // row per method is kept. For example, method 7 linked to Rodic at 50 and to the eshop
            // at 0 yields the eshop row with price 0.
            return query.ToList().OrderByDescending(x => x.EshopOid == eshop.Oid).ThenBy(x => x.RelationOid).GroupBy(x => x.PaymentOid).Select(x => x.First()).Select(x => new Axb2bPaymentMethod()
            {
                Oid = x.PaymentOid,
                Code = x.Code,
                Name = x.Name,
                PricePerUnit = x.CenaZaJednotku,
                PricePerOrder = x.CenaZaObjednavku,
                FreeFrom = x.ZdarmaOd,
            }).ToList();
        }

        /// <summary>
        /// Valid products (JePlatny), narrowed by the eshop's TypOmezeniProExport. A null eshop
        /// falls back to Jen_skladové_položky, and any value not listed in the switch applies no
        /// further filter.
        /// </summary>
        public static IQueryable<Produkt> DejProduktyEshopu(Eshop eshop, Session s)
        {
            var query = s.Query<Produkt>().Where(x => x.JePlatny);
            switch (eshop?.TypOmezeniProExport ?? Eshop.OmezeniKataloguProEshopEnum.Jen_skladové_položky)
            {
                case Eshop.OmezeniKataloguProEshopEnum.Podle_exportovat:
                    {
                        // Keeps a product when its own eshop code entry for this eshop, or one of
                        // any variant's, has Exportovat set.
                        query = query.Where(x =>
                         x.KodyEshop.Where(y => y.Eshop.Oid == eshop.Oid).Max(y => y.Exportovat ? 1 : 0) == 1 ||
                         x.Varianty.Any(v => v.KodyEshop.Where(y => y.Eshop.Oid == eshop.Oid).Max(y => y.Exportovat ? 1 : 0) == 1)
                        );
                    }
                    break;
                case Eshop.OmezeniKataloguProEshopEnum.Jen_skladové_položky:
                    query = query.Where(x => x.JeSkladovaPolozka);
                    break;
                case Eshop.OmezeniKataloguProEshopEnum.Podle_definovaného_omezení:
                    // The criteria string comes from the eshop, or from Rodic when the eshop has
                    // none, and is parsed into an XPO CriteriaOperator.
                    query = query.AddWherePart(CriteriaOperator.Parse(eshop.Omezeni ?? eshop.Rodic?.Omezeni));
                    break;

            }
            return query;
        }


        /// <summary>
        /// Imports every pending B2B order; a failure is logged per order without stopping the
        /// remaining ones.
        /// </summary>
        [GodFunction]
        public static void B2BZpracovaniObjednavek()
        {


            int[] oids;
            // The oids are read and the session is disposed before any import, since each import
            // opens its own DatovyProstor.
            using (Session session = SupervisorCore.GetSession())
            {
                oids = DejOidObjednavekProDodatecnyB2BImport(session.Query<EshopObjednavka>())
                    .ToArray();
            }

            foreach (var oid in oids)
            {
                try
                {
                    ImportObjednavkaB2B(oid);
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(new Exception($"Dodatečný import B2B objednávky s OID {oid} selhal.", ex), LogSeverityEnum.Vysoká);
                }
            }
        }

        internal static IQueryable<int> DejOidObjednavekProDodatecnyB2BImport(IQueryable<EshopObjednavka> objednavky)
        {
            // Orders dated before this cutoff are never picked up.
            DateTime nejstarsiDatum = new(2026, 9, 1);
            // lze importovat pouze objednávky provedené pomocí B2B objednávkového systému (nikoli pomocí obecného eshopu, je-li zároveň zaběhnut)
            return objednavky
                .Where(x =>
                    x.Eshop != null &&
                    x.Eshop.Rodic != null &&
                    x.Eshop.Rodic.Nazev == "B2B" &&
                    x.Datum >= nejstarsiDatum &&
                    x.Doklad == null &&
                    !x.Kosik)
                .Select(x => x.Oid);
        }

        /// <summary>
        /// Turns one stored EshopObjednavka into a new ObjednavkaDosla document. Any missing order,
        /// series, duplicate number, bad data or failed save throws, and B2BZpracovaniObjednavek
        /// logs it.
        /// </summary>
        public static void ImportObjednavkaB2B(int oid)
        {
            using DatovyProstor<ObjednavkaDosla> data = new(null, true);

            EshopObjednavka obj = data.Query<EshopObjednavka>().FirstOrDefault(x => x.Oid == oid) ??
                throw new Exception("Objednávka s daným OID neexistuje.");
            // Series code comes from the eshop, then Rodic, then the literal "ES".
            string kodRady = obj.Eshop.KodRadyObjednavek ?? obj.Eshop.Rodic?.KodRadyObjednavek ?? "ES";
            if (kodRady == null)
                throw new Exception("Objednávka nemá přiřazenou řadu dokladů.");

            // The order number must parse as an int; otherwise Convert throws FormatException.
            int cislo = Convert.ToInt32(obj.Cislo);

            int typDokladu = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObjednavkaDosla));
            // Looks up the series for the ObjednavkaDosla document type, matching code and the
            // current accounting year.
            RadaDokladu? rada = data.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu.Oid == typDokladu && x.Rada == kodRady && x.UcetniRok.Oid == UcetniRok.AktualniRok.Oid);
            if (rada == null)
                throw new Exception("Objednávka nemá přiřazenou řadu dokladů.");

            // Refuses to import when an ObjednavkaDosla with the same number already exists.
            ObjednavkaDosla? objKzpracovani = data.Query<ObjednavkaDosla>().FirstOrDefault(x => x.Cislo == cislo);
            if (objKzpracovani != null)
                throw new Exception("Objednávka s daným číslem již existuje.");

            objKzpracovani = Doklad.Poridit(rada) as ObjednavkaDosla ??
                throw new Exception("Objednávku se nepodařilo vytvořit.");

            // obj.Data holds the order as JSON in the Axb2bOrder shape.
            Axb2bOrder dto = JsonSerializer.Deserialize<Axb2bOrder>(obj.Data) ??
                throw new Exception("Objednávka nemá platná data.");

            // Total ordered quantity, taken before charge lines are appended. It serves as the
            // quantity of the per-unit delivery line; for example, items of 3 and 2 give 5.
            double pocetItemu = dto.Items.Sum(x => x.Quantity);

            objKzpracovani.DatumPorizeni = dto.Date;
            objKzpracovani.Datum = obj.Datum;
            objKzpracovani.Eshop = data.Session.GetObjectByKey<Eshop>(obj.Eshop.Oid);
            // Customer from the DTO, otherwise the eshop's subject. Currency from the DTO,
            // otherwise from the subject's or the eshop's Cenik.
            objKzpracovani.Subjekt = data.Session.GetObjectByKey<Subjekt>(dto.CustomerOid) ?? obj.Eshop.Subjekt;
            objKzpracovani.Mena = data.Session.GetObjectByKey<Mena>(dto.CurrencyOid) ?? objKzpracovani.Eshop.Subjekt?.Cenik?.Mena ?? objKzpracovani.Eshop.Cenik?.Mena;
            objKzpracovani.Poznamka = dto.Note;
            List<int> eshopOids = [obj.Eshop.Oid];
            if (obj.Eshop.Rodic?.Oid > 0)
            {
                eshopOids.Add(obj.Eshop.Rodic.Oid);
            }


            // Links matching the chosen delivery method, further narrowed by payment method when
            // the DTO has one.
            var query = data.Session.Query<EshopZpusobDodaniUhrady>().Where(x => eshopOids.Contains(x.Eshop.Oid) && x.ZpusobDodani != null && x.ZpusobDodani.Oid == dto.DeliveryMethodOid);

            if (dto.PaymentMethodOid.HasValue)
            {
                query = query.Where(x => x.ZpusobUhrady != null && x.ZpusobUhrady.Oid == dto.PaymentMethodOid.Value);
            }




            // Approval is decided by ObjednavkaDoslaValidace on the document as it stands at this
            // point, given the current Schvaleno.
            objKzpracovani.Schvaleno = ObjednavkaDoslaValidace.MuzeAutomatickySchvalitSPoznamkou(objKzpracovani, objKzpracovani.Schvaleno);

            // Prefers the lowest-oid link that belongs to the eshop itself.
            var eshopDopravaPlatba = query.
                           OrderBy(x => x.Oid).
                           Where(x => x.Eshop.Oid == obj.Eshop.Oid).
                           FirstOrDefault();

            // Otherwise repeats the same filters against links of Rodic.
            if (eshopDopravaPlatba == null)
            {
                //pokud ne v eshopu tak hledat  ve rodici
                if (obj.Eshop.Rodic?.Oid > 0)
                {
                    var parentQuery = data.Session.Query<EshopZpusobDodaniUhrady>().Where(x => eshopOids.Contains(x.Eshop.Oid) && x.ZpusobDodani != null && x.ZpusobDodani.Oid == dto.DeliveryMethodOid);

                    if (dto.PaymentMethodOid.HasValue)
                    {
                        parentQuery = parentQuery.Where(x => x.ZpusobUhrady != null && x.ZpusobUhrady.Oid == dto.PaymentMethodOid.Value);
                    }

                    eshopDopravaPlatba = parentQuery.
                         OrderBy(x => x.Oid).
                         Where(x => x.Eshop.Oid == obj.Eshop.Rodic.Oid).
                         FirstOrDefault();
                }
            }
            
            if (eshopDopravaPlatba != null)
            {
                objKzpracovani.ZpusobDodani = eshopDopravaPlatba.ZpusobDodani;
                // The payment method is copied only when the DTO named one.
                if (dto.PaymentMethodOid.HasValue)
                {
                    objKzpracovani.ZpusobUhrady = eshopDopravaPlatba.ZpusobUhrady;
                }

                // Per-unit charge: a line with the link's Produkt, the total quantity and
                // CenaZaJednotku. For example, 5 units at 20 give a line of quantity 5 priced 20.
                if (eshopDopravaPlatba.Produkt != null && eshopDopravaPlatba.CenaZaJednotku > 0)
                {
                    dto.Items.Add(new()
                    {
                        ProductOid = eshopDopravaPlatba.Produkt.Oid,
                        Quantity = pocetItemu,
                        Price = eshopDopravaPlatba.CenaZaJednotku.Value,
                        Text = eshopDopravaPlatba.ZpusobDodani?.Nazev ?? eshopDopravaPlatba.Produkt.Nazev
                    });
                }

                // Per-order charge: one line of quantity 1 priced CenaZaObjednavku, using the same
                // Produkt.
                if (eshopDopravaPlatba.Produkt != null && eshopDopravaPlatba.CenaZaObjednavku > 0)
                {
                    dto.Items.Add(new()
                    {
                        ProductOid = eshopDopravaPlatba.Produkt.Oid,
                        Quantity = 1,
                        Price = eshopDopravaPlatba.CenaZaObjednavku.Value,
                        Text = eshopDopravaPlatba.ZpusobUhrady?.Nazev ?? eshopDopravaPlatba.ZpusobDodani?.Nazev ?? eshopDopravaPlatba.Produkt.Nazev
                    });
                }
            }

            objKzpracovani.Sklad = data.Session.GetObjectByKey<Sklad>(dto.WarehouseOid);

            // An explicit delivery address replaces the default one and marks it as not matching.
            if (dto.DeliveryAddress.HasValue)
            {
                objKzpracovani.DodaciAdresaShodna = false;
                objKzpracovani.ProvozovnaAdresa.Ulice = dto.DeliveryAddress.Value.Street;
                objKzpracovani.ProvozovnaAdresa.Obec = dto.DeliveryAddress.Value.City;
                objKzpracovani.ProvozovnaAdresa.PSC = dto.DeliveryAddress.Value.PostalCode;
                if (dto.DeliveryAddress.Value.CountryOid.HasValue)
                {
                    objKzpracovani.ProvozovnaAdresa.Zeme = objKzpracovani.Session.GetObjectByKey<Zeme>(dto.DeliveryAddress.Value.CountryOid.Value);
                }
            }
            // Every DTO item, including the charge lines added above, becomes a PozadavekNaProdukt
            // with a fixed zero discount and the DTO price.
            foreach (Axb2bOrderItem item in dto.Items)
            {
                PozadavekNaProdukt pozadavek = new(objKzpracovani.Session);
                objKzpracovani.PozadavkyNaProdukt.Add(pozadavek);

                pozadavek.Produkt = data.Session.GetObjectByKey<Produkt>(item.ProductOid);

                pozadavek.PevnaSleva = true;
                pozadavek.Sleva = 0;
                pozadavek.Mnozstvi = item.Quantity;
                pozadavek.CenaVynos = item.Price;
                pozadavek.Text1 = item.Text;
            }

            // Linking the document sets Doklad, so DejOidObjednavekProDodatecnyB2BImport no longer
            // selects this order. The new document's number is copied back to the order.
            obj.Doklad = objKzpracovani;
            obj.Cislo = objKzpracovani.Cislo.ToString();
            obj.ForceObjectSaving();
            // A failed save throws with the data layer's exception message.
            if (!data.Save(true))
                throw new Exception("Objednávku se nepodařilo uložit: " + data.Exception.Message);
        }
    }
}
