/*
 * Incoming invoice record with the date, number, series, subject and note declared again here
 * rather than inherited from AxDocument, plus amounts, approval and payment flags, a center and a
 * currency. Links are nullable ids with backing fields read through GetObject. Serie and Subjekt
 * are read-only through their interfaces, while IAxIncomingInvoice can set Center and Currency by
 * passing values through CopyTo.
 */
using Torravio.Framework;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxIncomingInvoice : AxDataObjectBase<IAxIncomingInvoice>, IAxIncomingInvoice
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public DateTime Date { get; set; }
        [DataMember(Order = 5)] public long Number { get; set; }
        [DataMember(Order = 6)] public int? SerieId { get; set; }
        AxNumberSerie _Serie;

        [DataMember(Order = 7)]
        public AxNumberSerie Serie
        {
            get => GetObject<AxNumberSerie>(_Serie, SerieId);
            set => _Serie = value;
        }

        IAxNumberSerie IAxNumberSerieBase.Serie => Serie;

        [DataMember(Order = 8)] public int? SubjektId { get; set; }
        AxSubject _Subjekt;

        [DataMember(Order = 9)]
        public AxSubject Subjekt
        {
            get => GetObject<AxSubject>(_Subjekt, SubjektId);
            set => _Subjekt = value;
        }

        IAxSubject IAxDocument.Subjekt => Subjekt;

        [DataMember(Order = 10)] public string Note { get; set; }
        /// <summary>
        /// The three amounts are independent stored values; nothing in this class derives
        /// AmountRemaining from AmountDue and AmountPaid, so whoever fills the object sets all
        /// three.
        /// </summary>
        [DataMember(Order = 11)] public decimal AmountDue { get; set; }
        [DataMember(Order = 12)] public decimal AmountPaid { get; set; }
        [DataMember(Order = 13)] public decimal AmountRemaining { get; set; }
        [DataMember(Order = 14)] public int? CenterId { get; set; }
        AxCenter _Center;

        [DataMember(Order = 15)]
        public AxCenter Center
        {
            get => GetObject<AxCenter>(_Center, CenterId);
            set => _Center = value;
        }

        IAxCenter IAxIncomingInvoice.Center
        {
            get { return Center; }
            // The field is typed AxCenter, so the interface value goes through CopyTo with the
            // current Center and CenterId, and the result is stored; the public setter skips this
            // step.
            set { _Center = this.CopyTo<AxCenter, IAxCenter>(Center, value, CenterId); }
        }

        [DataMember(Order = 16)] public int? CurrencyId { get; set; }
        AxCurrency _Currency;

        [DataMember(Order = 17)]
        public AxCurrency Currency
        {
            get => GetObject<AxCurrency>(_Currency, CurrencyId);
            set => _Currency = value;
        }

        IAxCurrency IAxIncomingInvoice.Currency
        {
            get { return Currency; }
            set { _Currency = this.CopyTo<AxCurrency, IAxCurrency>(Currency, value, CurrencyId); }
        }

        /// <summary>
        /// The approval and payment flags are separate booleans, and no rule here ties IsPaid to
        /// the amounts.
        /// </summary>
        [DataMember(Order = 18)] public bool IsApproved { get; set; }
        [DataMember(Order = 19)] public bool IsApprovedToPay { get; set; }
        [DataMember(Order = 20)] public bool IsPaid { get; set; }
        [DataMember(Order = 21)] public string Description { get; set; }
    }
}
