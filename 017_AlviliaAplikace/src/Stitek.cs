/*
 * Stores a Stitek with a name and an optional integer colour. The colour drives the type image and
 * the name drives the short description, in the same way as KategorieAktivity.
 */
using DevExpress.Xpo;
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Štítek
/// </summary>
[DataInfo("Štítek")]
public class Stitek
    : DatovyObjekt
{
    

    #region Konstruktory


    public Stitek(Session session) : base(session)
    {


    }


    #endregion
    #region Vlastnosti


    private string _Nazev;
    private int? _Barva;

    /// <summary>
    /// Without a colour it returns null, so no type image is offered; Barva 42 gives c#42.
    /// </summary>
    public override string DejObrazekTypu()
    {
        if (Barva != null)
            return "c#" + Barva;

        return null;
    }


    /// <summary>
    /// Název
    /// </summary>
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


    /// <summary>
    /// Barva
    /// </summary>
    [AXBindable("Barva")]
    public int? Barva
    {
        get
        {
            return GetMemberValue(nameof(Barva), ref _Barva);
        }
        set
        {
            SetMemberValue(nameof(Barva), value, ref _Barva);
        }
    }


    #endregion
    #region Metody
    /// <summary>
    /// A null, empty or whitespace-only name falls back to the base ToString text, so an unnamed
    /// label still shows something.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return string.IsNullOrWhiteSpace(Nazev) ?
            base.ToString() :
            Nazev;
    }


    #endregion
}
