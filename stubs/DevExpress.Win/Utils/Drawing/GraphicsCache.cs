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
