namespace Torravio.Shared.Model
{
    /// <summary>
    /// Obsahuje údaje o zaměstnanci.
    /// </summary>
    public interface IAxEmployee : IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje číslo zaměstnance.
        /// </summary>
        int Number { get; set; }
        /// <summary>
        /// Subjekt daného zaměstnance.
        /// </summary>
        IAxSubject? Subject { get; set; }
        /// <summary>
        /// Vrací či nastavuje zda je vedoucí střediska.
        /// </summary>
        bool IsCenterChief { get; set; }
    }
}
