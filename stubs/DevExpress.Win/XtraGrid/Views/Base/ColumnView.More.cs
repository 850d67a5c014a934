// Stand-in for DevExpress.XtraGrid.Views.Base.ColumnView (DevExpress isn't served): the filter criteria,
// behaviour options, data controller and layout persistence of a column view.
using DevExpress.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    public partial class ColumnView
    {
        internal ColumnViewOptionsBehavior optionsBehavior = new ColumnViewOptionsBehavior();
        private CriteriaOperator activeFilterCriteria;
        private Data.CurrencyDataController dataController;

        public ColumnViewOptionsBehavior OptionsBehavior => optionsBehavior;

        public Data.CurrencyDataController DataController => dataController ?? (dataController = new Data.CurrencyDataController(this));

        /// <summary>The view's filter as criteria; rows are kept where the criteria evaluates true (a criteria the
        /// evaluator can't handle keeps every row).</summary>
        public CriteriaOperator ActiveFilterCriteria
        {
            get => activeFilterCriteria;
            set
            {
                activeFilterCriteria = value;
                activeFilterString = ReferenceEquals(value, null) ? "" : value.ToString();
                UpdateFilterCriteria(value);
            }
        }

        internal virtual void UpdateFilterCriteria(CriteriaOperator criteria) => SetRowFilter(criteria);

        internal void SetRowFilter(CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null)) RowFilter = null;
            else
            {
                RowFilter = row =>
                {
                    try { return new Data.Filtering.Helpers.ExpressionEvaluator(TypeDescriptor.GetProperties(row), criteria).Fit(row); }
                    catch (Exception) { return true; }
                };
            }
            Rebuild();
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler StartSorting;
        public event EventHandler EndSorting;
        public event RowObjectEventHandler RowUpdated;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event EventHandler HiddenEditor;
        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event XtraEditors.Controls.InvalidValueExceptionEventHandler InvalidValueException;
        public event EventHandler RowCountChanged;
        public event ValidateRowEventHandler ValidateRow;
        public event SubstituteFilterEventHandler SubstituteFilter;

        internal void RaiseRowCountChanged() => RowCountChanged?.Invoke(this, EventArgs.Empty);
        internal void RaiseHiddenEditor() => HiddenEditor?.Invoke(this, EventArgs.Empty);

        /// <summary>Asks the handlers whether the edited row is valid; an invalid one raises InvalidRowException.</summary>
        internal bool RaiseValidateRow(int rowHandle)
        {
            if (ValidateRow == null) return true;
            var e = new ValidateRowEventArgs(rowHandle, GetRow(rowHandle));
            ValidateRow(this, e);
            if (e.Valid) return true;
            var ie = new InvalidRowExceptionEventArgs(rowHandle, e.Row, e.ErrorText);
            InvalidRowException?.Invoke(this, ie);
            // The message box caption is always empty in this stub and WindowCaption is not read,
            // whereas DevExpress titles its error dialog with WindowCaption.
            if (ie.ExceptionMode == XtraEditors.Controls.ExceptionMode.DisplayError)
                MessageBox.Show(e.ErrorText, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // ThrowException mode throws nothing in this stub: it gives false, as DisplayError and
            // NoAction do, while DevExpress throws in that mode.
            return ie.ExceptionMode == XtraEditors.Controls.ExceptionMode.Ignore;
        }

        /// <summary>The value of a column in a data-source row (by its index in the list).</summary>
        public object GetListSourceRowCellValue(int listSourceRowIndex, GridColumn column) =>
            List != null && listSourceRowIndex >= 0 && listSourceRowIndex < List.Count ? GetObjectValue(List[listSourceRowIndex], column) : null;

        public object GetListSourceRowCellValue(int listSourceRowIndex, string fieldName) =>
            GetListSourceRowCellValue(listSourceRowIndex, Columns.ColumnByFieldName(fieldName) ?? new GridColumn { FieldName = fieldName });

        /// <summary>The value of the focused cell.</summary>
        public object FocusedValue => FocusedColumn == null ? null : GetRowCellValue(FocusedRowHandle, FocusedColumn);

        public bool ValidateEditor() => PostEditor();

        public RowVisibleState IsRowVisible(int rowHandle) => GridControl?.Host.RowVisibility(rowHandle) ?? RowVisibleState.Hidden;

        internal void RaiseStartSorting() => StartSorting?.Invoke(this, EventArgs.Empty);
        internal void RaiseEndSorting() => EndSorting?.Invoke(this, EventArgs.Empty);
        internal void RaiseRowUpdated(int rowHandle) => RowUpdated?.Invoke(this, new RowObjectEventArgs(rowHandle, GetRow(rowHandle)));

        /// <summary>Compares two rows for a column through the handlers (null when none decides).</summary>
        internal int? CompareCustom(GridColumn column, object value1, object value2, int listSourceRowIndex1, int listSourceRowIndex2)
        {
            if (CustomColumnSort == null || column.SortMode != ColumnSortMode.Custom) return null;
            var e = new CustomColumnSortEventArgs(column, value1, value2, listSourceRowIndex1, listSourceRowIndex2, column.SortOrder)
            {
                RowObject1 = List[listSourceRowIndex1],
                RowObject2 = List[listSourceRowIndex2],
            };
            CustomColumnSort(this, e);
            return e.Handled ? e.Result : (int?)null;
        }

        internal bool RaiseShowingEditor()
        {
            var e = new CancelEventArgs();
            ShowingEditor?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void RaiseShownEditor() => ShownEditor?.Invoke(this, EventArgs.Empty);

        public int FindRow(object row) => row == null ? GridControl.InvalidRowHandle : GetRowHandleOf(row) is int h && h >= 0 ? h : GridControl.InvalidRowHandle;

        internal virtual bool RaiseCustomDrawCell(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, int rowHandle, GridColumn column, object value, string text) => false;

        /// <summary>The view's display options as the shown grid takes them.</summary>
        internal virtual void ApplyViewOptions(DataGridView grid) { }

        internal virtual void ApplyRowStyle(int rowHandle, DataGridViewCellStyle style) { }

        internal virtual void ApplyCellStyle(int rowHandle, GridColumn column, DataGridViewCellStyle style) { }

        /// <summary>Writes the columns' visibility, order, width and sort as lines of text.</summary>
        public override void SaveLayoutToStream(Stream stream)
        {
            // Writes one tab-separated text line per column in this stub, not the XML layout
            // DevExpress writes, and keeps only the six values listed.
            var w = new StreamWriter(stream);
            foreach (var c in Columns)
                w.WriteLine(string.Join("\t", c.FieldName, c.Visible, c.VisibleIndex, c.Width, (int)c.SortOrder, c.SortIndex));
            w.Flush();
        }

        public override void RestoreLayoutFromStream(Stream stream)
        {
            // Reads only the tab-separated lines SaveLayoutToStream writes, not DevExpress's XML
            // layout; a line with fewer than six fields or naming no existing column is skipped.
            var r = new StreamReader(stream);
            var sorts = new List<Tuple<int, GridColumn, Data.ColumnSortOrder>>();
            BeginUpdate();
            string line;
            while ((line = r.ReadLine()) != null)
            {
                var p = line.Split('\t');
                if (p.Length < 6) continue;
                var c = Columns.ColumnByFieldName(p[0]);
                if (c == null) continue;
                c.Width = int.Parse(p[3]);
                c.VisibleIndex = bool.Parse(p[1]) ? int.Parse(p[2]) : -1;
                if (int.Parse(p[5]) >= 0) sorts.Add(Tuple.Create(int.Parse(p[5]), c, (Data.ColumnSortOrder)int.Parse(p[4])));
            }
            SortInfo.ClearCore();
            foreach (var s in sorts.OrderBy(s => s.Item1)) { s.Item2.SortOrderCore = s.Item3; SortInfo.AddCore(new GridColumnSortInfo(s.Item2, s.Item3)); }
            EndUpdate();
        }

        internal override object GetRowCore(int rowHandle) => GetRow(rowHandle);

        internal override int DataRowCountCore => RowCount;
    }

    public class ColumnViewOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        public bool AutoPopulateColumns { get; set; } = true;
        public bool AllowIncrementalSearch { get; set; }
        public bool AutoSelectAllInEditor { get; set; } = true;
        public Data.CacheRowValuesMode CacheValuesOnRowUpdating { get; set; }
        public bool ImmediateUpdateRowPosition { get; set; } = true;
        public Utils.EditorShowMode EditorShowMode { get; set; }
    }

    public delegate void ValidateRowEventHandler(object sender, ValidateRowEventArgs e);

    public class ValidateRowEventArgs : RowObjectEventArgs
    {
        public ValidateRowEventArgs(int rowHandle, object row) : base(rowHandle, row) { }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; } = "";
    }

    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

    public class InvalidRowExceptionEventArgs : RowObjectEventArgs
    {
        public InvalidRowExceptionEventArgs(int rowHandle, object row, string errorText) : base(rowHandle, row) { ErrorText = errorText; }
        public string ErrorText { get; set; }
        public string WindowCaption { get; set; } = "";
        public XtraEditors.Controls.ExceptionMode ExceptionMode { get; set; } = XtraEditors.Controls.ExceptionMode.DisplayError;
    }

    public delegate void SubstituteFilterEventHandler(object sender, SubstituteFilterEventArgs e);

    public class SubstituteFilterEventArgs : EventArgs
    {
        public SubstituteFilterEventArgs(CriteriaOperator filter) { Filter = filter; }
        public CriteriaOperator Filter { get; set; }
    }

    public enum RowVisibleState { Hidden, Visible, Partially }

    public delegate void RowObjectEventHandler(object sender, RowObjectEventArgs e);

    public class RowObjectEventArgs : EventArgs
    {
        public RowObjectEventArgs(int rowHandle, object row) { RowHandle = rowHandle; Row = row; }
        public int RowHandle { get; }
        public object Row { get; }
    }

    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class CustomColumnSortEventArgs : EventArgs
    {
        public CustomColumnSortEventArgs(GridColumn column, object value1, object value2, int listSourceRowIndex1, int listSourceRowIndex2, Data.ColumnSortOrder sortOrder)
        {
            Column = column;
            Value1 = value1;
            Value2 = value2;
            ListSourceRowIndex1 = listSourceRowIndex1;
            ListSourceRowIndex2 = listSourceRowIndex2;
            SortOrder = sortOrder;
        }

        public GridColumn Column { get; }
        public object Value1 { get; }
        public object Value2 { get; }
        public int ListSourceRowIndex1 { get; }
        public int ListSourceRowIndex2 { get; }
        public Data.ColumnSortOrder SortOrder { get; }
        public object RowObject1 { get; internal set; }
        public object RowObject2 { get; internal set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
}
