/*
 * Data-contract record of a salary closing with a closed flag, a date, a plain integer Month and
 * Year, and a link to the preceding closing. That link is kept as an id plus an object property.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxSalaryClosing : AxDataObjectBase<IAxSalaryClosing>, IAxSalaryClosing
{
    private AxSalaryClosing _PreviousClosing;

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

    /// <summary>
    /// The month is a bare int here, not a reference to a month record as in the asset closing.
    /// </summary>
    [DataMember(Order = 6)]
    public int Month { get; set; }

    [DataMember(Order = 7)]
    public int? PreviousClosingId { get; set; }

    [DataMember(Order = 8)]
    public AxSalaryClosing PreviousClosing
    {
        get { return GetObject<AxSalaryClosing>(_PreviousClosing, PreviousClosingId); }
        set { _PreviousClosing = value; }
    }

    IAxSalaryClosing IAxSalaryClosing.PreviousClosing {
        get { return PreviousClosing; }
    }

    [DataMember(Order = 9)]
    public int Year { get; set; }
}
