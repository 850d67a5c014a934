// Stand-in for DevExpress.XtraGrid.Views.Base.BaseViewPainter and ViewDrawArgs (DevExpress isn't served):
// the painter of a view; the shown DataGridView paints here, so nothing calls these draw hooks.
using System.Drawing;

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseViewPainter
    {
        public BaseViewPainter(BaseView view) { View = view; }

        public BaseView View { get; }
    }

    public class ViewDrawArgs
    {
        public ViewDrawArgs(Graphics graphics, ViewInfo.BaseViewInfo viewInfo, Rectangle bounds)
        {
            Graphics = graphics;
            ViewInfo = viewInfo;
            Bounds = bounds;
        }

        public Graphics Graphics { get; }
        public ViewInfo.BaseViewInfo ViewInfo { get; }
        public Rectangle Bounds { get; }
    }
}
