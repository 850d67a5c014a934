using Microsoft.Extensions.Logging;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Obsahuje informace o prohlížečích.
    /// </summary>
    public interface IAxCompilation : IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje název prohlížeče.
        /// </summary>
        string? Name { get; set; }
        /// <summary>
        /// Vrací či nastavuje popis prohlížeče.
        /// </summary>
        string? Menu { get; set; }
    }
}
