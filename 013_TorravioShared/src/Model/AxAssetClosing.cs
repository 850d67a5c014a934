/*
 * Data-contract record of an asset closing: a closed flag, a date and a state, plus links to its
 * month and to the previous closing. Each link is kept as a nullable id and as an object property,
 * and both forms are serialized.
 */
using Torravio.Framework;
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxAssetClosing : AxDataObjectBase<IAxAssetClosing>, IAxAssetClosing
{
    private AxMonth _Month;
    private AxAssetClosing _PreviousClosing;

    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    [DataMember(Order = 4)]
    public bool Closed { get; set; }

    [DataMember(Order = 5)]
    public DateTime Date { get; set; }

    [DataMember(Order = 6)]
    public int? MonthId { get; set; }

    [DataMember(Order = 7)]
    public AxMonth Month {
        get { return GetObject<AxMonth>(_Month, MonthId); }
        // The getter passes the cached field and MonthId to the base-class GetObject. The setter
        // stores only the field and leaves MonthId unchanged, so the id and the object can differ
        // until MonthId is also set.
        set { _Month = value; }
    }

    IAxMonth IAxAssetClosing.Month {
        get { return Month; }
        set { _Month = CopyTo<AxMonth, IAxMonth>(Month, value, MonthId); }
    }

    [DataMember(Order = 8)]
    public int? PreviousClosingId { get; set; }

    [DataMember(Order = 9)]
    public AxAssetClosing PreviousClosing
    {
        get { return GetObject<AxAssetClosing>(_PreviousClosing, PreviousClosingId); }
        set { _PreviousClosing = value; }
    }

    /// <summary>
    /// Callers of IAxAssetClosing can read the previous closing but cannot replace it.
    /// </summary>
    IAxAssetClosing IAxAssetClosing.PreviousClosing {
        get { return PreviousClosing; }
    }

    [DataMember(Order = 10)]
    public StavUzaverkyMajetkuEnum State { get; set; }
}
