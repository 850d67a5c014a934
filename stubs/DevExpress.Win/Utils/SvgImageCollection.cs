// Stand-in for DevExpress.Utils.SvgImageCollection (DevExpress isn't served): named SVG images kept for
// the code; they are not drawn, so GetImage gives no bitmap.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Svg;

namespace DevExpress.Utils
{
    public class SvgImageCollection : Component, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        private readonly List<KeyValuePair<string, SvgImage>> images = new List<KeyValuePair<string, SvgImage>>();

        public SvgImageCollection() { }

        public SvgImageCollection(IContainer container) => container?.Add(this);

        public Size ImageSize { get; set; } = new Size(16, 16);

        public int Count => images.Count;

        public SvgImage this[int index] => images[index].Value;

        public SvgImage this[string name] => images.FirstOrDefault(i => i.Key == name).Value;

        public void Add(SvgImage image) => images.Add(new KeyValuePair<string, SvgImage>("image" + images.Count, image));

        public void Add(string name, SvgImage image) => images.Add(new KeyValuePair<string, SvgImage>(name, image));

        /// <summary>An image given by a built-in image name; kept as an empty SVG image.</summary>
        public void Add(string name, string uri) => images.Add(new KeyValuePair<string, SvgImage>(name, new SvgImage()));

        public Image GetImage(int index) => null;
    }
}
