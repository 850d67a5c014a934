/*
 * Defines an event activity that adds nothing to Aktivita, plus its metadata, whose default image
 * is 'Today'.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Událost")]
public class Udalost : Aktivita
{
    public Udalost(Session session) : base(session) { }
    public override void AfterConstruction()
    {
        base.AfterConstruction();
    }
}

[AXProxy(typeof(Udalost))]
public class UdalostMetaData : AktivitaMetaData<Udalost>
{
    public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
    {
        // Unlike the phone-call metadata, this also treats an empty or whitespace-only name as no
        // property.
        if (string.IsNullOrWhiteSpace(propertyName))
            return "Today";
        else
            return base.GetImageName(propertyName, data);
    }
}
