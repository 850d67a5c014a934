/*
 * Gives the large image set this assembly's generated resource manager by overriding its Resources
 * property.
 */
using System.Resources;
using Torravio.Graphics;
using Torravio.ImagesOffice.Properties;

namespace Torravio.ImagesOffice
{
    public class OfficeLargeImages : LargeImages
    {
        public override ResourceManager Resources { get { return global::Torravio.ImagesOffice.Properties.Resources.ResourceManager; } }
    }
}
