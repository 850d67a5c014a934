/*
 * Keeps one employee's record for one year: holiday entitlement, carry-over, usage and balance in
 * hours with day conversions, and the inputs and results of the annual tax settlement. Most
 * members are plain persisted values that go through GetMemberValue/SetMemberValue. The computed
 * members come in three kinds: PersistentAlias sums evaluated in code, LINQ queries over
 * PohybPrace and MzdovaSlozka filtered by the employee's Oid and Rok, and sums over the JinePrijmy
 * collection. Every "days" figure divides its hour figure by the DenniUvazek of the employee's
 * AktualniMesicniUdaje. The settlement results themselves are only stored here.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using System.Linq;

namespace Alvilia.Aplikace;

[DataInfo("Zaměstnanec rok"), Ciselnik, Mzdy]
public class ZamestnanecRok : DatovyObjekt
{
    /// <summary>
    /// XPO builds persistent objects inside a Session. The holiday queries below run against this
    /// same session, so they see what that session can see.
    /// </summary>
    public ZamestnanecRok(Session session) : base(session) { }
    /// <summary>
    /// Overrides the base flag GenerujeGUID with a constant false for every instance of this class.
    /// </summary>
    public override bool GenerujeGUID => false;

    Zamestnanec _Zamestnanec;
    /// <summary>
    /// XPO pairs this reference with the other end that carries the same association name. Renaming
    /// the string on one side only breaks that pairing. Both holiday queries filter by this
    /// employee's Oid.
    /// </summary>
    [Association("Zamestnanec-RocniUdaje"), AXBindable("Zamestnanec")]
    public Zamestnanec Zamestnanec { get => GetMemberValue(nameof(Zamestnanec), ref _Zamestnanec); set => SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec); }

    int _Rok;
    /// <summary>
    /// Rok picks the records that the queries sum: PohybPrace rows whose Datum falls in this
    /// calendar year, and MzdovaSlozka rows whose document has this Rok. Changing it changes every
    /// usage and balance figure.
    /// </summary>
    [AXBindable("Rok")]
    public int Rok { get => GetMemberValue(nameof(Rok), ref _Rok); set => SetMemberValue(nameof(Rok), value, ref _Rok); }

    double _DovolenaNarok;
    /// <summary>
    /// A stored double kept apart from the decimal hour-based members. No other member in this
    /// class reads it.
    /// </summary>
    [AXBindable("Dovolená nárok k VP - nepoužívat")]
    public double DovolenaNarok { get { return GetMemberValue(nameof(DovolenaNarok), ref _DovolenaNarok); } set { SetMemberValue(nameof(DovolenaNarok), value, ref _DovolenaNarok); } }
    [AXBindable("Čerpání dovolené z VP - nepoužívat")]
    public double DovolenaCerpani
    {
        get
        {
            // The filter is built with Zamestnanec.Oid, so the employee must be set before this is
            // read. The LINQ query goes to GetCachedValue as a factory under this property's name.
            return GetCachedValue(nameof(DovolenaCerpani), () =>
            {
                // Sums Dny over PohybPrace rows for this employee whose Prace.Kod equals "DOV" and
                // whose Datum year equals Rok. It is independent of the MzdovaSlozka-based hour
                // usage below.
                return new XPQuery<PohybPrace>(Session).Where(x => x.Zamestnanec.Oid == Zamestnanec.Oid && x.Prace.Kod == "DOV" && x.Datum.Year == Rok).Sum(a => a.Dny);
            });
        }
    }
    decimal _DovolenaTydny;
    /// <summary>
    /// Stored as a NOT NULL column with default 0. Nothing in this class reads it.
    /// </summary>
    [AXBindable("Dovolena týdnů za rok"), DevExpress.Xpo.Nullable(false), DefaultValue(0)]
    public decimal DovolenaTydny { get { return GetMemberValue(ref _DovolenaTydny); } set { SetMemberValue(value, ref _DovolenaTydny); } }

    decimal _DovolenaNarokHodinZaklad;
    /// <summary>
    /// One of the three hour inputs to the entitlement. All three are NOT NULL with default 0, so
    /// the alias sum has no null operand.
    /// </summary>
    [AXBindable("Dovolena za odpracovanou dobu hodin"), DevExpress.Xpo.Nullable(false), DefaultValue(0)]
    public decimal DovolenaNarokHodinZaklad { get => GetMemberValue(nameof(DovolenaNarokHodinZaklad), ref _DovolenaNarokHodinZaklad); set => SetMemberValue(nameof(DovolenaNarokHodinZaklad), value, ref _DovolenaNarokHodinZaklad); }
    decimal _DovolenaNarokHodinNavyseni;
    [AXBindable("Dovolena v roce navýšení hodin"), DevExpress.Xpo.Nullable(false), DefaultValue(0)]
    public decimal DovolenaNarokHodinNavyseni { get => GetMemberValue(nameof(DovolenaNarokHodinNavyseni), ref _DovolenaNarokHodinNavyseni); set => SetMemberValue(nameof(DovolenaNarokHodinNavyseni), value, ref _DovolenaNarokHodinNavyseni); }
    decimal _DovolenaNarokHodinSnizeni;
    [AXBindable("Dovolena v roce krácení hodin"), DevExpress.Xpo.Nullable(false), DefaultValue(0)]
    public decimal DovolenaNarokHodinSnizeni { get => GetMemberValue(nameof(DovolenaNarokHodinSnizeni), ref _DovolenaNarokHodinSnizeni); set => SetMemberValue(nameof(DovolenaNarokHodinSnizeni), value, ref _DovolenaNarokHodinSnizeni); }

    bool _DovolenaNarokRucniZadani;
    /// <summary>
    /// A stored flag. None of the entitlement or balance members here read it, so the sums come out
    /// the same whichever way it is set.
    /// </summary>
    [AXBindable("Ruční zadání nároku?"), DevExpress.Xpo.Nullable(false), DefaultValue(false)]
    public bool DovolenaNarokRucniZadani { get => GetMemberValue(nameof(DovolenaNarokRucniZadani), ref _DovolenaNarokRucniZadani); set => SetMemberValue(nameof(DovolenaNarokRucniZadani), value, ref _DovolenaNarokRucniZadani); }

    /// <summary>
    /// The same formula appears twice: as PersistentAlias so criteria and sorting can use it in the
    /// database, and as the C# getter. Change both together. Example: 160 base + 8 increase − 4
    /// reduction = 164 hours.
    /// </summary>
    [AXBindable("Dovolena nárok hodiny"), PersistentAlias($"{nameof(DovolenaNarokHodinZaklad)}+{nameof(DovolenaNarokHodinNavyseni)}-{nameof(DovolenaNarokHodinSnizeni)}")]
    [AXCalculated(nameof(DovolenaNarokHodinZaklad), nameof(DovolenaNarokHodinNavyseni), nameof(DovolenaNarokHodinSnizeni))]
    public decimal DovolenaNarokHodin => DovolenaNarokHodinZaklad + DovolenaNarokHodinNavyseni - DovolenaNarokHodinSnizeni;
    [AXBindable("Dovolená nárok dny"), NonPersistent, AXCalculated(nameof(DovolenaNarokHodinZaklad), nameof(DovolenaNarokHodinNavyseni), nameof(DovolenaNarokHodinSnizeni))]
    public decimal DovolenaNarokDny
    {
        get
        {
            decimal pom = 0;
            // Returns 0 when there is no employee, no current monthly data, or a DenniUvazek of
            // zero or less, so it never divides by zero. Example: 164 hours / 8 = 20.5 days. 100 /
            // 7.5 = 13.333… goes to AXMath.Round with 2 decimals, giving 13.33.
            if (Zamestnanec?.AktualniMesicniUdaje != null && Zamestnanec.AktualniMesicniUdaje.DenniUvazek > 0) pom = AXMath.Round(DovolenaNarokHodin / Zamestnanec.AktualniMesicniUdaje.DenniUvazek, 2);
            return pom;
        }
    }

    decimal _DovolenaPrevodHodin;
    /// <summary>
    /// Hours carried into this year. It has no Nullable or DefaultValue attributes, unlike the
    /// entitlement hours. It adds to the balance in DovolenaZustatekHodin.
    /// </summary>
    [AXBindable("Dovolena převod hodiny")]
    public decimal DovolenaPrevodHodin { get { return GetMemberValue(ref _DovolenaPrevodHodin); } set { SetMemberValue(value, ref _DovolenaPrevodHodin); } }
    [AXBindable("Dovolená převod dny"), NonPersistent]
    public decimal DovolenaPrevodDny
    {
        get
        {
            decimal pom = 0;
            // Same guard and conversion as the entitlement days. The divisor is the employee's
            // current daily workload, not a value tied to Rok, so the result follows whatever
            // AktualniMesicniUdaje is now. Example: 16 carried hours at 8 per day = 2 days.
            if (Zamestnanec?.AktualniMesicniUdaje != null && Zamestnanec.AktualniMesicniUdaje.DenniUvazek > 0) pom = AXMath.Round(DovolenaPrevodHodin / Zamestnanec.AktualniMesicniUdaje.DenniUvazek, 2);
            return pom;
        }
    }

    /// <summary>
    /// The alias gives queries a database-side version of the getter's sum. IsNull(…, 0) maps an
    /// empty set to 0, the way the getter's "?? 0" does.
    /// </summary>
    [AXBindable("Dovolena čerpání hodiny"), PersistentAlias("IsNull([<MzdovaSlozka>][SkupinaDokladu.Zamestnanec.Oid = ^.Zamestnanec.Oid and SkupinaDokladu.Doklad.Rok =^.Rok and DruhMzdy.CerpaniDovolene!=0].sum(Hodiny),0)")]
    public decimal DovolenaCerpaniHodin
    {
        get
        {
            // Each read runs a new query. It sums Hodiny of MzdovaSlozka rows whose SkupinaDokladu
            // belongs to this employee, whose DruhMzdy.CerpaniDovolene is anything other than
            // Není_dovolená, and whose document year is Rok. The cast to decimal? lets a database
            // SUM over zero rows come back as null, which "?? 0" then turns into 0.
            return new XPQuery<MzdovaSlozka>(Session).Where(x => x.SkupinaDokladu.Zamestnanec.Oid == Zamestnanec.Oid && x.DruhMzdy.CerpaniDovolene != CerpaniDovoleneEnum.Není_dovolená && x.SkupinaDokladu.Doklad.Rok == Rok).Sum(a => (decimal?)a.Hodiny) ?? 0;
        }
    }

    [AXBindable("Dovolena čerpání dny"), NonPersistent]
    public decimal DovolenaCerpaniDny
    {
        get
        {
            decimal pom = 0;
            // Same zero guard and division. Example: 40 hours used at 8 per day = 5 days.
            if (Zamestnanec?.AktualniMesicniUdaje != null && Zamestnanec.AktualniMesicniUdaje.DenniUvazek > 0) pom = AXMath.Round(DovolenaCerpaniHodin / Zamestnanec.AktualniMesicniUdaje.DenniUvazek, 2);
            return pom;
        }
    }

    [AXBindable("Dovolena zůstatek hodin"), NonPersistent, AXCalculated(nameof(DovolenaNarokHodinZaklad), nameof(DovolenaNarokHodinNavyseni), nameof(DovolenaNarokHodinSnizeni), nameof(DovolenaPrevodHodin))]
    public decimal DovolenaZustatekHodin => DovolenaNarokHodin + DovolenaPrevodHodin - DovolenaCerpaniHodin;
    [AXBindable("Dovolena zůstatek dny"), NonPersistent, AXCalculated(nameof(DovolenaNarokHodinZaklad), nameof(DovolenaNarokHodinNavyseni), nameof(DovolenaNarokHodinSnizeni), nameof(DovolenaPrevodHodin))]
    public decimal DovolenaZustatekDny
    {
        get
        {
            decimal pom = 0;
            // Divides the hour balance, so every read runs the usage query too. Example: 140 / 8 =
            // 17.5 days. It returns 0 under the same missing-data or zero-workload conditions,
            // even when the hour balance is non-zero.
            if (Zamestnanec?.AktualniMesicniUdaje != null && Zamestnanec.AktualniMesicniUdaje.DenniUvazek > 0) pom = AXMath.Round(DovolenaZustatekHodin / Zamestnanec.AktualniMesicniUdaje.DenniUvazek, 2);
            return pom;
        }
    }

    bool _PodepsalProhlaseniKDani;
    /// <summary>
    /// A stored flag. No member in this class reads it.
    /// </summary>
    [AXBindable("Podepsal prohlášení k dani?")]
    public bool PodepsalProhlaseniKDani { get => GetMemberValue(nameof(PodepsalProhlaseniKDani), ref _PodepsalProhlaseniKDani); set => SetMemberValue(nameof(PodepsalProhlaseniKDani), value, ref _PodepsalProhlaseniKDani); }

    bool _PozadujeRocniZuctovani;
    /// <summary>
    /// A stored flag. None of the settlement amounts below depend on it in this class.
    /// </summary>
    [AXBindable("Roční zúčtování daně?")]
    public bool PozadujeRocniZuctovani { get => GetMemberValue(nameof(PozadujeRocniZuctovani), ref _PozadujeRocniZuctovani); set => SetMemberValue(nameof(PozadujeRocniZuctovani), value, ref _PozadujeRocniZuctovani); }

    decimal _RZD_prijmy;
    /// <summary>
    /// Income is kept as three independent stored values: own, other payers, and total. Nothing
    /// here recomputes the total or checks that it equals own + others.
    /// </summary>
    [AXBindable("Příjmy v zaměstnání")]
    public decimal RZD_prijmy { get => GetMemberValue(nameof(RZD_prijmy), ref _RZD_prijmy); set => SetMemberValue(nameof(RZD_prijmy), value, ref _RZD_prijmy); }


    decimal _RZD_prijmyjiniplatci;
    [AXBindable("Úhrny příjmů u jiných plátců")]
    public decimal RZD_prijmyjiniplatci { get => GetMemberValue(nameof(RZD_prijmyjiniplatci), ref _RZD_prijmyjiniplatci); set => SetMemberValue(nameof(RZD_prijmyjiniplatci), value, ref _RZD_prijmyjiniplatci); }


    decimal _RZD_prijmycelkem;
    [AXBindable("Úhrn příjmů všicni plátci")]
    public decimal RZD_prijmycelkem { get => GetMemberValue(nameof(RZD_prijmycelkem), ref _RZD_prijmycelkem); set => SetMemberValue(nameof(RZD_prijmycelkem), value, ref _RZD_prijmycelkem); }



    decimal _RZD_pojistne;
    /// <summary>
    /// Only the employee's own insurance is stored. The other-payer figure and the total are
    /// derived below, unlike income and advances.
    /// </summary>
    [AXBindable("Pojistné v zaměstnání")]
    public decimal RZD_pojistne { get => GetMemberValue(nameof(RZD_pojistne), ref _RZD_pojistne); set => SetMemberValue(nameof(RZD_pojistne), value, ref _RZD_pojistne); }


    [AXBindable("Pojistného u jiných plátců"), NonPersistent]
    public decimal RZD_pojistnejiniplatci => JinePrijmy.Sum(x => x.RZD_pojistne);


    [AXBindable("Úhrn pojistného všichni plátci"), NonPersistent]
    public decimal RZD_pojistnecelkem => RZD_pojistne + RZD_pojistnejiniplatci;

    decimal _RZD_zalohy;
    /// <summary>
    /// The advances trio follows the income pattern: own, other payers and total are all stored
    /// separately, with no derivation between them here.
    /// </summary>
    [AXBindable("Sražené zálohy v zaměstnání")]
    public decimal RZD_zalohy { get => GetMemberValue(nameof(RZD_zalohy), ref _RZD_zalohy); set => SetMemberValue(nameof(RZD_zalohy), value, ref _RZD_zalohy); }

    decimal _RZD_zalohyjiniplatci;
    [AXBindable("Zálohy u jiných plátců")]
    public decimal RZD_zalohyjiniplatci { get => GetMemberValue(nameof(RZD_zalohyjiniplatci), ref _RZD_zalohyjiniplatci); set => SetMemberValue(nameof(RZD_zalohyjiniplatci), value, ref _RZD_zalohyjiniplatci); }

    decimal _RZD_zalohycelkem;
    [AXBindable("Úhrn sražených záloh")]
    public decimal RZD_zalohycelkem { get => GetMemberValue(nameof(RZD_zalohycelkem), ref _RZD_zalohycelkem); set => SetMemberValue(nameof(RZD_zalohycelkem), value, ref _RZD_zalohycelkem); }

    decimal _RZD_vyplacenebonus;
    /// <summary>
    /// The backing field is named _RZD_vyplacenebonus. The nameof(property) argument, not the field
    /// name, is what names the member for GetMemberValue/SetMemberValue.
    /// </summary>
    [AXBindable("Vyplacené bonusy v zaměstnání")]
    public decimal RZD_vyplacenebonusy { get => GetMemberValue(nameof(RZD_vyplacenebonusy), ref _RZD_vyplacenebonus); set => SetMemberValue(nameof(RZD_vyplacenebonusy), value, ref _RZD_vyplacenebonus); }

    decimal _RZD_bonusyjiniplatci;
    [AXBindable("Bonusy u jiných plátců")]
    public decimal RZD_bonusyjiniplatci { get => GetMemberValue(nameof(RZD_bonusyjiniplatci), ref _RZD_bonusyjiniplatci); set => SetMemberValue(nameof(RZD_bonusyjiniplatci), value, ref _RZD_bonusyjiniplatci); }

    decimal _RZD_vyplacenebonusycelkem;
    [AXBindable("Úhrn vyplacených bonusů")]
    public decimal RZD_vyplacenebonusycelkem { get => GetMemberValue(nameof(RZD_vyplacenebonusycelkem), ref _RZD_vyplacenebonusycelkem); set => SetMemberValue(nameof(RZD_vyplacenebonusycelkem), value, ref _RZD_vyplacenebonusycelkem); }

    decimal _SND_poplatnik;
    /// <summary>
    /// The tax credits are individual stored amounts. Seven of them feed SND_celkem.
    /// </summary>
    [AXBindable("Sleva na poplatníka")]
    public decimal SND_poplatnik { get => GetMemberValue(nameof(SND_poplatnik), ref _SND_poplatnik); set => SetMemberValue(nameof(SND_poplatnik), value, ref _SND_poplatnik); }

    decimal _SND_manzelka;
    [AXBindable("Sleva na manželku")]
    public decimal SND_manzelka { get => GetMemberValue(nameof(SND_manzelka), ref _SND_manzelka); set => SetMemberValue(nameof(SND_manzelka), value, ref _SND_manzelka); }

    decimal _SND_invalidazakladni;
    [AXBindable("Sleva na invaliditu")]
    public decimal SND_invalidazakladni { get => GetMemberValue(nameof(SND_invalidazakladni), ref _SND_invalidazakladni); set => SetMemberValue(nameof(SND_invalidazakladni), value, ref _SND_invalidazakladni); }

    decimal _SND_invalidarozsirena;
    [AXBindable("Sleva na invaliditu rozšířená")]
    public decimal SND_invalidarozsirena { get => GetMemberValue(nameof(SND_invalidarozsirena), ref _SND_invalidarozsirena); set => SetMemberValue(nameof(SND_invalidarozsirena), value, ref _SND_invalidarozsirena); }

    decimal _SND_invalidaZTP;
    [AXBindable("Sleva na invaliditu ZTP")]
    public decimal SND_invalidaZTP { get => GetMemberValue(nameof(SND_invalidaZTP), ref _SND_invalidaZTP); set => SetMemberValue(nameof(SND_invalidaZTP), value, ref _SND_invalidaZTP); }

    decimal _SND_student;
    [AXBindable("Sleva na studenta")]
    public decimal SND_student { get => GetMemberValue(nameof(SND_student), ref _SND_student); set => SetMemberValue(nameof(SND_student), value, ref _SND_student); }

    decimal _SND_skolka;
    [AXBindable("Sleva na umíštěni dítěte")]
    public decimal SND_skolka { get => GetMemberValue(nameof(SND_skolka), ref _SND_skolka); set => SetMemberValue(nameof(SND_skolka), value, ref _SND_skolka); }

    decimal _SND_exekuce;
    /// <summary>
    /// Stored, but not one of the seven terms of SND_celkem.
    /// </summary>
    [AXBindable("Sleva za exekuci")]
    public decimal SND_exekuce { get => GetMemberValue(nameof(SND_exekuce), ref _SND_exekuce); set => SetMemberValue(nameof(SND_exekuce), value, ref _SND_exekuce); }

    /// <summary>
    /// AXEvaluateAlias evaluates this PersistentAlias expression, so the getter and database
    /// queries share one formula. It adds seven credits and leaves out SND_exekuce and SND_deti.
    /// Adding a credit means extending both the alias and the AXCalculated list.
    /// </summary>
    [PersistentAlias($"{nameof(SND_poplatnik)}+{nameof(SND_manzelka)}+{nameof(SND_invalidazakladni)}+{nameof(SND_invalidarozsirena)}+{nameof(SND_invalidaZTP)}+{nameof(SND_student)}+{nameof(SND_skolka)}")]
    [AXCalculated(nameof(SND_poplatnik), nameof(SND_manzelka), nameof(SND_invalidazakladni), nameof(SND_invalidarozsirena), nameof(SND_invalidaZTP), nameof(SND_student), nameof(SND_skolka))]
    [AXBindable("Sleva celkem (bez dětí)")]
    public decimal SND_celkem => AXEvaluateAlias<decimal>(nameof(SND_celkem));

    decimal _SND_deti;
    [AXBindable("SND_deti")]
    public decimal SND_deti { get => GetMemberValue(nameof(SND_deti), ref _SND_deti); set => SetMemberValue(nameof(SND_deti), value, ref _SND_deti); }

    decimal _NCZD_dary;
    /// <summary>
    /// The deduction items. Six keep a backing field here. The four declared with
    /// GetMemberValue&lt;decimal&gt;(name) keep none and pass only the member name to the base
    /// class.
    /// </summary>
    [AXBindable("NČZD dary")]
    public decimal NCZD_dary { get => GetMemberValue(nameof(NCZD_dary), ref _NCZD_dary); set => SetMemberValue(nameof(NCZD_dary), value, ref _NCZD_dary); }
    decimal _NCZD_uroky;
    [AXBindable("NČZD úroky z úvěrů")]
    public decimal NCZD_uroky { get => GetMemberValue(nameof(NCZD_uroky), ref _NCZD_uroky); set => SetMemberValue(nameof(NCZD_uroky), value, ref _NCZD_uroky); }
    decimal _NCZD_penzijni;
    [AXBindable("NČZD penzijní pojištění")]
    public decimal NCZD_penzijni { get => GetMemberValue(nameof(NCZD_penzijni), ref _NCZD_penzijni); set => SetMemberValue(nameof(NCZD_penzijni), value, ref _NCZD_penzijni); }
    [AXBindable("NČZD doplňkové penzijní spoření")]
    public decimal NCZD_doplnkove_penzijni { get { return GetMemberValue<decimal>(nameof(NCZD_doplnkove_penzijni)); } set { SetMemberValue(value, nameof(NCZD_doplnkove_penzijni)); } }
    [AXBindable("NČZD penzijní pojištění u instituce penzijního pojištění")]
    public decimal NCZD_penzijni_pojisteni { get { return GetMemberValue<decimal>(nameof(NCZD_penzijni_pojisteni)); } set { SetMemberValue(value, nameof(NCZD_penzijni_pojisteni)); } }
    decimal _NCZD_zivotni;
    [AXBindable("NČZD životní pojištění")]
    public decimal NCZD_zivotni { get => GetMemberValue(nameof(NCZD_zivotni), ref _NCZD_zivotni); set => SetMemberValue(nameof(NCZD_zivotni), value, ref _NCZD_zivotni); }
    [AXBindable("NČZD dlouhodoby investiční produkt")]
    public decimal NCZD_dlouhodoby_produkt { get { return GetMemberValue<decimal>(nameof(NCZD_dlouhodoby_produkt)); } set { SetMemberValue(value, nameof(NCZD_dlouhodoby_produkt)); } }
    [AXBindable("NČZD pojištění dlouhodobépéče")]
    public decimal NCZD_dlouhodobe_pojisteni { get { return GetMemberValue<decimal>(nameof(NCZD_dlouhodobe_pojisteni)); } set { SetMemberValue(value, nameof(NCZD_dlouhodobe_pojisteni)); } }

    decimal _NCZD_odbory;
    [AXBindable("NČZD odbory")]
    public decimal NCZD_odbory { get => GetMemberValue(nameof(NCZD_odbory), ref _NCZD_odbory); set => SetMemberValue(nameof(NCZD_odbory), value, ref _NCZD_odbory); }
    decimal _NCZD_vzdelani;
    [AXBindable("NČZD vzdělání")]
    public decimal NCZD_vzdelani { get => GetMemberValue(nameof(NCZD_vzdelani), ref _NCZD_vzdelani); set => SetMemberValue(nameof(NCZD_vzdelani), value, ref _NCZD_vzdelani); }
    /// <summary>
    /// Sums all ten deduction properties through AXEvaluateAlias. The alias lists them in a
    /// different order from AXCalculated, but both name the same ten members, so a new deduction
    /// must be added to both.
    /// </summary>
    [AXBindable("NCZD celkem"),
 PersistentAlias($"{nameof(NCZD_dary)}+{nameof(NCZD_uroky)}+{nameof(NCZD_penzijni)}+{nameof(NCZD_zivotni)}+{nameof(NCZD_odbory)}+{nameof(NCZD_vzdelani)}+{nameof(NCZD_dlouhodobe_pojisteni)}+{nameof(NCZD_dlouhodoby_produkt)}+{nameof(NCZD_penzijni_pojisteni)}+{nameof(NCZD_doplnkove_penzijni)}")]
    [AXCalculated(nameof(NCZD_dary),
    nameof(NCZD_uroky),
    nameof(NCZD_penzijni),
    nameof(NCZD_zivotni),
    nameof(NCZD_odbory),
    nameof(NCZD_vzdelani),
    nameof(NCZD_doplnkove_penzijni),
    nameof(NCZD_penzijni_pojisteni),
    nameof(NCZD_dlouhodoby_produkt),
    nameof(NCZD_dlouhodobe_pojisteni)
)]
    public decimal NCZD_celkem => AXEvaluateAlias<decimal>(nameof(NCZD_celkem));

    decimal _RZD_zaklad;
    /// <summary>
    /// The settlement results from here down to RZD_preplatekcelkem are plain stored values. The
    /// class computes none of them from the inputs above.
    /// </summary>
    [AXBindable("Základ roční daně")]
    public decimal RZD_zaklad { get => GetMemberValue(nameof(RZD_zaklad), ref _RZD_zaklad); set => SetMemberValue(nameof(RZD_zaklad), value, ref _RZD_zaklad); }

    decimal _RZD_zakladPoOdpoctecchZaokr;
    /// <summary>
    /// The backing field's spelling differs from the property's. The
    /// nameof(RZD_zakladPoOdpoctechZaokr) argument is what names the member.
    /// </summary>
    [AXBindable("Základ daně po odpočtech zaokr.")]
    public decimal RZD_zakladPoOdpoctechZaokr { get => GetMemberValue(nameof(RZD_zakladPoOdpoctechZaokr), ref _RZD_zakladPoOdpoctecchZaokr); set => SetMemberValue(nameof(RZD_zakladPoOdpoctechZaokr), value, ref _RZD_zakladPoOdpoctecchZaokr); }

    decimal _RZD_prepoctenaDan;
    [AXBindable("Vypočtená daň")]
    public decimal RZD_prepoctenaDan { get => GetMemberValue(nameof(RZD_prepoctenaDan), ref _RZD_prepoctenaDan); set => SetMemberValue(nameof(RZD_prepoctenaDan), value, ref _RZD_prepoctenaDan); }
    decimal _RZD_slevabezdeti;
    [AXBindable("Slevy dle §35 odst.4 a §35ba odst.1")]
    public decimal RZD_slevabezdeti { get => GetMemberValue(nameof(RZD_slevabezdeti), ref _RZD_slevabezdeti); set => SetMemberValue(nameof(RZD_slevabezdeti), value, ref _RZD_slevabezdeti); }
    decimal _RZD_danposleve;
    [AXBindable("Daň po slevách")]
    public decimal RZD_danposleve { get => GetMemberValue(nameof(RZD_danposleve), ref _RZD_danposleve); set => SetMemberValue(nameof(RZD_danposleve), value, ref _RZD_danposleve); }
    decimal _RZD_preplateknedoplatek;
    [AXBindable("Přeplatek/nedoplatek daně")]
    public decimal RZD_preplateknedoplatek { get => GetMemberValue(nameof(RZD_preplateknedoplatek), ref _RZD_preplateknedoplatek); set => SetMemberValue(nameof(RZD_preplateknedoplatek), value, ref _RZD_preplateknedoplatek); }
    bool _RZD_danovezvyhodneni;
    /// <summary>
    /// A stored flag, separate from the RZD_danovezvyhodneni sum below. Setting the credit or bonus
    /// amounts does not change it.
    /// </summary>
    [AXBindable("RZD_danovezvyhodneni")]
    public bool RZD_jedanovezvyhodneni { get => GetMemberValue(nameof(RZD_jedanovezvyhodneni), ref _RZD_danovezvyhodneni); set => SetMemberValue(nameof(RZD_jedanovezvyhodneni), value, ref _RZD_danovezvyhodneni); }
    decimal _RZD_slevadeti;
    [AXBindable("Sleva na děti")]
    public decimal RZD_slevadeti { get => GetMemberValue(nameof(RZD_slevadeti), ref _RZD_slevadeti); set => SetMemberValue(nameof(RZD_slevadeti), value, ref _RZD_slevadeti); }
    decimal _RZD_bonusdeti;
    [AXBindable("Daňový bonus děti")]
    public decimal RZD_bonusdeti { get => GetMemberValue(nameof(RZD_bonusdeti), ref _RZD_bonusdeti); set => SetMemberValue(nameof(RZD_bonusdeti), value, ref _RZD_bonusdeti); }
    /// <summary>
    /// Adds the child credit and the child bonus through the alias. Example: 15000 + 5000 = 20000.
    /// It uses the stored RZD_ amounts, not SND_deti.
    /// </summary>
    [AXBindable("Daňové zvýhodnění nárok celkem"), PersistentAlias($"{nameof(RZD_slevadeti)}+{nameof(RZD_bonusdeti)}")]
    [AXCalculated(nameof(RZD_slevadeti), nameof(RZD_bonusdeti))]
    public decimal RZD_danovezvyhodneni => AXEvaluateAlias<decimal>(nameof(RZD_danovezvyhodneni));
    decimal _RZD_danposlevedeti;
    [AXBindable("Dan po sleve na dětí")]
    public decimal RZD_danposlevedeti { get => GetMemberValue(nameof(RZD_danposlevedeti), ref _RZD_danposlevedeti); set => SetMemberValue(nameof(RZD_danposlevedeti), value, ref _RZD_danposlevedeti); }
    decimal _RZD_rozdilnadani;
    [AXBindable("Rozdíl na dani po sleve na dětí")]
    public decimal RZD_rozdilnadani { get => GetMemberValue(nameof(RZD_rozdilnadani), ref _RZD_rozdilnadani); set => SetMemberValue(nameof(RZD_rozdilnadani), value, ref _RZD_rozdilnadani); }
    decimal _RZD_rozdilnabonusu;
    [AXBindable("Rozdíl na daňovém bonusu")]
    public decimal RZD_rozdilnabonusu { get => GetMemberValue(nameof(RZD_rozdilnabonusu), ref _RZD_rozdilnabonusu); set => SetMemberValue(nameof(RZD_rozdilnabonusu), value, ref _RZD_rozdilnabonusu); }
    decimal _RZD_kompenzacezvyhodneni;
    [AXBindable("Kompenzace na dani a bonusu")]
    public decimal RZD_kompenzacezvyhodneni { get => GetMemberValue(nameof(RZD_kompenzacezvyhodneni), ref _RZD_kompenzacezvyhodneni); set => SetMemberValue(nameof(RZD_kompenzacezvyhodneni), value, ref _RZD_kompenzacezvyhodneni); }
    decimal _RZD_RZD_preplatekcelkem;
    /// <summary>
    /// The backing field carries a doubled RZD_ prefix. The property name passed to the member
    /// calls is what counts.
    /// </summary>
    [AXBindable("Celkem zúčtování")]
    public decimal RZD_preplatekcelkem { get => GetMemberValue(nameof(RZD_preplatekcelkem), ref _RZD_RZD_preplatekcelkem); set => SetMemberValue(nameof(RZD_preplatekcelkem), value, ref _RZD_RZD_preplatekcelkem); }
    DateTime? _RZD_datum_vypoctu;
    /// <summary>
    /// Null means no calculation date has been recorded.
    /// </summary>
    [AXBindable("RZD vypočteno dne")]
    public DateTime? RZD_datum_vypoctu { get => GetMemberValue(nameof(RZD_datum_vypoctu), ref _RZD_datum_vypoctu); set => SetMemberValue(nameof(RZD_datum_vypoctu), value, ref _RZD_datum_vypoctu); }
    DateTime? _RZD_zuctovano_kedni;
    /// <summary>
    /// Null means no settlement date has been recorded. It is set independently of
    /// RZD_datum_vypoctu.
    /// </summary>
    [AXBindable("RZD zúčtováno dne")]
    public DateTime? RZD_zuctovano_kedni { get => GetMemberValue(nameof(RZD_zuctovano_kedni), ref _RZD_zuctovano_kedni); set => SetMemberValue(nameof(RZD_zuctovano_kedni), value, ref _RZD_zuctovano_kedni); }
    bool _RZD_uzavreno;
    /// <summary>
    /// NOT NULL with default false. Nothing in this class reads it, so setting it does not lock any
    /// of the stored amounts here.
    /// </summary>
    [AXBindable("RZD uzavřeno"), DevExpress.Xpo.Nullable(false), DefaultValue(false)]
    public bool RZD_uzavreno { get => GetMemberValue(nameof(RZD_uzavreno), ref _RZD_uzavreno); set => SetMemberValue(nameof(RZD_uzavreno), value, ref _RZD_uzavreno); }

    [AXBindable("Slevy na dani"), Association("ZamestnanecRok-SlevaNaDani"), PevnaVazba]
    public XPCollection<ZamestnanecSlevaNaDani> SlevyNaDani
    {
        // GetCollection loads the ZamestnanecSlevaNaDani objects linked through the
        // "ZamestnanecRok-SlevaNaDani" association. The name passed in must stay equal to the
        // property name.
        get { return GetCollection<ZamestnanecSlevaNaDani>(nameof(SlevyNaDani)); }
    }
    [AXBindable("Příjmy u jiných plátců"), Association("RocniUdaje-JinePrijmy"), PevnaVazba]
    public XPCollection<ZamestnanecJinePrijmy> JinePrijmy
    {
        // This collection is the source RZD_pojistnejiniplatci sums. The other-payer income,
        // advances and bonuses are stored fields and are not read from it.
        get { return GetCollection<ZamestnanecJinePrijmy>(nameof(JinePrijmy)); }
    }

    decimal _Prispevek_Vyplaceny_Mimo_Mzdy_a;
    /// <summary>
    /// Five parallel stored amounts that differ only by their suffix. No member in this class sums
    /// or reads them.
    /// </summary>
    [AXBindable("Příspěvek vyplacený mimo mzdy - a")]
    public decimal Prispevek_Vyplaceny_Mimo_Mzdy_a { get => GetMemberValue(nameof(Prispevek_Vyplaceny_Mimo_Mzdy_a), ref _Prispevek_Vyplaceny_Mimo_Mzdy_a); set => SetMemberValue(nameof(Prispevek_Vyplaceny_Mimo_Mzdy_a), value, ref _Prispevek_Vyplaceny_Mimo_Mzdy_a); }

    decimal _Prispevek_Vyplaceny_Mimo_Mzdy_b;
    [AXBindable("Příspěvek vyplacený mimo mzdy - b")]
    public decimal Prispevek_Vyplaceny_Mimo_Mzdy_b { get => GetMemberValue(nameof(Prispevek_Vyplaceny_Mimo_Mzdy_b), ref _Prispevek_Vyplaceny_Mimo_Mzdy_b); set => SetMemberValue(nameof(Prispevek_Vyplaceny_Mimo_Mzdy_b), value, ref _Prispevek_Vyplaceny_Mimo_Mzdy_b); }

    decimal _Prispevek_Vyplaceny_Mimo_Mzdy_c;
    [AXBindable("Příspěvek vyplacený mimo mzdy - c")]
    public decimal Prispevek_Vyplaceny_Mimo_Mzdy_c { get => GetMemberValue(nameof(Prispevek_Vyplaceny_Mimo_Mzdy_c), ref _Prispevek_Vyplaceny_Mimo_Mzdy_c); set => SetMemberValue(nameof(Prispevek_Vyplaceny_Mimo_Mzdy_c), value, ref _Prispevek_Vyplaceny_Mimo_Mzdy_c); }

    decimal _Prispevek_Vyplaceny_Mimo_Mzdy_d;
    [AXBindable("Příspěvek vyplacený mimo mzdy - d")]
    public decimal Prispevek_Vyplaceny_Mimo_Mzdy_d { get => GetMemberValue(nameof(Prispevek_Vyplaceny_Mimo_Mzdy_d), ref _Prispevek_Vyplaceny_Mimo_Mzdy_d); set => SetMemberValue(nameof(Prispevek_Vyplaceny_Mimo_Mzdy_d), value, ref _Prispevek_Vyplaceny_Mimo_Mzdy_d); }

    decimal _Prispevek_Vyplaceny_Mimo_Mzdy_e;
    [AXBindable("Příspěvek vyplacený mimo mzdy - e")]
    public decimal Prispevek_Vyplaceny_Mimo_Mzdy_e { get => GetMemberValue(nameof(Prispevek_Vyplaceny_Mimo_Mzdy_e), ref _Prispevek_Vyplaceny_Mimo_Mzdy_e); set => SetMemberValue(nameof(Prispevek_Vyplaceny_Mimo_Mzdy_e), value, ref _Prispevek_Vyplaceny_Mimo_Mzdy_e); }

}
