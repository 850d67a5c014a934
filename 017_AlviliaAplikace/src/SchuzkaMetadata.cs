/*
 * Display metadata for Schuzka: the inherited Uzivatel member is labelled Pořadatel and the
 * object's own image is UserGroup. Every other name or image request goes to the activity
 * metadata.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// SchuzkaMetadata
/// </summary>
[AXProxy(typeof(Schuzka))]
public class SchuzkaMetadata : AktivitaMetaData<Schuzka>
{
    #region Metody
    public override PopisNazvu DejNazvyClenuDat(string propertyName)
    {
        // The string literal becomes the PopisNazvu return value through an implicit conversion.
        if (propertyName == nameof(Aktivita.Uzivatel))
            return "Pořadatel";
        return base.DejNazvyClenuDat(propertyName);
    }


    public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
    {
        if (propertyName == null)
            return "UserGroup";
        return base.GetImageName(propertyName, data);
    }


    #endregion
}
