/*
 * Bank account record holding a bank code, a number, and a currency kept both as CurrencyId and as
 * an AxCurrency object.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxBankAccount : AxDataObjectBase<IAxBankAccount>, IAxBankAccount
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }

        [DataMember(Order = 4)] public int? CurrencyId { get; set; }
        AxCurrency _Currency;

        [DataMember(Order = 5)]
        public AxCurrency Currency
        {
            get => GetObject<AxCurrency>(_Currency, CurrencyId);
            set => _Currency = value;
        }

        IAxCurrency IAxBankAccount.Currency
        {
            get { return Currency; }
            // The field is typed AxCurrency, so an incoming IAxCurrency cannot be stored as is;
            // CopyTo receives the current Currency, the new value and CurrencyId, and whatever it
            // returns is stored.
            set { _Currency = this.CopyTo<AxCurrency, IAxCurrency>(Currency, value, CurrencyId); }
        }

        [DataMember(Order = 6)] public string BankCode { get; set; }
        [DataMember(Order = 7)] public string Number { get; set; }
    }
}
