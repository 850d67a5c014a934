/*
 * Snapshot of one e-shop's data for a user: shop branding and settings, user and salesman contact
 * details, and the full set of catalogue, lookup and document lists. Each list starts empty, so a
 * partly filled snapshot has no null collections unless a caller assigns null.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Model
{
	public class Axb2bStoreBase
	{
		/// <summary>
		/// Plain int rather than nullable, so it is 0 when never set.
		/// </summary>
		public int EshopOid { get; set; }

		public string PrimaryColor { get; set; }

		public string SecondaryColor { get; set; }

		public string Note { get; set; }

		public string EshopCode { get; set; }

		public string EshopName { get; set; }

		public string CompanyName { get; set; }

		public bool RecommendedPrices { get; set; }

		/// <summary>
		/// Nullable, so null leaves the bound unset.
		/// </summary>
		public double? InStockUpperBound { get; set; }

		#region user info
		/// <summary>
		/// Kept as a raw byte array that these models do not interpret.
		/// </summary>
		public byte[] Version { get; set; }

		public string UserName { get; set; }

		public string SalesmanName { get; set; }

		public string SalesmanEmail { get; set; }

		public string SalesmanPhone { get; set; }

		public string SalesmanPictureUrl { get; set; }

		public string Language { get; set; }
		#endregion

		public List<Axb2bProduct> Products { get; set; } = new List<Axb2bProduct>();

		public List<Axb2bStockAvaivability> StockAvaivabilities { get; set; } = new List<Axb2bStockAvaivability>();

		public List<Axb2bWarehouse> Warehouses { get; set; } = new List<Axb2bWarehouse>();

		public List<Axb2bCurrency> Currencies { get; set; } = new List<Axb2bCurrency>();

		public List<Axb2bCategory> Categories { get; set; } = new List<Axb2bCategory>();

		public List<Axb2bUnit> Units { get; set; } = new List<Axb2bUnit>();

		public List<Axb2bDeliveryMethod> DeliveryMethods { get; set; } = new List<Axb2bDeliveryMethod>();

		public List<Axb2bPaymentMethod> PaymentMethods { get; set; } = new List<Axb2bPaymentMethod>();

		public List<Axb2bProductParameter> ProductParameters { get; set; } = new List<Axb2bProductParameter>();

		public List<Axb2bProductParameterValue> ProductParameterValues { get; set; } = new List<Axb2bProductParameterValue>();

		public List<Axb2bOrder> Orders { get; set; } = new List<Axb2bOrder>();

		public List<Axb2bDeliveryNote> DeliveryNotes { get; set; } = new List<Axb2bDeliveryNote>();

		/// <summary>
		/// Reuses Axb2bFileInfo, so each document is a named URL with an order value.
		/// </summary>
		public List<Axb2bFileInfo> Documents { get; set; } = new List<Axb2bFileInfo>();

		/// <summary>
		/// Uzivatelem upravene kontaktni adresy.
		/// </summary>
		public List<Axb2bPostalAdress> Adresses { get; set; } = new List<Axb2bPostalAdress>();
	}
}
