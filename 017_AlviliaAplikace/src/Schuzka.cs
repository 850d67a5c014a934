/*
 * An activity with a Misto string and a participant collection Ucastnici of VazbaSchuzkaOsoba
 * links. The participants' Osoba objects are added to the activity's keyword objects.
 */
using DevExpress.Xpo;
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Schůzka
/// </summary>
[DataInfo("Schůzka")]
public class Schuzka
    : Aktivita
{
    
    private string _Misto;



    #region Konstruktory
    public Schuzka(Session session) : base(session)
    {


    }


    #endregion
    #region Vazby

    /// <summary>
    /// Učastníci schůzky
    /// </summary>
    [AXBindable("Učastníci")]
    [Association("Schuzka-VazbaOsobaSchuzka")]
    [PevnaVazba]
    public XPCollection<VazbaSchuzkaOsoba> Ucastnici
    {
        get
        {
            return GetCollection<VazbaSchuzkaOsoba>(nameof(Ucastnici));
        }
    }
    #endregion



    #region Metody

    /// <summary>
    /// Union drops duplicates, so a person already among the base keyword objects appears only
    /// once; links without an Osoba contribute a single null item.
    /// </summary>
    public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
    {
        return base.DejObjektyKlicovychSlov(detailni).Union(Ucastnici.Select(x => x.Osoba)).ToList();
    }

    /// <summary>
    /// Místo
    /// </summary>
    [AXBindable("Místo")]
    public string Misto
    {
        get
        {
            return GetMemberValue(nameof(Misto), ref _Misto);
        }
        set
        {
            SetMemberValue(nameof(Misto), value, ref _Misto);
        }
    }
    #endregion
}
