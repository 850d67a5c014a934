using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Definice přístupových práv k danému typu dat.
    /// </summary>
    public interface IAxDataRightDef: IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje uživatelskou roli, pro kterou právo platí.
        /// </summary>
        IAxRole Role { get; set; }
        /// <summary>
        /// Vrací či nastavuje informace o datech přístupových práv.
        /// </summary>
        IAxDataInfo Data { get; set; }
        /// <summary>
        /// Vrací či nastavuje číselnou řadu, pro kterou je právo platné, nebo null.
        /// </summary>
        IAxNumberSerie NumberSerie { get; set; }
        /// <summary>
        /// Vrací či nastavuje název vlastnosti, které se týkají tato práva pro objekty příslušného typu.
        /// </summary>
        string? Member { get; set; }
        /// <summary>
        /// Vrací či nastavuje kritérium pro data daného typu (vlastnost <see cref="Data"/>) a člen <see cref="Member"/>.
        /// </summary>
        string? Criteria { get; set; }
        /// <summary>
        /// Vrací či nastavuje typ operace, pro kterou přístupové právo platí.
        /// </summary>
        RightEnum Right { get; set; }
    }
}
