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

        /// <summary>Width of the image as its svg element gives it (its width, else its view box); 0 when unknown.</summary>
        public double Width => Dimension("width", 2);

        /// <summary>Height of the image as its svg element gives it (its height, else its view box); 0 when unknown.</summary>
        public double Height => Dimension("height", 3);

        private double Dimension(string attribute, int viewBoxIndex)
        {
            try
            {
                var root = System.Xml.Linq.XElement.Parse(Content ?? "");
                var value = ((string)root.Attribute(attribute))?.TrimEnd('p', 'x');
                if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d))
                    return d;
                var box = ((string)root.Attribute("viewBox"))?.Split(new[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (box != null && box.Length == 4 && double.TryParse(box[viewBoxIndex], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
                    return d;
            }
            catch (System.Xml.XmlException)
            {
            }
            return 0;
        }

        public static SvgImage FromStream(Stream stream) => new SvgImage(stream);

        public static SvgImage FromFile(string path)
        {
            using (var stream = File.OpenRead(path))
                return new SvgImage(stream);
        }
    }

    /// <summary>The colours an SVG image is drawn in (this stand-in draws no SVG).</summary>
    public interface ISvgPaletteProvider { }

    public class SvgPalette : ISvgPaletteProvider
    {
        /// <summary>The palette's named colours (the stand-in's palettes have none).</summary>
        public System.Collections.Generic.List<SvgColor> Colors { get; } = new System.Collections.Generic.List<SvgColor>();
    }

    public static class SvgPaletteHelper
    {
        /// <summary>The palette of the look and feel's skin for an element state (the stand-in's palettes have no colours).</summary>
        public static ISvgPaletteProvider GetSvgPalette(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, DevExpress.Utils.Drawing.ObjectState state) => new SvgPalette();
    }
}
