using System;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje datový objekt <i>AxLicenceDatabase</i>.
    /// </summary>
    public interface IAxLicenceDatabase : IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje databázi v licenci.
        /// </summary>
        string? Name { get; set; }
        /// <summary>
        /// Description and version of the licensed database.
        /// </summary>
        string? Description { get; set; }
        string? Version { get; set; }

    }
}
