/*
 * Defines an XPO persistent record that holds codes, texts, enums, decimals, many yes/no flags and
 * references to Ucet and RadekVyplatnihoListku objects, plus one associated collection. Each
 * scalar or reference property keeps its value in a private field and passes that field by
 * reference, together with the property's own name, to the base class's GetMemberValue and
 * SetMemberValue. The class itself has no logic between properties, so values are independent of
 * one another apart from the association. The using alias for DisplayNameAttribute is needed
 * because System.ComponentModel and DevExpress.Xpo both define that type; without it, every
 * DisplayName attribute below would be ambiguous and fail to compile.
 */
#nullable disable
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using DisplayNameAttribute = DevExpress.Xpo.DisplayNameAttribute;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// ListFilterMember receives Kod through nameof, so renaming the property updates this argument
    /// too instead of leaving a stale string.
    /// </summary>
    [DataInfo("Druh mzdy"), Ciselnik]
    [ListFilterMember(nameof(Kod))]
    public class DruhMzdy : DatovyObjekt
    {
        /// <summary>
        /// XPO objects belong to a Session, so an instance can only be created with one, which is
        /// handed straight to the base class.
        /// </summary>
        public DruhMzdy(Session session) : base(session) { }

        string _Kod;
        /// <summary>
        /// Size(3) sets the stored column length for Kod to three characters; DisplayName here
        /// resolves to the XPO attribute through the alias.
        /// </summary>
        [Size(3), DisplayName("DM"), AXBindable(nameof(Kod))]
        public string Kod
        {
            // Every property in this class uses this same shape: the getter and setter pass the
            // private field by reference and nameof the property, so adding a property means
            // declaring a field and repeating both calls with matching names.
            get { return GetMemberValue(ref _Kod, nameof(Kod)); }
            set { SetMemberValue(value, ref _Kod, nameof(Kod)); }
        }

        string _Nazev;
        [DisplayName("Název druhuvydělečné činnosti"), AXBindable(nameof(Nazev))]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev, nameof(Nazev)); }
            set { SetMemberValue(value, ref _Nazev, nameof(Nazev)); }
        }

        /// <summary>
        /// Until it is set, the field holds the enum's zero value, which C# gives any enum field.
        /// </summary>
        SkupinaDruhuMezdEnum _Skupina;
        [AXBindable(nameof(Skupina))]
        public SkupinaDruhuMezdEnum Skupina
        {
            get { return GetMemberValue(ref _Skupina, nameof(Skupina)); }
            set { SetMemberValue(value, ref _Skupina, nameof(Skupina)); }
        }

        /// <summary>
        /// Sazba1, Sazba2 and Sazba3 are three separate decimal slots that start at 0; decimal
        /// keeps base-10 values exact, so a value such as 0.1 is stored without binary rounding.
        /// </summary>
        decimal _Sazba1;
        [AXBindable(nameof(Sazba1))]
        public decimal Sazba1
        {
            get { return GetMemberValue(ref _Sazba1, nameof(Sazba1)); }
            set { SetMemberValue(value, ref _Sazba1, nameof(Sazba1)); }
        }

        decimal _Sazba2;
        [AXBindable(nameof(Sazba2))]
        public decimal Sazba2
        {
            get { return GetMemberValue(ref _Sazba2, nameof(Sazba2)); }
            set { SetMemberValue(value, ref _Sazba2, nameof(Sazba2)); }
        }

        decimal _Sazba3;
        [AXBindable(nameof(Sazba3))]
        public decimal Sazba3
        {
            get { return GetMemberValue(ref _Sazba3, nameof(Sazba3)); }
            set { SetMemberValue(value, ref _Sazba3, nameof(Sazba3)); }
        }

        /// <summary>
        /// The bool flags that follow start as false on a new object; their AXBindable texts differ
        /// from the property names, but the accessors receive only nameof values, so those texts do
        /// not affect storage.
        /// </summary>
        bool _PracovniDny;
        [AXBindable("Pracovní dny?")]
        public bool PracovniDny
        {
            get { return GetMemberValue(ref _PracovniDny, nameof(PracovniDny)); }
            set { SetMemberValue(value, ref _PracovniDny, nameof(PracovniDny)); }
        }

        bool _KalendarniDny;
        [AXBindable("Kalendářní dny?")]
        public bool KalendarniDny
        {
            get { return GetMemberValue(ref _KalendarniDny, nameof(KalendarniDny)); }
            set { SetMemberValue(value, ref _KalendarniDny, nameof(KalendarniDny)); }
        }

        bool _ZakladDane;
        [AXBindable("Základ daně?")]
        public bool ZakladDane
        {
            get { return GetMemberValue(ref _ZakladDane, nameof(ZakladDane)); }
            set { SetMemberValue(value, ref _ZakladDane, nameof(ZakladDane)); }
        }

        bool _ZakladExekuce;
        /// <summary>
        /// ShortDisplayName gives a second, shorter label alongside the full AXBindable text, as
        /// the T20 to T35 flags below also do.
        /// </summary>
        [AXBindable("Základ pro exekuce?", ShortDisplayName = "Exekuce?")]
        public bool ZakladExekuce
        {
            get { return GetMemberValue(ref _ZakladExekuce, nameof(ZakladExekuce)); }
            set { SetMemberValue(value, ref _ZakladExekuce, nameof(ZakladExekuce)); }
        }

        bool _ZakladSocPoj;
        [AXBindable("Zaklad soc.poj.?")]
        public bool ZakladSocPoj
        {
            get { return GetMemberValue(ref _ZakladSocPoj, nameof(ZakladSocPoj)); }
            set { SetMemberValue(value, ref _ZakladSocPoj, nameof(ZakladSocPoj)); }
        }

        /// <summary>
        /// Unlike the neighbouring bool flags, this one is typed by ZakladZdrPojEnum, so it can
        /// hold more than two states; a new object starts at the enum's zero member.
        /// </summary>
        ZakladZdrPojEnum _ZakladZdrPoj;
        [AXBindable("Základ zdr.poj.")]
        public ZakladZdrPojEnum ZakladZdrPoj
        {
            get { return GetMemberValue(ref _ZakladZdrPoj, nameof(ZakladZdrPoj)); }
            set { SetMemberValue(value, ref _ZakladZdrPoj, nameof(ZakladZdrPoj)); }
        }

        bool _Nepenezni;
        [AXBindable("Nepeněžní příjem")]
        public bool Nepenezni
        {
            get { return GetMemberValue(ref _Nepenezni, nameof(Nepenezni)); }
            set { SetMemberValue(value, ref _Nepenezni, nameof(Nepenezni)); }
        }

        bool _OmluvenaAbsence;
        [AXBindable("Omluvená absence?")]
        public bool OmluvenaAbsence
        {
            get { return GetMemberValue(ref _OmluvenaAbsence, nameof(OmluvenaAbsence)); }
            set { SetMemberValue(value, ref _OmluvenaAbsence, nameof(OmluvenaAbsence)); }
        }

        bool _NahradniDoba;
        [AXBindable("Náhradní doba?")]
        public bool NahradniDoba
        {
            get { return GetMemberValue(ref _NahradniDoba, nameof(NahradniDoba)); }
            set { SetMemberValue(value, ref _NahradniDoba, nameof(NahradniDoba)); }
        }

        bool _VyloucenaDoba;
        [AXBindable("Vyloučená doba?")]
        public bool VyloucenaDoba
        {
            get { return GetMemberValue(ref _VyloucenaDoba, nameof(VyloucenaDoba)); }
            set { SetMemberValue(value, ref _VyloucenaDoba, nameof(VyloucenaDoba)); }
        }

        bool _Prescas;
        [AXBindable("Přesčas?")]
        public bool Prescas
        {
            get { return GetMemberValue(ref _Prescas, nameof(Prescas)); }
            set { SetMemberValue(value, ref _Prescas, nameof(Prescas)); }
        }

        bool _PrijemProDavkySSP;
        [AXBindable("Příjem pro dávky SSP?")]
        public bool PrijemProDavkySSP
        {
            get { return GetMemberValue(ref _PrijemProDavkySSP, nameof(PrijemProDavkySSP)); }
            set { SetMemberValue(value, ref _PrijemProDavkySSP, nameof(PrijemProDavkySSP)); }
        }

        /// <summary>
        /// A reference to a RadekVyplatnihoListku object; it stays null until assigned, so readers
        /// must allow for no row.
        /// </summary>
        RadekVyplatnihoListku _RadekVyplatnihoListku;
        [AXBindable("Řádek výpl.lístku")]
        public RadekVyplatnihoListku RadekVyplatnihoListku
        {
            get { return GetMemberValue(ref _RadekVyplatnihoListku, nameof(RadekVyplatnihoListku)); }
            set { SetMemberValue(value, ref _RadekVyplatnihoListku, nameof(RadekVyplatnihoListku)); }
        }

        bool _VypListekDny;
        [AXBindable("Vypl.lístek dny?")]
        public bool VypListekDny
        {
            get { return GetMemberValue(ref _VypListekDny, nameof(VypListekDny)); }
            set { SetMemberValue(value, ref _VypListekDny, nameof(VypListekDny)); }
        }

        bool _VypListekHodiny;
        [AXBindable("Vypl.lístek hodiny?")]
        public bool VypListekHodiny
        {
            get { return GetMemberValue(ref _VypListekHodiny, nameof(VypListekHodiny)); }
            set { SetMemberValue(value, ref _VypListekHodiny, nameof(VypListekHodiny)); }
        }

        bool _VyplListekKc;
        [AXBindable("Vypl.lístek Kč?")]
        public bool VyplListekKc
        {
            get { return GetMemberValue(ref _VyplListekKc, nameof(VyplListekKc)); }
            set { SetMemberValue(value, ref _VyplListekKc, nameof(VyplListekKc)); }
        }

        /// <summary>
        /// A nullable enum, so null is a separate state from every member and represents no
        /// deduction type without using up an enum value; code reading it must test HasValue before
        /// using Value.
        /// </summary>
        TypSrazkyZeMzdyEnum? _TypSrazky;
        [AXBindable(nameof(TypSrazky))]
        public TypSrazkyZeMzdyEnum? TypSrazky
        {
            get { return GetMemberValue(ref _TypSrazky, nameof(TypSrazky)); }
            set { SetMemberValue(value, ref _TypSrazky, nameof(TypSrazky)); }
        }

        /// <summary>
        /// Four independent Ucet references, paired as MD and Dal for Spolecnik and for
        /// Zamestnanec; any of them may be null on its own.
        /// </summary>
        Ucet _MDSpolecnik;
        [AXBindable("MD společník")]
        public Ucet MDSpolecnik
        {
            get { return GetMemberValue(ref _MDSpolecnik, nameof(MDSpolecnik)); }
            set { SetMemberValue(value, ref _MDSpolecnik, nameof(MDSpolecnik)); }
        }

        Ucet _DalSpolecnik;
        [AXBindable("Dal společník")]
        public Ucet DalSpolecnik
        {
            get { return GetMemberValue(ref _DalSpolecnik, nameof(DalSpolecnik)); }
            set { SetMemberValue(value, ref _DalSpolecnik, nameof(DalSpolecnik)); }
        }

        Ucet _MDZamestnanec;
        [AXBindable("MD zaměstnanec")]
        public Ucet MDZamestnanec
        {
            get { return GetMemberValue(ref _MDZamestnanec, nameof(MDZamestnanec)); }
            set { SetMemberValue(value, ref _MDZamestnanec, nameof(MDZamestnanec)); }
        }

        Ucet _DalZamestnanec;
        [AXBindable("Dal zaměstnanec")]
        public Ucet DalZamestnanec
        {
            get { return GetMemberValue(ref _DalZamestnanec, nameof(DalZamestnanec)); }
            set { SetMemberValue(value, ref _DalZamestnanec, nameof(DalZamestnanec)); }
        }

        string _PolozkaMD;
        /// <summary>
        /// The backing fields are named _PolozkaMD and _PolozkaDal, but the names passed to the
        /// accessors are nameof(PolozkaSaldaMD) and nameof(PolozkaSaldaDal), so only the property
        /// names matter to the base methods.
        /// </summary>
        [AXBindable("Položka salda MD")]
        public string PolozkaSaldaMD
        {
            get { return GetMemberValue(ref _PolozkaMD, nameof(PolozkaSaldaMD)); }
            set { SetMemberValue(value, ref _PolozkaMD, nameof(PolozkaSaldaMD)); }
        }

        string _PolozkaDal;
        [AXBindable("Položka salda Dal")]
        public string PolozkaSaldaDal
        {
            get { return GetMemberValue(ref _PolozkaDal, nameof(PolozkaSaldaDal)); }
            set { SetMemberValue(value, ref _PolozkaDal, nameof(PolozkaSaldaDal)); }
        }

        /// <summary>
        /// VariantaSaldaMD and VariantaSaldaDal are non-nullable, so each always holds some member
        /// of VariantaSaldaZeMzdyEnum, starting at its zero value.
        /// </summary>
        VariantaSaldaZeMzdyEnum _VariantaSaldaMD;
        [AXBindable("Varianta salda MD")]
        public VariantaSaldaZeMzdyEnum VariantaSaldaMD
        {
            get { return GetMemberValue(ref _VariantaSaldaMD, nameof(VariantaSaldaMD)); }
            set { SetMemberValue(value, ref _VariantaSaldaMD, nameof(VariantaSaldaMD)); }
        }

        VariantaSaldaZeMzdyEnum _VariantaSaldaDal;
        [AXBindable("Varianta salda Dal")]
        public VariantaSaldaZeMzdyEnum VariantaSaldaDal
        {
            get { return GetMemberValue(ref _VariantaSaldaDal, nameof(VariantaSaldaDal)); }
            set { SetMemberValue(value, ref _VariantaSaldaDal, nameof(VariantaSaldaDal)); }
        }

        bool _PrumerDny;
        [AXBindable("Průměr dny")]
        public bool PrumerDny
        {
            get { return GetMemberValue(ref _PrumerDny, nameof(PrumerDny)); }
            set { SetMemberValue(value, ref _PrumerDny, nameof(PrumerDny)); }
        }

        bool _PrumerHodiny;
        [AXBindable("Průměr hodiny")]
        public bool PrumerHodiny
        {
            get { return GetMemberValue(ref _PrumerHodiny, nameof(PrumerHodiny)); }
            set { SetMemberValue(value, ref _PrumerHodiny, nameof(PrumerHodiny)); }
        }

        /// <summary>
        /// PrumerCastka is an int, unlike the two bool flags before it, so it holds a whole number
        /// that starts at 0 and has no fractional part.
        /// </summary>
        int _PrumerCastka;
        [AXBindable("Průměr částka")]
        public int PrumerCastka
        {
            get { return GetMemberValue(ref _PrumerCastka, nameof(PrumerCastka)); }
            set { SetMemberValue(value, ref _PrumerCastka, nameof(PrumerCastka)); }
        }

        bool _DnyNaPrepoctenyStav;
        [AXBindable("Dny na přepočetný stav")]
        public bool DnyNaPrepoctenyStav
        {
            get { return GetMemberValue(ref _DnyNaPrepoctenyStav, nameof(DnyNaPrepoctenyStav)); }
            set { SetMemberValue(value, ref _DnyNaPrepoctenyStav, nameof(DnyNaPrepoctenyStav)); }
        }

        CerpaniDovoleneEnum _CerpaniDovolene;
        /// <summary>
        /// Nullable(false) marks the stored column as not nullable, and DefaultValue declares
        /// Není_dovolená as the default through the System.ComponentModel attribute.
        /// </summary>
        [Nullable(false), DefaultValue(CerpaniDovoleneEnum.Není_dovolená), AXBindable("Čerpání dovolené")]
        public CerpaniDovoleneEnum CerpaniDovolene
        {
            // The expression-bodied accessors here and below make the same calls as the
            // block-bodied ones above.
            get => GetMemberValue(ref _CerpaniDovolene, nameof(CerpaniDovolene));
            set => SetMemberValue(value, ref _CerpaniDovolene, nameof(CerpaniDovolene));
        }

        TypPlatby _TypPlatby;
        /// <summary>How the item is paid; settlement items (LiceniNa) enter the net-pay calculation.</summary>
        [AXBindable("Typ platby")]
        public TypPlatby TypPlatby
        {
            get => GetMemberValue(ref _TypPlatby, nameof(TypPlatby));
            set => SetMemberValue(value, ref _TypPlatby, nameof(TypPlatby));
        }

        Predlozit _Predlozit;
        /// <summary>Whether a settlement item is submitted for the net-pay calculation of its own employment.</summary>
        [AXBindable("Předložit")]
        public Predlozit Predlozit
        {
            get => GetMemberValue(ref _Predlozit, nameof(Predlozit));
            set => SetMemberValue(value, ref _Predlozit, nameof(Predlozit));
        }

        /// <summary>
        /// The one-to-many link to VazbaDruhMzdyMzdovyList rows: XPO pairs the two ends by the
        /// association name, so "DruhMzdy-VazbaMLDM" must match the attribute on the other class.
        /// The property has no setter, and rows are added to or removed from the collection that
        /// GetCollection returns.
        /// </summary>
        [Association("DruhMzdy-VazbaMLDM"), PevnaVazba]
        [AXBindable("Řádky ML")]
        public XPCollection<VazbaDruhMzdyMzdovyList> RadkyML { get { return GetCollection<VazbaDruhMzdyMzdovyList>(nameof(RadkyML)); } }

        /// <summary>
        /// T20 through T35 are sixteen bool flags built the same way; each full label is the code
        /// followed by a dash and a word, and ShortDisplayName is the code alone, e.g. "T20".
        /// </summary>
        bool _T20;
        [AXBindable("T20 - ODPRACD", ShortDisplayName = "T20")]
        public bool T20
        {
            get { return GetMemberValue(ref _T20, nameof(T20)); }
            set { SetMemberValue(value, ref _T20, nameof(T20)); }
        }

        bool _T21;
        [AXBindable("T21 - PRESCAS", ShortDisplayName = "T21")]
        public bool T21
        {
            get { return GetMemberValue(ref _T21, nameof(T21)); }
            set { SetMemberValue(value, ref _T21, nameof(T21)); }
        }

        bool _T22;
        [AXBindable("T22 - ABSCELK", ShortDisplayName = "T22")]
        public bool T22
        {
            get { return GetMemberValue(ref _T22, nameof(T22)); }
            set { SetMemberValue(value, ref _T22, nameof(T22)); }
        }

        bool _T23;
        [AXBindable("T23 - ABSPLAC", ShortDisplayName = "T23")]
        public bool T23
        {
            get { return GetMemberValue(ref _T23, nameof(T23)); }
            set { SetMemberValue(value, ref _T23, nameof(T23)); }
        }

        bool _T24;
        [AXBindable("T24 - ABSDOVOL", ShortDisplayName = "T24")]
        public bool T24
        {
            get { return GetMemberValue(ref _T24, nameof(T24)); }
            set { SetMemberValue(value, ref _T24, nameof(T24)); }
        }

        bool _T25;
        [AXBindable("T25 - ABSNEMOC", ShortDisplayName = "T25")]
        public bool T25
        {
            get { return GetMemberValue(ref _T25, nameof(T25)); }
            set { SetMemberValue(value, ref _T25, nameof(T25)); }
        }

        bool _T26;
        [AXBindable("T26 - ABSNEMZ", ShortDisplayName = "T26")]
        public bool T26
        {
            get { return GetMemberValue(ref _T26, nameof(T26)); }
            set { SetMemberValue(value, ref _T26, nameof(T26)); }
        }

        bool _T27;
        [AXBindable("T27 - MZDA", ShortDisplayName = "T27")]
        public bool T27
        {
            get { return GetMemberValue(ref _T27, nameof(T27)); }
            set { SetMemberValue(value, ref _T27, nameof(T27)); }
        }

        bool _T28;
        [AXBindable("T28 - POPRAV", ShortDisplayName = "T28")]
        public bool T28
        {
            get { return GetMemberValue(ref _T28, nameof(T28)); }
            set { SetMemberValue(value, ref _T28, nameof(T28)); }
        }

        bool _T29;
        [AXBindable("T29 - PONEPRAV", ShortDisplayName = "T29")]
        public bool T29
        {
            get { return GetMemberValue(ref _T29, nameof(T29)); }
            set { SetMemberValue(value, ref _T29, nameof(T29)); }
        }

        bool _T30;
        [AXBindable("T30 - PRIPPCAS", ShortDisplayName = "T30")]
        public bool T30
        {
            get { return GetMemberValue(ref _T30, nameof(T30)); }
            set { SetMemberValue(value, ref _T30, nameof(T30)); }
        }

        bool _T31;
        [AXBindable("T31 - PRIPLAT", ShortDisplayName = "T31")]
        public bool T31
        {
            get { return GetMemberValue(ref _T31, nameof(T31)); }
            set { SetMemberValue(value, ref _T31, nameof(T31)); }
        }

        bool _T32;
        [AXBindable("T32 - NAHRADY", ShortDisplayName = "T32")]
        public bool T32
        {
            get { return GetMemberValue(ref _T32, nameof(T32)); }
            set { SetMemberValue(value, ref _T32, nameof(T32)); }
        }

        bool _T33;
        [AXBindable("T33 - NAHRNEMZ", ShortDisplayName = "T33")]
        public bool T33
        {
            get { return GetMemberValue(ref _T33, nameof(T33)); }
            set { SetMemberValue(value, ref _T33, nameof(T33)); }
        }

        bool _T34;
        [AXBindable("T34 - POHOTOV", ShortDisplayName = "T34")]
        public bool T34
        {
            get { return GetMemberValue(ref _T34, nameof(T34)); }
            set { SetMemberValue(value, ref _T34, nameof(T34)); }
        }

        bool _T35;
        [AXBindable("T35 - PRUMVYD", ShortDisplayName = "T35")]
        public bool T35
        {
            get { return GetMemberValue(ref _T35, nameof(T35)); }
            set { SetMemberValue(value, ref _T35, nameof(T35)); }
        }

        /// <summary>
        /// Joins Kod and Nazev with one space; Kod "001" and Nazev "A" give "001 A", and a null Kod
        /// becomes empty, leaving a leading space.
        /// </summary>
        public override string DejKratkyPopis() { return string.Format("{0} {1}", this.Kod, this.Nazev); }
    }
}
