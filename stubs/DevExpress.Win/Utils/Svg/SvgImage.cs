// Stand-in for DevExpress.Utils.Svg.SvgImage (DevExpress isn't served): keeps the SVG text it is given;
// nothing renders it, so editors show no image for it.
using System.IO;

namespace DevExpress.Utils.Svg
{
    public class SvgImage
    {
        public SvgImage() { }

        public SvgImage(Stream stream)
        {
            using (var reader = new StreamReader(stream))
                Content = reader.ReadToEnd();
        }

        /// <summary>The SVG document as text.</summary>
        public string Content { get; private set; }

        public static SvgImage FromStream(Stream stream) => new SvgImage(stream);

        public static SvgImage FromFile(string path)
        {
            using (var stream = File.OpenRead(path))
                return new SvgImage(stream);
        }
    }
}
