using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje datový objekt <i>Country</i>.
    /// </summary>
    public interface IAxCountry : IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje kód státu.
        /// </summary>
        string? Code { get; set; }
        /// <summary>
        /// Vrací či nastavuje název státu.
        /// </summary>
        string? Name { get; set; }
        /// <summary>
        /// Vrací či nastavuje ISO kód státu.
        /// </summary>
        string? IsoCode { get; set; }
        /// <summary>
        /// Vrací či nastavuje zda se jedná o stát konextu.
        /// </summary>
        bool IsCountryOfContext { get; set; }
    }
}
