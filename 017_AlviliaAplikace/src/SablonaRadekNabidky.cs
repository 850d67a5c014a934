/*
 * Holds one line of a SablonaNabidka template as a DatovyObjekt in an XPO Session, written with a
 * file-scoped namespace. It stores a stock location, product, two text fields, quantity and price.
 * Every property reads and writes its backing field only through GetMemberValue and
 * SetMemberValue.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Šablona řádek nabídky")]
public class SablonaRadekNabidky : DatovyObjekt
{
    public SablonaRadekNabidky(Session session) : base(session) { }

    SablonaNabidka _Sablona;
    /// <summary>
    /// This association string differs in pattern from the other template lines; it must match the
    /// one on SablonaNabidka's collection end exactly, or XPO cannot pair them.
    /// </summary>
    [Association("SablonaNabidka-RadekNabidky"), AXBindable(nazev: "Šablona")]
    public SablonaNabidka Sablona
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
    /// Sklad is kept independently of Produkt; nothing here checks that the product belongs to that
    /// store.
    /// </summary>
    Sklad _Sklad;
    [AXBindable(nazev: "Sklad")]
    public Sklad Sklad
    {
        get
        {
            return GetMemberValue(ref _Sklad);
        }
        set
        {
            SetMemberValue(value, ref _Sklad);
        }
    }

    Produkt _Produkt;
    [AXBindable(nazev: "Produkt")]
    public Produkt Produkt
    {
        get
        {
            return GetMemberValue(ref _Produkt);
        }
        set
        {
            SetMemberValue(value, ref _Produkt);
        }
    }

    /// <summary>
    /// Text1 and Text2 are two separate free strings that default to null.
    /// </summary>
    string _Text1;
    [AXBindable(nazev: "Název")]
    public string Text1
    {
        get
        {
            return GetMemberValue(ref _Text1);
        }
        set
        {
            SetMemberValue(value, ref _Text1);
        }
    }

    string _Text2;
    [AXBindable(nazev: "Název 2")]
    public string Text2
    {
        get
        {
            return GetMemberValue(ref _Text2);
        }
        set
        {
            SetMemberValue(value, ref _Text2);
        }
    }

    /// <summary>
    /// A float quantity against a decimal price; combining them needs an explicit cast.
    /// </summary>
    float _Mnozstvi;
    [AXBindable(nazev: "Množství")]
    public float Mnozstvi
    {
        get
        {
            return GetMemberValue(ref _Mnozstvi);
        }
        set
        {
            SetMemberValue(value, ref _Mnozstvi);
        }
    }

    decimal _Cena;
    [AXBindable(nazev: "Cena")]
    public decimal Cena
    {
        get
        {
            return GetMemberValue(ref _Cena);
        }
        set
        {
            SetMemberValue(value, ref _Cena);
        }
    }

}
