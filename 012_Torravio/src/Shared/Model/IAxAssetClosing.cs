using System;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Informace o závěrce majetku.
    /// 60-1720-210
    /// </summary>
    public interface IAxAssetClosing : IAxDataObject
    {
        /// <summary>
        /// Datum uzávěrky
        /// </summary>
        DateTime Date { get; set; }
        /// <summary>
        /// Read-only link to the previous closing, which lets a chain of closings be walked back.
        /// </summary>
        IAxAssetClosing PreviousClosing { get; }
        /// <summary>
        /// Vrací či nastavuje, zda je závěrka uzavřena.
        /// </summary>
        bool Closed { get; set; }
        /// <summary>
        /// Měsíc závěrky
        /// </summary>
        IAxMonth Month { get; set; }
        /// <summary>
        /// Vrací či nastavuje stav závěrky.
        /// </summary>
        StavUzaverkyMajetkuEnum State { get; set; }
    }
}
