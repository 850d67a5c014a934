/*
 * Defines a persistent form template, MzdovyFormular, and its rows, MzdovyFormularRadek, joined
 * one-to-many through the DevExpress XPO association named "MzdovyFormular-Radky". The header
 * stores a code, a name and, for each of four dimensions (středisko, činnost, zakázka, stroj), a
 * trio of an access flag, a fill-variant enum and a fixed value reference, plus two link flags and
 * an optional sickness-benefit kind. Each row repeats the trio for days, hours, quantity and rate,
 * and pairs the amount's access flag and value with a computation variant instead of a fill
 * variant. The rows also carry rounding settings and a DruhMzdy reference. Both classes only store
 * values through the base class's GetMemberValue and SetMemberValue and build short descriptions;
 * nothing in them reads the flags or variants.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

/// <summary>
/// Header of a form; its rows are reached through Radky, and each row points back through its
/// Formular property.
/// </summary>
[DataInfo("Mzdový formulář"), Mzdy]

public class MzdovyFormular : DatovyObjekt
{
    /// <summary>
    /// Only hands the Session to the base class; bool flags start false, references null and enums
    /// at their zero member.
    /// </summary>
    public MzdovyFormular(Session session) : base(session)
    {
    }

    private string _Kod;

    /// <summary>
    /// The unique index means the database rejects a second form with the same code when the change
    /// is committed.
    /// </summary>
    [AXBindable("Kód")]
    [MainDisplay]
    [Indexed(Unique = true)]
    public string Kod
    {
        get => GetMemberValue(nameof(Kod), ref _Kod);

        set => SetMemberValue($"{nameof(Kod)}", value, ref _Kod);
    }

    private string _Nazev;

    [AXBindable("Nazev")]

    public string Nazev
    {
        get => GetMemberValue(nameof(Nazev), ref _Nazev);

        set => SetMemberValue($"{nameof(Nazev)}", value, ref _Nazev);
    }

    /// <summary>
    /// The Zpristupnit flags are independent bools, one per field, stored without reference to the
    /// matching Doplnit variant or Hodnota value.
    /// </summary>
    private bool _ZpristupnitDatum;

    [AXBindable("Zpřístupnit datum")]

    public bool ZpristupnitDatum
    {
        get => GetMemberValue(nameof(ZpristupnitDatum), ref _ZpristupnitDatum);

        set => SetMemberValue($"{nameof(ZpristupnitDatum)}", value, ref _ZpristupnitDatum);
    }

    private bool _ZpristupnitPoznamku;

    [AXBindable("Zpřístupnit poznámku")]

    public bool ZpristupnitPoznamku
    {
        get => GetMemberValue(nameof(ZpristupnitPoznamku), ref _ZpristupnitPoznamku);

        set => SetMemberValue($"{nameof(ZpristupnitPoznamku)}", value, ref _ZpristupnitPoznamku);
    }

    private bool _ZpristupnitStredisko;

    [AXBindable("Zpřístupnit stredisko")]

    public bool ZpristupnitStredisko
    {
        get => GetMemberValue(nameof(ZpristupnitStredisko), ref _ZpristupnitStredisko);

        set => SetMemberValue($"{nameof(ZpristupnitStredisko)}", value, ref _ZpristupnitStredisko);
    }

    /// <summary>
    /// The fill variant and the Hodnota reference below are kept as a pair; nothing here requires
    /// HodnotaStredisko to be set for any particular variant.
    /// </summary>
    private VariantaDoplneniStrediskoEnum _DoplnitStredisko;

    [AXBindable("Doplnit středisko")]

    public VariantaDoplneniStrediskoEnum DoplnitStredisko
    {
        get => GetMemberValue(nameof(DoplnitStredisko), ref _DoplnitStredisko);

        set => SetMemberValue($"{nameof(DoplnitStredisko)}", value, ref _DoplnitStredisko);
    }

    /// <summary>
    /// Null until assigned, which is also its state when the chosen variant does not use a fixed
    /// value.
    /// </summary>
    private Stredisko _HodnotaStredisko;

    [AXBindable("Hodnota středisko")]

    public Stredisko HodnotaStredisko
    {
        get => GetMemberValue(nameof(HodnotaStredisko), ref _HodnotaStredisko);

        set => SetMemberValue($"{nameof(HodnotaStredisko)}", value, ref _HodnotaStredisko);
    }

    private bool _ZpristupnitCinnost;

    [AXBindable("Zpřístupnit činnost")]

    public bool ZpristupnitCinnost
    {
        get => GetMemberValue(nameof(ZpristupnitCinnost), ref _ZpristupnitCinnost);

        set => SetMemberValue($"{nameof(ZpristupnitCinnost)}", value, ref _ZpristupnitCinnost);
    }

    private VariantaDoplneniCinnostEnum _DoplnitCinnost;

    [AXBindable("Doplnit činnost")]

    public VariantaDoplneniCinnostEnum DoplnitCinnost
    {
        get => GetMemberValue(nameof(DoplnitCinnost), ref _DoplnitCinnost);

        set => SetMemberValue($"{nameof(DoplnitCinnost)}", value, ref _DoplnitCinnost);
    }

    private Cinnost _HodnotaCinnost;

    [AXBindable("Hodnota činnost")]

    public Cinnost HodnotaCinnost
    {
        get => GetMemberValue(nameof(HodnotaCinnost), ref _HodnotaCinnost);

        set => SetMemberValue($"{nameof(HodnotaCinnost)}", value, ref _HodnotaCinnost);
    }
    /// <summary>
    /// Same three-part pattern as středisko and činnost: flag, fill variant, fixed value.
    /// </summary>
    private bool _ZpristupnitZakazku;

    [AXBindable("Zpřístupnit zakazku")]

    public bool ZpristupnitZakazku
    {
        get => GetMemberValue(nameof(ZpristupnitZakazku), ref _ZpristupnitZakazku);

        set => SetMemberValue($"{nameof(ZpristupnitZakazku)}", value, ref _ZpristupnitZakazku);
    }

    private VariantaDoplneniZakazkaEnum _DoplnitZakazku;

    [AXBindable("Doplnit zakázku")]

    public VariantaDoplneniZakazkaEnum DoplnitZakazku
    {
        get => GetMemberValue(nameof(DoplnitZakazku), ref _DoplnitZakazku);

        set => SetMemberValue($"{nameof(DoplnitZakazku)}", value, ref _DoplnitZakazku);
    }

    private Zakazka _HodnotaZakazka;

    [AXBindable("Hodnota zakázka")]

    public Zakazka HodnotaZakazka
    {
        get => GetMemberValue(nameof(HodnotaZakazka), ref _HodnotaZakazka);

        set => SetMemberValue($"{nameof(HodnotaZakazka)}", value, ref _HodnotaZakazka);
    }

    /// <summary>
    /// Same three-part pattern for stroj, the last of the four dimensions.
    /// </summary>
    private bool _ZpristupnitStroj;

    [AXBindable("Zpřístupnit stroj")]

    public bool ZpristupnitStroj
    {
        get => GetMemberValue(nameof(ZpristupnitStroj), ref _ZpristupnitStroj);

        set => SetMemberValue($"{nameof(ZpristupnitStroj)}", value, ref _ZpristupnitStroj);
    }

    private VariantaDoplneniStrojEnum _DoplnitStroj;

    [AXBindable("Doplnit stroj")]

    public VariantaDoplneniStrojEnum DoplnitStroj
    {
        get => GetMemberValue(nameof(DoplnitStroj), ref _DoplnitStroj);

        set => SetMemberValue($"{nameof(DoplnitStroj)}", value, ref _DoplnitStroj);
    }

    private Stroj _HodnotaStroj;

    [AXBindable("Hodnota stroj")]

    public Stroj HodnotaStroj
    {
        get => GetMemberValue(nameof(HodnotaStroj), ref _HodnotaStroj);

        set => SetMemberValue($"{nameof(HodnotaStroj)}", value, ref _HodnotaStroj);
    }
    
    /// <summary>
    /// VazbaNaNemocenskou and DruhNemocenske are stored separately, so the flag can be true while
    /// the kind is still null, or the reverse.
    /// </summary>
    private bool _VazbaNaNemocenskou;

    [AXBindable("Vazba na nemocenskou?")]

    public bool VazbaNaNemocenskou
    {
        get => GetMemberValue(nameof(VazbaNaNemocenskou), ref _VazbaNaNemocenskou);

        set => SetMemberValue($"{nameof(VazbaNaNemocenskou)}", value, ref _VazbaNaNemocenskou);
    }
    
    /// <summary>
    /// Nullable enum: null means no kind chosen, which is distinct from the enum's zero member.
    /// </summary>
    private DruhNemocenskeDavkyEnum? _DruhNemocenske;

    [AXBindable("DruhNemocenskeDavky")]

    public DruhNemocenskeDavkyEnum? DruhNemocenske
    {
        get => GetMemberValue(nameof(DruhNemocenske), ref _DruhNemocenske);

        set => SetMemberValue($"{nameof(DruhNemocenske)}", value, ref _DruhNemocenske);
    }
    
    private bool _VazbaNaDovolenou;

    [AXBindable("Vazba na dovolenou?")]

    public bool VazbaNaDovolenou
    {
        get => GetMemberValue(nameof(VazbaNaDovolenou), ref _VazbaNaDovolenou);

        set => SetMemberValue($"{nameof(VazbaNaDovolenou)}", value, ref _VazbaNaDovolenou);
    }
    
    
    /// <summary>
    /// XPO pairs this collection with MzdovyFormularRadek.Formular by the identical association
    /// name, so renaming either string breaks the link; a row belongs to the form its Formular
    /// points to.
    /// </summary>
    [Association("MzdovyFormular-Radky"), AXBindable("Řádky"),PevnaVazba]
    public XPCollection<MzdovyFormularRadek> Radky => GetCollection<MzdovyFormularRadek>(nameof(Radky));

    /// <summary>
    /// Joins code and name with one space; for example Kod "A1" with a null Nazev gives "A1 " with
    /// a trailing space.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return $"{Kod} {Nazev}";
    }
}

/// <summary>
/// One line of a form; it holds a wage kind and, for each quantity it carries, the access flag,
/// fill variant and fixed value.
/// </summary>
[DataInfo("Řádek mzdového formuláře")]
public class MzdovyFormularRadek : DatovyObjekt
{
    public MzdovyFormularRadek(Session session) : base(session)
    {
    }

    /// <summary>
    /// Many side of the "MzdovyFormular-Radky" association; null means the row belongs to no form.
    /// </summary>
    private MzdovyFormular _Formular;

    [AXBindable("Formulář"), Association("MzdovyFormular-Radky")]

    public MzdovyFormular Formular
    {
        get => GetMemberValue(nameof(Formular), ref _Formular);

        set => SetMemberValue($"{nameof(Formular)}", value, ref _Formular);
    }

    /// <summary>
    /// Row number as stored; nothing here makes it unique within a form or sorts Radky by it.
    /// </summary>
    private int _Radek;

    [AXBindable("Řádek")]

    public int Radek
    {
        get => GetMemberValue<int>(nameof(Radek), ref _Radek);

        set => SetMemberValue($"{nameof(Radek)}", value, ref _Radek);
    }

    private string _Nazev;

    [AXBindable("Název")]

    public string Nazev
    {
        get => GetMemberValue(nameof(Nazev), ref _Nazev);

        set => SetMemberValue($"{nameof(Nazev)}", value, ref _Nazev);
    }

    private DruhMzdy _druhMzdy;

    [AXBindable("Druh mzdy")]

    public DruhMzdy DruhMzdy
    {
        get => GetMemberValue(nameof(DruhMzdy), ref _druhMzdy);

        set => SetMemberValue($"{nameof(DruhMzdy)}", value, ref _druhMzdy);
    }

    /// <summary>
    /// Days, hours, quantity and rate each use the trio of a Zpristupnit flag, a Doplnit variant
    /// and a decimal Hodnota defaulting to 0.
    /// </summary>
    private bool _ZpristupnitDny;

    [AXBindable("Zpřístupnit dny")]

    public bool ZpristupnitDny
    {
        get => GetMemberValue(nameof(ZpristupnitDny), ref _ZpristupnitDny);

        set => SetMemberValue($"{nameof(ZpristupnitDny)}", value, ref _ZpristupnitDny);
    }

    private VariantaDoplneniDnuEnum _DoplnitDny;

    [AXBindable("Doplnit dny")]

    public VariantaDoplneniDnuEnum DoplnitDny
    {
        get => GetMemberValue(nameof(DoplnitDny), ref _DoplnitDny);

        set => SetMemberValue($"{nameof(DoplnitDny)}", value, ref _DoplnitDny);
    }

    private decimal _HodnotaDny;

    [AXBindable("Hodnota dny")]

    public decimal HodnotaDny
    {
        get => GetMemberValue(nameof(HodnotaDny), ref _HodnotaDny);

        set => SetMemberValue($"{nameof(HodnotaDny)}", value, ref _HodnotaDny);
    }
    
    private bool _ZpristupnitHodiny;

    [AXBindable("Zpřístupnit hodiny")]

    public bool ZpristupnitHodiny
    {
        get => GetMemberValue(nameof(ZpristupnitHodiny), ref _ZpristupnitHodiny);

        set => SetMemberValue($"{nameof(ZpristupnitHodiny)}", value, ref _ZpristupnitHodiny);
    }

    private VariantaDoplneniHodinEnum _DoplnitHodiny;

    [AXBindable("Doplnit hodiny")]

    public VariantaDoplneniHodinEnum DoplnitHodiny
    {
        get => GetMemberValue(nameof(DoplnitHodiny), ref _DoplnitHodiny);

        set => SetMemberValue($"{nameof(DoplnitHodiny)}", value, ref _DoplnitHodiny);
    }

    private decimal _HodnotaHodiny;

    [AXBindable("Hodnota hodiny")]

    public decimal HodnotaHodiny
    {
        get => GetMemberValue(nameof(HodnotaHodiny), ref _HodnotaHodiny);

        set => SetMemberValue($"{nameof(HodnotaHodiny)}", value, ref _HodnotaHodiny);
    }
    
    private bool _ZpristupnitMnozstvi;

    [AXBindable("Zpřístupnit množství")]

    public bool ZpristupnitMnozstvi
    {
        get => GetMemberValue(nameof(ZpristupnitMnozstvi), ref _ZpristupnitMnozstvi);

        set => SetMemberValue($"{nameof(ZpristupnitMnozstvi)}", value, ref _ZpristupnitMnozstvi);
    }

    private VariantaDoplneniMnozstviEnum _DoplnitMnozstvi;

    [AXBindable("Doplnit množství")]

    public VariantaDoplneniMnozstviEnum DoplnitMnozstvi
    {
        get => GetMemberValue(nameof(DoplnitMnozstvi), ref _DoplnitMnozstvi);

        set => SetMemberValue($"{nameof(DoplnitMnozstvi)}", value, ref _DoplnitMnozstvi);
    }

    private decimal _HodnotaMnozstvi;

    [AXBindable("Hodnota množství")]

    public decimal HodnotaMnozstvi
    {
        get => GetMemberValue(nameof(HodnotaMnozstvi), ref _HodnotaMnozstvi);

        set => SetMemberValue($"{nameof(HodnotaMnozstvi)}", value, ref _HodnotaMnozstvi);
    }
    
    private bool _ZpristupnitSazbu;

    [AXBindable("Zpřístupnit sazbu")]

    public bool ZpristupnitSazbu
    {
        get => GetMemberValue(nameof(ZpristupnitSazbu), ref _ZpristupnitSazbu);

        set => SetMemberValue($"{nameof(ZpristupnitSazbu)}", value, ref _ZpristupnitSazbu);
    }

    private VariantaDoplneniSazbyEnum _DoplnitSazbu;

    [AXBindable("Doplnit sazbu")]

    public VariantaDoplneniSazbyEnum DoplnitSazbu
    {
        get => GetMemberValue(nameof(DoplnitSazbu), ref _DoplnitSazbu);

        set => SetMemberValue($"{nameof(DoplnitSazbu)}", value, ref _DoplnitSazbu);
    }

    private decimal _HodnotaSazby;

    [AXBindable("Hodnota sazby")]

    public decimal HodnotaSazby
    {
        get => GetMemberValue(nameof(HodnotaSazby), ref _HodnotaSazby);

        set => SetMemberValue($"{nameof(HodnotaSazby)}", value, ref _HodnotaSazby);
    }
    
    /// <summary>
    /// Unlike the four quantities above, the amount is paired with a computation variant
    /// (VypocistCastku) rather than a fill variant.
    /// </summary>
    private bool _ZpristupnitCastku;

    [AXBindable("Zpřístupnit částku")]

    public bool ZpristupnitCastku
    {
        get => GetMemberValue(nameof(ZpristupnitCastku), ref _ZpristupnitCastku);

        set => SetMemberValue($"{nameof(ZpristupnitCastku)}", value, ref _ZpristupnitCastku);
    }

    private VariantaVypocetCastkyEnum _VypocistCastku;

    [AXBindable("Vypočíst částku")]

    public VariantaVypocetCastkyEnum VypocistCastku
    {
        get => GetMemberValue(nameof(VypocistCastku), ref _VypocistCastku);

        set => SetMemberValue($"{nameof(VypocistCastku)}", value, ref _VypocistCastku);
    }

    private decimal _HodnotaCastky;

    [AXBindable("Hodnota částky")]

    public decimal HodnotaCastky
    {
        get => GetMemberValue(nameof(HodnotaCastky), ref _HodnotaCastky);

        set => SetMemberValue($"{nameof(HodnotaCastky)}", value, ref _HodnotaCastky);
    }
    
    /// <summary>
    /// Any int is stored, including negative values; the short label "Zaokrouhlení" is used where
    /// space is tight.
    /// </summary>
    private int _DesMistZaokr;

    [AXBindable("Des. míst zaokrouhlení", ShortDisplayName = "Zaokrouhlení")]

    public int DesMistZaokr
    {
        get => GetMemberValue(nameof(DesMistZaokr), ref _DesMistZaokr);

        set => SetMemberValue($"{nameof(DesMistZaokr)}", value, ref _DesMistZaokr);
    }
    
    /// <summary>
    /// Nullable(false) keeps the column from holding null, and because the field is an enum value
    /// type it starts at the member with value 0, matching DefaultValue(0).
    /// </summary>
    private VariantaZaokrouhlenitCastkyEnum _ZpusobZaokrouhleni;

    [AXBindable("Způsob zaokrouhlení")]
    [Nullable(false), System.ComponentModel.DefaultValue(0)]
    public VariantaZaokrouhlenitCastkyEnum ZpusobZaokrouhleni
    {
        get => GetMemberValue(nameof(ZpusobZaokrouhleni), ref _ZpusobZaokrouhleni);

        set => SetMemberValue($"{nameof(ZpusobZaokrouhleni)}", value, ref _ZpusobZaokrouhleni);
    }

    /// <summary>
    /// The null-conditional Formular?.Kod lets a row without a form still describe itself, giving a
    /// leading space before the name, while a row on form "A1" named "Hodiny" gives "A1 Hodiny".
    /// </summary>
    public override string DejKratkyPopis()
    {
        return $"{Formular?.Kod} {Nazev}";
    }
}
