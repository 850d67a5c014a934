/*
 * JSON contracts for exchanging products with an external point-of-sale service through
 * Newtonsoft.Json. DotykackaProduktDto maps each property to the service's field name. Nullable
 * members marked NullValueHandling.Ignore are left out of the JSON when null, while the rest are
 * always written. DotykackaProduktResponse reads back only the id, external id and name of a
 * stored product.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alvilia.Aplikace.Synchronizace
{
    public class DotykackaProduktDto
    {
        /// <summary>
        /// Omitted when null, so a product without an id is sent without an "id" field.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }

        [JsonProperty("externalId", NullValueHandling = NullValueHandling.Ignore)]
        public string? ExternalId { get; set; }

        /// <summary>
        /// The JSON key keeps its leading underscore. Being a non-nullable long, it is written as 0
        /// when not set.
        /// </summary>
        [JsonProperty("_categoryId")]
        public long CategoryId { get; set; }

        [JsonProperty("deleted")]
        public bool Deleted { get; set; }

        [JsonProperty("discountPercent")]
        public decimal DiscountPercent { get; set; }

        [JsonProperty("discountPermitted")]
        public bool DiscountPermitted { get; set; }

        [JsonProperty("display")]
        public bool Display { get; set; }

        /// <summary>
        /// Lists of codes; a null list drops the field entirely, while an empty list is written as
        /// [].
        /// </summary>
        [JsonProperty("ean", NullValueHandling = NullValueHandling.Ignore)]
        public List<string>? Ean { get; set; }

        [JsonProperty("plu", NullValueHandling = NullValueHandling.Ignore)]
        public List<string>? Plu { get; set; }

        [JsonProperty("flags")]
        public int Flags { get; set; }

        [JsonProperty("hexColor", NullValueHandling = NullValueHandling.Ignore)]
        public string? HexColor { get; set; }

        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("onSale")]
        public bool OnSale { get; set; }

        [JsonProperty("packaging", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? Packaging { get; set; }

        [JsonProperty("points")]
        public int Points { get; set; }

        [JsonProperty("priceWithoutVat")]
        public decimal PriceWithoutVat { get; set; }

        [JsonProperty("priceWithVat")]
        public decimal PriceWithVat { get; set; }

        [JsonProperty("requiresPriceEntry")]
        public bool RequiresPriceEntry { get; set; }

        [JsonProperty("stockDeduct")]
        public bool StockDeduct { get; set; }

        /// <summary>
        /// Starts as "ALLOW" on every new instance. Without Ignore, an explicit null is written as
        /// JSON null.
        /// </summary>
        [JsonProperty("stockOverdraft")]
        public string? StockOverdraft { get; set; } = "ALLOW";

        [JsonProperty("unit", NullValueHandling = NullValueHandling.Ignore)]
        public string? Unit { get; set; }

        [JsonProperty("vat")]
        public decimal Vat { get; set; }
    }

    public class DotykackaProduktResponse
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        
        [JsonProperty("externalId")]
        public string? ExternalId { get; set; }

        [JsonProperty("name")]
        public string? Name { get; set; }
    }
}
