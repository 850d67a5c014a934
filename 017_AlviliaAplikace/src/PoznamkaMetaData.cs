/*
 * Display metadata for Poznamka: the object's own image, asked with no property name, is Notes,
 * and property images fall back to the activity metadata.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// PoznamkaMetaData
/// </summary>
[AXProxy(typeof(Poznamka))]
public class PoznamkaMetaData : AktivitaMetaData<Poznamka>
{
    #region Metody


    public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
    {
        if (propertyName == null)
            return "Notes";
        return base.GetImageName(propertyName, data);
    }


    #endregion
}
