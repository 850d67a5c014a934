/*
 * Defines a stored subcontractor record and a validation proxy that keeps its linked Stroj in step
 * with it. The record's properties are read and written through GetMemberValue/SetMemberValue over
 * the private fields at the end of the class. Setting VykazujeJizdy to true can create a Stroj on
 * the spot. After that, SubdodavatelValidace.OnChanged copies the subcontractor's name into that
 * machine's Nazev and Zkratka whenever a property changes. PohybyPrace is the collection side of
 * the Subdodavatel-PohybyPrace association.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace;

[DataInfo("Subdodavatel")]
public class Subdodavatel : DatovyObjekt
{
    public Subdodavatel(Session session) : base(session) { }

    [AXBindable("Název")]
    public string Nazev { get { return GetMemberValue(nameof(Nazev), ref _Nazev); } set { SetMemberValue(nameof(Nazev), value, ref _Nazev); } }
    [AXBindable("Název (2)")]
    public string Nazev2 { get { return GetMemberValue(nameof(Nazev2), ref _Nazev2); } set { SetMemberValue(nameof(Nazev2), value, ref _Nazev2); } }
    [AXBindable("Subjekt")]
    public Subjekt Subjekt { get { return GetMemberValue(nameof(Subjekt), ref _Subjekt); } set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); } }
    [AXBindable("Stroj")]
    public Stroj Stroj { get { return GetMemberValue(nameof(Stroj), ref _Stroj); } set { SetMemberValue(nameof(Stroj), value, ref _Stroj); } }
    [AXBindable("Práce")]
    public PolozkaPrace Prace { get { return GetMemberValue(nameof(Prace), ref _Prace); } set { SetMemberValue(nameof(Prace), value, ref _Prace); } }
    [AXBindable("Typ práce")]
    public TypPrace TypPrace { get { return GetMemberValue(nameof(TypPrace), ref _TypPrace); } set { SetMemberValue(nameof(TypPrace), value, ref _TypPrace); } }
    [AXBindable("Zakázka")]
    public Zakazka Zakazka { get { return GetMemberValue(nameof(Zakazka), ref _Zakazka); } set { SetMemberValue(nameof(Zakazka), value, ref _Zakazka); } }
    [AXBindable("Pohyby")]
    [Association("Subdodavatel-PohybyPrace")]
    public XPCollection<PohybPrace> PohybyPrace { get { return GetCollection<PohybPrace>(nameof(PohybyPrace)); } }
    [AXBindable("Aktivní")]
    public bool Aktivni { get { return GetMemberValue(nameof(Aktivni), ref _Aktivni); } set { SetMemberValue(nameof(Aktivni), value, ref _Aktivni); } }
    /// <summary>
    /// The value is not stored on the subcontractor but on Stroj. The PersistentAlias repeats the
    /// getter's null check, so queries and filters give false for a subcontractor with no machine.
    /// </summary>
    [AXBindable("Kniha jízd")]
    [PersistentAlias("iif(Stroj is null, false, Stroj.VykazujeJizdy)")]
    public bool VykazujeJizdy
    {
        get {
            return Stroj?.VykazujeJizdy ?? false;
        }
        // Setting true when there is no machine first creates one named after the subcontractor
        // and marked CiziStroj. Setting false when there is no machine changes nothing on a Stroj.
        // ForceObjectSaving is called on every set, even when only Stroj was touched.
        set {
            if (value && Stroj is null)
            {
                Stroj = new Stroj(Session)
                {
                    Nazev = Nazev,
                    Zkratka = Nazev,
                    CiziStroj = true
                };
            }

            if (Stroj != null)
                Stroj.VykazujeJizdy = value;
            
            ForceObjectSaving();
        }
    }
    [AXBindable("Poznámka"), Size(SizeAttribute.Unlimited)]
    public string Poznamka { get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); } set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); } }
    [AXBindable("Cena náklad")]
    public decimal? CenaNaklad { get { return GetMemberValue(nameof(CenaNaklad), ref _CenaNaklad); } set { SetMemberValue(nameof(CenaNaklad), value, ref _CenaNaklad); } }
    [AXBindable("Cena výnos")]
    public decimal? CenaVynos { get { return GetMemberValue(nameof(CenaVynos), ref _CenaVynos); } set { SetMemberValue(nameof(CenaVynos), value, ref _CenaVynos); } }
    [AXBindable("Středisko")]
    public Stredisko Stredisko { get { return GetMemberValue(nameof(Stredisko), ref _Stredisko); } set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); } }

    /// <summary>
    /// The short description is only the name, so a null Nazev gives an empty string.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return $"{Nazev}";
    }

    string _Nazev;
    string _Nazev2;
    Subjekt _Subjekt;
    Stroj _Stroj;
    PolozkaPrace _Prace;
    TypPrace _TypPrace;
    Zakazka _Zakazka;
    bool _Aktivni;
    string _Poznamka;
    decimal? _CenaNaklad;
    decimal? _CenaVynos;
    Stredisko _Stredisko;
}

[AXProxy(typeof(Subdodavatel))]
public class SubdodavatelValidace : Validace<Subdodavatel>
{
    public SubdodavatelValidace(AXSpace dataSpace) : base(dataSpace) { }

    /// <summary>
    /// Runs on every change notification, but only PropertyChanged reasons with a machine attached
    /// rewrite Stroj. Renaming the subcontractor therefore renames its machine and marks it
    /// CiziStroj again, overwriting a name edited directly on the machine.
    /// </summary>
    public override void OnChanged(Subdodavatel data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);

        if(e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && data.Stroj != null)
        {
            data.Stroj.CiziStroj = true;
            data.Stroj.Zkratka = data.Nazev;
            data.Stroj.Nazev = data.Nazev;
        }
    }

    /// <summary>
    /// A new collection is built on each read, and only Nazev and VykazujeJizdy are listed for
    /// validation.
    /// </summary>
    public override Collection<string> PropertiesToValidate => new Collection<string>() { nameof(Subdodavatel.Nazev), nameof(Subdodavatel.VykazujeJizdy) };
}
