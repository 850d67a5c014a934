/*
 * Persists a link object joining one ZamestnanecNemocenska record to one VREPZprava message. Both
 * references are XPO associations, so each end can list these link objects under the matching
 * association name.
 */
using DevExpress.Xpo;
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Nemocenská VREP
/// </summary>
[DataInfo("Nemocenská VREP")]
public class NemocenskaVREP
    : DatovyObjekt
{
    

    #region Konstruktory


    public NemocenskaVREP(Session session) : base(session)
    {


    }


    #endregion
    #region Vlastnosti


    private ZamestnanecNemocenska _Nemocenska;
    private VREPZprava _ZpravaVREPu;



    #region Vazby


    /// <summary>
    /// XPO pairs this reference with the collection on ZamestnanecNemocenska that uses the same
    /// association string, so the two names must stay identical.
    /// </summary>
    [Association("ZamestnanecNemocenska-ZpravyVREPuNemocenska")]
    [AXBindable("Nemocenská - NemocenskaVREP")]
    public ZamestnanecNemocenska Nemocenska
    {
        get
        {
            return GetMemberValue(nameof(Nemocenska), ref _Nemocenska);
        }
        set
        {
            SetMemberValue(nameof(Nemocenska), value, ref _Nemocenska);
        }
    }


    [Association("VREPZprava-NemocenkeZpravyVREPu")]
    [AXBindable("ZprávaVREPu - NemocenkaVREP")]
    public VREPZprava ZpravaVREPu
    {
        get
        {
            return GetMemberValue(nameof(ZpravaVREPu), ref _ZpravaVREPu);
        }
        set
        {
            SetMemberValue(nameof(ZpravaVREPu), value, ref _ZpravaVREPu);
        }
    }


    #endregion


    #endregion
    #region Metody
    /// <summary>
    /// Joins both linked objects' text with a space; a null link interpolates as empty text, so an
    /// unlinked record gives a single space.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return $"{Nemocenska} {ZpravaVREPu}";
    }


    #endregion
}
