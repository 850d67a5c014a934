/*
 * Defines a daily trip plan document (PlanJizd) with its request rows (PozadavekNaJizdu), plus
 * rights and validation proxies for those rows, a work plan document (PlanPrace) and a sale
 * payment row (PlatbaProdejky). A static job finds the next working day and creates every missing
 * plan between the latest existing plan and that day. Each new plan is filled with one row per
 * active trip-reporting machine, with the driver taken from that machine's latest logbook. When a
 * user clears or sets Ridic or Stroj on a row, the row validator splits it into separate
 * machine-only or driver-only rows, or merges them back. PlanPrace keeps its header Subjekt and
 * Zakazka in step with its work requests in both directions.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Plán jízd")]
[Zkratka("PJ")]
public partial class PlanJizd:Doklad
{
    #region Constructors

    public PlanJizd(Session session) : base(session)
    {
    }

    /// <summary>
    /// Creates any missing trip plans up to the next working day and pre-fills each one with
    /// machine rows.
    /// </summary>
    [GodFunction]
    public static void ZkopirujDenniUkolyJizdPoNasledujiciPracDen()
    {
        using var session = SupervisorCore.GetSession();

        // The target day starts as tomorrow, not today.
        var ted = DateTime.Today.AddDays(1);

        bool cekej;
        // Moves the target forward past weekends and any StatniSvatek date. For example, on a
        // Friday run Saturday and Sunday are skipped, and if Monday is a holiday the target
        // becomes Tuesday.
        do
        {
            cekej = session.Query<StatniSvatek>().Any(x => x.Datum.Date == ted.Date) || ted.DayOfWeek == DayOfWeek.Saturday || ted.DayOfWeek == DayOfWeek.Sunday;

            if (cekej)
            {
                ted = ted.AddDays(1);
            }
        } while (cekej);

        // Takes the latest existing plan dated on or before the target. Its time part is dropped
        // so that the loop below steps in whole days.
        var datum = session.Query<PlanJizd>().Where(x => x.Datum <= ted).Max(x => x.Datum).Date;

        // Fills every day after that plan up to and including the target, weekends included. For
        // example, if the latest plan is Thursday and the target is Monday, plans are created for
        // Friday, Saturday, Sunday and Monday, and only for days that have no plan yet.
        while (datum < ted)
        {
            datum = datum.AddDays(1);
            if (!session.Query<PlanJizd>().Any(x => x.Datum == datum))
            {
                // Each day uses its own data space and is saved on its own, so days that were
                // already saved stay saved if a later day fails.
                using var space = new DatovyProstor<PlanJizd>();
                var rok = UcetniRok.DejRokProDatum(datum, space);
                // A missing accounting year ends the whole run, not just this day, so no later
                // days are created either.
                if (rok == null)
                {
                    return;

                }

                var rada = RadaDokladu.DejVychoziRadu(typeof(PlanJizd), rok, TypPraceSDatyEnum.Zalozeni, space);
                if (rada == null)
                {
                    return;
                }

                // If Poridit returns null, this day is skipped and the loop goes on with the next
                // day.
                var plan = Poridit<PlanJizd>(rada);
                if (plan != null)
                {
                    space.GetIAXObjectRules(typeof(PozadavekNaJizdu))?.SuspendValidations();
                    // Datum must be set before the rows are loaded, because
                    // NactiStrojePodleKnihyJizd reads Datum to choose logbooks.
                    plan.Datum = datum;
                    plan.NactiStrojePodleKnihyJizd();
                    // A failed save is logged and then rethrown, which stops the remaining days.
                    if (!space.Save())
                    {
                        SupervisorCore.LogException(space.Exception, LogSeverityEnum.Error);
                        throw space.Exception;
                    }
                }
            }
        }
    }

    #endregion Constructors

    /// <summary>
    /// Backing field for RidiciCache. It is filled on first read and never reset, so later changes
    /// to Datum or to work records are not reflected in it.
    /// </summary>
    Dictionary<int, string> _RidiciCache;

    [Association("Plan-Jizdy")]
    [PevnaVazba]
    [AXBindable("Jízdy")]
    public XPCollection<PozadavekNaJizdu> Jizdy => GetCollection<PozadavekNaJizdu>();

    /// <summary>
    /// True when some StatniSvatek has exactly the plan's Datum. The comparison uses the full
    /// value, not just the date part.
    /// </summary>
    [PersistentAlias($"[<StatniSvatek>][Datum=^.Datum].Exists()")]
    [AXBindable("Je svátek")]
    public bool JeSvatek
    {
        get => AXEvaluateAliasCached<bool>();
    }

    /// <summary>
    /// Loads machine rows and also adds a machine-less row for each logbook driver who has no row
    /// yet.
    /// </summary>
    public void NactiStrojeZamestnance()
    {
        NactiStrojePodleKnihyJizd(true);
    }



    /// <summary>
    /// Loads machine rows only. The daily job calls this variant.
    /// </summary>
    public void NactiStrojePodleKnihyJizd()
    {
        NactiStrojePodleKnihyJizd(false);
    }

    /// <summary>
    /// Řidiči strojů v den plánu podle výkazů práce (Oid stroje → řidič), jako alias StrojVykaz.
    /// </summary>
    public Dictionary<int, string> RidiciCache => _RidiciCache ??= Session.Query<PohybPrace>()
        .Where(x => x.Stroj != null && x.VykazPrace.Datum == Datum).ToList()
        .GroupBy(x => x.Stroj.Oid)
        .ToDictionary(x => x.Key, x => x.Max(y => y.Zamestnanec?.ThisString));

    /// <summary>
    /// Doplní do plánu řádek pro každý stroj, který vykazuje jízdy a ještě v plánu není, s řidičem
    /// z jeho poslední knihy jízd do dne plánu. Se zamestnance doplní i řidiče z knih jízd, kteří
    /// ještě žádnou jízdu v plánu nemají.
    /// </summary>
    void NactiStrojePodleKnihyJizd(bool zamestnance)
    {
        // Comparisons use midnight of the plan day, so a logbook dated with a time later that day
        // does not count.
        var datum = Datum.Date;
        // Only machines that report trips and are not retired are considered.
        foreach (var stroj in Session.Query<Stroj>().Where(x => x.VykazujeJizdy && !x.JeVyrazen).ToList())
        {
            // Machines that already have a row are skipped, so calling this again does not add
            // duplicate rows.
            if (Jizdy.Any(x => x.Stroj?.Oid == stroj.Oid))
            {
                continue;
            }

            // Takes the latest logbook for the machine dated on or before the plan day. If there
            // is none, the row gets no driver.
            var kniha = Session.Query<VykazJizd>().Where(x => x.Stroj.Oid == stroj.Oid && x.Datum <= datum).OrderByDescending(x => x.Datum).FirstOrDefault();
            Jizdy.Add(new PozadavekNaJizdu(Session) { Stroj = stroj, Ridic = kniha?.Zamestnanec });
        }

        if (zamestnance)
        {
            // Collects the drivers of all logbooks up to the plan day, whatever their machine.
            var ridici = Session.Query<VykazJizd>().Where(x => x.Zamestnanec != null && x.Datum <= datum).Select(x => x.Zamestnanec).ToList().Distinct();
            // The check reads the live Jizdy collection, so the machine rows added above already
            // count as rows that have a driver.
            foreach (var ridic in ridici.Where(x => NeniRidicemJizdy(x.Oid)))
            {
                Jizdy.Add(new PozadavekNaJizdu(Session) { Ridic = ridic });
            }
        }
    }

    /// <summary>
    /// True when no row in this plan has the employee with this Oid as its driver.
    /// </summary>
    bool NeniRidicemJizdy(int x)
    {
        return !Jizdy.Any(y => y.Ridic?.Oid == x);
    }
}

[DataInfo("Požadavek na jízdu")]
public class PozadavekNaJizdu : DatovyObjekt
{
    #region Constructors

    public PozadavekNaJizdu(Session session) : base(session)
    {
    }

    private PlanJizd _Plan;
    private Stroj _Stroj;
    private Zamestnanec _Ridic;
    private PolozkaPrace _Prace;
    private double _Hodin = 0;
    private Zakazka _Zakazka;
    private VykazPrace _VykazPrace;
    private Subjekt _Kontakt;
    private DateTime _Zacatek;
    private DateTime _Konec;
    private Lokalita _Odkud;
    private Lokalita _Kam;
    private string _OdkudText;
    private string _KamText;
    private Produkt _Naklad;
    private string _Poznamka;

    #endregion Constructors

    [Association("Plan-Jizdy")]
    [AXBindable("Plán")]
    public PlanJizd Plan { get => GetMemberValue(ref _Plan); set => SetMemberValue(value, ref _Plan); }

    [PersistentAlias($"Stroj.Zkratka + ' - ' + [<PohybPrace>][Stroj.Oid=^.Stroj.Oid and VykazPrace.Datum =^.Plan.Datum].max(Zamestnanec.ThisString)")]
    [AXBindable("Stroj - řidič")]
    public string StrojVykaz
    {
        // Evaluated in memory from Plan.RidiciCache rather than through the alias query. It
        // therefore needs the row to belong to a plan whenever Stroj is set.
        get
        {
            string popis = Stroj?.Zkratka;


            if (Stroj != null)
            {
                // The cached driver is the string maximum of the employee names. For example, if
                // work records for the machine name employees "A" and "B", the result is "Zkratka
                // - B". A machine with no record that day shows just its Zkratka.
                if (Plan.RidiciCache.TryGetValue(Stroj.Oid, out var ridic))
                {
                    popis = $"{popis} - {ridic}";
                }
            }

            return popis;


        }
    }
    [AXBindable("Stroj")]
    public Stroj Stroj { get => GetMemberValue(ref _Stroj); set => SetMemberValue(value, ref _Stroj); }
    [AXBindable("Řidič")]
    public Zamestnanec Ridic { get => GetMemberValue(ref _Ridic); set => SetMemberValue(value, ref _Ridic); }
    [AXBindable("Práce")]
    public PolozkaPrace Prace { get => GetMemberValue(ref _Prace); set => SetMemberValue(value, ref _Prace); }
    [AXBindable("Hodin")]
    public double Hodin { get => GetMemberValue(ref _Hodin); set => SetMemberValue(value, ref _Hodin); }
    [AXBindable("Zakazka")]
    public Zakazka Zakazka { get => GetMemberValue(ref _Zakazka); set => SetMemberValue(value, ref _Zakazka); }
    [AXBindable("Výkaz práce")]
    public VykazPrace VykazPrace { get => GetMemberValue(ref _VykazPrace); set => SetMemberValue(value, ref _VykazPrace); }
    [AXBindable("Kontakt")]
    public Subjekt Kontakt { get => GetMemberValue(ref _Kontakt); set => SetMemberValue(value, ref _Kontakt); }
    [AXBindable("Začátek")]
    public DateTime Zacatek { get => GetMemberValue(ref _Zacatek); set => SetMemberValue(value, ref _Zacatek); }
    [AXBindable("Konec")]
    public DateTime Konec { get => GetMemberValue(ref _Konec); set => SetMemberValue(value, ref _Konec); }
    [AXBindable("Odkud")]
    public Lokalita Odkud { get => GetMemberValue(ref _Odkud); set => SetMemberValue(value, ref _Odkud); }
    [AXBindable("Kam")]
    public Lokalita Kam { get => GetMemberValue(ref _Kam); set => SetMemberValue(value, ref _Kam); }
    [AXBindable("OdkudText")]
    public string OdkudText { get => GetMemberValue(ref _OdkudText); set => SetMemberValue(value, ref _OdkudText); }
    [AXBindable("KamText")]
    public string KamText { get => GetMemberValue(ref _KamText); set => SetMemberValue(value, ref _KamText); }
    [AXBindable("Náklad")]
    public Produkt Naklad { get => GetMemberValue(ref _Naklad); set => SetMemberValue(value, ref _Naklad); }
    [AXBindable("Poznamka")]
    [Size(1024)]
    public string Poznamka { get => GetMemberValue(ref _Poznamka); set => SetMemberValue(value, ref _Poznamka); }

    public override bool GenerujeGUID => false;
}

[AXProxy(typeof(PozadavekNaJizdu))]
public class PravaPozadavkuNaJizdu : PravaKDatum
{
    #region Constructors

    public PravaPozadavkuNaJizdu(AXSpace dataSpace) : base(dataSpace)
    {
    }

    #endregion Constructors

    /// <summary>
    /// For request rows: Hodin and Prace return Show when there is no driver, Ridic returns Show
    /// when there is no machine or the machine is foreign, and Stroj always returns Show. Every
    /// other case falls back to the base rights.
    /// </summary>
    protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
    {
        if (data is PozadavekNaJizdu pj)
        {
            if (pj.Ridic is null && propertyName != null && propertyName.IsAnyOf("Hodin", "Prace"))
            {
                return RightEnum.Show;
            }

            if (pj.Stroj is null || pj.Stroj?.CiziStroj == true)
            {
                if (propertyName == "Ridic")
                {
                    return RightEnum.Show;
                }
            }
            if (propertyName == "Stroj")
            {
                return RightEnum.Show;
            }

        }
        return base.GetDataRightEnum(propertyName, data);
    }
}

[AXProxy(typeof(PlanJizd))]
public class ValidacePlanuJizd : Validace<PlanJizd>
{
    #region Constructors

    public ValidacePlanuJizd(AXSpace dataSpace) : base(dataSpace)
    {
    }

    #endregion Constructors

    public override void OnChanged(PlanJizd data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);
    }

    public override void OnPrefetch(PlanJizd data)
    {
        base.OnPrefetch(data);
    }

    public override Task OnPrefetchAsync(PlanJizd data)
    {
        return base.OnPrefetchAsync(data);
    }
}

[AXProxy(typeof(PozadavekNaJizdu))]
public class ValidacePozadavkuNaJizdu : Validace<PozadavekNaJizdu>
{
    #region Constructors

    public ValidacePozadavkuNaJizdu(AXSpace dataSpace) : base(dataSpace)
    {
    }

    #endregion Constructors

    public override void OnChanged(PozadavekNaJizdu data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);

        // Keeps driver-only and machine rows split and merged as the driver changes.
        if (e.Reason == IAXObjectChangedReasonEnum.PropertyValueChanged && e.PropertyName == nameof(data.Ridic))
        {
            if (data.Ridic is null)
            {
                // When a driver is removed, a new driver-only row is created that keeps the old
                // driver together with the row's Hodin and Prace. The current row is then cleared.
                if (e.OldValue is Zamestnanec zamestnanec)
                {
                   // row for remove zamestnance saved with row striot
                    data.Plan.Jizdy.Add(new PozadavekNaJizdu(data.Session) { Ridic = zamestnanec, Hodin = data.Hodin, Prace = data.Prace });
                    data.Hodin = 0;
                    data.Prace = null;
                }
            }

            // When a driver is assigned to a machine row that had no driver, that driver's
            // machine-less rows are absorbed. For example, if driver D has a free row with 4
            // hours, assigning D to machine M gives M's row the 4 hours and deletes the free row.
            if (data.Ridic != null && e.OldValue is null && data.Stroj != null)
            {
                var rr = data.Plan?.Jizdy.Where(x => x.Ridic?.Oid == data.Ridic?.Oid&& x.Stroj is null).FirstOrDefault();
                if (rr != null)
                {
                    // row for zamestnance remove stroj
                        data.Prace = rr.Prace;
                        data.Hodin = rr.Hodin;
                        var jizdy = data.Plan.Jizdy.Where(x => x.Ridic?.Oid == data.Ridic?.Oid && x.Stroj is null).ToArray();
                        data.Session.Delete(jizdy);
                }
            }
        }


        // When a machine is cleared from a row, a new row holding only that machine is added, so
        // the machine stays in the plan.
        if (e.Reason == IAXObjectChangedReasonEnum.PropertyValueChanged && e.PropertyName == nameof(data.Stroj) && data.Stroj is null)
        {
            if (e.OldValue is Stroj stroj)
            {
                data.Plan.Jizdy.Add(new PozadavekNaJizdu(data.Session) { Stroj = stroj });
            }
        }

        if (e.Reason == IAXObjectChangedReasonEnum.PropertyValueChanged && e.PropertyName == nameof(data.Zakazka))
        {
            // The destination becomes the first Lokalita linked to the chosen order, or null if
            // there is no order or no linked location.
            data.Kam = data.Zakazka is null ? null : data.Session.Query<Lokalita>().FirstOrDefault(x => x.Zakazka.Oid == data.Zakazka.Oid);
        }

        // Clearing the driver always resets hours and work, even when the old value was not a
        // Zamestnanec and no row was split off.
        if (e.Reason == IAXObjectChangedReasonEnum.PropertyValueChanged && e.PropertyName == nameof(data.Ridic) && data.Ridic is null)
        {
            data.Hodin = 0;
            data.Prace = null;
        }
    }

    public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate => ["Odkud", "Kam", "Ridic", "Stroj", "Zakazka"];
}

[DataInfo("Plán práce")]
public class PlanPrace : Doklad
{
    string _Nazev;

    [AXBindable("Nazev")]
    public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(value, ref _Nazev); }

    #region Constructors

    public PlanPrace(Session session) : base(session)
    {
    }

    #endregion Constructors

    /// <summary>
    /// Not persisted. Setting it pushes the value into every work request's Subjekt (see
    /// OnChanged).
    /// </summary>
    [AXBindable("Subjekt")]
    [NonPersistent]
    public Subjekt Zamestnanec
    {
        get => GetMemberValue<Subjekt>();
        set => SetMemberValue(value);
    }
}
[AXProxy(typeof(PlanPrace))]
public class PlanPraceMetadata : Metadata<PlanPrace>
{

}

[AXProxy(typeof(PlanPrace))]
public class PlanPraceValidace : DokladValidace<PlanPrace>
{
    #region Constructors

    public PlanPraceValidace(AXSpace dataSpace) : base(dataSpace)
    {
    }

    #endregion Constructors

    public override Collection<string> PropertiesToValidate
    {
        get
        {
            // Extends the base list with Zamestnanec so that changes to it reach OnChanged.
            Collection<string> properties = base.PropertiesToValidate;
            properties.Add(nameof(PlanPrace.Zamestnanec));
            return properties;
        }
    }

    public override void OnChanged(PlanPrace data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);

        // After the request collection changes on a saved plan, the header takes the Subjekt and
        // Zakazka shared by all requests, or null if they differ.
        if (e.Reason == IAXObjectChangedReasonEnum.CollectionChanged && !data.IsNew)
        {
            Subjekt subjekt = null;
            bool jineSubjekty = false;
            foreach (PozadavekNaPraci pozadavek in data.PozadavkyNaPraci)
            {
                // Null values are not treated alike. Subjects [null, X, X] give X, because the
                // candidate stays null until X is seen. Subjects [X, null] give null, because null
                // differs from X by reference.
                if (subjekt is null)
                {
                    subjekt = pozadavek.Subjekt;
                }
                else if (!ReferenceEquals(subjekt, pozadavek.Subjekt))
                {
                    jineSubjekty = true;
                }
            }
            if (jineSubjekty)
            {
                data.Subjekt = null;
            }
            else
            {
                data.Subjekt = subjekt;
            }

            Zakazka zakazka = null;
            bool jineZakazky = false;
            foreach (PozadavekNaPraci pozadavek in data.PozadavkyNaPraci)
            {
                if (zakazka is null)
                {
                    zakazka = pozadavek.Zakazka;
                }
                else if (!ReferenceEquals(zakazka, pozadavek.Zakazka))
                {
                    jineZakazky = true;
                }
            }
            if (jineZakazky)
            {
                data.Zakazka = null;
            }
            else
            {
                data.Zakazka = zakazka;
            }
        }

        // Setting the header employee overwrites Subjekt on all work requests. This is skipped for
        // deleted plans.
        if (e.Reason == IAXObjectChangedReasonEnum.PropertyValueChanged && e.PropertyName == nameof(data.Zamestnanec) && !data.IsDeleted)
        {
            foreach (var pozadavekNaPraci in data.PozadavkyNaPraci)
            {
                pozadavekNaPraci.Subjekt = data.Zamestnanec;
            }
        }

        // A header Zakazka change is copied to every work request in the same way.
        if (e.Reason == IAXObjectChangedReasonEnum.PropertyValueChanged && e.PropertyName == nameof(data.Zakazka) && !data.IsDeleted)
        {
            foreach (var pozadavek in data.PozadavkyNaPraci)
            {
                pozadavek.Zakazka = data.Zakazka;
            }
        }
    }
}

[DataInfo("Platba prodejky")]
public class PlatbaProdejky : DatovyObjekt
{
    #region Constructors

    public PlatbaProdejky(Session session) : base(session)
    {
    }

    #endregion Constructors

    public override bool GenerujeGUID => false;
    [AXBindable("Doklad")]
    [Association("DL-PLatbyProdejky")]
    public DodaciList Doklad { get => GetMemberValue(ref _Doklad); set => SetMemberValue(value, ref _Doklad); }
    [AXBindable("Druh platby")]
    public DruhPlatbyProdejky Druh { get => GetMemberValue(ref _Druh); set => SetMemberValue(value, ref _Druh); }
    [AXBindable("Kurz")]
    public float MenaKurz { get => GetMemberValue(ref _MenaKurz); set => SetMemberValue(value, ref _MenaKurz); }
    [AXBindable("Částka")]
    public decimal Castka { get => GetMemberValue(ref _Castka); set => SetMemberValue(value, ref _Castka); }
    [AXBindable("Částka Kč")]
    [PersistentAlias("Castka*ToDecimal(MenaKurz)")]
    [AXCalculated("Castka", "MenaKurz")]
    public decimal CastkaNarMena
    {
        get => AXEvaluateAlias<decimal>();

    }
    [AXBindable("Saldokonto")]
    [PersistentAlias($"{nameof(PohybSalda)}.PolozkaSalda")]
    public PolozkaSaldokonta PolozkaSaldaZalohy => AXEvaluateAlias<PolozkaSaldokonta>();
    [AXBindable("PohybSalda")]
    [DoNotAutoGenerate]
    public PohybSaldokonta PohybSalda { get => GetMemberValue(ref _PohybSalda); set => SetMemberValue(value, ref _PohybSalda); }
    [AXBindable("Pokladní doklad")]
    [VynutitSpusteniLogiky]
    public PokladniDoklad PokladniDoklad { get => GetMemberValue(ref _PokladniDoklad); set => SetMemberValue(value, ref _PokladniDoklad); }
    [AXBindable("Poznámka")]
    public string Poznamka { get => GetMemberValue(ref _Poznamka); set => SetMemberValue(value, ref _Poznamka); }

    private PokladniDoklad _PokladniDoklad;
    private PohybSaldokonta _PohybSalda;
    private decimal _Castka;
    private float _MenaKurz;
    private DruhPlatbyProdejky _Druh;
    private DodaciList _Doklad;
    private string _Poznamka;

    /// <summary>
    /// When the payment is linked to a delivery note, its short description is that note's text.
    /// Otherwise the base description is used.
    /// </summary>
    public override string DejKratkyPopis()
    {
        if (Doklad is not null)
        {
            return Doklad.ThisString;
        }

        return base.DejKratkyPopis();
    }
}
