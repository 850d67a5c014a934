// Stand-in for DevExpress.Utils.ImageCollection (DevExpress isn't served): a component holding
// named images of one size.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.Utils
{
    public class ImageCollection : Component, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public object ImageStream { get; set; }

        public void AddImage(Image image) => Images.Add(image, "image" + Images.Keys.Count);

        public void AddImage(Image image, string name) => Images.Add(image, name);

        public void Clear() => Images.Clear();

        /// <summary>Cuts a strip of images laid one under another into pieces of ImageSize and adds each.</summary>
        public void AddImageStripVertical(Image strip)
        {
            for (int y = 0; y + ImageSize.Height <= strip.Height; y += ImageSize.Height)
            {
                var piece = new Bitmap(ImageSize.Width, ImageSize.Height);
                using (var g = Graphics.FromImage(piece))
                    g.DrawImage(strip, new Rectangle(Point.Empty, ImageSize), new Rectangle(0, y, ImageSize.Width, ImageSize.Height), GraphicsUnit.Pixel);
                AddImage(piece);
            }
        }

        /// <summary>Puts an image of the built-in gallery under its name (the stand-in's gallery has none: null).</summary>
        public void InsertGalleryImage(string name, string uri, Image image, int index) => Images.Add(image, name);

        public ImageCollection() { }

        public ImageCollection(IContainer container) => container?.Add(this);

        public Size ImageSize { get; set; } = new Size(16, 16);

        public Images Images { get; } = new Images();
    }

    /// <summary>The images of an ImageCollection, each under its name.</summary>
    public class Images
    {
        public void Clear() => byName.Clear();

        /// <summary>Designer code names images by index; the stand-in keeps names only.</summary>
        public void SetKeyName(int index, string name) { }

        private readonly Dictionary<string, Image> byName = new Dictionary<string, Image>();

        public ICollection<string> Keys => byName.Keys;

        public Image this[string name] => byName.TryGetValue(name, out Image image) ? image : null;

        public void Add(Image image, string name) => byName[name] = image;
    }

}
