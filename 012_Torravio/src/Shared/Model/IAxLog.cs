using System;
using Microsoft.Extensions.Logging;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje rozhraní pro logování.
    /// </summary>
    public interface IAxLog : IAxLogBase
    {
        /// <summary>
        /// Vrací informace o stroji, na kterém se aplikace spustila. 
        /// </summary>
        IAxHostInfo HostInfo { get; }
        /// <summary>
        /// Vrací informace o výjimce (pokud byla vyvolána při logování).
        /// </summary>
        IAxLogException Exception { get; }
        /// <summary>
        /// Vrací či nastavuje název zprávy.
        /// </summary>
        string? Title { get; set; }
        /// <summary>
        /// Vrací či nastavuje zprávu.
        /// </summary>
        string? Message { get; set; }
        /// <summary>
        /// Vrací či nastavuje závažnost.
        /// </summary>
        LogLevel Severity { get; set; }
    }
}
