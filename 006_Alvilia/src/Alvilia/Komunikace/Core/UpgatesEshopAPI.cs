/*
 * Wraps an e-shop REST API behind one class: nested classes map the JSON of product, category and
 * order listings, of product write bodies and of their responses through Newtonsoft attributes.
 * The constructor builds a single HttpClient that holds the base address, the JSON accept header
 * and Basic credentials, and every method sends a relative path through that client. The GET
 * methods take a page number and, in some cases, a start date formatted by ToUniversalIso8601,
 * then deserialize the body into a page wrapper whose counters let a caller request further pages.
 * The PUT and POST methods catch and log every exception and report failure as false or null,
 * while the GET methods let exceptions reach the caller. Dispose releases the client, so the
 * instance cannot send requests after that call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;

using System.Threading;
using System.Threading.Tasks;
using Torravio.Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core;

/// <summary>
/// API rozhraní pro eshop Upgates, zaprivoné přímo do projektu továrny.
/// </summary>
public class UpgatesEshopAPI : IDisposable
{
    #region Produkty
    /// <summary>
    /// Read-side models for full product and category listings. Each page wrapper carries paging
    /// counters and one array of items. The nested Product, Category, Image, Meta, Price and
    /// Description types here are separate from the outer types with the same names, which model
    /// write bodies, so code outside must qualify them to pick the right one.
    /// </summary>
    public class UpgatesEshopProductsAPI
    {
        /// <summary>
        /// One page of products, the shape returned by GetProductsAsync, GetProductsAsyncFromDate
        /// and LoadJsonFromFile. Every counter is nullable, so a key missing from the JSON leaves
        /// null instead of 0.
        /// </summary>
        public class ProductList
        {
            [JsonProperty("current_page")]
            public long? CurrentPage { get; set; }

            [JsonProperty("current_page_items")]
            public long? CurrentPageItems { get; set; }

            [JsonProperty("number_of_pages")]
            public long? NumberOfPages { get; set; }

            [JsonProperty("number_of_items")]
            public long? NumberOfItems { get; set; }

            /// <summary>
            /// Null when the key is missing from the response, so check it before iterating.
            /// </summary>
            [JsonProperty("products")]
            public Product[] Products { get; set; }
        }

        /// <summary>
        /// Full product record as listed by the products endpoint. The non-nullable bool flags stay
        /// false when their key is missing, but an explicit JSON null on any of them makes
        /// Newtonsoft throw while deserializing, and that fails the whole page.
        /// </summary>
        public class Product
        {
            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("code_supplier")]
            public string CodeSupplier { get; set; }

            [JsonProperty("ean")]
            public string Ean { get; set; }

            [JsonProperty("product_id")]
            public string ProductId { get; set; }

            [JsonProperty("active_yn")]
            public bool ActiveYn { get; set; }

            [JsonProperty("archived_yn")]
            public bool ArchivedYn { get; set; }

            /// <summary>
            /// Declared as object, so Newtonsoft keeps a primitive token as its CLR value (string,
            /// long, double or bool) and an object or array as a JObject or JArray; callers have to
            /// test the runtime type before they use it.
            /// </summary>
            [JsonProperty("replacement_product_code")]
            public object ReplacementProductCode { get; set; }

            [JsonProperty("can_add_to_basket_yn")]
            public bool CanAddToBasketYn { get; set; }

            [JsonProperty("adult_yn")]
            public bool AdultYn { get; set; }

            /// <summary>
            /// Language-specific texts; each entry carries its own language code in Language, and
            /// the array order comes straight from the response.
            /// </summary>
            [JsonProperty("descriptions")]
            public Description[] Descriptions { get; set; }

            [JsonProperty("manufacturer")]
            public string Manufacturer { get; set; }

            [JsonProperty("stock")]
            public long? Stock { get; set; }

            [JsonProperty("stock_position")]
            public object StockPosition { get; set; }

            [JsonProperty("availability")]
            public string Availability { get; set; }

            [JsonProperty("availability_type")]
            public string AvailabilityType { get; set; }

            [JsonProperty("weight")]
            public long? Weight { get; set; }

            [JsonProperty("shipment_group")]
            public string ShipmentGroup { get; set; }

            [JsonProperty("images")]
            public Image[] Images { get; set; }

            [JsonProperty("categories")]
            public Category[] Categories { get; set; }

            /// <summary>
            /// Untyped elements: each element arrives as a JObject, a JArray or a primitive value,
            /// depending on the token in the response.
            /// </summary>
            [JsonProperty("groups")]
            public object[] Groups { get; set; }

            /// <summary>
            /// Each Price entry groups the pricelists for one currency and language pair, so one
            /// product can carry several entries.
            /// </summary>
            [JsonProperty("prices")]
            public Price[] Prices { get; set; }

            [JsonProperty("variants")]
            public object[] Variants { get; set; }

            [JsonProperty("metas")]
            public Meta[] Metas { get; set; }

            /// <summary>
            /// Kept as raw text because the property is a string. Iso8601ToDateTime turns it into a
            /// DateTime and throws FormatException on text it cannot parse.
            /// </summary>
            [JsonProperty("creation_time")]
            public string CreationTime { get; set; }

            [JsonProperty("last_update_time")]
            public string LastUpdateTime { get; set; }

            [JsonProperty("admin_url")]
            public string AdminUrl { get; set; }
        }
        /// <summary>
        /// One page of categories, the shape returned by GetCategoriesAsync and
        /// GetCategoriesAsyncFromDate, with the same nullable counters as ProductList.
        /// </summary>
        public class CategoryList
        {
            [JsonProperty("current_page")]
            public long? CurrentPage { get; set; }

            [JsonProperty("current_page_items")]
            public long? CurrentPageItems { get; set; }

            [JsonProperty("number_of_pages")]
            public long? NumberOfPages { get; set; }

            [JsonProperty("number_of_items")]
            public long? NumberOfItems { get; set; }

            [JsonProperty("categories")]
            public Category[] Categories { get; set; }
        }

        /// <summary>
        /// Used both as a CategoryList item and inside Product.Categories, so keys that one of the
        /// two responses lacks simply stay null, 0 or false.
        /// </summary>
        public class Category
        {
            [JsonProperty("category_id")]
            public long? CategoryId { get; set; }

            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("main_yn")]
            public bool MainYn { get; set; }

            /// <summary>
            /// Non-nullable int: a missing key leaves 0, and a JSON null throws during
            /// deserialization.
            /// </summary>
            [JsonProperty("position")]
            public int Position { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("parent_code")]
            public string ParentCode { get; set; }

            /// <summary>
            /// Accepts only values within Int32 range, which is narrower than the long used for
            /// CategoryId.
            /// </summary>
            [JsonProperty("parent_id")]
            public int? ParentId { get; set; }

            [JsonProperty("active_yn")]
            public bool ActiveYn { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("type_of_items")]
            public string TypeOfItems { get; set; }

            [JsonProperty("manufacturer")]
            public string Manufacturer { get; set; }

            [JsonProperty("label")]
            public string Label { get; set; }

            [JsonProperty("show_in_menu_yn")]
            public bool ShowInMenuYn { get; set; }

            /// <summary>
            /// Uses the category-specific DescriptionCatogory (name_h1, description_text,
            /// link_url), not the product Description type.
            /// </summary>
            [JsonProperty("descriptions")]
            public DescriptionCatogory[] Descriptions { get; set; }

            [JsonProperty("images")]
            public Image[] Images { get; set; }

            [JsonProperty("metas")]
            public Meta[] Metas { get; set; }

            [JsonProperty("creation_time")]
            public string CreationTime { get; set; }

            [JsonProperty("last_update_time")]
            public string LastUpdateTime { get; set; }

            [JsonProperty("admin_url")]
            public string AdminUrl { get; set; }
        }

        /// <summary>
        /// Per-language texts of a category; the type name is used as it stands.
        /// </summary>
        public class DescriptionCatogory
        {
            [JsonProperty("language")]
            public string Language { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("name_h1")]
            public string NameH1 { get; set; }

            [JsonProperty("description_text")]
            public string DescriptionText { get; set; }

            [JsonProperty("url")]
            public string Url { get; set; }

            [JsonProperty("link_url")]
            public string LinkUrl { get; set; }
        }

        /// <summary>
        /// Per-language texts of a product. Url is typed Uri, so Newtonsoft builds a Uri from the
        /// string, while SeoTitle and SeoDescription accept any token because they are declared as
        /// object.
        /// </summary>
        public class Description
        {
            [JsonProperty("language")]
            public string Language { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("short_description")]
            public string ShortDescription { get; set; }

            [JsonProperty("long_description")]
            public string LongDescription { get; set; }

            [JsonProperty("url")]
            public Uri Url { get; set; }

            [JsonProperty("seo_title")]
            public object SeoTitle { get; set; }

            [JsonProperty("seo_description")]
            public object SeoDescription { get; set; }

            [JsonProperty("seo_url")]
            public string SeoUrl { get; set; }

            [JsonProperty("unit")]
            public string Unit { get; set; }
        }

        /// <summary>
        /// Product or category image. Position is nullable, so an image without an order number
        /// keeps null, and Titles stays untyped.
        /// </summary>
        public class Image
        {
            [JsonProperty("url")]
            public Uri Url { get; set; }

            [JsonProperty("main_yn")]
            public bool MainYn { get; set; }

            [JsonProperty("list_yn")]
            public bool ListYn { get; set; }

            [JsonProperty("position")]
            public long? Position { get; set; }

            [JsonProperty("titles")]
            public object[] Titles { get; set; }
        }

        /// <summary>
        /// A meta entry carries either one Value or per-language Values. NullValueHandling.Ignore
        /// on both means a JSON null leaves the property untouched when reading, and a null
        /// property is left out when writing.
        /// </summary>
        public class Meta
        {
            [JsonProperty("key")]
            public string Key { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("value", NullValueHandling = NullValueHandling.Ignore)]
            public string Value { get; set; }

            [JsonProperty("values", NullValueHandling = NullValueHandling.Ignore)]
            public Values? Values { get; set; }
        }

        /// <summary>
        /// Only the cs, en and pl keys are mapped. Newtonsoft's default member handling skips any
        /// other language key in the object, and all three keys reuse the Cs type.
        /// </summary>
        public class Values
        {
            [JsonProperty("cs")]
            public Cs? Cs { get; set; }

            [JsonProperty("en")]
            public Cs? En { get; set; }

            [JsonProperty("pl")]
            public Cs? Pl { get; set; }
        }

        /// <summary>
        /// Language code and value pair; the nullable annotations mark both as possibly absent.
        /// </summary>
        public class Cs
        {
            [JsonProperty("language")]
            public string? Language { get; set; }

            [JsonProperty("value")]
            public string? Value { get; set; }
        }

        /// <summary>
        /// PriceCommon and Vat are typed as whole numbers while the Pricelist amounts are double;
        /// PricePurchase and RecyclingFee accept any token.
        /// </summary>
        public class Price
        {
            [JsonProperty("currency")]
            public string Currency { get; set; }

            [JsonProperty("language")]
            public string Language { get; set; }

            [JsonProperty("pricelists")]
            public Pricelist[] Pricelists { get; set; }

            [JsonProperty("price_purchase")]
            public object PricePurchase { get; set; }

            [JsonProperty("price_common")]
            public long? PriceCommon { get; set; }

            [JsonProperty("vat")]
            public long? Vat { get; set; }

            [JsonProperty("recycling_fee")]
            public object RecyclingFee { get; set; }
        }

        /// <summary>
        /// One named price list of a product: the original, sale, with-VAT and without-VAT prices
        /// as double?, and the discounts as long?.
        /// </summary>
        public class Pricelist
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("price_original")]
            public double? PriceOriginal { get; set; }

            [JsonProperty("product_discount")]
            public long? ProductDiscount { get; set; }

            [JsonProperty("product_discount_real")]
            public long? ProductDiscountReal { get; set; }

            [JsonProperty("price_sale")]
            public double? PriceSale { get; set; }

            [JsonProperty("price_with_vat")]
            public double? PriceWithVat { get; set; }

            [JsonProperty("price_without_vat")]
            public double? PriceWithoutVat { get; set; }
        }
        /// <summary>
        /// MetadataPropertyHandling.Ignore reads $id, $ref and $type keys as ordinary data.
        /// DateParseHandling.None keeps date-like strings as strings instead of turning them into
        /// DateTime. IsoDateTimeConverter with AssumeUniversal reads a DateTime without an offset
        /// as UTC. These settings take effect only in serializer calls that are handed this object.
        /// </summary>
        internal static class Converter
        {
            public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
            {
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                DateParseHandling = DateParseHandling.None,
                Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            },
            };
        }
    }
    /// <summary>
    /// Models for the products/simple endpoint read by GetSimpleProductsAsync. This Product has no
    /// descriptions, images, categories, prices or metas, so each item is much smaller than the
    /// full record.
    /// </summary>
    public class UpgatesEshopProductSimpleAPI
    {
        public class ProductList
        {
            [JsonProperty("current_page")]
            public long? CurrentPage { get; set; }

            [JsonProperty("current_page_items")]
            public long? CurrentPageItems { get; set; }

            [JsonProperty("number_of_pages")]
            public long? NumberOfPages { get; set; }

            [JsonProperty("number_of_items")]
            public long? NumberOfItems { get; set; }

            [JsonProperty("products")]
            public Product[] Products { get; set; }
        }

        public class Product
        {
            [JsonProperty("code")]
            public string Code { get; set; }

            /// <summary>
            /// The nullable annotation changes nothing in serialization; it only tells callers that
            /// the value may be null.
            /// </summary>
            [JsonProperty("code_supplier")]
            public string? CodeSupplier { get; set; }

            [JsonProperty("ean")]
            public string Ean { get; set; }

            [JsonProperty("product_id")]
            public string ProductId { get; set; }

            [JsonProperty("active_yn")]
            public bool ActiveYn { get; set; }

            [JsonProperty("archived_yn")]
            public bool ArchivedYn { get; set; }

            [JsonProperty("replacement_product_code")]
            public object ReplacementProductCode { get; set; }

            [JsonProperty("can_add_to_basket_yn")]
            public bool CanAddToBasketYn { get; set; }

            [JsonProperty("adult_yn")]
            public bool AdultYn { get; set; }

            [JsonProperty("manufacturer")]
            public string Manufacturer { get; set; }

            [JsonProperty("stock")]
            public long? Stock { get; set; }

            [JsonProperty("stock_position")]
            public object StockPosition { get; set; }

            [JsonProperty("availability")]
            public string Availability { get; set; }

            [JsonProperty("availability_type")]
            public string AvailabilityType { get; set; }

            [JsonProperty("weight")]
            public long? Weight { get; set; }

            [JsonProperty("shipment_group")]
            public string ShipmentGroup { get; set; }

            [JsonProperty("groups")]
            public object[] Groups { get; set; }

            [JsonProperty("variants")]
            public object[] Variants { get; set; }

            [JsonProperty("creation_time")]
            public string CreationTime { get; set; }

            [JsonProperty("last_update_time")]
            public string LastUpdateTime { get; set; }

            [JsonProperty("admin_url")]
            public string AdminUrl { get; set; }
        }
        /// <summary>
        /// The same three settings as the full product Converter: metadata keys read as data, dates
        /// kept as strings, and ISO dates without an offset taken as UTC.
        /// </summary>
        internal static class Converter
        {
            public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
            {
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                DateParseHandling = DateParseHandling.None,
                Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal },
            },
            };
        }
    }
    /// <summary>
    /// Root of a product write body: a single products array. PostProductsAsync takes content that
    /// is already serialized, so an instance has to be turned into JSON before that call.
    /// </summary>
    public class ReguestCreateProduct
    {
        [JsonProperty("products")]
        public List<Product> Products { get; set; }
    }
    /// <summary>
    /// Product write model. Every value-type field is nullable, and under Newtonsoft's default
    /// NullValueHandling.Include any property left unset is still written to the body as JSON null
    /// unless the serializer is set to ignore nulls.
    /// </summary>
    public class Product
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("code_supplier")]
        public string CodeSupplier { get; set; }

        [JsonProperty("active_yn")]
        public bool? ActiveYn { get; set; }

        [JsonProperty("archived_yn")]
        public bool? ArchivedYn { get; set; }

        [JsonProperty("replacement_product_code")]
        public string ReplacementProductCode { get; set; }

        [JsonProperty("ean")]
        public string Ean { get; set; }

        [JsonProperty("descriptions")]
        public List<Description> Descriptions { get; set; }

        /// <summary>
        /// A float holds about seven significant digits, so large or finely fractional stock values
        /// are rounded when they are assigned.
        /// </summary>
        [JsonProperty("stock")]
        public float? Stock { get; set; }

        [JsonProperty("stock_position")]
        public string StockPosition { get; set; }

        [JsonProperty("limit_orders")]
        public string LimitOrders { get; set; }

        [JsonProperty("availability_id")]
        public int? AvailabilityId { get; set; }

        [JsonProperty("availability")]
        public string Availability { get; set; }

        [JsonProperty("manufacturer_id")]
        public int? ManufacturerId { get; set; }

        [JsonProperty("manufacturer")]
        public string Manufacturer { get; set; }

        [JsonProperty("weight")]
        public int? Weight { get; set; }

        [JsonProperty("shipment_group")]
        public string ShipmentGroup { get; set; }

        [JsonProperty("can_add_to_basket_yn")]
        public bool? CanAddToBasketYn { get; set; }

        [JsonProperty("adult_yn")]
        public bool? AdultYn { get; set; }

        [JsonProperty("images")]
        public List<Image> Images { get; set; }

        [JsonProperty("categories")]
        public List<Category> Categories { get; set; }

        [JsonProperty("prices")]
        public List<Price> Prices { get; set; }

        /// <summary>
        /// Written as a JSON object whose property names are the dictionary keys and whose values
        /// are numbers.
        /// </summary>
        [JsonProperty("vats")]
        public Dictionary<string, float> Vats { get; set; }

        [JsonProperty("labels")]
        public List<Label> Labels { get; set; }

        [JsonProperty("parameters")]
        public List<Parameter> Parameters { get; set; }

        [JsonProperty("variants")]
        public List<Variant> Variants { get; set; }

        [JsonProperty("metas")]
        public List<Meta> Metas { get; set; }
    }

    /// <summary>
    /// Write-side description: adds active_yn and has no url or unit, unlike the read-side
    /// Description.
    /// </summary>
    public class Description
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("active_yn")]
        public bool? ActiveYn { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("short_description")]
        public string ShortDescription { get; set; }

        [JsonProperty("long_description")]
        public string LongDescription { get; set; }

        [JsonProperty("seo_title")]
        public string SeoTitle { get; set; }

        [JsonProperty("seo_description")]
        public string SeoDescription { get; set; }

        [JsonProperty("seo_url")]
        public string SeoUrl { get; set; }
    }

    /// <summary>
    /// Write-side image, with a file_id field next to url; position and the flags are nullable, so
    /// unset values are sent as null.
    /// </summary>
    public class Image
    {
        [JsonProperty("file_id")]
        public int? FileId { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("main_yn")]
        public bool? MainYn { get; set; }

        [JsonProperty("list_yn")]
        public bool? ListYn { get; set; }

        [JsonProperty("position")]
        public int? Position { get; set; }
    }

    /// <summary>
    /// Write-side link of a product to a category, by category_id, by code or by both, plus main
    /// flag and position.
    /// </summary>
    public class Category
    {
        [JsonProperty("category_id")]
        public int? CategoryId { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("main_yn")]
        public bool? MainYn { get; set; }

        [JsonProperty("position")]
        public int? Position { get; set; }
    }

    /// <summary>
    /// Write-side price: there is no currency field, unlike the read-side Price, and all amounts
    /// are float?.
    /// </summary>
    public class Price
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("pricelists")]
        public List<Pricelist> Pricelists { get; set; }

        [JsonProperty("price_purchase")]
        public float? PricePurchase { get; set; }

        [JsonProperty("price_common")]
        public float? PriceCommon { get; set; }
    }

    public class Pricelist
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("price_original")]
        public float? PriceOriginal { get; set; }

        [JsonProperty("product_discount")]
        public float? ProductDiscount { get; set; }

        [JsonProperty("price_sale")]
        public float? PriceSale { get; set; }
    }

    /// <summary>
    /// Label on a product or variant. Name is written as a JSON object keyed by the dictionary
    /// keys. ActiveFrom and ActiveTo use Newtonsoft's default ISO 8601 output, where the DateTime
    /// Kind decides the suffix: Utc adds Z, Local adds the offset, and Unspecified adds nothing.
    /// </summary>
    public class Label
    {
        [JsonProperty("label_id")]
        public int? LabelId { get; set; }

        [JsonProperty("name")]
        public Dictionary<string, string> Name { get; set; }

        [JsonProperty("active_yn")]
        public bool? ActiveYn { get; set; }

        [JsonProperty("active_from")]
        public DateTime? ActiveFrom { get; set; }

        [JsonProperty("active_to")]
        public DateTime? ActiveTo { get; set; }
    }

    /// <summary>
    /// Parameter with an id, its per-language names and a list of values, each value with its own
    /// per-language descriptions.
    /// </summary>
    public class Parameter
    {
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("descriptions")]
        public List<ParameterDescription> Descriptions { get; set; }

        [JsonProperty("values")]
        public List<ParameterValue> Values { get; set; }
    }

    public class ParameterDescription
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class ParameterValue
    {
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("descriptions")]
        public List<ParameterValueDescription> Descriptions { get; set; }
    }

    public class ParameterValueDescription
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Variant write model: it mirrors the product fields for stock, availability, prices, labels,
    /// parameters and metas, but holds a single Image instead of a list.
    /// </summary>
    public class Variant
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("code_supplier")]
        public string CodeSupplier { get; set; }

        [JsonProperty("active_yn")]
        public bool? ActiveYn { get; set; }

        [JsonProperty("main_yn")]
        public bool? MainYn { get; set; }

        [JsonProperty("ean")]
        public string Ean { get; set; }

        [JsonProperty("stock")]
        public float? Stock { get; set; }

        [JsonProperty("stock_position")]
        public string StockPosition { get; set; }

        [JsonProperty("availability_id")]
        public int? AvailabilityId { get; set; }

        [JsonProperty("availability")]
        public string Availability { get; set; }

        [JsonProperty("can_add_to_basket_yn")]
        public bool? CanAddToBasketYn { get; set; }

        [JsonProperty("image")]
        public Image Image { get; set; }

        [JsonProperty("prices")]
        public List<Price> Prices { get; set; }

        [JsonProperty("labels")]
        public List<Label> Labels { get; set; }

        [JsonProperty("parameters")]
        public List<Parameter> Parameters { get; set; }

        [JsonProperty("metas")]
        public List<Meta> Metas { get; set; }
    }

    /// <summary>
    /// Write-side meta: either a single Value or a Values list of language and value pairs; both
    /// are written, nulls included.
    /// </summary>
    public class Meta
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("values")]
        public List<MetaValue> Values { get; set; }
    }

    public class MetaValue
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Response body of a product POST, parsed by PostProductsAsync after a success status.
    /// Messages can appear at the root, on each product and on each variant, so all three levels
    /// need checking to find rejected fields.
    /// </summary>
    public class ResponsetCreateProduct
    {
        [JsonProperty("products")]
        public List<ProductResponse> Products { get; set; }

        [JsonProperty("messages")]
        public List<ErrorMessage> Messages { get; set; }
    }

    /// <summary>
    /// InsertedYn is non-nullable: a missing key reads as false, and a JSON null throws during
    /// deserialization.
    /// </summary>
    public class ProductResponse
    {
        [JsonProperty("product_id")]
        public int? ProductId { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("product_url")]
        public string ProductUrl { get; set; }

        [JsonProperty("inserted_yn")]
        public bool InsertedYn { get; set; }

        [JsonProperty("messages")]
        public List<ErrorMessage> Messages { get; set; }

        [JsonProperty("variants")]
        public List<VariantResponse> Variants { get; set; }
    }

    public class VariantResponse
    {
        [JsonProperty("variant_id")]
        public int? VariantId { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("inserted_yn")]
        public bool InsertedYn { get; set; }

        [JsonProperty("messages")]
        public List<ErrorMessage> Messages { get; set; }
    }

    /// <summary>
    /// A single message as text fields: the object and property concerned, the message itself and
    /// its level.
    /// </summary>
    public class ErrorMessage
    {
        [JsonProperty("object")]
        public string Object { get; set; }

        [JsonProperty("property")]
        public string Property { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("level")]
        public string Level { get; set; }
    }


    #endregion
    #region Objednávky
    /// <summary>
    /// Order states, numbered to match Order.StatusId. The numbers have gaps (9 to 16, 18 to 21),
    /// so casting such an id gives a value that Enum.IsDefined reports as undefined and that
    /// ToString prints as the bare number.
    /// </summary>
    public enum Status : uint
    {
        Received = 1,           // přijata
        Canceled = 2,           // zrušena
        PaymentSuccessful = 3,  // platba proběhla
        PaymentCanceled = 4,    // platba zrušena
        PaymentFailed = 5,      // platba selhala
        Unresolved = 6,         // nevyřízena
        PaymentInProcess = 7,   // platba probíhá
        Expedovaná = 8,
        Sent = 17,              // odeslaná
        KFakturaci = 22,        // k fakturaci
    };
    /// <summary>
    /// Models for order listings, together with the converters used on order JSON.
    /// </summary>
    public class Orders
    {
        /// <summary>
        /// Members take the implicit values 0 to 7 in declaration order; ShipmentTypeConverter maps
        /// each one to a lower-case or camel-case string.
        /// </summary>
        public enum ShipmentType
        {
            CeskaPosta,     // Česká Pošta
            SlovenskaPosta, // Slovenská Pošta
            Ulozenka,       // Uloženka
            Zasilkovna,     // Zásilkovna
            Dpd,            // DPD
            Ppl,            // PPL
            Gls,            // GLS
            Custom,         // Vlastní doprava
        };

        /// <summary>
        /// One page of orders, the shape returned by GetUnconfirmedOrdersAsync and
        /// GetToInvoicingdOrdersAsync, with the same nullable counters as the product pages.
        /// </summary>
        public class UpgatesEshop
        {
            [JsonProperty("current_page")]
            public long? CurrentPage { get; set; }

            [JsonProperty("current_page_items")]
            public long? CurrentPageItems { get; set; }

            [JsonProperty("number_of_pages")]
            public long? NumberOfPages { get; set; }

            [JsonProperty("number_of_items")]
            public long? NumberOfItems { get; set; }

            [JsonProperty("orders")]
            public Order[] Orders { get; set; }
        }
        /// <summary>
        /// Single order with its customer, lines, shipment, payment, metas and optional discounts.
        /// </summary>
        public class Order
        {
            [JsonProperty("order_number")]
            public string OrderNumber { get; set; }

            [JsonProperty("case_number")]
            public string CaseNumber { get; set; }

            [JsonProperty("external_order_number")]
            public string ExternalOrderNumber { get; set; }

            [JsonProperty("language_id")]
            public string LanguageId { get; set; }

            [JsonProperty("currency_id")]
            public string CurrencyId { get; set; }

            [JsonProperty("default_currency_rate")]
            public double? DefaultCurrencyRate { get; set; }

            [JsonProperty("prices_with_vat_yn")]
            public bool PricesWithVatYn { get; set; }

            /// <summary>
            /// Compare with the Status enum through a cast, for example (Status)order.StatusId ==
            /// Status.Sent holds for an id of 17.
            /// </summary>
            [JsonProperty("status_id")]
            public uint? StatusId { get; set; }

            /// <summary>
            /// Text form of the status, kept apart from the numeric StatusId.
            /// </summary>
            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("paid_date")]
            public DateTimeOffset? PaidDate { get; set; }

            [JsonProperty("tracking_code")]
            public string TrackingCode { get; set; }

            [JsonProperty("resolved_yn")]
            public bool ResolvedYn { get; set; }

            [JsonProperty("oss_yn")]
            public bool OssYn { get; set; }

            [JsonProperty("internal_note")]
            public string InternalNote { get; set; }

            [JsonProperty("last_update_time")]
            public string LastUpdateTime { get; set; }

            [JsonProperty("creation_time")]
            public string CreationTime { get; set; }

            /// <summary>
            /// The JSON string is turned into a long by ParseStringConverter. Leading zeros are
            /// lost: "00123" reads as 123 and is written back as "123". Non-numeric text throws and
            /// fails the whole page.
            /// </summary>
            [JsonProperty("variable_symbol")]
            [JsonConverter(typeof(ParseStringConverter))]
            public long? VariableSymbol { get; set; }

            [JsonProperty("total_weight")]
            public long? TotalWeight { get; set; }

            [JsonProperty("order_total")]
            public double? OrderTotal { get; set; }

            [JsonProperty("order_total_before_round")]
            public double? OrderTotalBeforeRound { get; set; }

            [JsonProperty("order_total_rest")]
            public double? OrderTotalRest { get; set; }

            [JsonProperty("invoice_number")]
            public object InvoiceNumber { get; set; }

            [JsonProperty("origin")]
            public string Origin { get; set; }

            /// <summary>
            /// Typed Uri here, while the product models keep admin_url as a string.
            /// </summary>
            [JsonProperty("admin_url")]
            public Uri AdminUrl { get; set; }

            [JsonProperty("customer")]
            public Customer Customer { get; set; }

            [JsonProperty("products")]
            public Product[] Products { get; set; }

            [JsonProperty("shipment")]
            public Shipment Shipment { get; set; }

            [JsonProperty("payment")]
            public Payment Payment { get; set; }

            [JsonProperty("metas")]
            public Meta[] Metas { get; set; }

            /// <summary>
            /// NullValueHandling.Ignore skips a JSON null when reading and leaves the key out when
            /// the property is null on writing; the same holds for quantity_discount.
            /// </summary>
            [JsonProperty("discount_voucher", NullValueHandling = NullValueHandling.Ignore)]
            public DiscountVoucher DiscountVoucher { get; set; }

            [JsonProperty("quantity_discount", NullValueHandling = NullValueHandling.Ignore)]
            public QuantityDiscount QuantityDiscount { get; set; }
        }
        public class Customer
        {
            [JsonProperty("email")]
            public string Email { get; set; }

            [JsonProperty("phone")]
            public string Phone { get; set; }

            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("customer_id")]
            public long? CustomerId { get; set; }

            [JsonProperty("firstname_invoice")]
            public string FirstnameInvoice { get; set; }

            [JsonProperty("surname_invoice")]
            public string SurnameInvoice { get; set; }

            [JsonProperty("street_invoice")]
            public string StreetInvoice { get; set; }

            [JsonProperty("city_invoice")]
            public string CityInvoice { get; set; }

            [JsonProperty("state_invoice")]
            public string StateInvoice { get; set; }

            [JsonProperty("zip_invoice")]
            public string ZipInvoice { get; set; }

            [JsonProperty("country_id_invoice")]
            public string CountryIdInvoice { get; set; }

            [JsonProperty("postal_yn")]
            public bool PostalYn { get; set; }

            [JsonProperty("firstname_postal")]
            public string FirstnamePostal { get; set; }

            [JsonProperty("surname_postal")]
            public string SurnamePostal { get; set; }

            [JsonProperty("street_postal")]
            public string StreetPostal { get; set; }

            [JsonProperty("city_postal")]
            public string CityPostal { get; set; }

            [JsonProperty("state_postal")]
            public string StatePostal { get; set; }

            [JsonProperty("zip_postal")]
            public string ZipPostal { get; set; }

            [JsonProperty("country_id_postal")]
            public string CountryIdPostal { get; set; }

            [JsonProperty("company_postal")]
            public string CompanyPostal { get; set; }

            [JsonProperty("company_yn")]
            public bool CompanyYn { get; set; }

            [JsonProperty("company")]
            public string Company { get; set; }

            [JsonProperty("ico")]
            public string Ico { get; set; }

            [JsonProperty("dic")]
            public string Dic { get; set; }

            [JsonProperty("vat_payer_yn")]
            public bool VatPayerYn { get; set; }

            [JsonProperty("customer_note")]
            public string CustomerNote { get; set; }

            [JsonProperty("agreements")]
            public Agreement[] Agreements { get; set; }
        }
        /// <summary>
        /// Consent record of the customer; ValidTo is kept as a plain string and Status as a bool,
        /// which throws on a JSON null.
        /// </summary>
        public class Agreement
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("valid_to")]
            public string ValidTo { get; set; }

            [JsonProperty("status")]
            public bool Status { get; set; }
        }
        public class ValidTo
        {
            [JsonProperty("date")]
            public string Date { get; set; }

            [JsonProperty("timezone_type")]
            public string TimezoneType { get; set; }

            [JsonProperty("timezone")]
            public string Timezone { get; set; }
        }
        public class DiscountVoucher
        {
            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            /// <summary>
            /// decimal here gives exact decimal arithmetic, while QuantityDiscount.Amount and
            /// Discount use double.
            /// </summary>
            [JsonProperty("amount")]
            public decimal? Amount { get; set; }

            [JsonProperty("discounts")]
            public Discount[] Discounts { get; set; }
        }
        public class QuantityDiscount
        {
            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("amount")]
            public double? Amount { get; set; }

            [JsonProperty("discounts")]
            public Discount[] Discounts { get; set; }
        }
        /// <summary>
        /// One discount line: the VAT rate together with the discounted price at that rate.
        /// </summary>
        public class Discount
        {
            [JsonProperty("vat")]
            public double? Vat { get; set; }

            [JsonProperty("price")]
            public double? Price { get; set; }
        }

        public class Meta
        {
            [JsonProperty("key")]
            public string Key { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("value")]
            public string Value { get; set; }
        }

        /// <summary>
        /// Payment method of the order with its price and VAT; EetYn is non-nullable, so a JSON
        /// null on it throws.
        /// </summary>
        public class Payment
        {
            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("price")]
            public double? Price { get; set; }

            [JsonProperty("vat")]
            public double? Vat { get; set; }

            [JsonProperty("eet_yn")]
            public bool EetYn { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }
        }

        /// <summary>
        /// Order line. Quantity is float?, the money fields are double?, and fields whose JSON type
        /// varies are declared as object and arrive as primitives or JTokens.
        /// </summary>
        public class Product
        {
            [JsonProperty("product_id")]
            public long? ProductId { get; set; }

            [JsonProperty("option_set_id")]
            public object OptionSetId { get; set; }

            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("code_supplier")]
            public string CodeSupplier { get; set; }

            [JsonProperty("ean")]
            public string Ean { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("unit")]
            public string Unit { get; set; }

            [JsonProperty("length")]
            public object Length { get; set; }

            [JsonProperty("length_unit")]
            public string LengthUnit { get; set; }

            [JsonProperty("quantity")]
            public float? Quantity { get; set; }

            [JsonProperty("price_per_unit")]
            public double? PricePerUnit { get; set; }
            [JsonProperty("price")]
            public double? Price { get; set; }

            [JsonProperty("price_with_vat")]
            public double? PriceWithVat { get; set; }

            [JsonProperty("price_without_vat")]
            public double? PriceWithoutVat { get; set; }

            [JsonProperty("vat")]
            public double? Vat { get; set; }

            [JsonProperty("buy_price")]
            public object BuyPrice { get; set; }

            [JsonProperty("weight")]
            public double? Weight { get; set; }

            [JsonProperty("availability")]
            public string Availability { get; set; }

            [JsonProperty("stock_position")]
            public object StockPosition { get; set; }

            [JsonProperty("invoice_info")]
            public object InvoiceInfo { get; set; }

            [JsonProperty("recycling_fee")]
            public object RecyclingFee { get; set; }

            [JsonProperty("parameters")]
            public object[] Parameters { get; set; }

            [JsonProperty("configurations")]
            public object[] Configurations { get; set; }
        }

        /// <summary>
        /// Type is a plain string, so its text is kept exactly as sent; ShipmentTypeConverter
        /// handles only properties typed ShipmentType.
        /// </summary>
        public class Shipment
        {
            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("price")]
            public double? Price { get; set; }

            [JsonProperty("vat")]
            public double? Vat { get; set; }

            [JsonProperty("affiliate_id")]
            public string AffiliateId { get; set; }

            [JsonProperty("affiliate_name")]
            public string AffiliateName { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }
        }
        /// <summary>
        /// Adds ShipmentTypeConverter.Singleton before the ISO date converter; Newtonsoft uses the
        /// first converter in the list whose CanConvert returns true for the property type.
        /// </summary>
        internal static class Converter
        {
            public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
            {
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                DateParseHandling = DateParseHandling.None,
                Converters =
            {
                ShipmentTypeConverter.Singleton,
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal },
            },
            };
        }
        /// <summary>
        /// Reads a long that the JSON carries as a string and writes it back as a string; it is
        /// attached to Order.VariableSymbol by attribute.
        /// </summary>
        internal class ParseStringConverter : JsonConverter
        {
            /// <summary>
            /// Claims both long and long?, so it can serve a nullable or a non-nullable property.
            /// </summary>
            public override bool CanConvert(Type t) => t == typeof(long) || t == typeof(long?);

            public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
            {
                // A JSON null gives null, which a long? property stores as no value.
                if (reader.TokenType == JsonToken.Null) return null;
                var value = serializer.Deserialize<string>(reader);
                long l;
                // Int64.TryParse uses the integer style and the current culture, so a leading sign
                // and surrounding whitespace are accepted, while "12a" or an empty string fail.
                if (Int64.TryParse(value, out l))
                {
                    return l;
                }
                // A plain Exception escapes from the serializer and aborts the whole
                // DeserializeObject call, not just this one field.
                throw new Exception("Cannot unmarshal type long");
            }

            public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
            {
                if (untypedValue == null)
                {
                    // A null property is written as JSON null, matching the null branch of
                    // ReadJson.
                    serializer.Serialize(writer, null);
                    return;
                }
                var value = (long)untypedValue;
                // Writes the number as a JSON string, for example 4711 becomes "4711", so reading
                // it back goes through the same TryParse path.
                serializer.Serialize(writer, value.ToString());
                return;
            }

            /// <summary>
            /// A single shared instance; the converter holds no state, so it can be reused by every
            /// serializer.
            /// </summary>
            public static readonly ParseStringConverter Singleton = new ParseStringConverter();
        }
        /// <summary>
        /// Maps ShipmentType to and from the carrier strings used in JSON.
        /// </summary>
        internal class ShipmentTypeConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(ShipmentType) || t == typeof(ShipmentType?);

            public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var value = serializer.Deserialize<string>(reader);
                // The match is exact and case-sensitive: "ppl" maps to Ppl, but "PPL" matches no
                // case and falls through to the throw.
                switch (value)
                {
                    case "ceskaPosta":
                        return ShipmentType.CeskaPosta;
                    case "slovenskaPosta":
                        return ShipmentType.SlovenskaPosta;
                    case "ulozenka":
                        return ShipmentType.Ulozenka;
                    case "dpd":
                        return ShipmentType.Dpd;
                    case "ppl":
                        return ShipmentType.Ppl;
                    case "gls":
                        return ShipmentType.Gls;
                    case "custom":
                        return ShipmentType.Custom;
                    case "zasilkovna":
                        return ShipmentType.Zasilkovna;
                }
                // Unknown text throws with the value in the message, while a JSON null returns
                // null before this switch is reached.
                throw new Exception("Neznámý druh dopravy " + value);
            }

            public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
            {
                if (untypedValue == null)
                {
                    serializer.Serialize(writer, null);
                    return;
                }
                // The unboxing cast needs a boxed ShipmentType; any other boxed type throws
                // InvalidCastException here.
                var value = (ShipmentType)untypedValue;
                // Each member writes the same string that ReadJson accepts, so a value read and
                // written again stays the same.
                switch (value)
                {
                    case ShipmentType.CeskaPosta:
                        serializer.Serialize(writer, "ceskaPosta");
                        return;
                    case ShipmentType.SlovenskaPosta:
                        serializer.Serialize(writer, "slovenskaPosta");
                        return;
                    case ShipmentType.Ulozenka:
                        serializer.Serialize(writer, "ulozenka");
                        return;
                    case ShipmentType.Dpd:
                        serializer.Serialize(writer, "dpd");
                        return;
                    case ShipmentType.Ppl:
                        serializer.Serialize(writer, "ppl");
                        return;
                    case ShipmentType.Gls:
                        serializer.Serialize(writer, "gls");
                        return;
                    case ShipmentType.Custom:
                        serializer.Serialize(writer, "custom");
                        return;
                    case ShipmentType.Zasilkovna:
                        serializer.Serialize(writer, "zasilkovna");
                        return;
                }
                // Reached only for a number outside the eight named members, for example
                // (ShipmentType)8.
                throw new Exception("Neznámý druh dopravy " + untypedValue.ToString());
            }

            /// <summary>
            /// The instance registered in Orders.Converter.Settings.
            /// </summary>
            public static readonly ShipmentTypeConverter Singleton = new ShipmentTypeConverter();
        }
    }
    #endregion

    /// <summary>
    /// Default base address, ending with a slash so that relative request paths are appended under
    /// it.
    /// </summary>
    const string baseAddress = "https://shop.admin.upgates.example/api/v2/";
    /// <summary>
    /// One client per instance: every request shares its default headers, credentials and timeout.
    /// It is created in the constructor and released in Dispose.
    /// </summary>
    HttpClient httpClient;
    /// <summary>
    /// The parameter order is password first, then userName. The credentials are the UTF-8 bytes of
    /// "userName:password" in Base64, for example user "a" with password "b" gives "a:b" and then
    /// "YTpi".
    /// </summary>
    public UpgatesEshopAPI(string password, string userName, string apiAddress = baseAddress)
    {

        httpClient = new HttpClient();
        // TryAddWithoutValidation adds the header without parsing its value; its bool result is
        // ignored here.
        httpClient.DefaultRequestHeaders.TryAddWithoutValidation("accept", "application/json");
        httpClient.DefaultRequestHeaders.TryAddWithoutValidation("x-application-name", "myApplicationName");
        // A relative path such as "products?page=2" resolves under this path only if the address
        // ends with '/'. Without that slash the last segment is replaced, so ".../api/v2" plus
        // "products" becomes ".../api/products".
        httpClient.BaseAddress = new Uri(apiAddress);
        var byteArray = Encoding.UTF8.GetBytes(userName + ":" + password);
        string credentials = Convert.ToBase64String(byteArray);

        // Set once on the default headers, so every request of this instance carries the same
        // Basic credentials.
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);
        // Each request, including each PUT batch, is cancelled with TaskCanceledException once it
        // runs longer than 120 seconds.
        httpClient.Timeout = TimeSpan.FromSeconds(120);
    }
    public void Dispose()
    {
        // The null check lets Dispose run safely even if the constructor threw before the client
        // was assigned; any request after Dispose fails with ObjectDisposedException.
        httpClient?.Dispose();
    }
    /// <summary>
    /// Reads the whole file with File.ReadAllText and parses it into the same ProductList shape as
    /// the products endpoint. Because the method is async, a missing file faults the returned task
    /// with FileNotFoundException instead of throwing at the call.
    /// </summary>
    public async Task<UpgatesEshopProductsAPI.ProductList> LoadJsonFromFile(string filePath)
    {
        return JsonConvert.DeserializeObject<UpgatesEshopProductsAPI.ProductList>(System.IO.File.ReadAllText(filePath));
    }
    /// <summary>
    /// Requests page i of the full product list. Nothing is caught here: network errors and
    /// timeouts reach the caller, unlike in the PUT and POST methods.
    /// </summary>
    public async Task<UpgatesEshopProductsAPI.ProductList> GetProductsAsync(int i)
    {
        using (HttpResponseMessage response = await httpClient.GetAsync($"products?page={i.ToString()}"))
        {
            // Parsed with no settings argument, so the nested Converter.Settings are not involved;
            // the using block disposes the response only after the body has been read.
            return JsonConvert.DeserializeObject<UpgatesEshopProductsAPI.ProductList>(await response.Content.ReadAsStringAsync());
        }
    }
    /// <summary>
    /// Načítá produkty od daného datumu k dnešnímu dni
    /// </summary>
    /// <param name="dateTime"></param>
    /// <param name="page"></param>
    /// <returns></returns>
    public async Task<UpgatesEshopProductsAPI.ProductList> GetProductsAsyncFromDate(DateTime dateTime, int? page = null)
    {
        // Converts the start date to UTC text, so the filter does not depend on the machine's time
        // zone.
        string date = ToUniversalIso8601(dateTime);
        // When page is null the interpolated null adds nothing; when page is 3 the query ends with
        // "&page=3".
        using (HttpResponseMessage response = await httpClient.GetAsync($"products?last_update_time_from={date}{(page is null ? null : $"&page={page.Value}")}"))
        {
            return JsonConvert.DeserializeObject<UpgatesEshopProductsAPI.ProductList>(await response.Content.ReadAsStringAsync());
        }
    }
    /// <summary>
    /// Requests page i of all categories, parsed into CategoryList; exceptions reach the caller.
    /// </summary>
    public async Task<UpgatesEshopProductsAPI.CategoryList> GetCategoriesAsync(int i)
    {
        using (HttpResponseMessage response = await httpClient.GetAsync($"categories?page={i.ToString()}"))
        {
            return JsonConvert.DeserializeObject<UpgatesEshopProductsAPI.CategoryList>(await response.Content.ReadAsStringAsync());
        }
    }
    /// <summary>
    /// Categories changed since the given date, with the same UTC date text and optional page
    /// suffix as the product variant.
    /// </summary>
    public async Task<UpgatesEshopProductsAPI.CategoryList> GetCategoriesAsyncFromDate(DateTime dateTime, int? page = null)
    {
        string date = ToUniversalIso8601(dateTime);
        using (HttpResponseMessage response = await httpClient.GetAsync($"categories?last_update_time_from={date}{(page is null ? null : $"&page={page.Value}")}"))
        {
            return JsonConvert.DeserializeObject<UpgatesEshopProductsAPI.CategoryList>(await response.Content.ReadAsStringAsync());
        }
    }

    /// <summary>
    /// The "u" format prints a DateTime as "yyyy-MM-dd HH:mm:ssZ" without converting it, which is
    /// why ToUniversalTime runs first; replacing the space with T gives ISO 8601 form. A local
    /// 14:30:05 at UTC+2 becomes "...T12:30:05Z". An Unspecified Kind is treated as local, and
    /// milliseconds are dropped.
    /// </summary>
    public static string ToUniversalIso8601(DateTime dateTime)
    {
        return dateTime.ToUniversalTime().ToString("u").Replace(" ", "T");
    }

    /// <summary>
    /// RoundtripKind keeps the zone of the text: a trailing Z gives Kind Utc, an explicit offset is
    /// converted to local time with Kind Local, and no zone gives Unspecified. A null provider
    /// means the current culture; text that cannot be parsed throws FormatException.
    /// </summary>
    public static DateTime Iso8601ToDateTime(string dateTimeIso8601)
    {
        return DateTime.Parse(dateTimeIso8601, null, System.Globalization.DateTimeStyles.RoundtripKind);
    }

    /// <summary>
    /// The query sends only last_update_time_from and the optional page, with no status filter, so
    /// the page holds orders of any status changed since the date; any filtering by StatusId
    /// happens in the caller.
    /// </summary>
    public async Task<Orders.UpgatesEshop> GetUnconfirmedOrdersAsync(DateTime dateTime, int? page = null)
    {
        string date = UpgatesEshopAPI.ToUniversalIso8601(dateTime);
        using (HttpResponseMessage response = await httpClient.GetAsync($"orders?last_update_time_from={date}{(page is null ? null : $"&page={page.Value}")}"))
        {
            return JsonConvert.DeserializeObject<Orders.UpgatesEshop>(await response.Content.ReadAsStringAsync());
        }
    }

    /// <summary>
    /// The status text is inserted into the query as given, without URL encoding, so it must
    /// already be query-safe. This call filters by creation_time_from, not by last update time.
    /// </summary>
    public async Task<Orders.UpgatesEshop> GetToInvoicingdOrdersAsync(DateTime dateTime, string status, int? page = null)
    {
        string date = UpgatesEshopAPI.ToUniversalIso8601(dateTime);
        using (HttpResponseMessage response = await httpClient.GetAsync($"orders?status={status}&creation_time_from={date}{(page is null ? null : $"&page={page.Value}")}"))
        {
            return JsonConvert.DeserializeObject<Orders.UpgatesEshop>(await response.Content.ReadAsStringAsync());
        }
    }

    /// <summary>
    /// Each string must be one complete JSON order object; they are joined with commas and sent
    /// without escaping or validation, so ["{a}","{b}"] becomes {"orders":[{a},{b}]}.
    /// </summary>
    public async Task<bool> PutOrdersStatesAsync(IEnumerable<string> orders)
    {
        try
        {
            // One PUT is sent per batch that EnumerateInBatches yields for the argument 100.
            foreach (var batch in orders.EnumerateInBatches(100))
            {
                var content = new StringContent("{\"orders\":[" + string.Join(",", batch) + "]}");
                using HttpResponseMessage response = await httpClient.PutAsync("orders", content);
                // A non-2xx status throws HttpRequestException and jumps to the catch. Batches
                // sent before that stay applied, and the false result does not say which ones went
                // through.
                response.EnsureSuccessStatusCode();

                // (volitelně) kontrola odpovědi
                string responseBody = await response.Content.ReadAsStringAsync();
            }

            // True only after every batch got a success status; if no batch is yielded, no request
            // is sent and true is still returned.
            return true;
        }
        catch (Exception exc)
        {
            // The exception is logged with Error severity and swallowed, so callers see only the
            // bool.
            SupervisorCore.LogException(exc, LogSeverityEnum.Error);
        }
        return false;
    }
    /// <summary>
    /// Same batching, joining and error handling as PutOrdersStatesAsync, with a products root key
    /// and the products endpoint.
    /// </summary>
    public async Task<bool> PutProductsAsync(IEnumerable<string> products)
    {
        try
        {
            foreach (var batch in products.EnumerateInBatches(100))
            {
                var content = new StringContent("{\"products\":[" + string.Join(",", batch) + "]}");
                using HttpResponseMessage response = await httpClient.PutAsync("products", content);
                // A failing batch stops the loop; batches already accepted are not rolled back.
                response.EnsureSuccessStatusCode();

                // (volitelně) kontrola odpovědi
                string responseBody = await response.Content.ReadAsStringAsync();
            }

            return true;
        }
        catch (Exception exc)
        {
            SupervisorCore.LogException(exc, LogSeverityEnum.Error);
        }
        return false;
    }
    /// <summary>
    /// Sends the caller's content unchanged and parses the response into ResponsetCreateProduct.
    /// Any failure, whether network, timeout, non-success status or bad JSON, is logged and gives
    /// null, so callers must test for null. Messages inside a successful response are not checked
    /// here.
    /// </summary>
    public async Task<ResponsetCreateProduct> PostProductsAsync(StringContent products)
    {
        try
        {
            using HttpResponseMessage response = await httpClient.PostAsync("products", products);
            // Throws on a non-2xx status before the body is parsed, so only success bodies reach
            // the deserializer.
            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<ResponsetCreateProduct>(await response.Content.ReadAsStringAsync());
        }
        catch (Exception exc)
        {
            SupervisorCore.LogException(exc, LogSeverityEnum.Error);
        }
        // Reached only through the catch, after the exception has been logged.
        return null;
    }
    /// <summary>
    /// Requests page i of the products/simple endpoint, parsed into the smaller product model;
    /// exceptions reach the caller.
    /// </summary>
    public async Task<UpgatesEshopProductSimpleAPI.ProductList> GetSimpleProductsAsync(int i)
    {
        using (HttpResponseMessage response = await httpClient.GetAsync($"products/simple?page={i.ToString()}"))
        {
            return JsonConvert.DeserializeObject<UpgatesEshopProductSimpleAPI.ProductList>(await response.Content.ReadAsStringAsync());
        }
    }
}
