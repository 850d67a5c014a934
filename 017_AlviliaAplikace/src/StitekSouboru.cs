/*
 * Persists a link attaching one Stitek to one Soubor. The Soubor reference is an XPO association
 * named Soubor-Stitky, while Stitek is a plain reference with no association, so the label itself
 * does not list its links.
 */
using DevExpress.Xpo;
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Štítek souboru
/// </summary>
[DataInfo("Štítek souboru")]
public class StitekSouboru
    : DatovyObjekt
{
    

    #region Konstruktory


    public StitekSouboru(Session session) : base(session)
    {


    }


    #endregion
    #region Vlastnosti


    private Stitek _Stitek;
    private Soubor _Soubor;



    #region Vazby


    [AXBindable("Soubor")]
    [Association("Soubor-Stitky")]
    public Soubor Soubor
    {
        get
        {
            return GetMemberValue(nameof(Soubor), ref _Soubor);
        }
        set
        {
            SetMemberValue(nameof(Soubor), value, ref _Soubor);
        }
    }


    [AXBindable("Stitek")]
    public Stitek Stitek
    {
        get
        {
            return GetMemberValue(nameof(Stitek), ref _Stitek);
        }
        set
        {
            SetMemberValue(nameof(Stitek), value, ref _Stitek);
        }
    }


    #endregion


    #region GUID / ID / Session

    /// <summary>
    /// These link rows generate no GUID of their own.
    /// </summary>
    public override bool GenerujeGUID { get { return false; } }


    #endregion
    #endregion
    #region Metody
    /// <summary>
    /// Shows the attached label through its ToString text, falling back to the base text when no
    /// Stitek is set.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return
            Stitek != null ?
            Stitek.ToString() :
            base.ToString();
    }


    #endregion
}
