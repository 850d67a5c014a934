// Stand-in for DevExpress.Utils.Drawing helpers (DevExpress isn't served) that custom-draw events carry:
// the graphics of the paint, the drawn object's info and a painter that leaves default drawing to the control.
using System;
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }

        public Graphics Graphics { get; }

        public void Dispose() { }

        public void DrawImage(Image image, Rectangle bounds) { if (image != null) Graphics.DrawImage(image, bounds); }

        public void DrawImage(Image image, RectangleF bounds) { if (image != null) Graphics.DrawImage(image, bounds); }

        public void FillRectangle(Brush brush, Rectangle bounds) => Graphics.FillRectangle(brush, bounds);

        public void FillRectangle(Color color, Rectangle bounds)
        {
            using (var brush = new SolidBrush(color))
                Graphics.FillRectangle(brush, bounds);
        }

        public void DrawLine(Pen pen, Point from, Point to) => Graphics.DrawLine(pen, from, to);

        public void DrawString(string text, Font font, Brush brush, Rectangle bounds) => Graphics.DrawString(text, font, brush, bounds);

        public void DrawString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format) => Graphics.DrawString(text, font, brush, bounds, format);

        public void DrawString(string text, Font font, Color color, Rectangle bounds, StringFormatInfo format)
        {
            using (var brush = new SolidBrush(color))
                Graphics.DrawString(text, font, brush, bounds, format?.Value);
        }

        /// <summary>SVG images aren't drawn by this stand-in.</summary>
        public void DrawSvgImage(DevExpress.Utils.Svg.SvgImage image, Rectangle bounds, DevExpress.Utils.Svg.ISvgPaletteProvider palette = null) { }
    }

    public class ObjectInfoArgs
    {
        public Rectangle Bounds { get; set; }

        /// <summary>The parts drawn inside the object (an image, a sort glyph...).</summary>
        public System.Collections.Generic.List<DrawElementInfo> InnerElements { get; } = new System.Collections.Generic.List<DrawElementInfo>();
    }

    /// <summary>The arguments a group (a box with a caption) is drawn with.</summary>
    public class GroupObjectInfoArgs : ObjectInfoArgs
    {
        public string Caption { get; set; }
        public bool ShowCaption { get; set; } = true;
        public object Tag { get; set; }
    }

    /// <summary>A part drawn inside an object; a hidden one takes no room.</summary>
    public class DrawElementInfo
    {
        public bool Visible { get; set; } = true;
        public Rectangle Bounds { get; set; }
    }

    public class ObjectPainter
    {
        public void DrawObject(ObjectInfoArgs e) { }

        /// <summary>Lays the object's visible inner parts out again within its bounds, side by side from the right.</summary>
        public void CalcObjectBounds(ObjectInfoArgs e)
        {
            int right = e.Bounds.Right;
            foreach (DrawElementInfo element in e.InnerElements)
            {
                if (!element.Visible)
                {
                    element.Bounds = Rectangle.Empty;
                    continue;
                }
                int width = element.Bounds.Width;
                right -= width;
                element.Bounds = new Rectangle(right, e.Bounds.Y, width, e.Bounds.Height);
            }
        }

        /// <summary>The object's bounds for a client area: the same rectangle (the stand-in draws no borders).</summary>
        public Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e) => e.Bounds;
    }

    public class GraphicsInfo
    {
        public Graphics Graphics { get; private set; }

        public Graphics AddGraphics(Graphics graphics) => Graphics = graphics;

        public void ReleaseGraphics() => Graphics = null;
    }
}

namespace DevExpress.Utils
{
    /// <summary>Text layout (alignment, wrapping) for the cache's DrawString.</summary>
    public class StringFormatInfo
    {
        public StringFormatInfo(StringFormat format) { Value = format; }

        public StringFormat Value { get; }
    }
}
