using System;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxAppVersion</i>.
    /// </summary>
    public interface IAxAppVersion : IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje název aplikace.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Vrací či nastavuje typ aplikace.
        /// </summary>
        AxAppVersionTypeEnum Type { get; set; }
        /// <summary>
        /// Vrací či nastavuje číslo verze aplikace.
        /// </summary>
        Version Version { get; set; }
        /// <summary>
        /// Vrací či nastavuje datum verze.
        /// </summary>
        DateTime Date { get; set; }
    }
}
