// Stand-in for DevExpress.XtraGrid.Views.Grid.GridView (DevExpress isn't served): the table view of a
// GridControl, with its option sets; rows, focus, selection, filter and sort come from ColumnView.
using System;
using System.Drawing;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridView : ColumnView
    {
        public GridView() { optionsBehavior = new GridOptionsBehavior(); OptionsView.View = this; }

        public GridView(GridControl grid) : this() { GridControl = grid; }

        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public new GridOptionsBehavior OptionsBehavior => (GridOptionsBehavior)optionsBehavior;

        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();

        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();

        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();

        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();

        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();

        internal override bool MultiSelectEnabled => OptionsSelection.MultiSelect;


        internal override bool SortingAllowed => OptionsCustomization.AllowSort;

        private ViewInfo.GridViewInfo viewInfo;

        public ViewInfo.GridViewInfo ViewInfo => viewInfo ?? (viewInfo = new ViewInfo.GridViewInfo(this));

        public override Base.ViewInfo.BaseViewInfo GetViewInfo() => ViewInfo;

        public ViewInfo.GridHitInfo CalcHitInfo(Point pt) =>
            GridControl?.Host.HitInfo(this, GridControl.Host.PointToClient(GridControl.PointToScreen(pt))) ?? new ViewInfo.GridHitInfo { View = this };

        public ViewInfo.GridHitInfo CalcHitInfo(int x, int y) => CalcHitInfo(new Point(x, y));

        public int RowHeight { get; set; } = -1;

        public virtual int IndicatorWidth { get; set; } = -1;

        public string GroupPanelText { get; set; }

        public GridGroupSummaryItemCollection GroupSummary { get; } = new GridGroupSummaryItemCollection();

        /// <summary>
        /// Does nothing in this stub, whereas DevExpress collapses every group row of the view.
        /// </summary>
        public void CollapseAllGroups() { }

        /// <summary>
        /// Does nothing in this stub, whereas DevExpress resizes the columns to fit their contents.
        /// </summary>
        public void BestFitColumns() { }

        /// <summary>
        /// Does nothing in this stub, whereas DevExpress opens the view's Find Panel.
        /// </summary>
        public void ShowFindPanel() { }

    }

    public class GridGroupSummaryItemCollection : System.Collections.Generic.List<GridSummaryItem>
    {
        /// <summary>A group summary shown in a column's group footer.</summary>
        public GridGroupSummaryItem Add(Data.SummaryItemType type, string fieldName, Columns.GridColumn showInColumn, string displayFormat)
        {
            var item = new GridGroupSummaryItem { SummaryType = type, FieldName = fieldName, ShowInGroupColumnFooter = showInColumn, DisplayFormat = displayFormat };
            Add(item);
            return item;
        }

        public GridGroupSummaryItem Add(Data.SummaryItemType type, string fieldName, Columns.GridColumn showInColumn, string displayFormat, System.IFormatProvider formatProvider)
        {
            GridGroupSummaryItem item = Add(type, fieldName, showInColumn, displayFormat);
            item.Format = formatProvider;
            return item;
        }
    }

}

namespace DevExpress.XtraGrid.Views.Grid
{
    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    public class InitNewRowEventArgs : System.EventArgs
    {
        public InitNewRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }
}
