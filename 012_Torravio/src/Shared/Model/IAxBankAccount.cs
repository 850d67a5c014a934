namespace Torravio.Shared.Model
{
    /// <summary>
    /// Obsahuje údaje o bankovním účtu.
    /// </summary>
    public interface IAxBankAccount : IAxDataObject
    {
        /// <summary>
        /// Account number and bank code, kept separately.
        /// </summary>
        string? Number { get; set; }
        string? BankCode { get; set; }
        IAxCurrency? Currency { get; set; }
    }
}
