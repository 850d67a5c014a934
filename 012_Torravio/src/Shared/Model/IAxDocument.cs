using System;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Pro práci s doklady.
    /// </summary>
    public interface IAxDocument : IAxNumberSerieBase
    {
        /// <summary>
        /// Datum dokladu
        /// </summary>
        DateTime Date { get; set; }
        /// <summary>
        /// Subjekt spojený s dokladem.
        /// </summary>
        IAxSubject? Subjekt { get; }
        /// <summary>
        /// poznámka
        /// </summary>
        string? Note { get; set; }
    }
}
