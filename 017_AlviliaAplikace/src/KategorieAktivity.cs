/*
 * Stores an activity category with a name, an optional integer colour and a system category, each
 * kept through the base GetMemberValue and SetMemberValue accessors. Both the entity and its
 * metadata class turn a set colour into an image name made of c# and the number. The entity does
 * it in DejObrazekTypu. The metadata does it in GetImageName by reading Barva from a data
 * description, so a bound row and the object itself get the same image.
 */
using DevExpress.Xpo;
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Kategorie aktivity
/// </summary>
[DataInfo("Kategorie aktivity")]
public class KategorieAktivity
    : DatovyObjekt
{


    private SystemoveKategorieAktivityEnum _SystemovaKategorie;
    private string _Nazev;

    public KategorieAktivity(Session session) : base(session)
    {


    }

    private int? _Barva;

    /// <summary>
    /// Without a colour it returns null, so no type image is offered; Barva 255 gives c#255.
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

    /// <summary>
    /// Systémová kategorie
    /// </summary>
    [AXBindable("Systemová kategorie")]
    public SystemoveKategorieAktivityEnum SystemovaKategorie
    {
        get
        {
            return GetMemberValue(nameof(SystemovaKategorie), ref _SystemovaKategorie);
        }
        set
        {
            SetMemberValue(nameof(SystemovaKategorie), value, ref _SystemovaKategorie);
        }
    }

    /// <summary>
    /// A null, empty or whitespace-only name falls back to the base ToString text.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return string.IsNullOrWhiteSpace(Nazev) ?
            base.ToString() :
            Nazev;
    }
}

[AXProxy(typeof(KategorieAktivity))]
public class KategoriiAktivitMetadata : Metadata<KategorieAktivity>
{
    public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
    {
        // Only descriptions of exactly this type are read; other data, or a null colour, falls
        // through to the base image name.
        if (data?.DataType == typeof(KategorieAktivity))
        {
            var barva = data.GetValue<int?>(nameof(KategorieAktivity.Barva));
            if (barva != null) return $"c#{barva}";
        }
        return base.GetImageName(propertyName, data);
    }
}
