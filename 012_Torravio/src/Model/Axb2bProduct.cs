/*
 * Product record for the catalogue: identity through Code and Name, pricing, stock, availability,
 * display flags, nested detail, parameter values and category links. Related entities such as the
 * category, parent, unit and availability are referenced by nullable integer Oids. The parameter
 * and category lists start empty, so callers can add to them without a null check.
 */
using System.Collections.Generic;

namespace Torravio.Model
{
    public class Axb2bProduct : Axb2bCodeName
    {

        public string EAN { get; set; }

        public string Anotation { get; set; }

        public int? CategoryOid { get; set; }

        public int? ParentOid { get; set; }

        public decimal? PriceOriginal { get; set; }

        public decimal? Price { get; set; }

        public int VATRate { get; set; }

        public decimal? RecommendedPrice { get; set; }

        public int? UnitOid { get; set; }

        public double? Weight { get; set; }

        public double? InStock { get; set; }

        public int? AvaivabilityOid { get; set; }

        public bool? Recommended { get; set; }

        public bool? OnSale { get; set; }

        public int? OnFire { get; set; }

        public int? Favourite { get; set; }

        public string ImageUrl { get; set; }

        public string Type { get; set; }

        public string Manufacturer { get; set; }

        public bool SupplierAvailability { get; set; }

        public string SupplierAvailabilityName { get; set; }

        public double SupplierAvailabilityAmount { get; set; }

        public bool IsParent { get; set; }

        /// <summary>
        /// Has no initialiser, so it stays null until assigned, unlike the two lists below.
        /// </summary>
        public Axb2bProductDetail Detail { get; set; }

        public List<Axb2bProductParameterValue> Parameters { get; set; } = new List<Axb2bProductParameterValue>();

        public List<Axb2bProductInCategory> Categories { get; set; } = new List<Axb2bProductInCategory>();

        public string PriceCurrency { get; set; }

        public bool? SpecialOffer { get; set; }
    }
}
