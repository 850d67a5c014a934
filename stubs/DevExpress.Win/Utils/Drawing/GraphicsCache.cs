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

        public void DrawLine(Pen pen, Point from, Point to) => Graphics.DrawLine(pen, from, to);

        public void DrawString(string text, Font font, Brush brush, Rectangle bounds) => Graphics.DrawString(text, font, brush, bounds);

        public void DrawString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format) => Graphics.DrawString(text, font, brush, bounds, format);

        /// <summary>SVG images aren't drawn by this stand-in.</summary>
        public void DrawSvgImage(DevExpress.Utils.Svg.SvgImage image, Rectangle bounds, DevExpress.Utils.Svg.ISvgPaletteProvider palette = null) { }
    }

    public class ObjectInfoArgs
    {
        public Rectangle Bounds { get; set; }
    }

    public class ObjectPainter
    {
        public void DrawObject(ObjectInfoArgs e) { }
    }

    public class GraphicsInfo
    {
        public Graphics Graphics { get; private set; }

        public Graphics AddGraphics(Graphics graphics) => Graphics = graphics;

        public void ReleaseGraphics() => Graphics = null;
    }
}
