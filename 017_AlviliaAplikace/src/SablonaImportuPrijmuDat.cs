/*
 * Persistent template that stores the settings for one kind of file import. It holds the document
 * type, file type, encoding and localization, and how products are paired and whether they are
 * created. It also holds string settings labelled as fields for quantity, price, discount, note,
 * order, centre and delivery date, plus a count of rows to skip. The class has no logic of its
 * own. Each property keeps a private backing field and reads and writes it through GetMemberValue
 * and SetMemberValue, keyed by nameof so the member name always matches the property name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Šablona importu příjmu dat")]
public class SablonaImportuPrijmuDat : DatovyObjekt
{
    /// <summary>
    /// The XPO session is required so the object can be loaded and saved in that session.
    /// </summary>
    public SablonaImportuPrijmuDat(Session session) : base(session) { }

    /// <summary>
    /// Nullable, so a template can exist before a document type is chosen.
    /// </summary>
    DataInfo? _TypDokladu;
    [AXBindable("Typ dokladu")]
    public DataInfo? TypDokladu
    {
        get { return GetMemberValue(nameof(TypDokladu), ref _TypDokladu); }
        set { SetMemberValue(nameof(TypDokladu), value, ref _TypDokladu); }
    }

    /// <summary>
    /// False by default on a new template; nothing in this class reads it.
    /// </summary>
    bool _ZakladatProdukt;
    [AXBindable("Zakládat produkt")]
    public bool ZakladatProdukt
    {
        get { return GetMemberValue(nameof(ZakladatProdukt), ref _ZakladatProdukt); }
        set { SetMemberValue(nameof(ZakladatProdukt), value, ref _ZakladatProdukt); }
    }

    /// <summary>
    /// Plain string with no validation here; null is stored as is.
    /// </summary>
    string? _ProduktPodle;
    [AXBindable("Produkt podle")]
    public string? ProduktPodle
    {
        get { return GetMemberValue(nameof(ProduktPodle), ref _ProduktPodle); }
        set { SetMemberValue(nameof(ProduktPodle), value, ref _ProduktPodle); }
    }

    /// <summary>
    /// The only property marked with Kopirovat, and it is shown under the short name MS.
    /// </summary>
    MaterialovaSkupina? _MS;
    [AXBindable("Materiálová skupina", ShortDisplayName = "MS")]
    [Kopirovat(1)]
    public MaterialovaSkupina? MS
    {
        get { return GetMemberValue(nameof(MS), ref _MS); }
        set { SetMemberValue(nameof(MS), value, ref _MS); }
    }

    /// <summary>
    /// An enum property starts at the enum's zero value on a new template.
    /// </summary>
    TypSouboruImportuEnum _TypSouboru;
    [AXBindable("Typ souboru")]
    public TypSouboruImportuEnum TypSouboru
    {
        get { return GetMemberValue(nameof(TypSouboru), ref _TypSouboru); }
        set { SetMemberValue(nameof(TypSouboru), value, ref _TypSouboru); }
    }

    Subjekt? _Subjekt;
    [AXBindable("Subjekt")]
    public Subjekt? Subjekt
    {
        get { return GetMemberValue(nameof(Subjekt), ref _Subjekt); }
        set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }
    }

    /// <summary>
    /// Stored as free text; this class does not check that it names a real encoding.
    /// </summary>
    string? _Kodovani;
    [AXBindable("Kódování")]
    public string? Kodovani
    {
        get { return GetMemberValue(nameof(Kodovani), ref _Kodovani); }
        set { SetMemberValue(nameof(Kodovani), value, ref _Kodovani); }
    }

    string? _Lokalizace;
    [AXBindable("Lokalizace")]
    public string? Lokalizace
    {
        get { return GetMemberValue(nameof(Lokalizace), ref _Lokalizace); }
        set { SetMemberValue(nameof(Lokalizace), value, ref _Lokalizace); }
    }

    string? _Nazev;
    [AXBindable("Název")]
    public string? Nazev
    {
        get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
        set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
    }

    /// <summary>
    /// Chooses the pairing mode, while ParovaciPole holds the string setting labelled as the
    /// pairing field.
    /// </summary>
    TypParovaniProduktuEnum _TypParovani;
    [AXBindable("Typ párování")]
    public TypParovaniProduktuEnum TypParovani
    {
        get { return GetMemberValue(nameof(TypParovani), ref _TypParovani); }
        set { SetMemberValue(nameof(TypParovani), value, ref _TypParovani); }
    }

    string? _ParovaciPole;
    [AXBindable("Párovací pole")]
    public string? ParovaciPole
    {
        get { return GetMemberValue(nameof(ParovaciPole), ref _ParovaciPole); }
        set { SetMemberValue(nameof(ParovaciPole), value, ref _ParovaciPole); }
    }

    /// <summary>
    /// Like the other Pole properties, a nullable string that may stay unset.
    /// </summary>
    string? _PoleMnozstvi;
    [AXBindable("Pole množství")]
    public string? PoleMnozstvi
    {
        get { return GetMemberValue(nameof(PoleMnozstvi), ref _PoleMnozstvi); }
        set { SetMemberValue(nameof(PoleMnozstvi), value, ref _PoleMnozstvi); }
    }

    string? _PoleCena;
    [AXBindable("Pole cena")]
    public string? PoleCena
    {
        get { return GetMemberValue(nameof(PoleCena), ref _PoleCena); }
        set { SetMemberValue(nameof(PoleCena), value, ref _PoleCena); }
    }

    string? _PoleSleva;
    [AXBindable("Pole sleva")]
    public string? PoleSleva
    {
        get { return GetMemberValue(nameof(PoleSleva), ref _PoleSleva); }
        set { SetMemberValue(nameof(PoleSleva), value, ref _PoleSleva); }
    }

    string? _PolePoznamka;
    [AXBindable("Pole poznámka")]
    public string? PolePoznamka
    {
        get { return GetMemberValue(nameof(PolePoznamka), ref _PolePoznamka); }
        set { SetMemberValue(nameof(PolePoznamka), value, ref _PolePoznamka); }
    }

    string? _PoleZakazka;
    [AXBindable("Pole zakázka")]
    public string? PoleZakazka
    {
        get { return GetMemberValue(nameof(PoleZakazka), ref _PoleZakazka); }
        set { SetMemberValue(nameof(PoleZakazka), value, ref _PoleZakazka); }
    }

    string? _PoleStredisko;
    [AXBindable("Pole středisko")]
    public string? PoleStredisko
    {
        get { return GetMemberValue(nameof(PoleStredisko), ref _PoleStredisko); }
        set { SetMemberValue(nameof(PoleStredisko), value, ref _PoleStredisko); }
    }

    /// <summary>
    /// Labelled as the delivery-date field and stored as text, not as a date.
    /// </summary>
    string? _PoleTerminDodani;
    [AXBindable("Pole termín dodání")]
    public string? PoleTerminDodani
    {
        get { return GetMemberValue(nameof(PoleTerminDodani), ref _PoleTerminDodani); }
        set { SetMemberValue(nameof(PoleTerminDodani), value, ref _PoleTerminDodani); }
    }

    /// <summary>
    /// Shown with the label Přeskočit řádků; defaults to 0 and has no lower or upper bound here.
    /// </summary>
    int _PreskocitUdaju;
    [AXBindable("Přeskočit řádků")]
    public int PreskocitUdaju
    {
        get { return GetMemberValue(nameof(PreskocitUdaju), ref _PreskocitUdaju); }
        set { SetMemberValue(nameof(PreskocitUdaju), value, ref _PreskocitUdaju); }
    }
    
}
