/*
 * Persistent group of rows on a received invoice, together with a data rule that keeps it in step
 * with its invoice. The group belongs to one FakturaDosla through an association and has a number,
 * text, note and an optional source document. The rule reacts to object changes. On a refresh it
 * unlinks a delivery note used as the source. On property changes it revalidates the invoice and
 * numbers a newly attached group after the highest existing number.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace;

[DataInfo("Skupina řádků faktury došlé")]
public class SkupinaFakturyDosle : DatovyObjekt
{
    public SkupinaFakturyDosle(Session session) : base(session) { }

    FakturaDosla _Faktura;
    /// <summary>
    /// The other end of this association is the invoice's Skupiny collection, which the numbering
    /// rule reads.
    /// </summary>
    [Association("FD-SkupinyFD"), AXBindable("Faktura")]
    public FakturaDosla Faktura
    {
        get { return GetMemberValue(nameof(Faktura), ref _Faktura); }
        set { SetMemberValue(nameof(Faktura), value, ref _Faktura); }
    }

    int _CisloSkupiny;
    [AXBindable("Řádek")]
    public int CisloSkupiny
    {
        get { return GetMemberValue(nameof(CisloSkupiny), ref _CisloSkupiny); }
        set { SetMemberValue(nameof(CisloSkupiny), value, ref _CisloSkupiny); }
    }

    string _Text;
    [AXBindable("Text")]
    public string Text
    {
        get { return GetMemberValue(nameof(Text), ref _Text); }
        set { SetMemberValue(nameof(Text), value, ref _Text); }
    }

    string _Poznamka;
    [AXBindable("Poznámka")]
    [Size(-1)]
    public string Poznamka
    {
        get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
        set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
    }

    /// <summary>
    /// Marked NeKopirovat, so the source document is left behind when the group is copied.
    /// </summary>
    Doklad _Podklad;
    [AXBindable("Podklad")]
    [NeKopirovat]
    public Doklad Podklad
    {
        get { return GetMemberValue(nameof(Podklad), ref _Podklad); }
        set { SetMemberValue(nameof(Podklad), value, ref _Podklad); }
    }

    public override string DejKratkyPopis()
    {
        // A source document takes priority over Text in the short description.
        if (Podklad != null)
            return $"Dle {Podklad.ThisString}";
        else
            return Text;
    }
}

[AXProxy(typeof(SkupinaFakturyDosle))]
public class SkupinaFakturyDosleValidace : AXDataRule<SkupinaFakturyDosle>
{
    public SkupinaFakturyDosleValidace(AXSpace dataSpace) : base(dataSpace) { }

    public override void OnChanged(SkupinaFakturyDosle data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);

        // On refresh a delivery-note source has its SkupinaFaktury cleared, and the group is then
        // validated again.
        if (e.Reason == IAXObjectChangedReasonEnum.RefreshedObjects)
        {
            if (data.Podklad is DodaciList dl)
            {
                dl.SkupinaFaktury = null;
                data.ForceObjectValidation();
            }
        }
        else if (e.Reason == IAXObjectChangedReasonEnum.AfterSetPropertyValue)
        {
            // Any property change revalidates the parent invoice, so checks across all its groups
            // run again.
            if (data.Faktura != null)
            {
                data.Faktura.ForceObjectValidation();
            }

            // Numbers are assigned only for a new, not deleted group when Faktura is set. They use
            // the maximum, not the count, so gaps are not refilled: numbers 1, 2, 4 give 5, and an
            // empty invoice gives 1.
            if (e.PropertyName == nameof(data.Faktura) && data.IsNew && !data.IsDeleted)
            {
                if (data.Faktura != null)
                {
                    int max = 0;
                    if (data.Faktura.Skupiny.Count > 0)
                        max = data.Faktura.Skupiny.Max(x => x.CisloSkupiny);

                    data.CisloSkupiny = max + 1;
                }
            }
        }
    }

    /// <summary>
    /// Only changes to Faktura trigger this rule's validation.
    /// </summary>
    public override Collection<string> PropertiesToValidate
    {
        get
        {
            return new Collection<string>()
            {
                nameof(SkupinaFakturyDosle.Faktura)
            };
        }
    }
}
