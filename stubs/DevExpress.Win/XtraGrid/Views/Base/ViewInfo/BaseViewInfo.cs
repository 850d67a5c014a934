// Stand-in for DevExpress.XtraGrid.Views.Base.ViewInfo (DevExpress isn't served): layout information of
// a view; the shown DataGridView does the real layout, so this holds only what the code reads.
using System.Drawing;

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    public class BaseViewInfo
    {
        public BaseViewInfo(BaseView view) { View = view; }

        public BaseView View { get; }

        public Rectangle Bounds => View?.GridControl?.ClientRectangle ?? Rectangle.Empty;

        public Rectangle ClientBounds => Bounds;

        public bool IsReady => View?.GridControl != null;
    }

    /// <summary>A line drawn between cells.</summary>
    public class IndentInfo
    {
        public Rectangle Bounds { get; set; }
        public Utils.AppearanceObject Appearance { get; set; } = new Utils.AppearanceObject();
    }

    public class CellIndentInfo : IndentInfo
    {
        public Grid.ViewInfo.GridCellInfo Cell { get; set; }
    }
}
