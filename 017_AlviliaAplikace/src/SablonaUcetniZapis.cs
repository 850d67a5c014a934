/*
 * Holds one accounting entry of a SablonaObecnyUcetniDoklad template as a DatovyObjekt in an XPO
 * Session. Each entry records an entry number, row number, account, side, amount, currency, note
 * and analytic references. Values pass through GetMemberValue and SetMemberValue on backing
 * fields. Nothing here checks balance or numbering, so code that reads these rows must handle any
 * gaps, duplicates or one-sided entries itself.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Šablona účetní zápis")]
public class SablonaUcetniZapis : DatovyObjekt
{
    public SablonaUcetniZapis(Session session) : base(session) { }

    SablonaObecnyUcetniDoklad _Sablona;
    /// <summary>
    /// XPO pairs this end with the template's collection by the exact string
    /// "SablonaUD-RadkySablonyUZ".
    /// </summary>
    [Association("SablonaUD-RadkySablonyUZ"), AXBindable(nazev: "Šablona")]
    public SablonaObecnyUcetniDoklad Sablona
    {
        get
        {
            return GetMemberValue(ref _Sablona);
        }
        set
        {
            SetMemberValue(value, ref _Sablona);
        }
    }

    /// <summary>
    /// Zapis and Radek are plain ints starting at 0. Nothing here makes them unique, so two rows
    /// can share Zapis 1, Radek 1.
    /// </summary>
    int _Zapis;
    [AXBindable(nazev: "Zápis")]
    public int Zapis
    {
        get
        {
            return GetMemberValue(ref _Zapis);
        }
        set
        {
            SetMemberValue(value, ref _Zapis);
        }
    }
    int _Radek;
    [AXBindable(nazev: "Řádek")]
    public int Radek
    {
        get
        {
            return GetMemberValue(ref _Radek);
        }
        set
        {
            SetMemberValue(value, ref _Radek);
        }
    }

    Ucet _Ucet;
    [AXBindable(nazev: "Účet")]
    public Ucet Ucet
    {
        get
        {
            return GetMemberValue(ref _Ucet);
        }
        set
        {
            SetMemberValue(value, ref _Ucet);
        }
    }

    /// <summary>
    /// Enum side of the account turnover; a new row holds the enum's zero value until set.
    /// </summary>
    StranaObratuUctuEnum _Strana;
    [AXBindable(nazev: "Strana")]
    public StranaObratuUctuEnum Strana
    {
        get
        {
            return GetMemberValue(ref _Strana);
        }
        set
        {
            SetMemberValue(value, ref _Strana);
        }
    }

    /// <summary>
    /// The decimal amount has no sign check, and it is kept alongside a separate Mena reference
    /// that may be null.
    /// </summary>
    decimal _Castka;
    [AXBindable(nazev: "Částka")]
    public decimal Castka
    {
        get
        {
            return GetMemberValue(ref _Castka);
        }
        set
        {
            SetMemberValue(value, ref _Castka);
        }
    }

    Mena _Mena;
    [AXBindable(nazev: "Měna")]
    public Mena Mena
    {
        get
        {
            return GetMemberValue(ref _Mena);
        }
        set
        {
            SetMemberValue(value, ref _Mena);
        }
    }

    /// <summary>
    /// The field is named _Text but backs the Poznamka property, so any lookup by member name must
    /// use Poznamka.
    /// </summary>
    string _Text;
    [AXBindable(nazev: "Poznámka")]
    public string Poznamka
    {
        get
        {
            return GetMemberValue(ref _Text);
        }
        set
        {
            SetMemberValue(value, ref _Text);
        }
    }

    /// <summary>
    /// Stredisko, Cinnost and Zakazka are nullable references stored without validation.
    /// </summary>
    Stredisko _Stredisko;
    [AXBindable(nazev: "Středisko")]
    public Stredisko Stredisko
    {
        get
        {
            return GetMemberValue(ref _Stredisko);
        }
        set
        {
            SetMemberValue(value, ref _Stredisko);
        }
    }

    Cinnost _Cinnost;
    [AXBindable(nazev: "Činnost")]
    public Cinnost Cinnost
    {
        get
        {
            return GetMemberValue(ref _Cinnost);
        }
        set
        {
            SetMemberValue(value, ref _Cinnost);
        }
    }

    Zakazka _Zakazka;
    [AXBindable(nazev: "Zakázka")]
    public Zakazka Zakazka
    {
        get
        {
            return GetMemberValue(ref _Zakazka);
        }
        set
        {
            SetMemberValue(value, ref _Zakazka);
        }
    }
}
