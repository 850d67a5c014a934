// Stand-in for DevExpress.XtraGrid.Views.Grid.ViewInfo (DevExpress isn't served): hit-testing and cell
// information of a GridView, answered from the shown DataGridView.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridViewInfo : BaseViewInfo
    {
        public GridViewInfo(GridView gridView) : base(gridView) { }

        public new GridView View => (GridView)base.View;

        public int MinRowHeight => View?.GridControl?.Host.RowTemplate.Height ?? 20;

        public GridViewRects ViewRects => new GridViewRects(View);

        public GridColumnsInfo ColumnsInfo => new GridColumnsInfo(View);

        /// <summary>The cell of a row and column, with its bounds on screen (null when not shown).</summary>
        public GridCellInfo GetGridCellInfo(int rowHandle, GridColumn column)
        {
            var host = View?.GridControl?.Host;
            if (host == null || column == null || rowHandle < 0 || rowHandle >= host.RowCount) return null;
            int ci = host.ColumnIndexOf(column);
            if (ci < 0) return null;
            return new GridCellInfo(column, rowHandle, host.GetCellDisplayRectangle(ci, rowHandle, false));
        }

        public GridCellInfo GetGridCellInfo(GridHitInfo hitInfo) => hitInfo == null ? null : GetGridCellInfo(hitInfo.RowHandle, hitInfo.Column);

        public GridHitInfo CalcHitInfo(Point pt) => View?.CalcHitInfo(pt);

        public int CalcRowPreviewWidth(int rowHandle) => ClientBounds.Width;

        public int CalcColumnBestWidth(GridColumn column) => column?.GetBestWidth() ?? 0;

        public int ActualDataRowMinRowHeight => MinRowHeight;
    }

    public class GridViewRects
    {
        private readonly GridView view;
        internal GridViewRects(GridView view) { this.view = view; }
        public int IndicatorWidth => view?.GridControl?.Host.RowHeadersVisible == true ? view.GridControl.Host.RowHeadersWidth : 0;
        public Rectangle Client => view?.GridControl?.ClientRectangle ?? Rectangle.Empty;
    }

    public class GridColumnsInfo
    {
        private readonly GridView view;
        internal GridColumnsInfo(GridView view) { this.view = view; }

        public GridColumnInfoArgs FirstColumnInfo
        {
            get
            {
                var host = view?.GridControl?.Host;
                if (host == null || host.Columns.Count == 0) return null;
                return new GridColumnInfoArgs(host.Columns[0].Tag as GridColumn, host.GetColumnDisplayRectangle(0, false));
            }
        }
    }

    public class GridColumnInfoArgs
    {
        public GridColumnInfoArgs(GridColumn column, Rectangle bounds) { Column = column; Bounds = bounds; }
        public GridColumn Column { get; }
        public Rectangle Bounds { get; }
    }

    public class GridCellInfo
    {
        public GridCellInfo(GridColumn column, int rowHandle, Rectangle bounds)
        {
            Column = column;
            RowHandle = rowHandle;
            Bounds = bounds;
        }

        public GridColumn Column { get; }
        public int RowHandle { get; }
        public Rectangle Bounds { get; }
        public object CellValue => (Column?.View)?.GetRowCellValue(RowHandle, Column);
        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();
        /// <summary>The editor's view info of the cell (cells are edited by the shown grid, so there is none).</summary>
        public object ViewInfo => null;
    }

    /// <summary>The drawn group row (rows aren't grouped in the shown grid).</summary>
    public class GridGroupRowInfo : Utils.Drawing.ObjectInfoArgs
    {
        public int RowHandle { get; internal set; }
        public string GroupText { get; set; }
        public Rectangle DataBounds { get; internal set; }
        public GridColumn Column { get; internal set; }
    }

    public enum GridHitTest { None, Column, ColumnEdge, ColumnFilterButton, ColumnPanel, ColumnButton, RowCell, RowIndicator, RowEdge, Row, GroupPanel, Footer, EmptyRow, HeadersArea, RowDetail, FilterPanel, VScrollBar, HScrollBar, RowPreview, RowGroupButton, RowFooter, RowGroupCheckSelector, CustomizationForm, MasterTabPageHeader }

    /// <summary>What lies under a point of a GridView: row, column and area.</summary>
    public class GridHitInfo
    {
        public GridHitInfo() { }

        public Point HitPoint { get; internal set; }
        public GridHitTest HitTest { get; internal set; }
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; internal set; }
        public GridView View { get; internal set; }

        public bool InRow => RowHandle != GridControl.InvalidRowHandle && (HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator);
        public bool InRowCell => HitTest == GridHitTest.RowCell;
        /// <summary>
        /// Always false in this stub, whereas DevExpress reports true for a point over a group row.
        /// </summary>
        public bool InGroupRow => false;
        public bool IsValid => View != null;
    }
}
