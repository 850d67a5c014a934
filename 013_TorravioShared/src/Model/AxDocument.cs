/*
 * Document record with a date, a number, a note, a number series and a subject. Each link is kept
 * as a nullable id plus a backing field that is resolved through GetObject.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxDocument : AxDataObjectBase<IAxDocument>, IAxDocument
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

        /// <summary>
        /// Serie is implemented as IAxNumberSerieBase.Serie and Subjekt as IAxDocument.Subjekt;
        /// both interface views are read-only and return the public getters' results.
        /// </summary>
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
    }
}
