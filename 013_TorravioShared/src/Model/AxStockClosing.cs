/*
 * Data-contract record of a stock closing: closed and partly-closed flags, opening and closing
 * dates, and a link to the previous stock closing held as an id plus an object property.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxStockClosing : AxDataObjectBase<IAxStockClosing>, IAxStockClosing
{
    private AxStockClosing _PreviousClosing;

    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    [DataMember(Order = 4)]
    public bool Closed { get; set; }

    [DataMember(Order = 5)]
    public DateTime ClosingDate { get; set; }

    [DataMember(Order = 6)]
    public DateTime OpeningDate { get; set; }

    /// <summary>
    /// The class ties no rule between PartlyClosed and Closed, so each can be set on its own.
    /// </summary>
    [DataMember(Order = 7)]
    public bool PartlyClosed { get; set; }

    [DataMember(Order = 8)]
    public int? PreviousClosingId { get; set; }

    [DataMember(Order = 9)]
    public AxStockClosing PreviousClosing
    {
        get { return GetObject<AxStockClosing>(_PreviousClosing, PreviousClosingId); }
        set { _PreviousClosing = value; }
    }

    /// <summary>
    /// The interface exposes the previous closing as read-only.
    /// </summary>
    IAxStockClosing IAxStockClosing.PreviousClosing {
        get { return PreviousClosing; }
    }
}
