/*
 * Builds a product feed for a subject or e-shop, caches each built feed for an hour, and trims or
 * refreshes it for each call. DejFeed first finds or creates a cache entry keyed by its arguments,
 * and builds a fresh feed only when that entry is missing or older than an hour. To choose
 * products, it resolves the subject, e-shop, country, warehouse and price lists, and
 * DejProduktyEshopu gives the base product query. The full feed is built from a handful of bulk
 * XPO queries joined in memory. A reused feed gets current stock figures, and filter, changedAfter
 * and top are applied to a copy of the cached items.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Alvilia.Komunikace;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Feeds
{
    using static Alvilia.Aplikace.B2BHelper;

    public static class productFeed3Helper
    {
        /// <summary>
        /// One entry per combination of subject, name, changedAfter and the four flags; entries are
        /// never removed, and the list is shared by all callers under a lock.
        /// </summary>
        private static List<FeedCacheItem> FeedCache = new List<FeedCacheItem>();

        /// <summary>
        /// Holds one cached feed with the arguments it was built for. DejFeed matches entries on
        /// every property except feed, so filter and top never create separate entries.
        /// </summary>
        public class FeedCacheItem
        {
            public Guid? subjekt { get; set; }
            public string name { get; set; }
            public bool parameters { get; set; }
            public bool description { get; set; }
            public bool categories { get; set; }
            public bool images { get; set; }
            public DateTime? changedAfter { get; set; }
            public FeedProduktu feed { get; set; }

            /// <summary>
            /// An entry with no feed yet also counts as outdated. Example: a feed created at 10:00
            /// is reused until 11:00 and rebuilt on the first call after that.
            /// </summary>
            public bool isOutDated => feed == null || feed.created < DateTime.Now.AddHours(-1);
        }

        /// <summary>
        /// Returns the base product query for an e-shop, chosen by the e-shop's export restriction.
        /// DejFeed uses it for building the feed and for every later filter.
        /// </summary>
        public static IQueryable<Produkt> DejProduktyEshopu(Eshop eshop, Session s)
        {
            // dostupnost
            Eshop.OmezeniKataloguProEshopEnum omezeniKataloguProEshop = eshop?.TypOmezeniProExport ?? Eshop.OmezeniKataloguProEshopEnum.Jen_skladové_položky;

            switch (omezeniKataloguProEshop)
            {
                case Eshop.OmezeniKataloguProEshopEnum.Podle_exportovat:
                    // Max over the 1/0 projection equals 1 when at least one of the product's
                    // codes for this e-shop is marked for export. A product also qualifies when
                    // any of its variants has such a code.
                    return new XPQuery<Produkt>(s)
                        .Where(x => x.KodyEshop.Where(y => y.Eshop.Oid == eshop.Oid).Max(y => y.Exportovat ? 1 : 0) == 1
                        || x.Varianty.Any(v => v.KodyEshop.Where(y => y.Eshop.Oid == eshop.Oid).Max(y => y.Exportovat ? 1 : 0) == 1));
                case Eshop.OmezeniKataloguProEshopEnum.Jen_skladové_položky:
                    return new XPQuery<Produkt>(s).Where(x => x.JeSkladovaPolozka);
                case Eshop.OmezeniKataloguProEshopEnum.Podle_definovaného_omezení:
                    // The e-shop's Omezeni text is parsed as an XPO criteria string, so it must be
                    // valid criteria syntax over Produkt.
                    return new XPQuery<Produkt>(s).AddWherePart(CriteriaOperator.Parse(eshop.Omezeni));
                default:
                    // Any other restriction value exports the whole catalogue without a condition.
                    return new XPQuery<Produkt>(s);
            }
        }

        /// <summary>
        /// Returns a feed for the given arguments, or null when the subject GUID matches no subject
        /// or no e-shop can be found. The cache lookup happens under the lock, and the database
        /// work happens outside it. A value of top above zero caps the returned items only when
        /// filter or zmenenyPoDatu is given, or when the cached feed is reused.
        /// </summary>
        public static FeedProduktu DejFeed(Guid? subjektguid = null, bool parameters = false, bool description = true, bool images = true, bool categories = false, string name = null, DateTime? zmenenyPoDatu = null, string filter = null, int top = 0)
        {
            // zkusime cache
            FeedCacheItem feedCacheItem;
            lock (FeedCache)
            {
                feedCacheItem = FeedCache.FirstOrDefault(x => x.name == name
                    && x.subjekt == subjektguid
                    && x.changedAfter == zmenenyPoDatu
                    && x.parameters == parameters
                    && x.images == images
                    && x.description == description
                    && x.categories == categories);

                // A new entry is added with no feed, so isOutDated makes this call build one.
                if (feedCacheItem == null)
                {
                    feedCacheItem = new FeedCacheItem
                    {
                        subjekt = subjektguid,
                        name = name,
                        parameters = parameters,
                        images = images,
                        description = description,
                        categories = categories,
                        changedAfter = zmenenyPoDatu
                    };

                    FeedCache.Add(feedCacheItem);
                }
            }

            FeedProduktu feed = null;
            // The new feed object is placed in the cache entry before it is filled, and items are
            // added to it later in this call. A null local feed means the cached feed is still
            // fresh and only gets stock and filters applied below.
            if (feedCacheItem.isOutDated)
            {
                feed = new FeedProduktu
                {
                    created = DateTime.Now
                };
                feedCacheItem.feed = feed;
            }

            // The session is disposed in the finally block, so the early null returns also release
            // it.
            Session s = SupervisorCore.GetSession();
            try
            {
                // omezeni podle zemi
                Subjekt subjekt = null;
                Zeme zeme = null;

                if (subjektguid != null)
                {
                    subjekt = s.Query<Subjekt>().FirstOrDefault(x => x.GUID.GUID == (Guid?)subjektguid);

                    if (subjekt == null)
                        return null;

                    // The subject's seat country selects the localized name and the VAT rate later
                    // on.
                    zeme = subjekt.Sidlo.Zeme;

                    // The subject text is recorded only on a freshly built feed, because a reused
                    // feed already carries it.
                    if (feed != null)
                        feed.subjekt = subjekt.ThisString;
                }

                Eshop eshop = null;
                // E-shop lookup order: first the subject's own feed e-shop, then a feed e-shop
                // whose Kod equals name, then any e-shop with that Kod, then the first feed e-shop
                // of any kind.
                if (subjekt != null)
                    eshop = s.Query<Eshop>().FirstOrDefault(x => (int)x.Typ == (int)Eshop.EshopType.feed_Eshop && x.Subjekt.Oid == subjekt.Oid);

                if (eshop == null && name != null)
                    eshop = s.Query<Eshop>().FirstOrDefault(x => (int)x.Typ == (int)Eshop.EshopType.feed_Eshop && x.Kod == name);

                if (eshop == null && name != null)
                    eshop = s.Query<Eshop>().FirstOrDefault(x => x.Kod == name);

                if (eshop == null)
                    eshop = s.Query<Eshop>().FirstOrDefault(x => (int)x.Typ == (int)Eshop.EshopType.feed_Eshop);

                if (eshop == null)
                    return null;

                // Without a subject, or when the subject has no country, the e-shop's country is
                // used; zemeoid may still end up null.
                if (zeme == null)
                    zeme = eshop.Zeme;

                int? zemeoid = zeme?.Oid;

                // sklad
                int? sklad = eshop.Sklad?.Oid;

                // ceniky
                Cenik cenik = subjekt?.Cenik ?? eshop.Cenik;
                // The subject's price list takes precedence over the e-shop's for selling prices.
                // The catalogue price list gives the recommended retail prices, which are 0 when
                // it is missing.
                var cenikkatalog = eshop.CenikKatalog;

                // q0 is reused as the source of every query below, so all lookups cover exactly
                // the products this e-shop exports.
                var q0 = DejProduktyEshopu(eshop, s);

                if (feed != null)
                {
                    // Each aggregate uses Max over a filtered collection so that the database
                    // returns one value per product. This covers the localized VAT and name, the
                    // e-shop VAT, the warehouse stock and the prices in a given list.
                    var q1 = q0.Select(x => new
                    {
                        oid = x.Oid,
                        guid = x.GUID.GUID,
                        ean = x.EAN,

                        dph = x.SazbaDPH,
                        dphzeme = zemeoid == null ? null
                            : x.Lokalizace.Where(y => (int?)y.Zeme.Oid == zemeoid).Max(y => y.SazbaDPH),
                        dphzeme2 = x.KodyEshop.Where(y => y.Eshop.Oid == eshop.Oid).Max(y => y.SazbaDPH),

                        lastupdatedprodukt = x.GUID.DatumPoslZmeny,
                        lastupdatedsklad = x.SkladoveZustatky.Max(y => y.PosledniZmenaNapoctu),

                        code = x.Kod,
                        parentoid = x.RodicVarianty.Oid,

                        neuplatnovatslevu = x.NeuplatnovatSlevu,
                        skupina = x.SkupinaSlevy.Oid,

                        popis = description ? x.Popis : null,
                        jednotka = x.Jednotka.Kod,

                        skladem = sklad == null ? x.KDispozici : (double?)x.SkladoveZustatky.Where(y => (int?)y.Sklad.Oid == sklad).Max(y => y.MnozstviKDispozici),

                        cena = cenik == null ? x.Cena : x.Ceny.Where(y => y.CenikNaObdobi.Cenik.Oid == cenik.Oid).Max(y => y.Cena),
                        cenakatalog = cenikkatalog == null ? 0 : x.Ceny.Where(y => y.CenikNaObdobi.Cenik.Oid == cenikkatalog.Oid).Max(y => y.Cena),

                        nazev = x.Nazev,
                        nazevzeme = zemeoid == null ? null : x
                            .Lokalizace.Where(y => (int?)y.Zeme.Oid == zemeoid)
                            .Max(y => y.Nazev),
                        nazev2 = x.Nazev2,

                        nejakeparametry = parameters ? x.HodnotyParametru.Any() : false,
                        nejakefotky = x.GUID.Slozka.Podslozky.Any(y => y.JeFotogalerie),
                        koddodavatele = x.KodDodavatele,
                        ms = x.MS.Nazev,
                        mstyp = x.MS.SystemovyDruhProduktu,
                        dostupnost = x.Dostupnost.DostupnostVDnech,
                    });

                    // All product rows are loaded into memory here, including variant groups, so
                    // that variants can find their parent's row later.
                    var qdata = q1.ToList();

                    // These are the e-shop codes marked for export, with per-shop overrides for
                    // price, stock and the display flags.
                    var q2 = q0.SelectMany(x => x.KodyEshop)
                        .Where(x => x.Eshop.Oid == eshop.Oid && x.Exportovat)
                        .Select
                    (
                        x => new
                        {
                            oid = x.Produkt.Oid,
                            ideshop = x.IDEshop,
                            nettoskladem = x.MnozstviSkladem,
                            nettocena = x.NettoCena,
                            inactive = x.Nezobrazovat,
                            onsale = x.Vyprodej,
                            action = x.AkcniZbozi,
                            recommended = x.DoporuceneZbozi,
                            newpro = x.Novinka,
                        }
                    );

                    // Keyed by product oid, so each product may have at most one exported code for
                    // this e-shop; ToDictionary throws on a duplicate key.
                    var kody = q2.ToDictionary(x => x.oid, x => x);

                    // Net prices agreed for this subject, one row per product. This stays null
                    // without a subject, and the pricing code reads it only when a subject is set.
                    var budouciceny = subjekt != null
                        ? s.Query<NettocenaProSubjekt>()
                            .Where(x => x.Subjekt.Oid == subjekt.Oid)
                            .Select(x => new { Produkt = x.Produkt.Oid, Cena = x.Cena })
                            .ToList()
                        : null;

                    // Percentage discounts per discount group for this subject. These apply only
                    // when no net price for the product exists.
                    var slevyproskupiny = subjekt != null
                        ? s.Query<SlevaProSubjekt>()
                            .Where(x => x.Subjekt.Oid == subjekt.Oid)
                            .Select(x => new { Skupina = x.SkupinaSlevy.Oid, Sleva = x.Sleva })
                            .ToList()
                        : null;

                    // When categories are off, an empty list of the same anonymous shape keeps the
                    // later code type-correct without querying.
                    var kategorie = feedCacheItem.categories ? q0
                        .SelectMany(x => x.Kategorie)
                        .Select(x => new
                        {
                            produkt = x.Produkt.Oid,
                            kategorie = x.Kategorie.Oid,
                            name = x.Kategorie.DlouhyPopis,
                        })
                        .ToList()
                        : new object[0].Select(x => new
                        {
                            produkt = 0,
                            kategorie = 0,
                            name = ""
                        }).ToList();

                    // Only parameter values that are not empty are loaded; as with categories, an
                    // empty typed list stands in when parameters are off.
                    var parametry = feedCacheItem.parameters ? q0
                        .SelectMany(x => x.HodnotyParametru)
                        .Where(x => !String.IsNullOrEmpty(x.Hodnota))
                        .Select(x => new
                        {
                            prooid = x.Produkt.Oid,
                            paroid = x.Parametr.Oid,
                            parametr = x.Parametr.Nazev,
                            hodnota = x.Hodnota
                        })
                        .ToList()
                        : new object[0].Select(x => new
                        {
                            prooid = 0,
                            paroid = 0,
                            parametr = "",
                            hodnota = ""
                        }).ToList();

                    // Stays null when images are off or no product has a gallery, and the picture
                    // code checks for that.
                    ILookup<Guid, string> filesLookup = null;
                    if (feedCacheItem.images)
                    {
                        var productswithimages = qdata.Where(x => x.nejakefotky).Select(x => x.guid).Distinct();

                        if (productswithimages.Any())
                        {
                            // URLs are ordered by Oblibenost, then by Nazev, so each product's
                            // pictures appear in that order. Only files with both a preview and a
                            // current-version URL are included.
                            filesLookup = s.Query<SouborVeSlozce>()
                                .Where(x => productswithimages.Contains(x.Slozka.Nadslozka.Objekt.GUID) && x.Soubor.Nahled != null && x.Soubor.UrlAktualniVerze != null)
                                .OrderBy(x => x.Soubor.Oblibenost)
                                .ThenBy(x => x.Soubor.Nazev)
                                .Select(x => new
                                {
                                    GUID = x.Slozka.Nadslozka.Objekt.GUID,
                                    UrlAktualniVerze = x.Soubor.UrlAktualniVerze
                                })
                                .ToLookup(x => x.GUID, x => x.UrlAktualniVerze);
                        }
                    }

                    // Variant groups are left out of the output, but their rows remain in qdata as
                    // parents for their variants.
                    var produkty = qdata.Where(x => x.mstyp != DruhProduktuEnum.Skupina_variant);
                    foreach (var p in produkty)
                    {
                        var kod = kody.Find(p.oid);
                        decimal cena = p.cena;
                        var parent = p.parentoid > 0 ? qdata.FirstOrDefault(x => x.oid == p.parentoid) : null;

                        // Price order: the e-shop code's net price first, then the subject's
                        // agreed net price, then the group discount, then the subject's general
                        // discount. Products with NeuplatnovatSlevu skip the subject-based steps.
                        if (kod?.nettocena != null)
                        {
                            cena = kod.nettocena.Value;
                        }
                        else if (subjekt != null && p.neuplatnovatslevu == false)
                        {
                            var budovaneCeny = budouciceny.FirstOrDefault(x => x.Produkt == p.oid);

                            if (budovaneCeny != null)
                            {
                                cena = budovaneCeny.Cena;
                            }
                            else if (p.skupina != 0)
                            {
                                // Example: a price of 200 with a group discount of 15 gives 200 *
                                // 85 / 100 = 170.00. A group rule with a discount of 0 keeps the
                                // price and does not fall through to the subject discount.
                                var slevaProSkupinu = slevyproskupiny.Where(x => x.Skupina == p.skupina).FirstOrDefault();
                                if (slevaProSkupinu != null)
                                {
                                    if (slevaProSkupinu.Sleva != 0)
                                        cena = Math.Round(Convert.ToDecimal((Decimal)cena * (100M - slevaProSkupinu.Sleva) / 100M), 2);
                                }
                                else
                                {
                                    // When the product's group has no rule for this subject, the
                                    // subject's general discount applies instead.
                                    if (subjekt.Sleva != 0)
                                        cena = Math.Round(Convert.ToDecimal((Decimal)cena * (100M - subjekt.Sleva) / 100M), 2);
                                }
                            }
                            else
                            {
                                if (subjekt.Sleva != 0)
                                    cena = Math.Round(Convert.ToDecimal((Decimal)cena * (100M - subjekt.Sleva) / 100M), 2);
                            }
                        }

                        // A stock quantity on the e-shop code overrides the computed stock.
                        double? skladem = kod?.nettoskladem ?? p.skladem;

                        // Example: a component with 10 available and 2 per set allows 5 sets, and
                        // one with 9 available and 3 per set allows 3, so 3 is used. This replaces
                        // any e-shop override.
                        if (p.mstyp == DruhProduktuEnum.Sada) // na sade se musi vzit nejmeni sada mozna, ktera se da z jejich slozek poskladat
                        {
                            if (sklad == null)
                            {
                                skladem = s.Query<PolozkaSady>()
                                    .Where(x => x.Sada.Oid == p.oid)
                                    .Min(x => x.Polozka.KDispozici / x.Mnozstvi);
                            }
                            else
                            {
                                skladem = (s.Query<PolozkaSady>())
                                    .Where(x => x.Sada.Oid == p.oid)
                                    .Min(x => (x.Polozka.SkladoveZustatky.Where(y => (int?)y.Sklad.Oid == sklad).Max(y => y.MnozstviKDispozici)) / x.Mnozstvi);
                            }
                        }

                        // The VAT rate prefers the country's localized rate, then the e-shop
                        // code's rate, then the product's own rate.
                        var vat = p.dphzeme ?? p.dphzeme2 ?? p.dph;
                        // A price list with prices excluding VAT is grossed up. Example: 100 at 21
                        // % gives 100 * 1.21 = 121.000. With no price list the price is passed
                        // through as both incl and excl.
                        decimal cenaIncl = cenik?.CenySDani == false
                            ? Math.Round((cena * Convert.ToDecimal((100d + vat) / 100d)), 3)
                            : cena;

                        // A price list with VAT included is netted down. Example: 121 at 21 %
                        // gives 121 / 1.21 = 100.000.
                        decimal cenaExcl = cenik?.CenySDani == true
                            ? Math.Round((cena / Convert.ToDecimal((100d + vat) / 100d)), 3)
                            : cena;

                        // The recommended retail price is converted in the same way, following the
                        // catalogue price list's own VAT setting.
                        decimal cenaprocatalogIncl = cenikkatalog?.CenySDani == false
                            ? Math.Round((p.cenakatalog * Convert.ToDecimal((100d + vat) / 100d)), 3)
                            : p.cenakatalog;

                        decimal cenaprocatalogExcl = cenikkatalog?.CenySDani == true
                            ? Math.Round((p.cenakatalog / Convert.ToDecimal((100d + vat) / 100d)), 3)
                            : p.cenakatalog;

                        // The localized name is used unless it is blank. The description is the
                        // parent's plain text followed by the variant's own text, and a null part
                        // adds nothing.
                        var fi = new ProductFeedItem
                        {
                            code = p.code,
                            parentOid = p.parentoid == 0 ? (int?)null : (int?)p.parentoid,
                            inactive = kod?.inactive ?? false,
                            oid = p.oid,
                            oguid = p.guid,
                            external_id = kod?.ideshop,
                            name = String.IsNullOrWhiteSpace(p.nazevzeme) ? p.nazev : p.nazevzeme,
                            name2 = p.nazev2,
                            ean = p.ean,
                            description = (parent?.popis != null ? AplikaceHelperCore.ConvertHTMLString2PlainString(parent?.popis) : null) +
                                                        (p.popis != null ? AplikaceHelperCore.ConvertHTMLString2PlainString(p.popis) : null),
                            amount_in_stock = skladem.GetValueOrDefault(),
                            unit = p.jednotka,
                            priceInclVAT = cenaIncl,
                            priceExclVAT = cenaExcl,
                            recommendedRetailPriceExclVAT = cenaprocatalogExcl,
                            recommendedRetailPriceInclVAT = cenaprocatalogIncl,
                            supplier_code = p.koddodavatele,
                            vatRate = p.dphzeme ?? p.dphzeme2 ?? p.dph,
                            currency = cenik?.Mena?.Kod,
                            recommended = kod?.recommended ?? false,
                            on_sale = kod?.onsale ?? false,
                            in_action = kod?.action ?? false,
                            new_product = kod?.newpro ?? false,
                            last_update = p.lastupdatedprodukt > p.lastupdatedsklad ? p.lastupdatedprodukt : p.lastupdatedsklad,
                            availability_in_days = p.dostupnost,
                        };

                        // Parent parameters are added first. A variant's own value for the same
                        // parameter is then skipped, so the parent value is the one kept.
                        if (feedCacheItem.parameters)
                        {
                            if (p.parentoid > 0)
                            {
                                foreach (var h in parametry.Where(x => x.prooid == p.parentoid))
                                {
                                    fi.parameters.Add(new parameterFeedItem
                                    {
                                        par_oid = h.paroid,
                                        par_name = h.parametr,
                                        value = h.hodnota
                                    });
                                }
                            }

                            if (p.nejakeparametry)
                            {
                                foreach (var h in parametry.Where(x => x.prooid == p.oid))
                                {
                                    // je tu kontrola kvuli typu vete, kdy parametry jsou nad vetou a nad variantou
                                    if (!fi.parameters.Any(x => x.par_oid == h.paroid))
                                    {
                                        fi.parameters.Add(new parameterFeedItem
                                        {
                                            par_oid = h.paroid,
                                            par_name = h.parametr,
                                            value = h.hodnota
                                        });
                                    }
                                }
                            }
                        }

                        // Categories of the parent and of the product are merged without
                        // duplicates, parent categories first.
                        if (feedCacheItem.categories)
                        {
                            if (p.parentoid > 0)
                            {
                                foreach (var k in kategorie.Where(x => x.produkt == p.parentoid).ToList())
                                {
                                    if (!fi.categories.Any(x => x == k.kategorie))
                                        fi.categories.Add(k.kategorie);
                                }
                            }

                            foreach (var k in kategorie.Where(x => x.produkt == p.oid).ToList())
                            {
                                if (!fi.categories.Any(x => x == k.kategorie))
                                    fi.categories.Add(k.kategorie);
                            }
                        }

                        // Parent pictures come before the product's own pictures, and each group
                        // keeps the lookup's order.
                        if (feedCacheItem.images)
                        {
                            if (parent != null && parent?.nejakefotky == true)
                            {
                                if (filesLookup != null && filesLookup.Contains(parent.guid))
                                {
                                    foreach (var cf in filesLookup[parent.guid])
                                    {
                                        fi.pictures.Add(new pictureFeedItem()
                                        {
                                            url = cf
                                        });

                                    }
                                }
                            }

                            if (p.nejakefotky)
                            {
                                if (filesLookup != null && filesLookup.Contains(p.guid))
                                {
                                    foreach (var cf in filesLookup[p.guid])
                                    {
                                        fi.pictures.Add(new pictureFeedItem()
                                        {
                                            url = cf
                                        });

                                    }
                                }
                            }
                        }

                        feed.Items.Add(fi);
                    }
                }

                // Post-processing runs when the cache was reused, or when a filter or change date
                // was given. A freshly built feed with neither is returned as it is.
                if (feed == null ||
                    filter != null ||
                    feedCacheItem.changedAfter != null)
                {
                    // Filters are applied to the base query in the database, and the resulting
                    // oids are then matched against the cached items.
                    var q = q0;

                    if (filter != null)
                    {
                        // Full-text search over the products' KlicovaSlova field.
                        q = q.AddWherePart(AXExtensionsCore.GetFulltextCriteria(filter, "KlicovaSlova"));
                    }

                    if (feedCacheItem.changedAfter != null)
                    {
                        // A product counts as changed when it was modified itself or when any of
                        // its stock balances was recalculated on or after the given date.
                        q = q
                            .Where(x => x.GUID.DatumPoslZmeny >= zmenenyPoDatu
                                         || x.SkladoveZustatky.Any(y => y.PosledniZmenaNapoctu >= zmenenyPoDatu));
                    }

                    if (top > 0)
                    {
                        q = q.Take(top);
                    }

                    if (feed == null)
                    {
                        // On a reused feed, stock is queried again so that cached prices come back
                        // with current quantities. Set stock is not recalculated here.
                        var menupozice = q
                            .Select(x => new
                            {
                                oid = x.Oid,
                                skladem = sklad == null ? x.KDispozici : (double?)x.SkladoveZustatky.Where(y => (int?)y.Sklad.Oid == sklad).Max(y => y.MnozstviKDispozici)
                            })
                            .ToDictionary(x => x.oid);

                        // A new container is created so that the filtered result never replaces
                        // the cached feed object.
                        feed = new FeedProduktu()
                        {
                            feedName = feedCacheItem.feed.feedName,
                            created = feedCacheItem.feed.created,
                            subjekt = feedCacheItem.feed.subjekt
                        };

                        foreach (var i in feedCacheItem.feed.Items)
                        {
                            if (i.oid.HasValue && menupozice.ContainsKey(i.oid.Value))
                            {
                                // The item objects are shared with the cached feed, so this stock
                                // update also changes the cached items.
                                i.amount_in_stock = menupozice[i.oid.Value].skladem ?? 0;
                                feed.Items.Add(i);
                            }
                        }
                    }
                    else
                    {
                        // The oids are loaded as an array, and each cached item is checked against
                        // it.
                        var toexport = q
                            .Select(x => x.Oid)
                            .ToArray();

                        feed = new FeedProduktu()
                        {
                            feedName = feedCacheItem.feed.feedName,
                            created = feedCacheItem.feed.created,
                            subjekt = feedCacheItem.feed.subjekt
                        };

                        foreach (var i in feedCacheItem.feed.Items)
                        {
                            if (i.oid.HasValue && toexport.Contains(i.oid.Value))
                            {
                                feed.Items.Add(i);
                            }

                            // Take already limits the oids, and this stop also caps the copied
                            // items at top.
                            if (top > 0 && feed.ItemsCount == top)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                // The session is disposed here even when the build or a query fails.
                s?.Dispose();
            }

            // updated records when this result was produced, while created still shows when the
            // cached data was built.
            feed.updated = DateTime.Now;

            feed.filter = filter;
            feed.onlyItemsChangedAfter = feedCacheItem.changedAfter;

            return feed;
        }
    }
}
