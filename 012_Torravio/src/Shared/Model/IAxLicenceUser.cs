using System.Collections.Generic;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje datový objekt <i>AxLicenceUser</i>.
    /// </summary>
    public interface IAxLicenceUser : IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje uživatelské jméno.
        /// </summary>
        string? Name { get; set; }
        /// <summary>
        /// Vrací či nastavuje heslo uživatele.
        /// </summary>
        string? Password { get; set; }
        /// <summary>
        /// Vrací či nastavuje licenci uživatele.
        /// </summary>
        IAxLicence? Licence { get; set; }
        /// <summary>
        /// Vrací databáze, které má uživatel přiřazeny.
        /// </summary>
        IEnumerable<IAxLicenceDatabase> Databases { get; }
    }
}
