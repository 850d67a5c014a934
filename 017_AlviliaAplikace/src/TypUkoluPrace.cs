/*
 * Links one task type to one work item, holding one side each of the TypUkolu-TypUkoluPrace and
 * Prace-TypUkoluPrace associations.
 */
using Torravio.Framework;
using DevExpress.Xpo;


namespace Alvilia.Aplikace;

[DataInfo("Typ úkolu – typ práce")]
public class TypUkoluPrace : DatovyObjekt
{

    private TypUkolu _TypUkolu;
    private PolozkaPrace _Prace;

    public TypUkoluPrace(Session session) : base(session)
    {
    }



    [Association("TypUkolu-TypUkoluPrace")]
    [AXBindable("Typ úkolu")]
    public TypUkolu TypUkolu
    {
        get => GetMemberValue(ref _TypUkolu); set => SetMemberValue(value, ref _TypUkolu);
    }

    [Association("Prace-TypUkoluPrace")]
    [AXBindable("Typ práce")]
    public PolozkaPrace Prace
    {
        get => GetMemberValue(ref _Prace); set => SetMemberValue(value, ref _Prace);
    }

    public override string DejKratkyPopis()
    {
        // A missing side contributes an empty string. For example, no TypUkolu and Prace code 'P7'
        // give ' – P7'.
        return TypUkolu?.Kod + " – " + Prace?.Kod;

    }

}
