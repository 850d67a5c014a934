namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje informace o uživatelském pojmenování v licenci.
    /// </summary>
    public interface IAxLicenceDatabaseUser : IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje databází.
        /// </summary>
        IAxLicenceDatabase? Database { get; set; }
        /// <summary>
        /// Vrací či nastavuje uživatele.
        /// </summary>
        IAxLicenceUser? User { get; set; }
    }
}
