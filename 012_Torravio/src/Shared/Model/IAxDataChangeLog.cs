using System;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Informace o logu objektu.
    /// </summary>
    public interface IAxDataChangeLog : IAxLogBase
    {
        /// <summary>
        /// Vrací či nastavuje data. Pokud je prázdné jedná se o smazání objektu. Jinak se jedná o založení objektu nebo změnu vlastností.
        /// </summary>
        string? Data { get;  set; }
        /// <summary>
        /// Unikátní guid změněného objektu. 
        /// </summary>
        string? Guid { get; set; }
        /// <summary>
        /// Název datového typu. 
        /// </summary>
        string? DataType { get; set; }
        /// <summary>
        /// Název vlastnosti.
        /// </summary>
        string? PropertyName { get; set; }
        /// <summary>
        /// Stávající hodnota v databázi.
        /// </summary>
        string? OldValue { get; set; }
        /// <summary>
        /// Nová hodnota v databázi.
        /// </summary>
        string? NewValue { get; set; }


    }
}
