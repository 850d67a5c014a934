/*
 * Gives the small image set the same generated resource manager as the large set, through its
 * Resources override.
 */
using System.Resources;
using Torravio.Graphics;
using Torravio.ImagesOffice.Properties;

namespace Torravio.ImagesOffice
{
    public class OfficeSmallImages : SmallImages
    {
        public override ResourceManager Resources { get { return global::Torravio.ImagesOffice.Properties.Resources.ResourceManager; } }
    }
}
