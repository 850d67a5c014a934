using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Obsahuje údaje o přijaté faktuře.
    /// </summary>
    public interface IAxIncomingInvoice : IAxDocument
    {
        /// <summary>
        /// Vrací či nastavuje popis faktury.
        /// </summary>
        string? Description { get; set; }
        /// <summary>
        /// Vrací či nastavuje částku faktury v měně faktury.
        /// </summary>
        decimal AmountDue { get; set; }
        /// <summary>
        /// Vrací či nastavuje informaci o schválení faktury.
        /// </summary>
        bool IsApproved { get; set; }
        /// <summary>
        /// Vrací či nastavuje informaci o schválení k zaplacení.
        /// </summary>
        bool IsApprovedToPay { get; set; }
        /// <summary>
        /// Vrací či nastavuje informaci o zaplacení faktury.
        /// </summary>
        bool IsPaid { get; set; }
        /// <summary>
        /// Vrací či nastavuje zaplacenou částku faktury v měně faktury.
        /// </summary>
        decimal AmountPaid { get; set; }
        /// <summary>
        /// Vrací částku zbývající k úhradě faktury v měně faktury.
        /// </summary>
        decimal AmountRemaining { get; set; }
        /// <summary>
        /// Vrací či nastavuje měnu, ve které je faktura vyúčtována.
        /// </summary>
        IAxCurrency? Currency { get; set; }
        /// <summary>
        /// Vrací či nastavuje středisko až do kterého je evidována faktura.
        /// </summary>
        IAxCenter? Center { get; set; }
    }

}
