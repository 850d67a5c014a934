/*
 * Defines a task type: code, name, description, a delayed unlimited-length body marked Sablona,
 * two quantity flags, and the work types linked through TypUkoluPrace records.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Typ úkolu")]
public class TypUkolu : DatovyObjekt
{
    private string _Kod;
    private string _Nazev;

    public TypUkolu(Session session) : base(session) { }

    [AXBindable("Kód")]
    public string Kod { get => GetMemberValue(ref _Kod); set => SetMemberValue(value, ref _Kod); }

    [AXBindable("Název")]
    public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(value, ref _Nazev); }

    [AXBindable("Popis")]
    public string Popis { get => GetMemberValue<string>(); set => SetMemberValue(value); }

    [Sablona]
    [AXBindable("Tělo", Delayed = true)]
    [Size(SizeAttribute.Unlimited)]
    [Delayed]
    public string Text { get => GetDelayedPropertyValue<string>(); set => SetDelayedPropertyValue(value); }

    [AXBindable("Požadovat dodat množství")]
    public bool PozadovatDodatMnozstvi { get => GetMemberValue<bool>(); set => SetMemberValue(value); }

    [AXBindable("Fakturovat zadané množství")]
    public bool FakturovatMnozstvi { get => GetMemberValue<bool>(); set => SetMemberValue(value); }

    /// <summary>
    /// Other end of the TypUkolu-TypUkoluPrace association. A TypUkoluPrace pointing at this task
    /// type appears in this collection.
    /// </summary>
    [Association("TypUkolu-TypUkoluPrace")]
    public XPCollection<TypUkoluPrace> TypyPrace { get => GetCollection<TypUkoluPrace>(); }

    /// <summary>
    /// Joins code and name with a space. For example, Kod 'U1' and Nazev 'Oprava' give 'U1 Oprava',
    /// and a null part becomes empty.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return string.Format("{0} {1}", Kod, Nazev);

    }
}
