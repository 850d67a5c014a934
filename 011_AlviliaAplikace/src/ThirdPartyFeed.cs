/*
 * Plain data classes describe a product feed. FeedProduktu is a list of ProductFeedItem entries
 * with header properties, and each item holds its parameters, pictures and categories in nested
 * lists. Separately, CatItem and WarehouseCont pair a catalogue item with per-warehouse counts,
 * each pointing at the other. No class has behaviour beyond storing values and reporting a count.
 */
using System;
using System.Collections.Generic;



namespace Alvilia.Aplikace
{
    public class ProductFeedItem
    {
        public int oid { get; set; }
        /// <summary>
        /// Nullable, unlike oid, so an item can carry no parent value at all.
        /// </summary>
        public int? parentOid { get; set; }
        public Guid oguid { get; set; }
        public string external_id { get; set; }
        public string name { get; set; }
        public string name2 { get; set; }
        public string code { get; set; }
        public string supplier_code { get; set; }
        public string ean { get; set; }
        public string description { get; set; }
        public string annotation { get; set; }
        public double amount_in_stock { get; set; }
        public string unit { get; set; }
        /// <summary>
        /// Nullable, while price is not, so an unset price reads as 0 but an unset recommended
        /// price reads as null.
        /// </summary>
        public decimal? recommendedRetailPrice { get; set; }
        public decimal price { get; set; }
        public bool is_price_including_vat { get; set; }
        public string currency { get; set; }
        public double vat { get; set; }
        public bool in_action { get; set; }
        public bool on_sale { get; set; }
        public bool recommended { get; set; }
        public bool new_product { get; set; }
        public DateTime last_update { get; set; }
        public bool inactive { get; set; }
        public string type { get; set; }
        public string manufacturer { get; set; }
        /// <summary>
        /// These three lists are get-only and created with the item, so they are never null and are
        /// filled by adding, not by assignment.
        /// </summary>
        public List<parameterFeedItem> parameters { get; } = new List<parameterFeedItem>();
        public List<pictureFeedItem> pictures { get; } = new List<pictureFeedItem>();
        public List<string> categories { get; } = new List<string>();
    }

    public class parameterFeedItem
    {
        public int par_oid { get; set; }
        public string par_name { get; set; }
        public string value { get; set; }

    }

    public class pictureFeedItem
    {
        public string url { get; set; }
        public int order { get; set; }
    }




    public class WarehouseCont
    {
        public string warehouse { get; set; }
        public CatItem item { get; set; }
        public double count { get; set; }
    }

    public class CatItem
    {
        public string kod { get; set; }
        public string nazev { get; set; }
        public decimal cenaprodbezdph { get; set; }
        public decimal cenaprodsdph { get; set; }
        public decimal cenanak { get; set; }
        public int dph { get; set; }
        public string jednotka { get; set; }
        public bool platna { get; set; }
        public string id { get; set; }

        /// <summary>
        /// Starts empty but has a setter, so callers may replace it, including with null.
        /// </summary>
        public List<WarehouseCont> counts { get; set; } = new List<WarehouseCont>();

    }

    public class FeedProduktu : List<ProductFeedItem>
    {
        public string Subjekt { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// Stays null unless a caller sets it.
        /// </summary>
        public DateTime? OnlyItemsChangedAfter { get; set; } = null;

        public string FeedName { get; set; } = null;


        /// <summary>
        /// Reads the list's own Count, so it always equals the number of items held.
        /// </summary>
        public int ItemsCount
        {
            get { return this.Count; }
        }
    }
}
