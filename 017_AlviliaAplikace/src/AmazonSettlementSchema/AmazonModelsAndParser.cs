/*
 * Maps a settlement report in XML onto plain classes through XmlSerializer and reads it from a
 * file. AmazonSettlementReportParser.ParseXml opens the file and deserializes the whole tree from
 * the AmazonEnvelope root. The envelope leads to a Message and its SettlementReport, which holds
 * the settlement totals and lists of orders, refunds, other transactions and advertising entries.
 * Each property binds to the element named in its attribute, and XML names are case-sensitive, so
 * element names and nesting in the file must match these names exactly.
 */
using System.Xml.Serialization;

namespace Alvilia.Aplikace.AmazonSettlementSchema
{
	[XmlRoot("AmazonEnvelope")]
	public class AmazonEnvelope
	{
		[XmlElement("Header")]
		public Header Header { get; set; }

		[XmlElement("MessageType")]
		public string MessageType { get; set; }

		[XmlElement("Message")]
		public Message Messages { get; set; }
	}

	public class Header
	{
		[XmlElement("DocumentVersion")]
		public string DocumentVersion { get; set; }

		[XmlElement("MerchantIdentifier")]
		public string MerchantIdentifier { get; set; }
	}

	public class Message
	{
		[XmlElement("MessageID")]
		public int MessageID { get; set; }

		[XmlElement("SettlementReport")]
		public SettlementReport SettlementReport { get; set; }
	}

	/// <summary>
	/// Lists marked with XmlElement bind to repeated child elements that sit directly under
	/// SettlementReport with no wrapping element, so several Order elements in a row all land in
	/// Orders.
	/// </summary>
	public class SettlementReport
	{
		[XmlElement("SettlementData")]
		public SettlementData SettlementData { get; set; }

		[XmlElement("Order")]
		public List<Order> Orders { get; set; }

		[XmlElement("Refund")]
		public List<Refund> Refunds { get; set; }

		[XmlElement("OtherTransaction")]
		public List<OtherTransaction> OtherTransactions { get; set; }

		[XmlElement("AdvertisingTransactionDetails")]
		public List<AdvertisingTransactionDetails> AdvertisingTransactions { get; set; }
	}

	public class SettlementData
	{
		[XmlElement("AmazonSettlementID")]
		public string AmazonSettlementID { get; set; }

		[XmlElement("TotalAmount")]
		public Amount TotalAmount { get; set; }

		/// <summary>
		/// When its element is absent, a DateTime or numeric property keeps its default, such as
		/// DateTime.MinValue or 0. Element text must be in XML Schema format, or deserialization
		/// fails.
		/// </summary>
		[XmlElement("StartDate")]
		public DateTime StartDate { get; set; }

		[XmlElement("EndDate")]
		public DateTime EndDate { get; set; }

		[XmlElement("DepositDate")]
		public DateTime DepositDate { get; set; }
	}

	public class Order
	{
		[XmlElement("AmazonOrderID")]
		public string AmazonOrderID { get; set; }

		[XmlElement("ShipmentID")]
		public string ShipmentID { get; set; }

		[XmlElement("MarketplaceName")]
		public string MarketplaceName { get; set; }

		[XmlElement("Fulfillment")]
		public Fulfillment Fulfillment { get; set; }
	}

	/// <summary>
	/// Order and Refund share this type, so one Fulfillment can carry Item lines, AdjustedItem
	/// lines, or both.
	/// </summary>
	public class Fulfillment
	{
		[XmlElement("MerchantFulfillmentID")]
		public string MerchantFulfillmentID { get; set; }

		[XmlElement("PostedDate")]
		public DateTime PostedDate { get; set; }

		[XmlElement("Item")]
		public List<Item> Items { get; set; }

		[XmlElement("AdjustedItem")]
		public List<AdjustedItem> AdjustedItems { get; set; }
	}


	public class Item
	{
		[XmlElement("AmazonOrderItemCode")]
		public string AmazonOrderItemCode { get; set; }

		[XmlElement("SKU")]
		public string SKU { get; set; }

		[XmlElement("Quantity")]
		public int Quantity { get; set; }

		[XmlElement("ItemPrice")]
		public ItemPrice ItemPrice { get; set; }

		[XmlElement("ItemFees")]
		public ItemFees ItemFees { get; set; }

		[XmlElement("Promotion")]
		public Promotion Promotion { get; set; }
	}

	public class AdjustedItem
	{
		[XmlElement("AmazonOrderItemCode")]
		public string AmazonOrderItemCode { get; set; }

		[XmlElement("MerchantAdjustmentItemID")]
		public string MerchantAdjustmentItemID { get; set; }

		[XmlElement("SKU")]
		public string SKU { get; set; }

		[XmlElement("ItemPriceAdjustments")]
		public ItemPriceAdjustments ItemPriceAdjustments { get; set; }

		[XmlElement("ItemFeeAdjustments")]
		public ItemFeeAdjustments ItemFeeAdjustments { get; set; }

		[XmlElement("PromotionAdjustment")]
		public PromotionAdjustment PromotionAdjustment { get; set; }
	}

	public class ItemPrice
	{
		[XmlElement("Component")]
		public List<Component> Components { get; set; }
	}

	public class ItemPriceAdjustments
	{
		[XmlElement("Component")]
		public List<Component> Components { get; set; }
	}

	public class ItemFees
	{
		[XmlElement("Fee")]
		public List<Fee> Fees { get; set; }
	}

	public class ItemFeeAdjustments
	{
		[XmlElement("Fee")]
		public List<Fee> Fees { get; set; }
	}

	public class Promotion
	{
		[XmlElement("MerchantPromotionID")]
		public string MerchantPromotionID { get; set; }

		[XmlElement("Type")]
		public string Type { get; set; }

		[XmlElement("Amount")]
		public Amount Amount { get; set; }
	}

	public class PromotionAdjustment
	{
		[XmlElement("MerchantPromotionID")]
		public string MerchantPromotionID { get; set; }

		[XmlElement("Type")]
		public string Type { get; set; }

		[XmlElement("Amount")]
		public Amount Amount { get; set; }
	}

	public class Component
	{
		[XmlElement("Type")]
		public string Type { get; set; }

		[XmlElement("Amount")]
		public Amount Amount { get; set; }
	}

	public class Fee
	{
		[XmlElement("Type")]
		public string Type { get; set; }

		[XmlElement("Amount")]
		public Amount Amount { get; set; }
	}

	public class Refund
	{
		[XmlElement("AmazonOrderID")]
		public string AmazonOrderID { get; set; }

		[XmlElement("AdjustmentID")]
		public string AdjustmentID { get; set; }

		[XmlElement("MarketplaceName")]
		public string MarketplaceName { get; set; }

		[XmlElement("Fulfillment")]
		public Fulfillment Fulfillment { get; set; }
	}

	/// <summary>
	/// Amount and Charge are separate elements, so either may be null when its element is missing.
	/// </summary>
	public class OtherTransaction
	{
		[XmlElement("TransactionType")]
		public string TransactionType { get; set; }

		[XmlElement("TransactionID")]
		public string TransactionID { get; set; }

		[XmlElement("PostedDate")]
		public DateTime PostedDate { get; set; }

		[XmlElement("Amount")]
		public Amount Amount { get; set; }

		[XmlElement("Charge")]
		public TransactionCharge Charge { get; set; }
	}

	public class TransactionCharge
	{
		[XmlElement("Amount")]
		public Amount Amount { get; set; }
	}

	public class AdvertisingTransactionDetails
	{
		[XmlElement("TransactionType")]
		public string TransactionType { get; set; }

		[XmlElement("PostedDate")]
		public DateTime PostedDate { get; set; }

		[XmlElement("InvoiceId")]
		public string InvoiceId { get; set; }

		[XmlElement("BaseAmount")]
		public Amount BaseAmount { get; set; }

		[XmlElement("TransactionAmount")]
		public Amount TransactionAmount { get; set; }
	}

	/// <summary>
	/// Currency comes from the attribute and Value from the element text, which is parsed as an XML
	/// decimal with a dot separator whatever the culture. For example, an Amount element with
	/// currency attribute EUR and text -12.50 gives Currency "EUR" and Value -12.50.
	/// </summary>
	public class Amount
	{
		[XmlAttribute("currency")]
		public string Currency { get; set; }

		[XmlText]
		public decimal Value { get; set; }
	}

	public class AmazonSettlementReportParser
	{
		/// <summary>
		/// Returns the envelope, or null when anything fails, such as a missing file, a file that
		/// cannot be opened, or XML that does not fit the classes. The error text goes only to the
		/// console, so callers must check for null.
		/// </summary>
		public AmazonEnvelope ParseXml(string filePath)
		{
			try
			{
				// A new serializer for the root type is built on every call, and the whole
				// document becomes one object graph.
				XmlSerializer serializer = new XmlSerializer(typeof(AmazonEnvelope));
				// FileShare.ReadWrite lets the file be opened while another process still has it
				// open for writing. The using block closes the stream once deserialization returns
				// or throws.
				using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					stream.Position = 0;
					return (AmazonEnvelope)serializer.Deserialize(stream);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine($"Error parsing XML: {ex.Message}");
				return null;
			}
		}
	}
}
