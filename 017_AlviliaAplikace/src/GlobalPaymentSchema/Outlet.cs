/*
 * Binds one outlet record from JSON through Newtonsoft.Json, mapping each camelCase property to a
 * PascalCase member. It holds identifiers, status, and two sets of name, address and contact
 * fields: one prefixed with c and one without.
 */
using Newtonsoft.Json;

namespace Alvilia.Aplikace.GlobalPaymentSchema
{
	public class Outlet
	{
		/// <summary>
		/// The identifiers and MCC are value types, so a missing JSON property leaves them at 0,
		/// and a JSON null makes deserialization throw.
		/// </summary>
		[JsonProperty("merchantId")]
		public long MerchantId { get; set; }

		[JsonProperty("parentMerchantId")]
		public long ParentMerchantId { get; set; }

		[JsonProperty("mcc")]
		public int MCC { get; set; }

		[JsonProperty("posPartner")]
		public string PosPartner { get; set; }

		[JsonProperty("merchantLevel")]
		public string MerchantLevel { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		/// <summary>
		/// A missing statusDate leaves DateTime.MinValue. A string value is converted by
		/// Newtonsoft's date handling.
		/// </summary>
		[JsonProperty("statusDate")]
		public DateTime StatusDate { get; set; }

		[JsonProperty("businessId")]
		public string BusinessId { get; set; }

		[JsonProperty("taxId")]
		public string TaxId { get; set; }

		[JsonProperty("cName")]
		public string CName { get; set; }

		[JsonProperty("cAddress1")]
		public string CAddress1 { get; set; }

		[JsonProperty("cAddress2")]
		public string CAddress2 { get; set; }

		[JsonProperty("cAddress3")]
		public string CAddress3 { get; set; }

		[JsonProperty("cZip")]
		public string CZip { get; set; }

		[JsonProperty("cCountry")]
		public string CCountry { get; set; }

		[JsonProperty("cContact")]
		public string CContact { get; set; }

		[JsonProperty("cPhone")]
		public string CPhone { get; set; }

		[JsonProperty("cEmail")]
		public string CEmail { get; set; }

		[JsonProperty("accountNumber")]
		public string AccountNumber { get; set; }

		[JsonProperty("accountCurrency")]
		public string AccountCurrency { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("address1")]
		public string Address1 { get; set; }

		[JsonProperty("address2")]
		public string Address2 { get; set; }

		[JsonProperty("address3")]
		public string Address3 { get; set; }

		[JsonProperty("zip")]
		public string Zip { get; set; }

		[JsonProperty("country")]
		public string Country { get; set; }

		[JsonProperty("contact")]
		public string Contact { get; set; }

		[JsonProperty("phone")]
		public string Phone { get; set; }

		[JsonProperty("email")]
		public string Email { get; set; }
	}
}
