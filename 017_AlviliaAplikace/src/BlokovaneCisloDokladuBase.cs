/*
 * Abstract non-persistent base for a blocked document number, holding the number, its series and
 * template plus a transient link to a BlokovaneCisloDokladu. Releasing the number is handed off to
 * a static method on that class, which receives this object.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

/// <summary>
/// Abstraktní základ pro blokované číslo dokladu.
/// </summary>
[DataInfo("Blokované číslo dokladu")]
[NonPersistent]
public abstract class BlokovaneCisloDokladuBase : DatovyObjekt, IBlokovaneCislo
{
    public BlokovaneCisloDokladuBase(Session session) : base(session) { }

    /// <summary>
    /// Plain field access without GetMemberValue or SetMemberValue, so assigning it raises no
    /// member change tracking.
    /// </summary>
    [NonPersistent]
    public BlokovaneCisloDokladu BlokovaneCislo
    {
        get => _BlokovaneCislo;
        set => _BlokovaneCislo = value;
    }
    private BlokovaneCisloDokladu _BlokovaneCislo;

    [AXBindable("Šablona"), NeKopirovat]
    public SablonaDokladu Sablona
       {
        get => GetMemberValue(nameof(Sablona), ref _Sablona);
        set
        {
            // A null template is stored without touching NotifyReasons.
            if (value != null)
                value.NotifyReasons = IAXObjectChangedReasonEnum.Count; // Bez notifikace
            SetMemberValue(nameof(Sablona), value, ref _Sablona);
        }
    }
    private SablonaDokladu _Sablona;

    /// <summary>
    /// The unique index also covers Rada, so the same number may repeat only across different
    /// series.
    /// </summary>
    [Indexed("Rada", Unique = true), AXBindable("Číslo", "f0"), NeKopirovat]
    public long Cislo
    {
        get => GetMemberValue(nameof(Cislo), ref _Cislo);
        set => SetMemberValue(nameof(Cislo), value, ref _Cislo);
    }
    private long _Cislo;

    [AXBindable("Řada"), NeKopirovat, DoNotAutoGenerate]
    public RadaDokladu Rada
    {
        get => GetMemberValue(nameof(Rada), ref _Rada);
        set => SetMemberValue(nameof(Rada), value, ref _Rada);
    }
    private RadaDokladu _Rada;

    public void OdblokujCislo(bool vTransakci = false)
    {
        // Passes this object itself; vTransakci defaults to false.
        BlokovaneCisloDokladu.OdblokujCislo(this, vTransakci);
    }
}
