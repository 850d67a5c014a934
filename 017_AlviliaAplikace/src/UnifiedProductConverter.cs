/*
 * Converts an internal Produkt into a UnifiedProductModel, and from that model into payloads for
 * FastCentrik (Commodity), Shoptet (ShopItem) and Upgates (an anonymous object). Only
 * ToUnifiedProductModel reads the persisted entity and the optional XPO session. The other
 * converters read only the unified model, so data flows Produkt → UnifiedProductModel → platform
 * object. CreateDefault builds an empty model that already carries platform-specific defaults. The
 * class keeps no state, and each converter returns null for null input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvilia.Komunikace.Core;
using Alvilia.Komunikace.Core.FastCentrik.Model;
using DevExpress.Xpo;
using static Alvilia.Komunikace.Core.ShoptetAPI;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Převodník mezi produktem (UnifiedProductModel) a různými e-commerce platformami.
    /// </summary>
    public static class UnifiedProductConverter
    {
        /// <summary>
        /// Převede interní produkt na unifikovaný produkt s vyplněnými hodnotami pro e-shopové platformy.
        /// </summary>
        /// <param name="produkt">Interní produkt.</param>
        /// <param name="eshop">E-shop, pro který se produkt převádí.</param>
        /// <param name="session">Session pro načtení kategorií a ceníků.</param>
        /// <returns>Unifikovaný produkt s vyplněnými hodnotami pro: Shoptet API, Upgates API.</returns>
        public static UnifiedProductModel ToUnifiedProductModel(this Produkt produkt, Eshop eshop, Session session = null)
        {
            // A null product yields null rather than an exception. eshop, however, must be
            // non-null, because its Oid, Nazev and Typ are read below.
            if (produkt == null)
            {
                return null;
            }

            // The e-shop code entry is matched on the e-shop Oid and acts only as a gate. Its
            // values are not copied into the result, but a product without a code for this e-shop
            // cannot be converted.
            KodProduktuEshop kodEshop = produkt.KodyEshop.FirstOrDefault(x => x.Eshop?.Oid == eshop.Oid);

            if (kodEshop == null)
            {
                // The message names the product code and the e-shop name so the missing assignment
                // can be located.
                throw new InvalidOperationException($"Produkt {produkt.Kod} nemá přiřazený kód pro e-shop {eshop.Nazev}");
            }

            
            // ShortDescription is the first 250 characters of Popis. A 600-character Popis gives
            // 250 characters, an 80-character Popis is kept whole, and a null Popis stays null.
            // Weight and ShippingWeight both come from VahaKg. IsArchived is always false on this
            // path.
            UnifiedProductModel result = new UnifiedProductModel
            {
                Source = eshop.Typ.ToString(),
                Code = produkt.Kod,
                SupplierCode = produkt.KodDodavatele,
                Name = produkt.Nazev,
                Ean = produkt.EAN,
                IsActive = produkt.JePlatny,
                IsArchived = false,
                Poradi = produkt.Poradi,
                ShortDescription = produkt.Popis?.Substring(0, Math.Min(250, produkt.Popis?.Length ?? 0)),
                Description = produkt.Popis,
                PurchasePrice = produkt.CenaNaklad,
                Weight = (decimal?)produkt.VahaKg,
                ShippingWeight = (decimal?)produkt.VahaKg,
                StockPosition = produkt.VychoziLokace?.Nazev,
                Manufacturer = produkt.Vyrobce?.Nazev,
                ManufacturerCode = produkt.Vyrobce?.Kod
            };

            // Skladové zásoby
            if (eshop.Sklad != null)
            {
                // Stock is filled only when the e-shop has a warehouse. Otherwise StockAmount
                // keeps the model default, and ToShoptetShopItem uses that to decide whether to
                // send a Stock block.
                result.StockAmount = produkt.ZustatekNaSkladech;
            }

            // Kategorie
            if (produkt.Kategorie != null && session != null)
            {
                // The product's main category is taken, or its first one when no main category
                // is set. Category code and text come from Kod and Nazev of that category.
                KategorieProduktu kategorieZaznam = produkt.HlavniKategorie ?? produkt.PrvniKategorie;

                if (kategorieZaznam != null)
                {
                    
                    // CategoryCode feeds the FastCentrik category and the Upgates fallback
                    // category. CategoryText feeds the Shoptet item.
                    result.CategoryCode = kategorieZaznam.Kod;
                    result.CategoryText = kategorieZaznam.Nazev;
                }
            }

            // Ceník a ceny
            if (eshop.Cenik != null && session != null)
            {
                // Finds the period of the e-shop's price list that is valid now. The start is
                // compared with the current time, the end with today's midnight. A period whose
                // PlatnyDo is today at 00:00 therefore still matches for the rest of the day. If
                // several periods match, the query has no ordering, so which one is taken is not
                // fixed.
                CenikNaObdobi platneObdobi = session.Query<CenikNaObdobi>()
                    .Where(x => x.Cenik.Oid == eshop.Cenik.Oid
                             && x.PlatnyOd <= DateTime.Now
                             && DateTime.Today <= x.PlatnyDo)
                    .FirstOrDefault();

                // Without a valid period, all price fields and VatRate stay unset.
                if (platneObdobi != null)
                {
                    // The product's price row is matched by the period's Oid, so a product with no
                    // price in the current period gets no prices.
                    CenaProduktu aktualniCena = produkt.Ceny
                        .FirstOrDefault(x => x.CenikNaObdobi?.Oid == platneObdobi.Oid);

                    if (aktualniCena != null)
                    {
                        // Gross price, net price and VAT rate are set together, and only when a
                        // price row exists.
                        result.PriceWithVat = aktualniCena.CenaSDph;
                        result.Price = aktualniCena.CenaBezDph;
                        result.VatRate = (decimal?)produkt.SazbaDPH;
                    }
                }
            }

            // Obrázky
            if (produkt.GUID?.Slozka != null)
            {
                // The gallery is the first subfolder of the product's folder that is flagged as a
                // photo gallery. Any other subfolders are ignored.
                Slozka fotogalerie = produkt.GUID.Slozka.Podslozky
                    .FirstOrDefault(x => x.JeFotogalerie);

                if (fotogalerie != null)
                {
                    // Entries without a file are dropped. The rest are sorted by file name, so the
                    // order is alphabetical and repeatable.
                    List<SouborVeSlozce> obrazky = fotogalerie.Soubory
                        .Where(x => x.Soubor != null)
                        .OrderBy(x => x.Soubor.Nazev)
                        .ToList();

                    if (obrazky.Any())
                    {
                        // The alphabetically first file becomes the main image. For files named
                        // "b.jpg" and "a.jpg", a.jpg is main with Order 0 and b.jpg gets Order 1.
                        SouborVeSlozce hlavniObrazek = obrazky.First();
                        // The URL is null when the file has no current version. Such images still
                        // appear in Images with a null Url.
                        result.ImageUrl = hlavniObrazek.Soubor?.AktualniVerze?.Url;

                        result.Images = obrazky.Select((obr, index) => new UnifiedProductImage
                        {
                            Url = obr.Soubor?.AktualniVerze?.Url,
                            IsMain = (index == 0),
                            Order = index
                        }).ToList();
                    }
                }
            }

            // The model is returned without platform-specific defaults, which CreateDefault
            // supplies separately.
            return result;
        }

        /// <summary>
        /// Převede unified produkt na Commodity (FastCentrik API).
        /// </summary>
        public static Commodity ToFastCentrikCommodity(this UnifiedProductModel unified)
        {
            // Null input gives null output, as in the other converters.
            if (unified == null)
            {
                return null;
            }

            // ShippingWeight falls back to Weight when it is unset, converted from decimal to
            // double. IsDisabled is the inverse of IsActive.
            Commodity commodity = new Commodity(unified.Code)
            {
                EAN = unified.Ean,
                ShippingWeight = (double?)(unified.ShippingWeight ?? unified.Weight),
                Order = unified.Poradi,
                IsDisabled = !unified.IsActive
            };

            // Czech is the only enabled language, matching the single "cs" description below.
            commodity.EnabledLanguages = new List<string> { "cs" };

            // The description block is created when either the name or the description has
            // non-whitespace text. If both are blank, Descriptions keeps the Commodity default.
            if (!string.IsNullOrWhiteSpace(unified.Name) || !string.IsNullOrWhiteSpace(unified.Description))
            {
                commodity.Descriptions = new List<CommodityLang>
                {
                    new CommodityLang
                    {
                        LanguageCode = "cs",
                        Name = unified.Name,
                        Description = unified.Description
                    }
                };
            }

            if (!string.IsNullOrEmpty(unified.CategoryCode))
            {
                // Only one category is sent, and it is always flagged as main.
                commodity.Categories = new List<CommodityCategory>
                {
                    new CommodityCategory
                    {
                        CategoryCode = unified.CategoryCode,
                        IsMain = true
                    }
                };
            }

            if (!string.IsNullOrEmpty(unified.ManufacturerCode))
            {
                // The manufacturer code is sent as the only linked person.
                commodity.Persons = new List<CommodityPerson>
                {
                    new CommodityPerson
                    {
                        PersonCode = unified.ManufacturerCode
                    }
                };
            }

            return commodity;
        }

        /// <summary>
        /// Převede unified produkt na ShopItem (Shoptet API).
        /// </summary>
        public static ShopItem ToShoptetShopItem(this UnifiedProductModel unified)
        {
            if (unified == null)
            {
                return null;
            }

            // ExternalId falls back to Code and the currency falls back to CZK. Name is written
            // into both Name and Product. DeliveryDate is formatted as yyyy-MM-dd, and null stays
            // null.
            ShopItem shopItem = new ShopItem
            {
                Code = unified.Code,
                ExternalId = unified.ExternalId ?? unified.Code,
                Name = unified.Name,
                Product = unified.Name,
                Description = unified.Description,
                ShortDescription = unified.ShortDescription,
                Ean = unified.Ean,
                ProductNo = unified.ProductNo,
                Manufacturer = unified.Manufacturer,
                CategoryText = unified.CategoryText,
                ImgUrl = unified.ImageUrl,
                ImageRef = unified.ImageRef,
                Url = unified.Url,
                Curency = unified.Currency ?? "CZK",
                Availability = unified.Availability,
                AvailabilityInStock = unified.AvailabilityInStock,
                AvailabilityOutOfStock = unified.AvailabilityOutOfStock,
                DeliveryDate = unified.DeliveryDate?.ToString("yyyy-MM-dd")
            };

            // Prices and VAT are converted from decimal to double only when present. Otherwise the
            // ShopItem defaults stay in place.
            if (unified.Price.HasValue)
            {
                shopItem.Price = (double?)unified.Price.Value;
            }

            if (unified.PriceWithVat.HasValue)
            {
                shopItem.PriceVat = (double?)unified.PriceWithVat.Value;
            }

            if (unified.VatRate.HasValue)
            {
                shopItem.Vat = (double?)unified.VatRate.Value;
            }

            // A Stock block is sent when any of the three amounts is present. For example, only
            // StockAmount = 5 gives Amount 5 with both limits null. If none is present, Stock is
            // not set.
            if (unified.StockAmount.HasValue || unified.MinimalAmount.HasValue || unified.MaximalAmount.HasValue)
            {
                shopItem.Stock = new Stock
                {
                    Amount = unified.StockAmount,
                    MinimalAmount = (int?)(unified.MinimalAmount ?? null),
                    MaximalAmount = (int?)(unified.MaximalAmount ?? null)
                };
            }

            return shopItem;
        }

        /// <summary>
        /// Převede unified produkt na objekt produktu pro Upgates API.
        /// </summary>
        public static object ToUpgatesProductObject(this UnifiedProductModel unified,
            bool includeImages = true,
            bool includeDescriptions = true,
            bool includeCategories = true,
            bool includePrices = true,
            bool includeParameters = false,
            bool includeLabels = false,
            bool includeVariants = false)
        {
            // Each include flag gates one section. When a flag is off, that section is null even
            // if the data exists. Parameters, labels and variants default to off, so callers must
            // opt in to send them.
            if (unified == null)
            {
                // Null input returns null whatever the flags are.
                return null;
            }

            // Descriptions, categories and prices first use the model's list when it is non-empty.
            // Otherwise they fall back to one "cs" entry built from the flat fields: Name,
            // CategoryCode, or PriceWithVat under the "Výchozí" price list with PurchasePrice. If
            // those are empty too, the section is null. Weight in kilograms becomes truncated
            // grams: 1.2345 becomes 1234.
            return new
            {
                code = unified.Code,
                supplierCode = unified.SupplierCode,
                isActive = unified.IsActive,
                isArchived = unified.IsArchived,
                ean = unified.Ean,
                descriptions = includeDescriptions && (unified.Descriptions?.Any() == true)
                    ? unified.Descriptions.Select(d => new
                    {
                        language = d.Language,
                        name = d.Name,
                        shortDescription = d.ShortDescription,
                        description = d.Description,
                        seoTitle = unified.SeoTitle,
                        seoDescription = unified.SeoDescription,
                        seoUrl = unified.SeoUrl
                    }).ToList()
                    : includeDescriptions && !string.IsNullOrWhiteSpace(unified.Name)
                        ? new[] { new { language = "cs", name = unified.Name, shortDescription = unified.ShortDescription, description = unified.Description, seoTitle = unified.SeoTitle, seoDescription = unified.SeoDescription, seoUrl = unified.SeoUrl } }.ToList()
                        : null,
                stockAmount = unified.StockAmount,
                stockPosition = unified.StockPosition,
                availability = unified.Availability,
                manufacturer = unified.Manufacturer,
                weightInGrams = unified.Weight.HasValue ? (int?)(unified.Weight.Value * 1000) : null,
                images = includeImages && (unified.Images?.Any() == true)
                    ? unified.Images.Select(img => new
                    {
                        fileId = img.FileId,
                        url = img.Url,
                        isMain = img.IsMain,
                        order = img.Order
                    }).ToList()
                    : null,
                categories = includeCategories && (unified.Categories?.Any() == true)
                    ? unified.Categories.Select(cat => new
                    {
                        language = cat.Language,
                        categoryId = cat.CategoryId,
                        isMain = cat.IsMain
                    }).ToList()
                    : includeCategories && !string.IsNullOrWhiteSpace(unified.CategoryCode)
                        ? new[] { new { language = "cs", categoryId = unified.CategoryCode, isMain = true } }.ToList()
                        : null,
            prices = includePrices && (unified.Prices?.Any() == true)
                ? unified.Prices.Select(price => new
                {
                    language = price.Language,
                    priceCommon = price.PriceCommon,
                    pricePurchase = price.PricePurchase,
                    pricelists = price.Pricelists?.Select(pl => new
                    {
                        name = pl.Name,
                        priceOriginal = pl.PriceOriginal,
                        priceAction = pl.PriceAction,
                        actionFrom = pl.ActionFrom?.ToString("yyyy-MM-dd"),
                        actionTo = pl.ActionTo?.ToString("yyyy-MM-dd")
                    }).ToList()
                }).ToList()
                : includePrices && unified.PriceWithVat.HasValue
                    ? new[] { new { language = "cs", priceCommon = (decimal?)null, pricePurchase = unified.PurchasePrice, pricelists = new[] { new { name = "Výchozí", priceOriginal = unified.PriceWithVat, priceAction = (decimal?)null, actionFrom = (string)null, actionTo = (string)null } }.ToList() } }.ToList()
                    : null,
                parameters = includeParameters && (unified.Parameters?.Any() == true)
                    ? unified.Parameters.Select(param => new
                    {
                        id = param.Id,
                        name = param.Name,
                        value = param.Value,
                        language = param.Language
                    }).ToList()
                    : null,
                labels = includeLabels && (unified.Labels?.Any() == true)
                    ? unified.Labels.Select(label => new
                    {
                        id = label.Id,
                        name = label.Name,
                        isActive = label.IsActive,
                        activeFrom = label.ActiveFrom?.ToString("yyyy-MM-dd"),
                        activeTo = label.ActiveTo?.ToString("yyyy-MM-dd")
                    }).ToList()
                    : null,
                variants = includeVariants && (unified.Variants?.Any() == true)
                    ? unified.Variants.Select(variant => new
                    {
                        code = variant.Code,
                        supplierCode = variant.SupplierCode,
                        isActive = variant.IsActive,
                        isMain = variant.IsMain,
                        ean = variant.Ean,
                        stock = variant.Stock,
                        stockPosition = variant.StockPosition,
                        availability = variant.Availability,
                        image = variant.Image != null ? new
                        {
                            fileId = variant.Image.FileId,
                            url = variant.Image.Url
                        } : null,
                        prices = variant.Prices?.Select(price => new
                        {
                            language = price.Language,
                            pricelists = price.Pricelists?.Select(pl => new
                            {
                                name = pl.Name,
                                priceOriginal = pl.PriceOriginal
                            }).ToList()
                        }).ToList()
                    }).ToList()
                    : null
            };
        }

        /// <summary>
        /// Vytvoří výchozí unifikovaný produkt pro daný typ e-shopu.
        /// </summary>
        public static UnifiedProductModel CreateDefault(string eshopType)
        {
            // Every type gets active, not archived and CZK.
            UnifiedProductModel model = new UnifiedProductModel
            {
                Source = eshopType,
                IsActive = true,
                IsArchived = false,
                Currency = "CZK"
            };

            // The type is lower-cased, so "Shoptet" and "SHOPTET" both match. A null or unknown
            // type gets only the common defaults.
            switch (eshopType?.ToLower())
            {
                case "shoptet":
                    // These availability texts are passed unchanged into the Shoptet item by
                    // ToShoptetShopItem.
                    model.AvailabilityInStock = "Skladem";
                    model.AvailabilityOutOfStock = "Na objednávku";
                    break;

                case "upgates":
                    // These pre-filled entries make ToUpgatesProductObject take its list branches
                    // rather than the flat-field fallbacks. The name therefore has to be set on
                    // the description entry itself.
                    model.Descriptions.Add(new UnifiedProductDescription { Language = "cs" });
                    model.Prices.Add(new UnifiedProductPrice { Language = "cs", Pricelists = new List<UnifiedPricelist> { new UnifiedPricelist { Name = "Výchozí" } } });
                    break;
            }

            // The caller still has to fill in the code, name and prices.
            return model;
        }
    }
}
