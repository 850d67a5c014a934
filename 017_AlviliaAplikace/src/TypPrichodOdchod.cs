/*
 * Defines the attendance-type code list. Each record carries a short code, separate labels for
 * arrival and departure, a DruhDoby kind, colour, order and an optional link to a PolozkaPrace.
 * The static KodTypu... strings hold the codes of the known types. The nested FieldsClass, with
 * its cached Fields instance, gives typed OperandProperty handles for building criteria over these
 * properties.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Typ docházky")]
[Ciselnik]
public class TypPrichodOdchod : DatovyObjekt
{
    public TypPrichodOdchod(Session session) : base(session) { }

    /// <summary>
    /// These are the codes of the built-in types, and each fits the two-character limit on Kod.
    /// </summary>
    public static string KodTypuSmena = "SM";
    public static string KodTypuPochuzka = "SO";
    public static string KodTypuObed = "OB";
    public static string KodTypuLekar = "L";
    public static string KodTypuSluzebniCesta = "SC";
    public static string KodTypuSoukrome = "SK";
    /// <summary>
    /// Builds criteria operands by name. GetNestedName prefixes each name with the path given to
    /// the constructor, so an instance made for a reference property yields nested property paths.
    /// </summary>
    public class FieldsClass : PersistentBase.FieldsClass
    {
        public FieldsClass() { }
        public FieldsClass(string propertyName) : base(propertyName) { }

        public OperandProperty Kod => new OperandProperty(GetNestedName(nameof(Kod)));
        public OperandProperty Nazev => new OperandProperty(GetNestedName(nameof(Nazev)));
        public OperandProperty NazevPrichod => new OperandProperty(GetNestedName(nameof(NazevPrichod)));
        public OperandProperty NazevOdchod => new OperandProperty(GetNestedName(nameof(NazevOdchod)));
        public OperandProperty DruhDoby => new OperandProperty(GetNestedName(nameof(DruhDoby)));
        public OperandProperty Barva => new OperandProperty(GetNestedName(nameof(Barva)));
        public OperandProperty Poradi => new OperandProperty(GetNestedName(nameof(Poradi)));
    }
    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public static FieldsClass Fields => _Fields ??= new();


    /// <summary>
    /// Stored with a size of 2, so codes longer than two characters do not fit the column.
    /// </summary>
    [AXBindable("Kód")]
    [Size(2)]
    public string Kod { get { return GetMemberValue(nameof(Kod), ref _Kod); } set { SetMemberValue(nameof(Kod), value, ref _Kod); } }
    [AXBindable("Název")]
    public string Nazev { get { return GetMemberValue(nameof(Nazev), ref _Nazev); } set { SetMemberValue(nameof(Nazev), value, ref _Nazev); } }
    [AXBindable("Název příchod")]
    public string NazevPrichod { get { return GetMemberValue(nameof(NazevPrichod), ref _NazevPrichod); } set { SetMemberValue(nameof(NazevPrichod), value, ref _NazevPrichod); } }
    [AXBindable("Název odchod")]
    public string NazevOdchod { get { return GetMemberValue(nameof(NazevOdchod), ref _NazevOdchod); } set { SetMemberValue(nameof(NazevOdchod), value, ref _NazevOdchod); } }
    /// <summary>
    /// Backed by the field named _Produkt, which holds a PolozkaPrace.
    /// </summary>
    [AXBindable("Vazba na práci")]
    public PolozkaPrace Prace { get { return GetMemberValue(nameof(Prace), ref _Produkt); } set { SetMemberValue(nameof(Prace), value, ref _Produkt); } }
    [AXBindable("DruhDoby")]
    public DruhPracovniDobyEnum DruhDoby { get { return GetMemberValue(nameof(DruhDoby), ref _DruhDoby); } set { SetMemberValue(nameof(DruhDoby), value, ref _DruhDoby); } }
    [AXBindable("Barva")]
    public int? Barva { get { return GetMemberValue(nameof(Barva), ref _Barva); } set { SetMemberValue(nameof(Barva), value, ref _Barva); } }
    [AXBindable("Pořadí")]
    public int Poradi { get { return GetMemberValue(nameof(Poradi), ref _Poradi); } set { SetMemberValue(nameof(Poradi), value, ref _Poradi); } }

    public override string DejKratkyPopis()
    {
        return $"{Nazev}";
    }

    PolozkaPrace _Produkt;
    int _Poradi;
	DruhPracovniDobyEnum _DruhDoby;
	int? _Barva;
	string _Kod;
	string _NazevOdchod;
	string _NazevPrichod;
	string _Nazev;

    /// <summary>
    /// The new modifier hides an inherited member of the same name; this field caches the
    /// FieldsClass of this type.
    /// </summary>
    new static FieldsClass _Fields;
}
