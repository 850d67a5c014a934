/*
 * Defines the work-type code list, marked Ciselnik. Each entry holds a code, name, colour,
 * ordering, default Zakazka and Produkt, the Rozpis, VykazujeJizdy and Fakturovat flags, and a
 * TimeRoundingType choice for how hours are counted. The class holds data only, and DejKratkyPopis
 * returns the name.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using static Alvilia.Aplikace.TypPrace;

namespace Alvilia.Aplikace;

[DataInfo("Typ práce")]
[Ciselnik]
public class TypPrace : DatovyObjekt
{
    public TypPrace(Session session) : base(session) { }

    /// <summary>
    /// Each member has an explicit number. If the enum is stored as its number, as XPO does by
    /// default, renumbering members would change the meaning of saved rows. The names split into
    /// rounding up (UpTo...) and mathematical rounding (Math...) to different units, but no
    /// rounding is done in this class.
    /// </summary>
    public enum TimeRoundingTypeEnum
    {
        None = 0,
        UpToHour = 1,
        UpToHalfHour = 2,
        UpToQuarter = 3,
        UpToTenth = 4,
        MathToHour = 5,
        MathToHalfHour = 6,
        MathToQuarter = 7,
    }

    [AXBindable("Kód")]
    public string Kod { get { return GetMemberValue(nameof(Kod), ref _Kod); } set { SetMemberValue(nameof(Kod), value, ref _Kod); } }
    [AXBindable("Název")]
    public string Nazev { get { return GetMemberValue(nameof(Nazev), ref _Nazev); } set { SetMemberValue(nameof(Nazev), value, ref _Nazev); } }
    /// <summary>
    /// Nullable, so a work type may have no colour at all.
    /// </summary>
    [AXBindable("Barva")]
    public int? Barva { get { return GetMemberValue(nameof(Barva), ref _Barva); } set { SetMemberValue(nameof(Barva), value, ref _Barva); } }
    [AXBindable("Pořadí")]
    public int Poradi { get { return GetMemberValue(nameof(Poradi), ref _Poradi); } set { SetMemberValue(nameof(Poradi), value, ref _Poradi); } }
    [AXBindable("Vých. zakázka")]
    public Zakazka Zakazka { get { return GetMemberValue(nameof(Zakazka), ref _Zakazka); } set { SetMemberValue(nameof(Zakazka), value, ref _Zakazka); } }
    [AXBindable("Rozpis")]
    public bool Rozpis { get { return GetMemberValue(nameof(Rozpis), ref _Rozpis); } set { SetMemberValue(nameof(Rozpis), value, ref _Rozpis); } }
    [AXBindable("Kniha jízd")]
    public bool VykazujeJizdy { get { return GetMemberValue(nameof(VykazujeJizdy), ref _VykazujeJizdy); } set { SetMemberValue(nameof(VykazujeJizdy), value, ref _VykazujeJizdy); } }
    [AXBindable("Fakturovat")]
    public bool Fakturovat { get { return GetMemberValue(nameof(Fakturovat), ref _Fakturovat); } set { SetMemberValue(nameof(Fakturovat), value, ref _Fakturovat); } }
    [AXBindable("Produkt")]
    public Produkt Produkt { get { return GetMemberValue(nameof(Produkt), ref _Produkt); } set { SetMemberValue(nameof(Produkt), value, ref _Produkt); } }
    /// <summary>
    /// Uses the parameterless GetMemberValue/SetMemberValue overloads, so unlike the other
    /// properties it has no private field in this class.
    /// </summary>
    [AXBindable("Způsob účtování hodin")]
    public TimeRoundingTypeEnum TimeRoundingType { get => GetMemberValue<TimeRoundingTypeEnum>(); set => SetMemberValue(value); }

    public override string DejKratkyPopis()
    {
        return $"{Nazev}";
    }

    string _Kod;
    string _Nazev;
    int? _Barva;
    int _Poradi;
    Zakazka _Zakazka;
    bool _Rozpis;
    bool _VykazujeJizdy;
    bool _Fakturovat;
    Produkt _Produkt;
}
