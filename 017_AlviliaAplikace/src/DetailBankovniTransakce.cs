/*
 * Persistent line of a bank transaction, linked to its BankovniTransakce through the
 * "Transakce-Radky" association, carrying the amount, bank symbols, VAT split, ledger link and
 * cost assignment. Every property reads and writes its backing field through GetMemberValue and
 * SetMemberValue under its own name, with AXBindable supplying the caption and, for amounts, the
 * n2 format. PolozkaSalda is not stored. DetailBankovniTransakceRights makes the VAT fields
 * editable only when JeDPH is set, and PolozkaSalda only when JeUhradaSalda is set.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

/// <summary>
/// Detail bankovní transakce
/// </summary>
[DataInfo("Detail bankovní transakce")]
public class DetailBankovniTransakce : DatovyObjekt
{
    /// <summary>
    /// Backing fields; each one is touched only by the accessors of its own property.
    /// </summary>
    private string _KonstantniSymbol;
    private string _SpecifickySymbol;
    private string _VariabilniSymbol;
    private DruhPohybuBanky _DP;
    private BankovniTransakce _Transakce;
    private PolozkaSaldokonta _PolozkaSalda;
    private decimal _Castka;
    private Cinnost _Cinnost;
    private int _CisloRadku;
    private decimal _DPHOdpocet;
    private decimal _DPHPovinnost;
    private bool _JeDPH;
    private bool _JeUhradaSalda;
    private PohybSaldokonta _PohybSaldokonta;
    private string _Poznamka;
    private SkupinaDPH _SkupinaDPH;
    private Stredisko _Stredisko;
    private string _Text;
    private Ucet _Ucet;
    private Zakazka _Zakazka;
    private decimal _Zaklad;

    public DetailBankovniTransakce(Session session) : base(session) { }

    /// <summary>
    /// Overrides the base to report that this type generates no GUID.
    /// </summary>
    public override bool GenerujeGUID => false;

    /// <summary>
    /// Prefers the text of the transaction's document, then the transaction's own text, and falls
    /// back to the base description when no transaction is set.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return (Transakce != null) ? (Transakce.Doklad != null) ? Transakce.Doklad.ThisString : Transakce.ThisString : base.DejKratkyPopis();
    }


    /// <summary>
    /// XPO pairs association ends by name, so "Transakce-Radky" must match the collection on the
    /// BankovniTransakce side.
    /// </summary>
    [AXBindable(nameof(Transakce))]
    [Association("Transakce-Radky")]
    public BankovniTransakce Transakce { get => GetMemberValue(nameof(Transakce), ref _Transakce); set => SetMemberValue(nameof(Transakce), value, ref _Transakce); }

    /// <summary>
    /// ShortDisplayName gives the compact caption "ř.".
    /// </summary>
    [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
    public int CisloRadku { get => GetMemberValue(nameof(CisloRadku), ref _CisloRadku); set => SetMemberValue(nameof(CisloRadku), value, ref _CisloRadku); }

    [AXBindable("DP")]
    public DruhPohybuBanky DP { get => GetMemberValue(nameof(DP), ref _DP); set => SetMemberValue(nameof(DP), value, ref _DP); }

    [AXBindable("Částka", "n2")]
    public decimal Castka { get => GetMemberValue(nameof(Castka), ref _Castka); set => SetMemberValue(nameof(Castka), value, ref _Castka); }

    [AXBindable("Činnost")]
    public Cinnost Cinnost { get => GetMemberValue(nameof(Cinnost), ref _Cinnost); set => SetMemberValue(nameof(Cinnost), value, ref _Cinnost); }


    /// <summary>
    /// Editable only when JeDPH is true, like Zaklad, DPHPovinnost and SkupinaDPH.
    /// </summary>
    [AXBindable("Odpocet", "n2")]
    public decimal DPHOdpocet { get => GetMemberValue(nameof(DPHOdpocet), ref _DPHOdpocet); set => SetMemberValue(nameof(DPHOdpocet), value, ref _DPHOdpocet); }

    [AXBindable("Povinnost", "n2")]
    public decimal DPHPovinnost { get => GetMemberValue(nameof(DPHPovinnost), ref _DPHPovinnost); set => SetMemberValue(nameof(DPHPovinnost), value, ref _DPHPovinnost); }

    /// <summary>
    /// Switches the four VAT properties between edit and view in the rights class.
    /// </summary>
    [AXBindable("DPH?")]
    public bool JeDPH { get => GetMemberValue(nameof(JeDPH), ref _JeDPH); set => SetMemberValue(nameof(JeDPH), value, ref _JeDPH); }

    /// <summary>
    /// Switches PolozkaSalda between edit and view in the rights class.
    /// </summary>
    [AXBindable("Úhrada salda?")]
    public bool JeUhradaSalda { get => GetMemberValue(nameof(JeUhradaSalda), ref _JeUhradaSalda); set => SetMemberValue(nameof(JeUhradaSalda), value, ref _JeUhradaSalda); }

    [AXBindable("VS")]
    public string VariabilniSymbol { get => GetMemberValue(nameof(VariabilniSymbol), ref _VariabilniSymbol); set => SetMemberValue(nameof(VariabilniSymbol), value, ref _VariabilniSymbol); }

    [AXBindable("SS")]
    public string SpecifickySymbol { get => GetMemberValue(nameof(SpecifickySymbol), ref _SpecifickySymbol); set => SetMemberValue(nameof(SpecifickySymbol), value, ref _SpecifickySymbol); }

    [AXBindable("KS")]
    public string KonstantniSymbol { get => GetMemberValue(nameof(KonstantniSymbol), ref _KonstantniSymbol); set => SetMemberValue(nameof(KonstantniSymbol), value, ref _KonstantniSymbol); }

    [AXBindable(nameof(PohybSaldokonta))]
    public PohybSaldokonta PohybSaldokonta { get => GetMemberValue(nameof(PohybSaldokonta), ref _PohybSaldokonta); set => SetMemberValue(nameof(PohybSaldokonta), value, ref _PohybSaldokonta); }

    /// <summary>
    /// NonPersistent, so the value lives only on the object in memory and is not saved to the
    /// database; it is editable only when JeUhradaSalda is true.
    /// </summary>
    [AXBindable("Saldokonto"), NonPersistent]
    public PolozkaSaldokonta PolozkaSalda { get => GetMemberValue(nameof(PolozkaSalda), ref _PolozkaSalda); set => SetMemberValue(nameof(PolozkaSalda), value, ref _PolozkaSalda); }

    /// <summary>
    /// Size(-1) maps to a text column of unlimited length.
    /// </summary>
    [AXBindable("Poznámka"), Size(-1)]
    public string Poznamka { get => GetMemberValue(nameof(Poznamka), ref _Poznamka); set => SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }

    [AXBindable("Skupina DPH")]
    public SkupinaDPH SkupinaDPH { get => GetMemberValue(nameof(SkupinaDPH), ref _SkupinaDPH); set => SetMemberValue(nameof(SkupinaDPH), value, ref _SkupinaDPH); }

    [AXBindable("Středisko")]
    public Stredisko Stredisko { get => GetMemberValue(nameof(Stredisko), ref _Stredisko); set => SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }

    [AXBindable(nameof(Text))]
    public string Text { get => GetMemberValue(nameof(Text), ref _Text); set => SetMemberValue(nameof(Text), value, ref _Text); }

    [AXBindable("Účet")]
    public Ucet Ucet { get => GetMemberValue(nameof(Ucet), ref _Ucet); set => SetMemberValue(nameof(Ucet), value, ref _Ucet); }

    [AXBindable("Zakázka")]
    public Zakazka Zakazka { get => GetMemberValue(nameof(Zakazka), ref _Zakazka); set => SetMemberValue(nameof(Zakazka), value, ref _Zakazka); }

    /// <summary>
    /// Editable only when JeDPH is true.
    /// </summary>
    [AXBindable("Základ", "n2")]
    public decimal Zaklad { get => GetMemberValue(nameof(Zaklad), ref _Zaklad); set => SetMemberValue(nameof(Zaklad), value, ref _Zaklad); }
}
