/*
 * Data-contract record of one number from a number series that has been taken, with the time it
 * was taken and the user who took it. The series and the user are each held as a nullable id plus
 * an object property.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxSerieNumberInUse : AxDataObjectBase<IAxSerieNumberInUse>, IAxSerieNumberInUse
{
    private AxNumberSerie _Serie;
    private AxUser _TakenBy;

    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    /// <summary>
    /// The number is a long, so it is not limited to the int range used by the ids.
    /// </summary>
    [DataMember(Order = 4)]
    public long Number { get; set; }

    [DataMember(Order = 5)]
    public int? SerieId { get; set; }

    [DataMember(Order = 6)]
    public AxNumberSerie Serie
    {
        get { return GetObject<AxNumberSerie>(_Serie, SerieId); }
        set { _Serie = value; }
    }

    IAxNumberSerie IAxSerieNumberInUse.Serie
    {
        get { return Serie; }
        // The interface setter does not store the incoming object. It stores what CopyTo returns
        // for the current Serie, the incoming value and SerieId.
        set { _Serie = CopyTo<AxNumberSerie, IAxNumberSerie>(Serie, value, SerieId); }
    }

    [DataMember(Order = 7)]
    public DateTime TakenAt { get; set; }

    [DataMember(Order = 8)]
    public int? TakenById { get; set; }

    [DataMember(Order = 9)]
    public AxUser TakenBy {
        get { return GetObject<AxUser>(_TakenBy, TakenById); }
        set { _TakenBy = value; }
    }

    IAxUser IAxSerieNumberInUse.TakenBy {
        get { return TakenBy; }
        set { _TakenBy = CopyTo<AxUser, IAxUser>(TakenBy, value, TakenById); }
    }
}
