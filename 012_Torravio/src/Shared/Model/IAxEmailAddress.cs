using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxEmailAddress</i>.
    /// </summary>
    public interface IAxEmailAddress : IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje emailovou adresu.
        /// </summary>
        string? Address { get; set; }
    }
}
