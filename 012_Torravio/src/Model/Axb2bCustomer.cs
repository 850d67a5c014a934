/*
 * Customer data: a name, contact details and a postal address held as a value-type struct whose
 * country is referenced by a nullable Oid.
 */
namespace Torravio.Model
{
	public struct Axb2bPostalAdress
	{
		public string Street { get; set; }

		public string City { get; set; }

		public string PostalCode { get; set; }

		public int? CountryOid { get; set; }
	}

	public class Axb2bCustomer : Axb2bBase
	{
		public string Name { get; set; }

		public string Email { get; set; }

		public string Phone { get; set; }

		public Axb2bPostalAdress PostalAdress { get; set; }
	}
}
