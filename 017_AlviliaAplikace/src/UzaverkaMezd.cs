/*
 * Defines a payroll closing for one Rok and Mesic, with a due date, a state, when it started and
 * who started it. It also provides helpers to find the current closing and the payroll parameters
 * valid for its month.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace;


[DataInfo("Uzávěrka mezd")]
public class UzaverkaMezd : DatovyObjekt
{
    [DataInfo("Uzávěrka mezd")]
    [Mzdy]
    public UzaverkaMezd(Session session) : base(session) { }

    [AXBindable("Rok")]
    public int Rok { get { return GetMemberValue(nameof(Rok), ref _Rok); } set { SetMemberValue(nameof(Rok), value, ref _Rok); } }
    [AXBindable("Mesic")]
    public int Mesic { get { return GetMemberValue(nameof(Mesic), ref _Mesic); } set { SetMemberValue(nameof(Mesic), value, ref _Mesic); } }
    [AXBindable("Datum splatnosti")]
    public DateTime? DatumSplatnosti { get { return GetMemberValue(nameof(DatumSplatnosti), ref _DatumSplatnosti); } set { SetMemberValue(nameof(DatumSplatnosti), value, ref _DatumSplatnosti); } }
    [AXBindable("Stav")]
    public StavUzaverkyMezdEnum Stav { get { return GetMemberValue(nameof(Stav), ref _Stav); } set { SetMemberValue(nameof(Stav), value, ref _Stav); } }

    /// <summary>
    /// Picks the record with the highest Oid, not the latest Rok and Mesic, and returns null when
    /// there are no records.
    /// </summary>
    public static UzaverkaMezd DejAktualniObdobi(Session session) => session.Query<UzaverkaMezd>().OrderByDescending(x => x.Oid).FirstOrDefault();

    /// <summary>
    /// True for every state except Otevřeno and VytvořenyZálohy, so any other state counts as
    /// closed.
    /// </summary>
    [AXBindable("Uzavřeno")]
    public bool Uzavreno => Stav != StavUzaverkyMezdEnum.Otevřeno && Stav != StavUzaverkyMezdEnum.VytvořenyZálohy;

    /// <summary>
    /// Comes from the user's environment rather than a query, so it can differ from
    /// DejAktualniObdobi.
    /// </summary>
    public static UzaverkaMezd AktualniUzaverka => SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd;

    /// <summary>
    /// Queried on each read: it takes the same year's parameters with the latest month not after
    /// Mesic. Example: Mesic 5 with parameters for months 1, 4 and 7 gives month 4. If the year has
    /// none up to Mesic the result is null, because earlier years are not searched.
    /// </summary>
    [NonPersistent]
    [AXBindable("Mzdové parametry")]
    public MzdoveParametry MzdoveParametry => DatovyProstor.Query<MzdoveParametry>().Where(x => x.Rok == Rok && x.Mesic <= Mesic).OrderByDescending(x => x.Mesic).FirstOrDefault();

    [AXBindable("ProbihaOd")]
    public DateTime? ProbihaOd
    {
        get => GetMemberValue(nameof(ProbihaOd), ref _ProbihaOd);
        set
        {
            SetMemberValue(nameof(ProbihaOd), value, ref _ProbihaOd);
        }
    }
    [AXBindable("SpustilUzivatel")]
    public Uzivatel SpustilUzivatel
    {
        get => GetMemberValue(nameof(SpustilUzivatel), ref _SpustilUzivatel);
        set
        {
            SetMemberValue(nameof(SpustilUzivatel), value, ref _SpustilUzivatel);
        }
    }


    public override string DejKratkyPopis()
    {
        return $"{Rok}/{Mesic} {Stav}";
    }

    int _Rok;
    int _Mesic;
    DateTime? _DatumSplatnosti;
    StavUzaverkyMezdEnum _Stav;
    DateTime? _ProbihaOd;
    Uzivatel _SpustilUzivatel;
}
