/*
 * Converts between C# object trees and the XML documents of a shop's product import and order
 * export. A Shop tree is serialized by CreateProductXml and sent by PostProductXmlAsync. Order XML
 * fetched by date range (GetOrdersWithIntervalAsync) or as a change feed (GetOrdersChangedAsync)
 * goes to ParseOrders, which checks the root element and deserializes it into Orders. Product
 * models use nullable numbers with ShouldSerialize methods so unset values are left out. Order
 * models keep numbers as raw strings behind double? properties that parse them through
 * ParseOrderNumber, so odd numbers do not abort deserialization.
 */
using System.Net.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Alvilia.Komunikace.Core;

public static class ShoptetAPI
{
    /// <summary>
    /// Parses numeric value from Shoptet order XML:
    /// comma is treated as decimal separator,
    /// missing or unparseable values come back as <see langword="null"/>.
    /// </summary>
    internal static double? ParseOrderNumber(string? value)
    {
        // Null, empty and whitespace-only input all end here, so an empty element such as <PAID/>
        // reads as null rather than zero.
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        // The comma becomes a dot, then the value is parsed with the invariant culture: "12,50"
        // becomes "12.50" and gives 12.5. NumberStyles.Float allows a sign, surrounding spaces and
        // an exponent, but not group separators, so "1 234,50" or "1.234,50" fail and give null.
        return double.TryParse(value.Trim().Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var number)
            ? number
            : null;
    }

    #region POST

    /// <summary>
    /// Returns the whole document as a string, so the result can be passed straight to
    /// PostProductXmlAsync.
    /// </summary>
    public static string CreateProductXml(ShoptetAPI.Shop shop)
    {
        // An empty namespace set stops XmlSerializer from adding the xsi and xsd namespace
        // declarations to the SHOP root.
        var emptyNamespace = new XmlSerializerNamespaces(new[] { System.Xml.XmlQualifiedName.Empty });
        var serializer = new XmlSerializer(typeof(ShoptetAPI.Shop));
        var ws = new System.Xml.XmlWriterSettings();
        ws.Indent = true;
        // UTF-8 without a byte order mark, so the returned string does not begin with a U+FEFF
        // character.
        ws.Encoding = new System.Text.UTF8Encoding(false);
        using (var ms = new MemoryStream())
        using (var writer = System.Xml.XmlWriter.Create(ms, ws))
        {
            serializer.Serialize(writer, shop, emptyNamespace);
            // The stream bytes are decoded with the same UTF-8 encoding the writer used.
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }
    }

    /// <summary>
    /// Posts the product import (see <see cref="CreateProductXml"/>) to the shop's import address; returns the answer's status.
    /// </summary>
    public static async Task<string> PostProductXmlAsync(string url, string productXml)
    {
        // Each call creates and disposes its own client, so no connection state is kept between
        // calls.
        using var client = new HttpClient();
        // The body is sent as application/xml with a UTF-8 charset.
        var response = await client.PostAsync(url, new StringContent(productXml, System.Text.Encoding.UTF8, "application/xml"));
        // Any non-success status throws HttpRequestException, so the returned text only ever
        // describes a success, e.g. "200 OK".
        response.EnsureSuccessStatusCode();
        return $"{(int)response.StatusCode} {response.ReasonPhrase}";
    }

    #endregion

    #region GET

    public static async Task<string> GetOrdersWithIntervalAsync(string baseUrl, string patternId, string partnerId, string hash, DateTime dateFrom, DateTime dateTo)
    {
        using var client = new HttpClient();
        // The date format has no zero padding and drops the time of day, so month 3, day 5 is
        // written as "-3-5". All values are placed into the query string as given, without URL
        // encoding.
        var response = await client.GetAsync($"{baseUrl}/export/orders.xml?patternId={patternId}&dateFrom={dateFrom:yyyy-M-d}&partnerId={partnerId}&dateUntil={dateTo:yyyy-M-d}&hash={hash}");
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }

    public static async Task<string> GetOrdersChangedAsync(string baseUrl, string patternId, string partnerId, string hash)
    {
        using var client = new HttpClient();
        // The change feed takes no date range; only the pattern, partner and hash select what is
        // returned.
        var response = await client.GetAsync($"{baseUrl}/export/ordersFeed.xml?patternId={patternId}&partnerId={partnerId}&hash={hash}");
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }

    #endregion

    #region PARSE

    public static ShoptetAPI.Orders ParseOrders(string ordersXml)
    {
        // The string is turned into UTF-8 bytes so both overloads share one reader setup and one
        // root check.
        using var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(ordersXml));
        return ParseOrders(ms);
    }

    public static ShoptetAPI.Orders ParseOrders(Stream xmlStream)
    {
        var serializer = new XmlSerializer(typeof(ShoptetAPI.Orders));
        // DTDs are parsed, but with no resolver no external DTD or entity is fetched, and internal
        // entity expansion past 1,000,000 characters makes the reader throw XmlException.
        var xmlSettings = new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Parse,
            XmlResolver = null,
            MaxCharactersFromEntities = 1_000_000
        };
        using var reader = System.Xml.XmlReader.Create(xmlStream, xmlSettings);
        // MoveToContent skips the declaration, DOCTYPE, comments and whitespace; on an empty
        // document it stops at NodeType None, which then fails the check below with an empty name.
        reader.MoveToContent();
        // The root must be an element named exactly ORDERS in no namespace; anything else, such as
        // an error page returned instead of an export, is rejected before deserialization.
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != "ORDERS"
            || reader.NamespaceURI.Length > 0)
        {
            throw new InvalidDataException($"Odpověď Shoptetu nemá kořenový element ORDERS (nalezeno '{reader.Name}').");
        }

        // Deserializes from the reader already placed on the root, so the same limits on DTDs and
        // entities apply here.
        return (ShoptetAPI.Orders)serializer.Deserialize(reader)!;
    }

    #endregion

    #region MODEL

    /// <summary>
    /// Root of the product import built by CreateProductXml.
    /// </summary>
    [XmlRoot("SHOP")]
    public class Shop
    {
        /// <summary>
        /// Marked XmlElement, so each item is a SHOPITEM directly under SHOP with no wrapper; a
        /// null list writes no items.
        /// </summary>
        [XmlElement("SHOPITEM")]
        public List<ShoptetAPI.ShopItem> ShopItems { get; set; }


    }

    /// <summary>
    /// Strings left null are not written, so only the fields that are set appear in the import.
    /// </summary>
    [XmlRoot("SHOPITEM")]
    public class ShopItem
    {
        /// <summary>
        /// Written as attributes of SHOPITEM, not as child elements.
        /// </summary>
        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("import-code")]
        public string ImportCode { get; set; }

        [XmlElement("NAME")]
        public string Name { get; set; }

        [XmlElement("EXTERNAL_ID")]
        public string ExternalId { get; set; }

        [XmlElement("CODE")]
        public string Code { get; set; }

        [XmlElement("STOCK")]
        public ShoptetAPI.Stock Stock { get; set; }

        [XmlElement("PRODUCT")]
        public string Product { get; set; }

        [XmlElement("DESCRIPTION")]
        public string Description { get; set; }

        [XmlElement("SHORT_DESCRIPTION")]
        public string ShortDescription { get; set; }

        [XmlElement("URL")]
        public string Url { get; set; }

        [XmlElement("IMGURL")]
        public string ImgUrl { get; set; }

        [XmlElement("PRICE")]
        public double? Price { get; set; }
        /// <summary>
        /// XmlSerializer calls ShouldSerializeX before writing X, so a null price writes no PRICE
        /// element at all instead of an empty one.
        /// </summary>
        public bool ShouldSerializePrice() => Price.HasValue;

        [XmlElement("PRICE_VAT")]
        public double? PriceVat { get; set; }
        public bool ShouldSerializePriceVat() => PriceVat.HasValue;

        [XmlElement("VAT")]
        public double? Vat { get; set; }
        public bool ShouldSerializeVat() => Vat.HasValue;

        [XmlElement("MANUFACTURER")]
        public string Manufacturer { get; set; }

        [XmlElement("CATEGORYTEXT")]
        public string CategoryText { get; set; }

        [XmlElement("EAN")]
        public string Ean { get; set; }

        [XmlElement("PRODUCTNO")]
        public string ProductNo { get; set; }

        [XmlElement("DELIVERY_DATE")]
        public string DeliveryDate { get; set; }

        [XmlElement("CURRENCY")]
        public string Curency { get; set; }

        [XmlElement("AVAILABILITY")]
        public string Availability { get; set; }

        [XmlElement("AVAILABILITY_OUT_OF_STOCK")]
        public string AvailabilityOutOfStock { get; set; }

        [XmlElement("AVAILABILITY_IN_STOCK")]
        public string AvailabilityInStock { get; set; }

        [XmlElement("IMAGE_REF")]
        public string ImageRef { get; set; }
    }

    /// <summary>
    /// Stock details under SHOPITEM; each number follows the same rule of omitting its element when
    /// null.
    /// </summary>
    [XmlRoot("STOCK")]
    public class Stock
    {
        [XmlElement("AMOUNT")]
        public double? Amount { get; set; }
        public bool ShouldSerializeAmount() => Amount.HasValue;

        [XmlElement("LOCATION")]
        public int? Location { get; set; }
        public bool ShouldSerializeLocation() => Location.HasValue;

        [XmlElement("MINIMAL_AMOUNT")]
        public int? MinimalAmount { get; set; }
        public bool ShouldSerializeMinimalAmount() => MinimalAmount.HasValue;

        [XmlElement("MAXIMAL_AMOUNT")]
        public int? MaximalAmount { get; set; }
        public bool ShouldSerializeMaximalAmount() => MaximalAmount.HasValue;

        /// <summary>
        /// Because the list is marked XmlElement, each Warehouse is written as its own WAREHOUSES
        /// element directly under STOCK; the XmlRoot name WAREHOUSE applies only when a Warehouse
        /// is serialized alone.
        /// </summary>
        [XmlElement("WAREHOUSES")]
        public List<ShoptetAPI.Warehouse> Warehouses { get; set; }
    }

    [XmlRoot("WAREHOUSE")]
    public class Warehouse
    {
        [XmlElement("NAME")]
        public string Name { get; set; }
        public bool ShouldSerializeName() => Name != null;

        [XmlElement("VALUE")]
        public string Value { get; set; }

        [XmlElement("LOCATION")]
        public int? Location { get; set; }
        public bool ShouldSerializeLocation() => Location.HasValue;
    }

    /// <summary>
    /// Root type that ParseOrders returns; each ORDER element directly under ORDERS becomes one
    /// entry in OrderList.
    /// </summary>
    [XmlRoot("ORDERS")]
    public class Orders
    {
        [XmlElement("ORDER")]
        public List<ShoptetAPI.Order> OrderList { get; set; }
    }

    [XmlRoot("ORDER")]
    public class Order
    {
        /// <summary>
        /// Unlike most order numbers this is a plain int, so a missing ORDER_ID gives 0, while
        /// empty or non-integer content makes deserialization throw InvalidOperationException.
        /// </summary>
        [XmlElement("ORDER_ID")]
        public int OrderId { get; set; }

        [XmlElement("CODE")]
        public string Code { get; set; }

        /// <summary>
        /// Kept as raw text so an unusual date format cannot make deserialization fail.
        /// </summary>
        [XmlElement("DATE")]
        public string DateStr { get; set; }

        [XmlIgnore]
        public DateTime? Date
        {
            // TryParse uses the current culture, so whether a given text parses can depend on the
            // machine; text that fails gives null.
            get => DateTime.TryParse(DateStr, out var value) ? value : null;
            // Setting null clears DateStr; any other value is written as, for example, "2 digits-2
            // digits" style "yyyy-MM-dd HH:mm:ss".
            set => DateStr = value?.ToString("yyyy-MM-dd HH:mm:ss");
        }

        [XmlElement("STATUS")]
        public string Status { get; set; }

        [XmlElement("CURRENCY")]
        public ShoptetAPI.Currency Currency { get; set; }

        [XmlElement("CUSTOMER")]
        public ShoptetAPI.Customer Customer { get; set; }

        [XmlElement("REMARK")]
        public string Remark { get; set; }

        [XmlElement("SHOP_REMARK")]
        public string ShopRemark { get; set; }

        [XmlElement("REFERER")]
        public string Referer { get; set; }

        [XmlElement("PACKAGE_NUMBER")]
        public string PackageNumber { get; set; }

        [XmlElement("VARCHAR1")]
        public string Varchar1 { get; set; }

        [XmlElement("VARCHAR2")]
        public string Varchar2 { get; set; }

        [XmlElement("VARCHAR3")]
        public string Varchar3 { get; set; }

        [XmlElement("TEXT1")]
        public string Text1 { get; set; }

        [XmlElement("TEXT2")]
        public string Text2 { get; set; }

        [XmlElement("TEXT3")]
        public string Text3 { get; set; }

        [XmlElement("WEIGHT")]
        public string Weight { get; set; }

        [XmlElement("TOTAL_PRICE")]
        public ShoptetAPI.TotalPrice TotalPrice { get; set; }

        [XmlElement("ORDER_ITEMS")]
        public ShoptetAPI.OrderItems OrderItems { get; set; }

        [XmlElement("PAID")]
        public string PaidStr { get; set; }

        /// <summary>
        /// Same raw-string pattern as TotalPrice: the element text is stored in PaidStr and this
        /// property parses it on each read.
        /// </summary>
        [XmlIgnore]
        public double? Paid
        {
            get => ShoptetAPI.ParseOrderNumber(PaidStr);
            // Nullable ToString gives "" for null, which ParseOrderNumber reads back as null; a
            // value uses the current culture, so 12.5 may become "12,5", which still reads back as
            // 12.5.
            set => PaidStr = value.ToString();
        }
    }

    [XmlRoot("CURRENCY")]
    public class Currency
    {
        [XmlElement("CODE")]
        public string Code { get; set; }

        /// <summary>
        /// Kept as text and parsed on demand by ExchangeRate.
        /// </summary>
        [XmlElement("EXCHANGE_RATE")]
        public string ExchangeRateStr { get; set; }

        [XmlIgnore]
        public double? ExchangeRate
        {
            get => ShoptetAPI.ParseOrderNumber(ExchangeRateStr);
            set => ExchangeRateStr = value.ToString();
        }
    }

    /// <summary>
    /// Contact data and both addresses of an order; all fields are plain text.
    /// </summary>
    [XmlRoot("CUSTOMER")]
    public class Customer
    {
        [XmlElement("EMAIL")]
        public string Email { get; set; }

        [XmlElement("PHONE")]
        public string Phone { get; set; }

        [XmlElement("IP_ADDRESS")]
        public string IpAddress { get; set; }

        [XmlElement("BILLING_ADDRESS")]
        public ShoptetAPI.BillingAddress BillingAddress { get; set; }

        [XmlElement("SHIPPING_ADDRESS")]
        public ShoptetAPI.ShippingAddress ShippingAddress { get; set; }
    }

    [XmlRoot("BILLING_ADDRESS")]
    public class BillingAddress
    {
        [XmlElement("NAME")]
        public string Name { get; set; }

        [XmlElement("COMPANY")]
        public string Company { get; set; }

        [XmlElement("STREET")]
        public string Street { get; set; }

        [XmlElement("HOUSENUMBER")]
        public string HouseNumber { get; set; }

        [XmlElement("CITY")]
        public string City { get; set; }

        [XmlElement("ZIP")]
        public string Zip { get; set; }

        [XmlElement("COUNTRY")]
        public string Country { get; set; }

        [XmlElement("COMPANY_ID")]
        public string CompanyId { get; set; }

        [XmlElement("VAT_ID")]
        public string VatId { get; set; }

        [XmlElement("CUSTOMER_IDENTIFICATION_NUMBER")]
        public string CustomerIdentificationNumber { get; set; }
    }

    [XmlRoot("SHIPPING_ADDRESS")]
    public class ShippingAddress
    {
        [XmlElement("NAME")]
        public string Name { get; set; }

        [XmlElement("COMPANY")]
        public string Company { get; set; }

        [XmlElement("STREET")]
        public string Street { get; set; }

        [XmlElement("HOUSENUMBER")]
        public string HouseNumber { get; set; }

        [XmlElement("CITY")]
        public string City { get; set; }

        [XmlElement("ZIP")]
        public string Zip { get; set; }

        [XmlElement("COUNTRY")]
        public string Country { get; set; }
    }

    /// <summary>
    /// Used for an order total and also for each item's UNIT_PRICE and TOTAL_PRICE, so one set of
    /// parsing rules covers all price blocks.
    /// </summary>
    [XmlRoot("TOTAL_PRICE")]
    public class TotalPrice
    {
        /// <summary>
        /// Each Str property holds the element text exactly as received, and the matching double?
        /// property parses it through ParseOrderNumber on every read.
        /// </summary>
        [XmlElement("WITH_VAT")]
        public string WithVatStr { get; set; }

        [XmlIgnore]
        public double? WithVat
        {
            get => ShoptetAPI.ParseOrderNumber(WithVatStr);
            set => WithVatStr = value.ToString();
        }

        [XmlElement("WITHOUT_VAT")]
        public string WithoutVatStr { get; set; }

        [XmlIgnore]
        public double? WithoutVat
        {
            get => ShoptetAPI.ParseOrderNumber(WithoutVatStr);
            set => WithoutVatStr = value.ToString();
        }

        [XmlElement("VAT")]
        public string VatStr { get; set; }

        [XmlIgnore]
        public double? Vat
        {
            get => ShoptetAPI.ParseOrderNumber(VatStr);
            set => VatStr = value.ToString();
        }

        [XmlElement("VAT_RATE")]
        public string VatRateStr { get; set; }

        [XmlIgnore]
        public double? VatRate
        {
            get => ShoptetAPI.ParseOrderNumber(VatRateStr);
            set => VatRateStr = value.ToString();
        }

        [XmlElement("ROUNDING")]
        public string RoundingStr { get; set; }

        [XmlIgnore]
        public double? Rounding
        {
            get => ShoptetAPI.ParseOrderNumber(RoundingStr);
            set => RoundingStr = value.ToString();
        }

        [XmlElement("PRICE_TO_PAY")]
        public string PriceToPayStr { get; set; }

        [XmlIgnore]
        public double? PriceToPay
        {
            get => ShoptetAPI.ParseOrderNumber(PriceToPayStr);
            set => PriceToPayStr = value.ToString();
        }

        [XmlElement("PAID")]
        public string PaidStr { get; set; }

        [XmlIgnore]
        public double? Paid
        {
            get => ShoptetAPI.ParseOrderNumber(PaidStr);
            set => PaidStr = value.ToString();
        }
    }

    [XmlRoot("ORDER_ITEMS")]
    public class OrderItems
    {
        /// <summary>
        /// Each ITEM element under ORDER_ITEMS becomes one Item.
        /// </summary>
        [XmlElement("ITEM")]
        public List<ShoptetAPI.Item> Items { get; set; }
    }

    [XmlRoot("ITEM")]
    public class Item
    {
        [XmlElement("TYPE")]
        public string Type { get; set; }

        [XmlElement("NAME")]
        public string Name { get; set; }

        /// <summary>
        /// Amounts may be fractional or written with a comma, so they are stored as text and parsed
        /// by Amount.
        /// </summary>
        [XmlElement("AMOUNT")]
        public string AmountStr { get; set; }
        [XmlIgnore]
        public double? Amount
        {
            get => ShoptetAPI.ParseOrderNumber(AmountStr);
            set => AmountStr = value.ToString();
        }

        [XmlElement("CODE")]
        public string Code { get; set; }

        [XmlElement("VARIANT_NAME")]
        public string VariantName { get; set; }

        [XmlElement("EAN")]
        public string EAN { get; set; }

        [XmlElement("PLU")]
        public string PLU { get; set; }

        [XmlElement("MANUFACTURER")]
        public string Manufacturer { get; set; }

        [XmlElement("SUPLIER")]
        public string Suplier { get; set; }

        [XmlElement("UNIT")]
        public string Unit { get; set; }

        [XmlElement("WEIGHT")]
        public string WeightStr { get; set; }

        [XmlIgnore]
        public double? Weight
        {
            get => ShoptetAPI.ParseOrderNumber(WeightStr);
            set => WeightStr = value.ToString();
        }

        [XmlElement("STATUS")]
        public string Status { get; set; }

        [XmlElement("DISCOUNT")]
        public string DiscountStr { get; set; }

        [XmlIgnore]
        public double? Discount
        {
            get => ShoptetAPI.ParseOrderNumber(DiscountStr);
            set => DiscountStr = value.ToString();
        }

        /// <summary>
        /// Marked XmlElement, so each SURCHARGES element directly under ITEM becomes one Surcharge.
        /// </summary>
        [XmlElement("SURCHARGES")]
        public List<ShoptetAPI.Surcharge> Surcharges { get; set; }

        /// <summary>
        /// Reuses TotalPrice, so a unit price has the same WITH_VAT, WITHOUT_VAT and other fields
        /// as a total.
        /// </summary>
        [XmlElement("UNIT_PRICE")]
        public ShoptetAPI.TotalPrice UnitPrice { get; set; }

        [XmlElement("TOTAL_PRICE")]
        public ShoptetAPI.TotalPrice TotalPrice { get; set; }
    }

    /// <summary>
    /// One surcharge on an order item; only its price is parsed as a number, name and value stay
    /// text.
    /// </summary>
    [XmlRoot("SURCHARGE")]
    public class Surcharge
    {
        [XmlElement("NAME")]
        public string Name { get; set; }

        [XmlElement("VALUE")]
        public string Value { get; set; }

        [XmlElement("PRICE")]
        public string PriceStr { get; set; }

        [XmlIgnore]
        public double? Price
        {
            // Unparseable or empty PRICE text gives null here rather than an exception.
            get => ShoptetAPI.ParseOrderNumber(PriceStr);
            set => PriceStr = value.ToString();
        }
    }

    #endregion
}
