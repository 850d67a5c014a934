/*
 * Persists an entry marked with the Ciselnik attribute that pairs a Kod with a Nazev, both stored
 * through the base member accessors.
 */
using DevExpress.Xpo;
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Obor VZD
/// </summary>
[DataInfo("Obor VZD")]
[Ciselnik]
public class OborVZD
    : DatovyObjekt
{
    

    #region Konstruktory


    public OborVZD(Session session) : base(session)
    {


    }


    #endregion
    #region Vlastnosti


    private string _Kod;
    private string _Nazev;



    /// <summary>
    /// Obor VZD
    /// </summary>
    [AXBindable("Obor VZD")]
    public string Kod
    {
        get
        {
            return GetMemberValue(nameof(Kod), ref _Kod);
        }
        set
        {
            SetMemberValue(nameof(Kod), value, ref _Kod);
        }
    }


    /// <summary>
    /// Název
    /// </summary>
    [DisplayName("Název")]
    [AXBindable("Název")]
    public string Nazev
    {
        get
        {
            return GetMemberValue(nameof(Nazev), ref _Nazev);
        }
        set
        {
            SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }
    }


    #endregion
    #region Metody
    /// <summary>
    /// Code and name are separated by one space; for example, Kod 01 with Nazev Alfa gives "01
    /// Alfa", and a missing part leaves empty text beside the space.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return $"{Kod} {Nazev}";
    }


    #endregion
}
