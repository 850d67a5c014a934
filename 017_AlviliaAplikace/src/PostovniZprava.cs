/*
 * An activity holding an EvidencniCislo string, a Smer direction and a PostovniAdresa reference. A
 * newly created message gets its own address object in the same session straight after
 * construction, so callers can fill Adresa fields without creating it first. Objects loaded from
 * storage keep the address they were saved with.
 */
using DevExpress.Xpo;
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Poštovní zpráva
/// </summary>
[DataInfo("Poštovní zpráva")]
public class PostovniZprava
    : Aktivita
{
    

    #region Konstruktory


    public PostovniZprava(Session session) : base(session)
    {


    }


    /// <summary>
    /// The base initialisation runs first, then the address is created in this object's Session so
    /// both are saved by the same unit of work. XPO calls AfterConstruction only for new objects,
    /// not for loaded ones.
    /// </summary>
    public override void AfterConstruction()
    {
        base.AfterConstruction();
        Adresa = new PostovniAdresa(Session);
    }


    #endregion
    #region Vlastnosti


    private string _EvidencniCislo;
    private SmerPostyEnum _Smer;

    private PostovniAdresa _Adresa;


    /// <summary>
    /// Číslo pošty
    /// </summary>
    [AXBindable("Ev. číslo")]
    public string EvidencniCislo
    {
        get
        {
            return GetMemberValue(nameof(EvidencniCislo), ref _EvidencniCislo);
        }
        set
        {
            SetMemberValue(nameof(EvidencniCislo), value, ref _EvidencniCislo);
        }
    }


    #region Vazby


    [AXBindable("Adresa")]
    [PevnaVazba]
    public PostovniAdresa Adresa
    {
        get
        {
            return GetMemberValue(nameof(Adresa), ref _Adresa);
        }
        set
        {
            SetMemberValue(nameof(Adresa), value, ref _Adresa);
        }
    }


    #endregion
    /// <summary>
    /// Směr pošty
    /// </summary>
    [AXBindable("Směr")]
    public SmerPostyEnum Smer
    {
        get
        {
            return GetMemberValue(nameof(Smer), ref _Smer);
        }
        set
        {
            SetMemberValue(nameof(Smer), value, ref _Smer);
        }
    }


    #endregion
}
