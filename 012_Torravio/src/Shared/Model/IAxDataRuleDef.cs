namespace Torravio.Shared.Model
{
    /// <summary>
    /// Definice datového pravidla.
    /// </summary>
    public interface IAxDataRuleDef : IAxDataObject
    {
        /// <summary>
        /// Vrací uživatelskou roli, pro kterou pravidlo platí.
        /// </summary>
        IAxRole Role { get; }
        /// <summary>
        /// Vrací číselnou řadu, pro kterou pravidlo platí, nebo null.
        /// </summary>
        IAxNumberSerie NumberSerie { get; }
        /// <summary>
        /// Kritéria pro nalezení odpovídajících dat.
        /// </summary>
        string? Criteria { get; set; }
        /// <summary>
        /// Prázdný výraz nebo řetězec pro přepsání automaticky vygenerované zprávy.
        /// </summary>
        string? MessageExpression { get; set; }
    }
}
