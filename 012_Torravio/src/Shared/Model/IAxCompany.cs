using System.Collections.Generic;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxCompany</i>.
    /// </summary>
    public interface IAxCompany : IAxSubject
    {
        /// <summary>
        /// Vrací či nastavuje IČ.
        /// </summary>
        string? CRN { get; set; }
        /// <summary>
        /// Vrací či nastavuje DIČ.
        /// </summary>
        string? VAT { get; set; }
        /// <summary>
        /// Vrací či nastavuje Název.
        /// </summary>
        string? Name { get; set; }
        /// <summary>
        /// Vrací či nastavuje Obchodní rejstřík.
        /// </summary>
        string? BusinessRegister { get; set; }
        /// <summary>
        /// Vrací či nastavuje Datová schránka.
        /// </summary>
        string? DataBox { get; set; }
        /// <summary>
        /// Vrací či nastavuje Global Location Number (GLN - osmimístné nebo čtrnáctimístné číslo)
        /// Enterprise Data Interchange - Global Location Number.
        /// </summary>
        string? EDI_GLN { get; set; }

        /// <summary>
        /// Read-only, so accounts are managed elsewhere.
        /// </summary>
        IEnumerable<IAxBankAccount> BankAccounts { get; }
    }
}
