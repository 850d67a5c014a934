/*
 * Persistent group of rows on an issued invoice, together with a data rule that keeps it in step
 * with its invoice. The group belongs to one FakturaVystavena and has a number, optional text and
 * note, an optional source document, and a DL alias that exposes that source only when it is a
 * delivery note. The rule unlinks a delivery-note source on refresh. On property changes it
 * revalidates the invoice and numbers a newly attached group after the highest existing number.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Skupina řádků faktury vystavené")]
public class SkupinaFakturyVystavene : DatovyObjekt
{
    public SkupinaFakturyVystavene(Session session) : base(session) { }

    /// <summary>
    /// Unlike the workflow code list, these groups do not ask for a generated GUID.
    /// </summary>
    public override bool GenerujeGUID => false;

    FakturaVystavena _Faktura;
    [Association("FV-SkupinyFV"), AXBindable("Faktura")]
    public FakturaVystavena Faktura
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

    string? _Text;
    [AXBindable("Text")]
    public string? Text
    {
        get { return GetMemberValue(nameof(Text), ref _Text); }
        set { SetMemberValue(nameof(Text), value, ref _Text); }
    }

    string? _Poznamka;
    [AXBindable("Poznámka")]
    [Size(-1)]
    public string? Poznamka
    {
        get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
        set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
    }

    Doklad? _Podklad;
    [AXBindable("Podklad")]
    public Doklad? Podklad
    {
        get { return GetMemberValue(nameof(Podklad), ref _Podklad); }
        set { SetMemberValue(nameof(Podklad), value, ref _Podklad); }
    }

    /// <summary>
    /// IsExactType matches only DodaciList itself, not a derived type; any other source gives null.
    /// </summary>
    [AXBindable("DL")]
    [PersistentAlias("Iif(IsExactType(Podklad,'Alvilia.Aplikace.DodaciList'), Podklad, null)")]
    public DodaciList? DL => AXEvaluateAlias<DodaciList?>();

    public override string DejKratkyPopis()
    {
        // A source document takes priority over Text in the short description.
        if (Podklad != null)
            return $"Dle {Podklad.ThisString}";
        else
            return Text!;
    }
}

[AXProxy(typeof(SkupinaFakturyVystavene))]
public class SkupinaFakturyVystaveneValidace : AXDataRule<SkupinaFakturyVystavene>
{
    public SkupinaFakturyVystaveneValidace(AXSpace dataSpace) : base(dataSpace) { }

    public override void OnChanged(SkupinaFakturyVystavene data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);

        if (e.Reason == IAXObjectChangedReasonEnum.RefreshedObjects)
        {
            // On refresh a delivery-note source has its SkupinaFaktury cleared; no extra
            // validation of the group is forced here.
            if (data.Podklad is DodaciList dl)
            {
                dl.SkupinaFaktury = null;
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

            // Numbering applies only to a new, not deleted group when Faktura is set. It takes the
            // highest existing number plus one, so numbers 3 and 7 give 8 and an empty invoice
            // gives 1.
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
                nameof(SkupinaFakturyVystavene.Faktura)
            };
        }
    }
}
