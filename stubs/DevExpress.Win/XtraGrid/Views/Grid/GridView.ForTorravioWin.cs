// Stand-in for the members of DevExpress.XtraGrid.Views.Grid.GridView that Torravio.Win's grid (AXGridView)
// calls (DevExpress isn't served). The stand-in grid shows flat rows: no grouping, no master-detail, no
// check-box selector column; the members about those answer so.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridView
    {
        /// <summary>The columns the rows are sorted by, in sort order.</summary>
        public GridColumnReadOnlyCollection SortedColumns =>
            new GridColumnReadOnlyCollection(Columns.Where(c => c.SortOrder != Data.ColumnSortOrder.None).OrderBy(c => c.SortIndex));

        /// <summary>Whether the handle is the automatic filter row's.</summary>
        public bool IsFilterRow(int rowHandle) => rowHandle == GridControl.AutoFilterRowHandle;

        /// <summary>Opens the editor of the cell.</summary>
        protected void ActivateEditor(GridCellInfo cell)
        {
            if (cell == null)
                return;
            FocusedRowHandle = cell.RowHandle;
            FocusedColumn = cell.Column;
            ShowEditor();
        }

        /// <summary>Whether any row has detail views (the stand-in grid shows none).</summary>
        protected bool IsAnyDetails => false;

        /// <summary>The name of a row's detail relation (the stand-in grid has none).</summary>
        public string GetRelationName(int rowHandle, int relationIndex) => null;

        /// <summary>Whether the hit is on the check-box selector column (the stand-in grid shows none).</summary>
        protected bool IsCheckboxSelectorHitInfo(GridHitInfo hitInfo) => false;

        /// <summary>The indent of the preview section of a row.</summary>
        public int PreviewIndent { get; set; } = -1;

        public void CollapseGroupRow(int rowHandle) { }

        public void SetMasterRowExpanded(int rowHandle, bool expanded) { }

        public int GetChildRowCount(int rowHandle) => 0;

        public int GetChildRowHandle(int rowHandle, int childIndex) => GridControl.InvalidRowHandle;

        public string GetGroupRowDisplayText(int rowHandle) => "";

        /// <summary>The row's height follows its content again.</summary>
        public void UpdateRowAutoHeight(int rowHandle) => RefreshRow(rowHandle);

        public void UpdateSummary() => GridControl?.Host.Invalidate();

        public void UpdateTotalSummary() => GridControl?.Host.Invalidate();

        /// <summary>Selects the focused row.</summary>
        protected void SelectFocusedRowCore() => SelectRow(FocusedRowHandle);

        /// <summary>The view showing this one as a detail (the stand-in grid has no details).</summary>
        public BaseView ParentView => null;

        /// <summary>The detail's place in its master view (the stand-in grid has no details).</summary>
        public ViewInfo.MasterRowInfo ParentInfo => null;

        /// <summary>
        /// The grid's plain step to the neighbouring column, delta columns on within the row and round from its end to its
        /// start, as an override of the four-argument form walks it until it meets a column it has seen.
        /// </summary>
        protected GridColumn GetNearestCanFocusedColumn(GridColumn col, int delta)
        {
            var visible = VisibleColumns;
            return visible.Count == 0 ? col : visible[((visible.IndexOf(col) + delta) % visible.Count + visible.Count) % visible.Count];
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public partial class ColumnView
    {
        /// <summary>The column's value as the column shows it.</summary>
        public string GetDisplayTextByColumnValue(GridColumn column, object value) => GetDisplayText(FocusedRowHandle, column, value);

        /// <summary>Puts the value into the focused cell.</summary>
        public void SetFocusedValue(object value) => SetFocusedRowCellValue(FocusedColumn, value);

        /// <summary>Whether a cell editor is open.</summary>
        public bool IsEditing => GridControl?.Host.IsCurrentCellInEditMode ?? false;

        /// <summary>Saves the open editor's value; causeValidation is taken as the stand-in validates anyway.</summary>
        public bool PostEditor(bool causeValidation) => PostEditor();

        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel => DevExpress.LookAndFeel.UserLookAndFeel.Default;
    }

    public partial class BaseView : System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets the view's settings: the view shows its data once they are all set.</summary>
        public void BeginInit() => BeginUpdate();

        public void EndInit() => EndUpdate();

        /// <summary>Whether the clones of the view follow its settings.</summary>
        public bool SynchronizeClones { get; set; } = true;

        /// <summary>Raised before the view is printed or exported (the stand-in grid prints nothing, so it isn't raised).</summary>
        public event PrintInitializeEventHandler PrintInitialize;
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>Where a detail view stands in its master view.</summary>
    public class MasterRowInfo
    {
        public MasterRowInfo(object parentRow) => MasterRow = new MasterRow(parentRow);

        public MasterRow MasterRow { get; }
    }

    public class MasterRow
    {
        public MasterRow(object parentRow) => ParentRow = parentRow;

        public object ParentRow { get; }
    }
}
