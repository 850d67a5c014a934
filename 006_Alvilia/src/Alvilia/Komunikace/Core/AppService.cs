/*
 * Plain mutable data classes describe a product with its descriptions, prices, pricelists,
 * categories, images, parameters, labels and variants, and have no behaviour of their own, so
 * other code fills and reads every value. The product holds lists of these records. Each variant
 * holds its own prices and an optional image, and each price entry holds its own list of
 * pricelists. Every list property starts as an empty list, so a new object can be iterated or
 * appended to at once without a null check.
 */
using System;
using System.Collections.Generic;

namespace Alvilia.Komunikace.Core
{
    public class UnifiedProductModel
    {
        public string? Source { get; set; }
        public string? Code { get; set; }
        public string? SupplierCode { get; set; }
        public string? ExternalId { get; set; }

        public string? Name { get; set; }
        public string? Ean { get; set; }
        public string? ProductNo { get; set; }

        /// <summary>
        /// Both flags start false, so a new product counts as inactive and not archived until a
        /// caller sets them.
        /// </summary>
        public bool IsActive { get; set; } = false;
        public bool IsArchived { get; set; } = false;
        public int? Poradi { get; set; }

        public string? ShortDescription { get; set; }
        public string? Description { get; set; }
        public List<UnifiedProductDescription> Descriptions { get; set; } = new();

        /// <summary>
        /// Prices are nullable, so a missing value stays null and is told apart from a real price
        /// of zero.
        /// </summary>
        public decimal? PurchasePrice { get; set; }
        public decimal? Price { get; set; }
        public decimal? PriceWithVat { get; set; }
        public string? Currency { get; set; }
        public decimal? VatRate { get; set; }

        public List<UnifiedProductPrice> Prices { get; set; } = new();

        /// <summary>
        /// Stock figures are double while prices and weights are decimal; null here means unknown
        /// rather than zero stock.
        /// </summary>
        public double? StockAmount { get; set; }
        public string? StockPosition { get; set; }
        public double? MinimalAmount { get; set; }
        public double? MaximalAmount { get; set; }

        public string? Availability { get; set; }
        public string? AvailabilityInStock { get; set; }
        public string? AvailabilityOutOfStock { get; set; }
        public DateTime? DeliveryDate { get; set; }

        public decimal? Weight { get; set; }
        public decimal? ShippingWeight { get; set; }

        public string? CategoryCode { get; set; }
        public string? CategoryText { get; set; }
        /// <summary>
        /// The single CategoryCode and CategoryText live beside this list, and nothing in the model
        /// keeps the two in step.
        /// </summary>
        public List<UnifiedProductCategory> Categories { get; set; } = new();

        public string? Manufacturer { get; set; }
        public string? ManufacturerCode { get; set; }

        public string? ImageUrl { get; set; }
        public string? ImageRef { get; set; }
        /// <summary>
        /// The same holds for ImageUrl and ImageRef beside the Images list: each is set on its own.
        /// </summary>
        public List<UnifiedProductImage> Images { get; set; } = new();

        public string? Url { get; set; }
        public string? SeoTitle { get; set; }
        public string? SeoDescription { get; set; }
        public string? SeoUrl { get; set; }

        public List<UnifiedProductParameter> Parameters { get; set; } = new();
        public List<UnifiedProductLabel> Labels { get; set; } = new();
        public List<UnifiedProductVariant> Variants { get; set; } = new();

    }

    public class UnifiedProductPrice
    {
        public string? Language { get; set; }
        public decimal? PriceCommon { get; set; }
        public decimal? PricePurchase { get; set; }
        /// <summary>
        /// Each entry, per language, carries its own pricelists, empty until filled.
        /// </summary>
        public List<UnifiedPricelist> Pricelists { get; set; } = new();
    }
    public class UnifiedPricelist
    {
        public string? Name { get; set; }
        public decimal? PriceOriginal { get; set; }
        public decimal? PriceAction { get; set; }
        public DateTime? ActionFrom { get; set; }
        public DateTime? ActionTo { get; set; }
    }
    public class UnifiedProductCategory
    {
        public string? Language { get; set; }
        public string? CategoryId { get; set; }
        public string? CategoryName { get; set; }
        /// <summary>
        /// A plain flag: nothing in these classes limits how many categories in one list are marked
        /// main.
        /// </summary>
        public bool IsMain { get; set; }
    }
    public class UnifiedProductImage
    {
        public string? FileId { get; set; }
        public string? Url { get; set; }
        public bool IsMain { get; set; }
        public int? Order { get; set; }
    }
    public class UnifiedProductVariant
    {
        public string? Code { get; set; }
        public string? SupplierCode { get; set; }
        public bool IsActive { get; set; }
        public bool IsMain { get; set; }
        public string? Ean { get; set; }
        public double? Stock { get; set; }
        public string? StockPosition { get; set; }
        public string? Availability { get; set; }
        /// <summary>
        /// Null when the variant has no image of its own.
        /// </summary>
        public UnifiedProductImage? Image { get; set; }
        public List<UnifiedProductPrice> Prices { get; set; } = new();
    }
}
