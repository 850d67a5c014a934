namespace Alvilia.Komunikace.Core.KB.KB05.Model
{
    /// <summary>
    /// A bank account the client may read: the id the other calls take, and its IBAN.
    /// </summary>
    public class Account
    {
        public string AccountId { get; set; }
        public string Iban { get; set; }
    }
}
