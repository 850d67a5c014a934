/*
 * Sales documents and their lines. Axb2bDocument holds the header fields and a list of
 * Axb2bOrderItem lines. Axb2bOrder adds a status and a list of invoices, and Axb2bDeliveryNote
 * links back to an order through OrderOid and to at most one invoice. Related records such as the
 * warehouse, customer, currency and methods are referenced by nullable integer Oids, while
 * invoices are referenced by Guid.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Model
{
	public class Axb2bOrderItem : Axb2bBase
	{
		public int? ProductOid { get; set; }

		public int? Code { get; set; }

		public string Text { get; set; }

		public double Quantity { get; set; }

		public decimal Price { get; set; }

		public int? DeliveryNoteOid { get; set; }

		public int? OrderOid { get; set; }
	}

	public class Axb2bDocument : Axb2bBase
	{
		public string ThisString { get; set; }

		public string Number { get; set; }

		public DateTime Date { get; set; }

		public DateTime? DueDate { get; set; }

		public int? WarehouseOid { get; set; }

		public int? CustomerOid { get; set; }

		public int? CurrencyOid { get; set; }

		public int? DeliveryMethodOid { get; set; }

		public int? PaymentMethodOid { get; set; }

		public decimal Price { get; set; }

		public string Note { get; set; }

		/// <summary>
		/// Nullable struct, so a missing address is null rather than an address with empty fields.
		/// </summary>
		public Axb2bPostalAdress? DeliveryAddress { get; set; }

		public Axb2bPostalAdress? BillingAddress { get; set; }

		/// <summary>
		/// Starts as an empty list, so a new document can take lines without a null check.
		/// </summary>
		public List<Axb2bOrderItem> Items { get; set; } = new List<Axb2bOrderItem>();
	}

	public class Axb2bOrder : Axb2bDocument
	{
		public int? DocumentOid { get; set; }

		public Axb2bOrderStatus Status { get; set; }

		public List<Guid> Invoices { get; set; } = new List<Guid>();
	}

	public class Axb2bDeliveryNote : Axb2bDocument
	{
		public int? OrderOid { get; set; }

		public Guid? Invoice { get; set; }
	}
}
