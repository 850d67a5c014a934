// Stand-in for DevExpress.XtraPrinting.Drawing.ImageSource (DevExpress isn't served): an image for a
// report picture, kept as given.
using System.Drawing;

namespace DevExpress.XtraPrinting.Drawing
{
    public class ImageSource
    {
        public ImageSource(Image image) { Image = image; }

        public ImageSource(Image image, bool useImageResolution) : this(image) { }

        public ImageSource(DevExpress.Drawing.DXImage image) : this(image.Image) { }

        public Image Image { get; }

        public static ImageSource FromFile(string path) => new ImageSource(Image.FromFile(path));
    }
}
