/*
 * Supplies display metadata for PostovniZprava: the whole object, asked with no property name,
 * gets the EmailTemplate image, while property images come from the base activity metadata.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// PostovniMetadata
/// </summary>
[AXProxy(typeof(PostovniZprava))]
public class PostovniMetadata : AktivitaMetaData<PostovniZprava>
{
    #region Metody


    public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
    {
        if (propertyName == null)
            return "EmailTemplate";
        return base.GetImageName(propertyName, data);
    }


    #endregion
}
