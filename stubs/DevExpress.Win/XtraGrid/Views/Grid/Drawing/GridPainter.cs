// Stand-in for DevExpress.XtraGrid.Views.Grid.Drawing.GridPainter (DevExpress isn't served): the grid's
// painter, with the line hook that derived painters override.
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid.Drawing
{
    public class GridPainter : BaseViewPainter
    {
        public GridPainter(GridView view) : base(view) { }

        public new GridView View => (GridView)base.View;

        protected virtual void DrawLine(ViewDrawArgs e, IndentInfo indent)
        {
            if (e?.Graphics != null && indent != null && !indent.Bounds.IsEmpty)
                using (var b = new System.Drawing.SolidBrush(indent.Appearance?.BackColor ?? System.Drawing.SystemColors.ControlDark))
                    e.Graphics.FillRectangle(b, indent.Bounds);
        }

        protected virtual bool IsAllowDrawIndent(IndentInfo indent) => indent != null;
    }
}
