// Stand-in for DevExpress.Drawing (DevExpress isn't served): images, bitmaps and fonts of documents on
// System.Drawing, and the repository of extra font files.
using System;
using System.Collections.Generic;
using System.IO;

namespace DevExpress.Drawing
{
    public enum DXImageFormat { Png, Jpeg, Bmp, Gif, Tiff, Emf, Wmf }

    public class DXImage : IDisposable
    {
        protected DXImage(System.Drawing.Image image) { Image = image; }

        internal System.Drawing.Image Image { get; }

        public int Width => Image.Width;

        public int Height => Image.Height;

        public static DXImage FromStream(Stream stream) => new DXImage(System.Drawing.Image.FromStream(stream));

        public static DXImage FromImage(System.Drawing.Image image) => new DXImage(image);

        public void Save(Stream stream, DXImageFormat format)
        {
            var f = format == DXImageFormat.Jpeg ? System.Drawing.Imaging.ImageFormat.Jpeg : format == DXImageFormat.Bmp ? System.Drawing.Imaging.ImageFormat.Bmp
                : format == DXImageFormat.Gif ? System.Drawing.Imaging.ImageFormat.Gif : format == DXImageFormat.Tiff ? System.Drawing.Imaging.ImageFormat.Tiff : System.Drawing.Imaging.ImageFormat.Png;
            Image.Save(stream, f);
        }

        public void Dispose() => Image.Dispose();
    }

    public class DXBitmap : DXImage
    {
        public DXBitmap(int width, int height) : base(new System.Drawing.Bitmap(width, height)) { }
    }

    [Flags]
    public enum DXFontStyle { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }

    public class DXFont
    {
        public DXFont(string name, float size) : this(name, size, DXFontStyle.Regular) { }

        public DXFont(string name, float size, DXFontStyle style)
        {
            Name = name;
            Size = size;
            Style = style;
        }

        public string Name { get; }
        public float Size { get; }
        public DXFontStyle Style { get; }

        public static implicit operator DXFont(System.Drawing.Font font) =>
            font == null ? null : new DXFont(font.Name, font.SizeInPoints, (DXFontStyle)(int)font.Style);
        public bool Bold => (Style & DXFontStyle.Bold) != 0;
        public bool Italic => (Style & DXFontStyle.Italic) != 0;
    }

    /// <summary>Font files added for documents (kept as a list of paths).</summary>
    public class DXFontRepository
    {
        public static DXFontRepository Instance { get; } = new DXFontRepository();

        private readonly List<string> files = new List<string>();

        public void AddFont(string path) => files.Add(path);

        /// <summary>
        /// This stub ignores the stream and leaves IsEmpty unchanged, unlike DevExpress, which adds
        /// the font read from the stream to the repository.
        /// </summary>
        public void AddFont(Stream stream) { }

        public bool IsEmpty => files.Count == 0;
    }
}
