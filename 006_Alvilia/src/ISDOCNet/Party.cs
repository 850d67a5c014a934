using System.Diagnostics;

namespace ISDOCNet
{
    /// <summary>
    /// A party of the document: identification, name, address, VAT registration, commercial
    /// register entry and contact, in the order the ISDOC schema gives them.
    /// </summary>
    [DebuggerStepThrough()]
    public class Party {

        public PartyIdentification PartyIdentification { get; set; }

        public PartyName PartyName { get; set; }

        public PostalAddress PostalAddress { get; set; }

        public PartyTaxScheme PartyTaxScheme { get; set; }

        public RegisterIdentification RegisterIdentification { get; set; }

        public Contact Contact { get; set; }
    }

    [DebuggerStepThrough()]
    public class PartyIdentification {

        /// <summary>
        /// The parameterless constructor is needed by XmlSerializer.
        /// </summary>
        public PartyIdentification() { }

        public PartyIdentification(string userID, string catalogFirmIdentification, string id) {
            this.UserID = userID;
            this.CatalogFirmIdentification = catalogFirmIdentification;
            this.ID = id;
        }

        public string UserID { get; set; }

        public string CatalogFirmIdentification { get; set; }

        /// <summary>
        /// Company identification number (IČ).
        /// </summary>
        public string ID { get; set; }
    }

    [DebuggerStepThrough()]
    public class PartyName {

        public PartyName() { }

        public PartyName(string name) {
            this.Name = name;
        }

        public string Name { get; set; }
    }

    [DebuggerStepThrough()]
    public class PostalAddress {

        public PostalAddress() { }

        public PostalAddress(Country country, string cityName, string streetName, string buildingNumber, string postalZone) {
            this.Country = country;
            this.CityName = cityName;
            this.StreetName = streetName;
            this.BuildingNumber = buildingNumber;
            this.PostalZone = postalZone;
        }

        public string StreetName { get; set; }

        public string BuildingNumber { get; set; }

        public string CityName { get; set; }

        public string PostalZone { get; set; }

        public Country Country { get; set; }
    }

    /// <summary>
    /// VAT registration: the VAT number (DIČ) and the tax scheme, "VAT".
    /// </summary>
    [DebuggerStepThrough()]
    public class PartyTaxScheme {

        public string CompanyID { get; set; }

        public string TaxScheme { get; set; }
    }

    /// <summary>
    /// Commercial register entry as one preformatted text.
    /// </summary>
    [DebuggerStepThrough()]
    public class RegisterIdentification {

        public RegisterIdentification() { }

        public RegisterIdentification(string preformatted) {
            this.Preformatted = preformatted;
        }

        public string Preformatted { get; set; }
    }
}
