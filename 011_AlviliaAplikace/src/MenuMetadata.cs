/*
 * Metadata for Menu that takes the image name from the Menu record itself when one is supplied.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Menu))]
    public class MenuMetadata : Metadata<Menu>
    {
        #region Public Methods

        // { Getters }
        public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
        {
            // Any data that is not a Menu, null included, falls back to the base lookup.
            if (data is Menu menu)
            {
                return menu.NazevMalehoObrazku;
            }
            return base.GetImageName(propertyName, data);
        }

        #endregion
    }
}
