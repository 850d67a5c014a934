/*
 * Activity type with no members of its own; all data and behaviour come from Aktivita.
 */
using DevExpress.Xpo;
namespace Alvilia.Aplikace;
/// <summary>
/// Poznámka
/// </summary>
[DataInfo("Poznámka")]
public class Poznamka
    : Aktivita
{
    

    #region Konstruktory
    public Poznamka(Session session) : base(session)
    {


    }


    #endregion
    #region Vlastnosti


    #endregion
}
