using System.Linq;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxPostalAddress</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxPostalAddress : IAxDataObject
    {
        IAxCountry Country { get; }
        int? CountryId { get; set; }
        double Latitude { get; set; }
        double Longitude { get; set; }
        String City { get; set; }
        String PostalCode { get; set; }
        String Recepient { get; set; }
        String Street { get; set; }
    }
}

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Splits the street line ("Hlavní 12/3") into the street name and the house number (its last word when
    /// it holds a digit). net48 has no static interface members, so they stand here beside IAxPostalAddress.
    /// </summary>
    public static class AxPostalAddressHelper
    {
        public static string GetStreetNumber(IAxPostalAddress address)
        {
            string last = address?.Street?.Trim().Split(' ').LastOrDefault();
            return last != null && last.Any(char.IsDigit) ? last : null;
        }

        public static string GetStreetName(IAxPostalAddress address)
        {
            string street = address?.Street?.Trim();
            string number = GetStreetNumber(address);
            return number == null || street == number ? street : street.Substring(0, street.Length - number.Length).TrimEnd();
        }
    }
}
