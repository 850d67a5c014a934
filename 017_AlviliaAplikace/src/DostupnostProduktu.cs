/*
 * Persistent code-list record for one product availability state. It holds a code and names for
 * display and for the e-shop, in-stock and unavailable flags, hour and day delivery figures, a
 * notice threshold in days, mappings to Google and Heureka availability values, and e-shop and
 * feed visibility flags. Every property reads and writes through the base class's GetMemberValue
 * and SetMemberValue, passing its own name and its backing field by reference. The two overrides
 * build the short and long text descriptions from Kod and Nazev.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

/// <summary>
/// Dostupnost produkt
/// </summary>
[DataInfo("Dostupnost produktu")]
[Ciselnik]
public class DostupnostProduktu : DatovyObjekt
{
    #region implementace

    /// <summary>
    /// The XPO Session is handed straight to the DatovyObjekt base. No other constructor is
    /// declared, so every instance is created with a session.
    /// </summary>
    public DostupnostProduktu(Session session) : base(session) { }

    /// <summary>
    /// Backing field for UpozornitPoDnech. It sits in the implementation region, apart from its
    /// property near the end, so look there when renaming or moving it.
    /// </summary>
    private double _UpozornitPoDnech;
    #endregion

    #region properties
    private string _Kod;
    /// <summary>
    /// Kód.
    /// </summary>
    [AXBindable("Kód")]
    public string Kod
    {
        // nameof keeps the member name passed to the base helpers in step with the property. The
        // ref argument lets the helper use the backing field directly, so each property must pass
        // its own name together with its own field.
        get => GetMemberValue<string>(nameof(Kod), ref _Kod);
        set => SetMemberValue(nameof(Kod), value, ref _Kod);
    }


    private string _Nazev;
    /// <summary>
    /// Název dostupnosti.
    /// </summary>
    [AXBindable("Název")]
    public string Nazev
    {
        get => GetMemberValue<string>(nameof(Nazev), ref _Nazev);
        set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
    }

    private string _NazevEshop;

    /// <summary>
    /// Název pro e-shop
    /// </summary>
    [AXBindable("Název eshop")]
    public string NazevEshop
    {
        get => GetMemberValue<string>(nameof(NazevEshop), ref _NazevEshop);
        set => SetMemberValue(nameof(NazevEshop), value, ref _NazevEshop);
    }

    private string _Popis;
    /// <summary>
    /// Popis stavu
    /// </summary>
    [AXBindable("Popis")]
    public string Popis
    {
        get => GetMemberValue<string>(nameof(Popis), ref _Popis);
        set => SetMemberValue(nameof(Popis), value, ref _Popis);
    }

    /// <summary>
    /// Skladem and Nedostupne are independent flags. Nothing in this class stops both from being
    /// true or both false.
    /// </summary>
    private bool _Skladem;
    /// <summary>
    /// Jestli produkt je skladem
    /// </summary>
    [AXBindable("Skladem")]
    public bool Skladem
    {
        get { return GetMemberValue<bool>(nameof(Skladem), ref _Skladem); }
        set { SetMemberValue(nameof(Skladem), value, ref _Skladem); }
    }

    private bool _Nedostupne;
    /// <summary>
    /// Jestli produkt je nedostupný
    /// </summary>
    [AXBindable("Nedostupné")]
    public bool Nedostupne
    {
        get { return GetMemberValue<bool>(nameof(Nedostupne), ref _Nedostupne); }
        set { SetMemberValue(nameof(Nedostupne), value, ref _Nedostupne); }
    }

    /// <summary>
    /// Krátký popis
    /// </summary>
    public override string DejKratkyPopis()
    {
        // Interpolation turns a null Nazev into an empty string rather than returning null.
        return $"{Nazev}";
    }

    /// <summary>
    /// Detailní popis
    /// </summary>
    public override string DejDlouhyPopis()
    {
        // Code and name are joined by one space. For example, Kod "S1" and Nazev "Skladem" give
        // "S1 Skladem". A null Kod leaves a leading space, as in " Skladem".
        return $"{Kod} {Nazev}";
    }

    /// <summary>
    /// The hours value is stored separately from the day values. This class does no conversion
    /// between them, so each must be set on its own.
    /// </summary>
    private double _DostupnostVHodinach;

    /// <summary>
    /// Dostupnost ve hodinách
    /// </summary>
    [AXBindable("Dostupnost v hodinách")]
    public double DostupnostVHodinach
    {
        get => GetMemberValue<double>(nameof(DostupnostVHodinach), ref _DostupnostVHodinach);
        set => SetMemberValue(nameof(DostupnostVHodinach), value, ref _DostupnostVHodinach);
    }

    /// <summary>
    /// Nullable, unlike DostupnostVDnech, so a missing minimum can be told apart from zero. The
    /// class does not enforce that the minimum is no greater than DostupnostVDnechMax.
    /// </summary>
    private double? _DostupnostVDnechMin;
    /// <summary>
    /// Dostupnost ve dnech min.
    /// </summary>
    [AXBindable("Dostupnost v dnech min", ShortDisplayName = "Dost. dny min.")]
    public double? DostupnostVDnechMin
    {
        get => GetMemberValue<double?>(nameof(DostupnostVDnechMin), ref _DostupnostVDnechMin);
        set => SetMemberValue(nameof(DostupnostVDnechMin), value, ref _DostupnostVDnechMin);
    }

    private double? _DostupnostVDnechMax;
    /// <summary>
    /// Dostupnost ve dnech max.
    /// </summary>
    [AXBindable("Dostupnost v dnech max", ShortDisplayName = "Dost. dny max.")]
    public double? DostupnostVDnechMax
    {
        get => GetMemberValue<double?>(nameof(DostupnostVDnechMax), ref _DostupnostVDnechMax);
        set => SetMemberValue(nameof(DostupnostVDnechMax), value, ref _DostupnostVDnechMax);
    }

    private double _DostupnostVDnech;
    /// <summary>
    /// Dostupnost ve dnech
    /// </summary>
    [AXBindable("Dostupnost dny")]
    public double DostupnostVDnech
    {
        get => GetMemberValue<double>(nameof(DostupnostVDnech), ref _DostupnostVDnech);
        set => SetMemberValue(nameof(DostupnostVDnech), value, ref _DostupnostVDnech);
    }

    /// <summary>
    /// Upozornit po dnech
    /// </summary>
    [AXBindable("Upozornit po dnech")]
    public double UpozornitPoDnech
    {
        // Reads and writes the field declared in the implementation region above.
        get => GetMemberValue<double>(nameof(UpozornitPoDnech), ref _UpozornitPoDnech);
        set => SetMemberValue(nameof(UpozornitPoDnech), value, ref _UpozornitPoDnech);
    }

    /// <summary>
    /// A new record holds the enum default 0, which is Skladem, until this is set.
    /// </summary>
    private DostupnostGoogleEnum _GoogleDostupnost;
    /// <summary>
    /// Dostupnost Google
    /// </summary>
    [AXBindable("Google dostupnost")]
    public DostupnostGoogleEnum GoogleDostupnost
    {
        get => GetMemberValue<DostupnostGoogleEnum>(nameof(GoogleDostupnost), ref _GoogleDostupnost);
        set => SetMemberValue(nameof(GoogleDostupnost), value, ref _GoogleDostupnost);
    }

    /// <summary>
    /// Also defaults to Skladem (0). The stored numbers are not day counts: 5 is DesetDnu (ten
    /// days) and 6 is DlouhodobeNedostupne. Map by member, never by arithmetic on the number.
    /// </summary>
    private DostupnostHeurekaEnum _HeurekaDostupnost;
    /// <summary>
    /// Dostupnost Heureka
    /// </summary>
    [AXBindable("Heureka dostupnost")]
    public DostupnostHeurekaEnum HeurekaDostupnost
    {
        get => GetMemberValue<DostupnostHeurekaEnum>(nameof(HeurekaDostupnost), ref _HeurekaDostupnost);
        set => SetMemberValue(nameof(HeurekaDostupnost), value, ref _HeurekaDostupnost);
    }

    private bool _JeMozneObjednatProdukt;

    /// <summary>
    /// Je možné produkt objednat
    /// </summary>
    [AXBindable("Je možné produkt objednat?")]
    public bool JeMozneObjednatProdukt
    {
        get => GetMemberValue<bool>(nameof(JeMozneObjednatProdukt), ref _JeMozneObjednatProdukt);
        set => SetMemberValue(nameof(JeMozneObjednatProdukt), value, ref _JeMozneObjednatProdukt);
    }


    /// <summary>
    /// NezobrazovatNaEshopu and ExportovatDoFeedu are stored independently. A state hidden on the
    /// e-shop can still have feed export switched on, because nothing here links the two.
    /// </summary>
    private bool _NezobrazovatNaEshopu;
    /// <summary>
    /// Nezobrazovat na eshopu
    /// </summary>
    [AXBindable("Nezobrazovat na eshopu")]
    public bool NezobrazovatNaEshopu
    {
        get => GetMemberValue<bool>(nameof(NezobrazovatNaEshopu), ref _NezobrazovatNaEshopu);
        set => SetMemberValue(nameof(NezobrazovatNaEshopu), value, ref _NezobrazovatNaEshopu);
    }

    private bool _ExportovatDoFeedu;
    /// <summary>
    /// Exportovat do feedu
    /// </summary>
    [AXBindable("Exportovat do feedu")]
    public bool ExportovatDoFeedu
    {
        get => GetMemberValue<bool>(nameof(ExportovatDoFeedu), ref _ExportovatDoFeedu);
        set => SetMemberValue(nameof(ExportovatDoFeedu), value, ref _ExportovatDoFeedu);
    }

    /// <summary>
    /// Google dostupnost
    /// </summary>
    public enum DostupnostGoogleEnum
    {
        /// <summary>
        /// Skladem
        /// </summary>
        Skladem = 0,

        /// <summary>
        /// Není skladem
        /// </summary>
        NeniSkladem = 1,

        /// <summary>
        /// Předobjednávka
        /// </summary>
        Predobjednavka = 2
    }

    /// <summary>
    /// Heureka dostupnost
    /// </summary>
    public enum DostupnostHeurekaEnum
    {
        /// <summary>
        /// Skladem
        /// </summary>
        Skladem = 0,

        /// <summary>
        /// 1 den
        /// </summary>
        Den = 1,

        /// <summary>
        /// 2 dny
        /// </summary>
        DvaDny = 2,

        /// <summary>
        /// 3 dny
        /// </summary>
        TriDny = 3,

        /// <summary>
        /// 4 dny
        /// </summary>
        CtyriDny = 4,
        
        /// <summary>
        /// 10 dnů
        /// </summary>
        DesetDnu = 5,

        /// <summary>
        /// Dlouhodobě nedostupné
        /// </summary>
        DlouhodobeNedostupne = 6



    }


    #endregion
}
