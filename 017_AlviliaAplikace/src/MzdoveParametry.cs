/*
 * Holds one persistent record of wage parameters for a period given by the integers Rok and Mesic,
 * created inside the DevExpress XPO Session handed to the base class. Every property is a plain
 * stored value whose getter and setter go through the base class's GetMemberValue and
 * SetMemberValue under the property's own name, so the class has no logic beyond storage and its
 * short description. The values fall into groups: overhead středisko and činnost references, five
 * DruhMzdy references, decimal rates, ceilings and limits, and one enum choice. Nothing in this
 * class checks ranges, the order between related values, or that a period appears only once.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Mzdové parametry")]
[Ciselnik]
public class MzdoveParametry : DatovyObjekt
{
    /// <summary>
    /// Only passes the Session to the base class and sets no field, so until a value is loaded or
    /// assigned every number is zero, every reference is null and the enum holds its zero member.
    /// </summary>
    public MzdoveParametry(Session session) : base(session)
    {
    }

    /// <summary>
    /// Rok and Mesic together name the period of this record; both start at 0, which DejKratkyPopis
    /// then shows as "0/0".
    /// </summary>
    private int _Rok;

    [AXBindable("Rok")]
    public int Rok
    {
        get => GetMemberValue(nameof(Rok), ref _Rok);
        // The setter's interpolated $"{nameof(Rok)}" produces the same string as the getter's
        // nameof(Rok), so both sides use one member name and both follow a rename of the property.
        set => SetMemberValue($"{nameof(Rok)}", value, ref _Rok);
    }

    /// <summary>
    /// Any int is accepted here; no check keeps the month within 1 to 12.
    /// </summary>
    private int _Mesic;

    [AXBindable("Mesic")]
    public int Mesic
    {
        get => GetMemberValue(nameof(Mesic), ref _Mesic);
        set => SetMemberValue($"{nameof(Mesic)}", value, ref _Mesic);
    }

    /// <summary>
    /// Null until assigned; a Stredisko and a Cinnost are kept as the record's overhead defaults,
    /// and nothing links this pair to each other.
    /// </summary>
    private Stredisko _RezijniStredisko;

    [AXBindable("Režijní středisko")]
    public Stredisko RezijniStredisko
    {
        get => GetMemberValue(nameof(RezijniStredisko), ref _RezijniStredisko);
        set => SetMemberValue($"{nameof(RezijniStredisko)}", value, ref _RezijniStredisko);
    }

    private Cinnost _RezijniCinnost;

    [AXBindable("Režijní činnost")]
    public Cinnost RezijniCinnost
    {
        get => GetMemberValue(nameof(RezijniCinnost), ref _RezijniCinnost);
        set => SetMemberValue($"{nameof(RezijniCinnost)}", value, ref _RezijniCinnost);
    }

    /// <summary>
    /// Each of the five DruhMzdy references is optional and independent, so two of them may point
    /// to the same DruhMzdy record or stay null.
    /// </summary>
    private DruhMzdy _DM_dovolena;

    [AXBindable("DM dovolená")]
    public DruhMzdy DM_dovolena
    {
        get => GetMemberValue(nameof(DM_dovolena), ref _DM_dovolena);

        set => SetMemberValue($"{nameof(DM_dovolena)}", value, ref _DM_dovolena);
    }

    private DruhMzdy _DM_dovolena2;

    /// <summary>
    /// The display label ("propl.dovolena") is what tells this reference apart from DM_dovolena;
    /// the property names differ only by the trailing 2.
    /// </summary>
    [AXBindable("DM propl.dovolena")]
    public DruhMzdy DM_dovolena2
    {
        get => GetMemberValue(nameof(DM_dovolena2), ref _DM_dovolena2);

        set => SetMemberValue($"{nameof(DM_dovolena2)}", value, ref _DM_dovolena2);
    }

    private DruhMzdy _DM_auto;

    [AXBindable("DM auto")]
    public DruhMzdy DM_auto
    {
        get => GetMemberValue(nameof(DM_auto), ref _DM_auto);

        set => SetMemberValue($"{nameof(DM_auto)}", value, ref _DM_auto);
    }

    private DruhMzdy _DM_pausal;

    [AXBindable("DM paušál")]
    public DruhMzdy DM_pausal
    {
        get => GetMemberValue(nameof(DM_pausal), ref _DM_pausal);

        set => SetMemberValue($"{nameof(DM_pausal)}", value, ref _DM_pausal);
    }

    private DruhMzdy _DM_zaloha;

    [AXBindable("DM záloha")]
    public DruhMzdy DM_zaloha
    {
        get => GetMemberValue(nameof(DM_zaloha), ref _DM_zaloha);

        set => SetMemberValue($"{nameof(DM_zaloha)}", value, ref _DM_zaloha);
    }

    /// <summary>
    /// Rpn1, Rpn2 and Rpn3 are three separate thresholds labelled first to third; nothing here
    /// keeps them in ascending order.
    /// </summary>
    private decimal _Rpn1;

    [AXBindable("1.Redukčni hranice nem. denní")]
    public decimal Rpn1
    {
        get => GetMemberValue(nameof(Rpn1), ref _Rpn1);

        set => SetMemberValue($"{nameof(Rpn1)}", value, ref _Rpn1);
    }

    private decimal _Rpn2;

    [AXBindable("2.Redukčni hranice nem. denní")]
    public decimal Rpn2
    {
        get => GetMemberValue(nameof(Rpn2), ref _Rpn2);

        set => SetMemberValue($"{nameof(Rpn2)}", value, ref _Rpn2);
    }

    private decimal _Rpn3;

    [AXBindable("3.Redukčni hranice nem. denní")]
    public decimal Rpn3
    {
        get => GetMemberValue(nameof(Rpn3), ref _Rpn3);

        set => SetMemberValue($"{nameof(Rpn3)}", value, ref _Rpn3);
    }

    /// <summary>
    /// Percentages come in pairs, one for the employer (podnik) and one for the employee (zam.),
    /// for SP here and for ZP further down.
    /// </summary>
    private decimal _SocPojPodnikProcent;

    [AXBindable("SP podnik %")]
    public decimal SocPojPodnikProcent
    {
        get => GetMemberValue(nameof(SocPojPodnikProcent), ref _SocPojPodnikProcent);

        set => SetMemberValue($"{nameof(SocPojPodnikProcent)}", value, ref _SocPojPodnikProcent);
    }

    private decimal _SocPojZamProcent;

    [AXBindable("SP zam. %")]
    public decimal SocPojZamProcent
    {
        get => GetMemberValue(nameof(SocPojZamProcent), ref _SocPojZamProcent);

        set => SetMemberValue($"{nameof(SocPojZamProcent)}", value, ref _SocPojZamProcent);
    }

    private decimal _SPmaxVymZaklad;

    /// <summary>
    /// Stored as entered and defaulting to 0; this class does not apply the ceiling to any amount.
    /// </summary>
    [AXBindable("SP max.vyměř.základ")]
    public decimal SPmaxVymZaklad
    {
        get => GetMemberValue(nameof(SPmaxVymZaklad), ref _SPmaxVymZaklad);

        set => SetMemberValue($"{nameof(SPmaxVymZaklad)}", value, ref _SPmaxVymZaklad);
    }

    private decimal _ZdrPojPodnikProcent;

    [AXBindable("ZP podnik %")]
    public decimal ZdrPojPodnikProcent
    {
        get => GetMemberValue(nameof(ZdrPojPodnikProcent), ref _ZdrPojPodnikProcent);

        set => SetMemberValue($"{nameof(ZdrPojPodnikProcent)}", value, ref _ZdrPojPodnikProcent);
    }

    private decimal _ZdrPojZamProcent;

    [AXBindable("ZP zam. %")]
    public decimal ZdrPojZamProcent
    {
        get => GetMemberValue(nameof(ZdrPojZamProcent), ref _ZdrPojZamProcent);

        set => SetMemberValue($"{nameof(ZdrPojZamProcent)}", value, ref _ZdrPojZamProcent);
    }

    private decimal _LimitSocPoj;

    /// <summary>
    /// The three limits labelled for DPČ and DPP (LimitSocPoj, LimitNemPoj, LimitNemPojDPP) are
    /// separate values, so changing one does not change another.
    /// </summary>
    [AXBindable("Limit pro odvod poj. u DPČ")]
    public decimal LimitSocPoj
    {
        get => GetMemberValue(nameof(LimitSocPoj), ref _LimitSocPoj);

        set => SetMemberValue($"{nameof(LimitSocPoj)}", value, ref _LimitSocPoj);
    }

    private decimal _LimitDuchPoj;

    [AXBindable("Limit pro odvod důch.poj.")]
    public decimal LimitDuchPoj
    {
        get => GetMemberValue(nameof(LimitDuchPoj), ref _LimitDuchPoj);

        set => SetMemberValue($"{nameof(LimitDuchPoj)}", value, ref _LimitDuchPoj);
    }

    private decimal _LimitNemPoj;

    [AXBindable("DPČ - limit pro účast nem.poj.")]
    public decimal LimitNemPoj
    {
        get => GetMemberValue(nameof(LimitNemPoj), ref _LimitNemPoj);

        set => SetMemberValue($"{nameof(LimitNemPoj)}", value, ref _LimitNemPoj);
    }

    private decimal _LimitNemPojDPP;

    [AXBindable("DPP - limit pro účast nem.poj.")]
    public decimal LimitNemPojDPP
    {
        get => GetMemberValue(nameof(LimitNemPojDPP), ref _LimitNemPojDPP);

        set => SetMemberValue($"{nameof(LimitNemPojDPP)}", value, ref _LimitNemPojDPP);
    }

    private decimal _LimitVolnocasoveBenefity;

    /// <summary>
    /// Labelled as annual limits, unlike the other values here, which carry no period in their
    /// labels; the record itself still belongs to one Rok and Mesic.
    /// </summary>
    [AXBindable("Roční limit volnočasových benefitů")]
    public decimal LimitVolnocasoveBenefity
    {
        get => GetMemberValue(nameof(LimitVolnocasoveBenefity), ref _LimitVolnocasoveBenefity);

        set => SetMemberValue($"{nameof(LimitVolnocasoveBenefity)}", value, ref _LimitVolnocasoveBenefity);
    }

    private decimal _LimitZdravotniBenefity;

    [AXBindable("Roční limit zdravotních benefitů")]
    public decimal LimitZdravotniBenefity
    {
        get => GetMemberValue(nameof(LimitZdravotniBenefity), ref _LimitZdravotniBenefity);

        set => SetMemberValue($"{nameof(LimitZdravotniBenefity)}", value, ref _LimitZdravotniBenefity);
    }

    /// <summary>
    /// An enum value type, so an unset record holds the member whose value is 0 rather than null.
    /// </summary>
    private PojisteniPodnikStrediskoCinnostEnum _StrediskoCinnostPojisteniPodnik;

    [AXBindable("Poj.podnik na středisko a činnost")]
    public PojisteniPodnikStrediskoCinnostEnum StrediskoCinnostPojisteniPodnik
    {
        get => GetMemberValue(nameof(StrediskoCinnostPojisteniPodnik), ref _StrediskoCinnostPojisteniPodnik);

        set => SetMemberValue($"{nameof(StrediskoCinnostPojisteniPodnik)}", value,
            ref _StrediskoCinnostPojisteniPodnik);
    }
    
    private decimal _ZPmaxVymZaklad;

    [AXBindable("ZP max.vyměř.základ")]
    public decimal ZPmaxVymZaklad
    {
        get => GetMemberValue(nameof(ZPmaxVymZaklad), ref _ZPmaxVymZaklad);

        set => SetMemberValue($"{nameof(ZPmaxVymZaklad)}", value, ref _ZPmaxVymZaklad);
    }

    private decimal _MinimalniMzda;

    /// <summary>
    /// MinimalniMzda, LimitVyssiDan, NezabavitelnaCastka and SrazkyBezOmezeniNad are plain decimal
    /// amounts with no relation checked between them.
    /// </summary>
    [AXBindable("Minimální mzda")]
    public decimal MinimalniMzda
    {
        get => GetMemberValue(nameof(MinimalniMzda), ref _MinimalniMzda);

        set => SetMemberValue($"{nameof(MinimalniMzda)}", value, ref _MinimalniMzda);
    }

    private decimal _LimitVyssiDan;

    [AXBindable("Limit pro vyšší daň")]
    public decimal LimitVyssiDan
    {
        get => GetMemberValue(nameof(LimitVyssiDan), ref _LimitVyssiDan);

        set => SetMemberValue($"{nameof(LimitVyssiDan)}", value, ref _LimitVyssiDan);
    }
    
    private decimal _NezabavitelnaCastka;

    [AXBindable("Nezabavitelná částka")]
    public decimal NezabavitelnaCastka
    {
        get => GetMemberValue(nameof(NezabavitelnaCastka), ref _NezabavitelnaCastka);

        set => SetMemberValue($"{nameof(NezabavitelnaCastka)}", value, ref _NezabavitelnaCastka);
    }
    
    private decimal _SrazkyBezOmezeniNad;

    [AXBindable("Srážky bez omezení nad")]
    public decimal SrazkyBezOmezeniNad
    {
        get => GetMemberValue(nameof(SrazkyBezOmezeniNad), ref _SrazkyBezOmezeniNad);

        set => SetMemberValue($"{nameof(SrazkyBezOmezeniNad)}", value, ref _SrazkyBezOmezeniNad);
    }
    
    private decimal _ZarucenaHodMzda;

    /// <summary>
    /// Shown under the label "Minimální hod.mzda" although the property is named ZarucenaHodMzda;
    /// the label is what users see.
    /// </summary>
    [AXBindable("Minimální hod.mzda")]
    public decimal ZarucenaHodMzda
    {
        get => GetMemberValue(nameof(ZarucenaHodMzda), ref _ZarucenaHodMzda);

        set => SetMemberValue($"{nameof(ZarucenaHodMzda)}", value, ref _ZarucenaHodMzda);
    }

    /// <summary>
    /// Builds the text from the two integers without padding, so month 3 prints as "3", not "03",
    /// after the year and a slash.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return $"{Rok}/{Mesic}";
    }
}
