using System;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje verzi komponenty <i>AxComponentVersion</i>.
    /// </summary>
    public interface IAxComponentVersion : IAxDataObject
    {
        /// <summary>
        /// Vrací číslo verze.
        /// </summary>
        string? Version { get; set; }
        /// <summary>
        /// Vrací popis verze.
        /// </summary>
        string? Description { get; set; }
        /// <summary>
        /// Vrací url s Change Log. 
        /// </summary>
        string? ChangeLogUrl { get; set; }
    }
}
