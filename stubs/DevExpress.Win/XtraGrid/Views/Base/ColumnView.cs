// Stand-in for DevExpress.XtraGrid.Views.Base.ColumnView (DevExpress isn't served): the rows of the
// grid's data source seen through columns, with focused row, selection, filter and sort.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    public partial class ColumnView : BaseView
    {
        private IList list;
        private List<int> rows = new List<int>();
        private readonly HashSet<int> selected = new HashSet<int>();
        private int focusedRowHandle = GridControl.InvalidRowHandle;
        private GridColumn focusedColumn;
        private string activeFilterString = "";
        private int updateCount;

        public ColumnView()
        {
            Columns = new GridColumnCollection(this);
            SortInfo = new GridColumnSortInfoCollection(this);
        }

        public GridColumnCollection Columns { get; }

        public GridColumnSortInfoCollection SortInfo { get; }

        public GridFormatRuleCollection FormatRules { get; } = new GridFormatRuleCollection();

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event FocusedColumnChangedEventHandler FocusedColumnChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event EventHandler ColumnFilterChanged;
        public event EventHandler DataSourceChanged;

        /// <summary>Visible columns in their visible order.</summary>
        public GridColumnReadOnlyCollection VisibleColumns =>
            new GridColumnReadOnlyCollection(Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex));

        public int RowCount => rows.Count;


        internal IList List => list;

        // ---- data ----

        public override void RefreshData()
        {
            if (updateCount > 0) return;
            object focused = focusedRowHandle >= 0 ? GetRow(focusedRowHandle) : null;
            list = ResolveList(GridControl?.DataSource, GridControl?.DataMember);
            if (Columns.Count == 0 && list != null && PopulateColumnsOnBind) PopulateColumns();
            RebuildRows();
            int handle = focused != null ? GetRowHandleOf(focused) : -1;
            if (handle < 0 && rows.Count > 0) handle = Math.Min(Math.Max(focusedRowHandle, 0), rows.Count - 1);
            focusedRowHandle = GridControl.InvalidRowHandle;
            SetFocusedRow(rows.Count > 0 ? handle : GridControl.InvalidRowHandle);
            DataSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        internal virtual bool PopulateColumnsOnBind => OptionsBehavior.AutoPopulateColumns;

        internal static IList ResolveList(object source, string member)
        {
            if (source is IListSource ls) source = ls.GetList();
            if (!string.IsNullOrEmpty(member) && source != null)
            {
                var p = TypeDescriptor.GetProperties(source).Find(member, true);
                if (p != null) source = p.GetValue(source);
                if (source is IListSource ls2) source = ls2.GetList();
            }
            if (source is IList list) return list;
            if (source is IEnumerable en) return en.Cast<object>().ToList();
            return source == null ? null : new List<object> { source };
        }

        /// <summary>Rebuilds the row handles: the data rows that pass the filter, in sort order.</summary>
        internal void Rebuild()
        {
            object focused = IsValidRowHandle(focusedRowHandle) ? GetRow(focusedRowHandle) : null;
            RebuildRows();
            if (focused == null) return;
            int handle = GetRowHandleOf(focused);
            if (handle < 0) handle = rows.Count > 0 ? Math.Min(focusedRowHandle, rows.Count - 1) : GridControl.InvalidRowHandle;
            if (handle == focusedRowHandle) { GridControl?.Host.ShowFocus(this); return; }
            focusedRowHandle = GridControl.InvalidRowHandle;
            SetFocusedRow(handle);
        }

        private void RebuildRows()
        {
            rows = new List<int>();
            selected.Clear();
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                    if (PassesFilter(list[i])) rows.Add(i);
                var sorts = SortInfo.ToList();
                if (sorts.Count > 0)
                {
                    RaiseStartSorting();
                    rows.Sort((a, b) =>
                    {
                        foreach (var s in sorts)
                        {
                            object va = GetListValue(a, s.Column), vb = GetListValue(b, s.Column);
                            int c = CompareCustom(s.Column, va, vb, a, b) ?? Comparer.Default.Compare(Normalize(va), Normalize(vb));
                            if (c != 0) return s.SortOrder == Data.ColumnSortOrder.Descending ? -c : c;
                        }
                        return a.CompareTo(b);
                    });
                    RaiseEndSorting();
                }
            }
            GridControl?.Host.Reload(this);
            RaiseRowCountChanged();
        }

        /// <summary>Whether a row fits a criteria text (a text the evaluator can't read lets every row through).</summary>
        private static bool Fits(object row, string criteria)
        {
            try
            {
                var op = Data.Filtering.CriteriaOperator.Parse(criteria);
                return ReferenceEquals(op, null) || new Data.Filtering.Helpers.ExpressionEvaluator(TypeDescriptor.GetProperties(row), op).Fit(row);
            }
            catch (Exception) { return true; }
        }

        private static object Normalize(object v) => v is IComparable ? v : v?.ToString();

        private bool PassesFilter(object row)
        {
            foreach (var c in Columns)
            {
                string f = c.FilterInfo?.FilterString;
                if (!string.IsNullOrEmpty(f))
                {
                    if (!Fits(row, f)) return false;
                }
                else if (!string.IsNullOrEmpty(c.FilterInfo?.Value?.ToString()))
                {
                    object v = GetObjectValue(row, c);
                    if (!Equals(Convert.ToString(v), Convert.ToString(c.FilterInfo.Value))) return false;
                }
            }
            if (!string.IsNullOrEmpty(findFilterText))
            {
                string text = findFilterText.Trim();
                bool any = false;
                foreach (var c in VisibleColumns)
                {
                    var v = GetObjectValue(row, c);
                    if (v != null && Convert.ToString(v).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0) { any = true; break; }
                }
                if (!any) return false;
            }
            return RowFilter == null || RowFilter(row);
        }

        /// <summary>Extra row filter (the stand-in's hook for criteria the view can evaluate).</summary>
        internal Func<object, bool> RowFilter;

        private string findFilterText;

        public void ApplyFindFilter(string text)
        {
            findFilterText = text;
            Rebuild();
        }

        public string FindFilterText { get => findFilterText; set => ApplyFindFilter(value); }

        public void PopulateColumns()
        {
            if (list == null) return;
            PropertyDescriptorCollection props = list is ITypedList tl ? tl.GetItemProperties(null)
                : list.Count > 0 && list[0] != null ? TypeDescriptor.GetProperties(list[0]) : null;
            if (props == null) return;
            int i = 0;
            foreach (PropertyDescriptor p in props)
            {
                if (!p.IsBrowsable || Columns.ColumnByFieldName(p.Name) != null) continue;
                var col = CreateColumn();
                col.FieldName = p.Name;
                col.Caption = p.DisplayName;
                col.VisibleIndex = i++;
                Columns.Add(col);
            }
        }

        protected virtual GridColumn CreateColumn() => new GridColumn();

        private object GetListValue(int listIndex, GridColumn column) => GetObjectValue(list[listIndex], column);

        internal object GetObjectValue(object row, GridColumn column)
        {
            if (row == null || column == null) return null;
            if (column.UnboundType != Data.UnboundColumnType.Bound || string.IsNullOrEmpty(column.FieldName) && column.UnboundExpression != null)
            {
                int listIndex = list?.IndexOf(row) ?? -1;
                var e = new CustomColumnDataEventArgs(column, listIndex, row, null, true);
                CustomUnboundColumnData?.Invoke(this, e);
                return e.Value;
            }
            // As DevExpress's data controller does, a field the row doesn't hold is read through its list's properties
            // (an XPView's record: "Oid", "DataInfo.Oid"); XPO's "Member!" is the referenced object itself.
            if (list is ITypedList typed && !string.IsNullOrEmpty(column.FieldName) && TypeDescriptor.GetProperties(row).Find(column.FieldName.Split('.')[0].TrimEnd('!'), false) == null)
                return typed.GetItemProperties(null).Find(column.FieldName, false)?.GetValue(row);
            return GetPathValue(row, column.FieldName);
        }

        internal static object GetPathValue(object row, string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            object current = row;
            foreach (var part in path.Split('.'))
            {
                if (current == null) return null;
                if (current is System.Data.DataRowView drv && drv.Row.Table.Columns.Contains(part)) { current = drv[part]; continue; }
                var p = TypeDescriptor.GetProperties(current).Find(part.TrimEnd('!'), false);
                if (p == null) return null;
                current = p.GetValue(current);
            }
            return current == DBNull.Value ? null : current;
        }

        private static void SetPathValue(object row, string path, object value)
        {
            int dot = path.LastIndexOf('.');
            object owner = dot < 0 ? row : GetPathValue(row, path.Substring(0, dot));
            string name = (dot < 0 ? path : path.Substring(dot + 1)).TrimEnd('!');
            if (owner == null) return;
            var p = TypeDescriptor.GetProperties(owner).Find(name, false);
            if (p == null || p.IsReadOnly) return;
            if (value != null && !p.PropertyType.IsInstanceOfType(value))
            {
                var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                try { value = t.IsEnum ? Enum.ToObject(t, value) : Convert.ChangeType(value, t); } catch (Exception) { }
            }
            p.SetValue(owner, value);
        }

        // ---- rows ----

        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count;

        public bool IsDataRow(int rowHandle) => IsValidRowHandle(rowHandle);

        public bool IsNewItemRow(int rowHandle) => rowHandle == GridControl.NewItemRowHandle;

        /// <summary>
        /// Always false in this stub, because its rows are never grouped. In DevExpress, group rows
        /// have negative handles and IsGroupRow returns true for them.
        /// </summary>
        public bool IsGroupRow(int rowHandle) => false;

        /// <summary>The row's data object; none where the list has lost it since the rows were built (a row removed before the refresh).</summary>
        public new object GetRow(int rowHandle) => IsValidRowHandle(rowHandle) && rows[rowHandle] < list.Count ? list[rows[rowHandle]] : null;

        public object GetFocusedRow() => GetRow(focusedRowHandle);

        public int GetDataSourceRowIndex(int rowHandle) => IsValidRowHandle(rowHandle) ? rows[rowHandle] : -1;

        public int GetRowHandle(int dataSourceIndex) => rows.IndexOf(dataSourceIndex) is int h && h >= 0 ? h : GridControl.InvalidRowHandle;

        internal int GetRowHandleOf(object row)
        {
            for (int h = 0; h < rows.Count; h++)
                if (ReferenceEquals(list[rows[h]], row) || Equals(list[rows[h]], row)) return h;
            return -1;
        }

        public int LocateByValue(string fieldName, object value)
        {
            for (int h = 0; h < rows.Count; h++)
                if (Equals(GetPathValue(list[rows[h]], fieldName), value)) return h;
            return GridControl.InvalidRowHandle;
        }

        public object GetRowCellValue(int rowHandle, GridColumn column) => GetObjectValue(GetRow(rowHandle), column);

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            var col = Columns.ColumnByFieldName(fieldName);
            return col != null ? GetRowCellValue(rowHandle, col) : GetPathValue(GetRow(rowHandle), fieldName);
        }

        public object GetFocusedRowCellValue(GridColumn column) => GetRowCellValue(focusedRowHandle, column);

        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(focusedRowHandle, fieldName);

        public string GetRowCellDisplayText(int rowHandle, GridColumn column) => GetDisplayText(rowHandle, column, GetRowCellValue(rowHandle, column));

        public string GetRowCellDisplayText(int rowHandle, string fieldName) => GetRowCellDisplayText(rowHandle, Columns.ColumnByFieldName(fieldName));

        internal string GetDisplayText(int rowHandle, GridColumn column, object value)
        {
            if (column == null) return Convert.ToString(value);
            string text = column.FormatValue(value);
            // A cell with a lookup editor shows the row's display member, as its editor's CustomDisplayText gives it.
            if (column.ColumnEdit is XtraEditors.Repository.RepositoryItemLookUpEditBase lookUp)
            {
                var shown = new XtraEditors.Controls.CustomDisplayTextEventArgs(value, lookUp.GetDisplayText(value));
                lookUp.RaiseCustomDisplayText(null, shown);
                text = shown.DisplayText;
            }
            if (CustomColumnDisplayText != null)
            {
                var e = new CustomColumnDisplayTextEventArgs(column, rowHandle, GetDataSourceRowIndex(rowHandle), value, text);
                CustomColumnDisplayText(this, e);
                text = e.DisplayText;
            }
            return text;
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            object row = GetRow(rowHandle);
            if (row == null || column == null) return;
            if (column.UnboundType != Data.UnboundColumnType.Bound)
            {
                var e = new CustomColumnDataEventArgs(column, GetDataSourceRowIndex(rowHandle), row, value, false);
                CustomUnboundColumnData?.Invoke(this, e);
            }
            else
                SetPathValue(row, column.FieldName, value);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
            RaiseRowUpdated(rowHandle);
            GridControl?.Host.Invalidate();
        }

        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            var col = Columns.ColumnByFieldName(fieldName);
            if (col != null) SetRowCellValue(rowHandle, col, value);
            else SetPathValue(GetRow(rowHandle), fieldName, value);
        }

        public void SetFocusedRowCellValue(GridColumn column, object value) => SetRowCellValue(focusedRowHandle, column, value);

        public void SetFocusedRowCellValue(string fieldName, object value) => SetRowCellValue(focusedRowHandle, fieldName, value);

        public virtual void DeleteRow(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle)) return;
            list.RemoveAt(rows[rowHandle]);
            Rebuild();
            SetFocusedRow(Math.Min(rowHandle, rows.Count - 1));
        }

        public void DeleteSelectedRows()
        {
            foreach (var row in GetSelectedRows().Select(GetRow).ToList()) list.Remove(row);
            Rebuild();
        }

        public void AddNewRow()
        {
            if (list == null) return;
            object item = list is IBindingList bl && bl.AllowNew ? bl.AddNew() : null;
            if (item == null)
            {
                var type = list.GetType().GetGenericArguments().FirstOrDefault() ?? (list.Count > 0 ? list[0].GetType() : null);
                if (type == null) return;
                item = Activator.CreateInstance(type);
                list.Add(item);
            }
            Rebuild();
            // In DevExpress, a row made by AddNewRow is focused as GridControl.NewItemRowHandle
            // until it is posted. This stub adds the item to the list at once, rebuilds and
            // focuses it by its ordinary row handle, so InitNewRow gets that handle. If the new
            // item fails the active filters, GetRowHandleOf gives -1 and no row ends up focused.
            SetFocusedRow(GetRowHandleOf(item));
            InitNewRow?.Invoke(this, new Grid.InitNewRowEventArgs(focusedRowHandle));
        }

        public event Grid.InitNewRowEventHandler InitNewRow;

        public void RefreshRow(int rowHandle) => GridControl?.Host.Invalidate();

        /// <summary>
        /// Empty body here, so nothing is validated or saved. In DevExpress, UpdateCurrentRow
        /// validates the focused row and posts its values to the data source. In this stub, cell
        /// values are written straight into the row objects by SetRowCellValue, so there is nothing
        /// left to post.
        /// </summary>
        public void UpdateCurrentRow() { }

        public bool PostEditor() => GridControl?.Host.EndEdit() ?? true;

        public void CloseEditor() => GridControl?.Host.EndEdit();

        public void ShowEditor() => GridControl?.Host.BeginEdit(true);

        public override void BeginUpdate() => updateCount++;

        public override void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0) RefreshData();
        }

        public void BeginDataUpdate() => BeginUpdate();

        public void EndDataUpdate() => EndUpdate();

        public void BeginSort() => updateCount++;

        public void EndSort()
        {
            if (updateCount > 0) updateCount--;
            if (updateCount == 0) Rebuild();
        }

        // ---- focus ----

        public int FocusedRowHandle
        {
            get => focusedRowHandle;
            set => SetFocusedRow(value);
        }

        internal void SetFocusedRow(int handle)
        {
            if (!IsValidRowHandle(handle) && handle != GridControl.NewItemRowHandle) handle = rows.Count > 0 && handle >= rows.Count ? rows.Count - 1 : GridControl.InvalidRowHandle;
            if (handle == focusedRowHandle) return;
            int prev = focusedRowHandle;
            focusedRowHandle = handle;
            // The focused row is the selected one, in multi-select mode too (the user extends the selection from it).
            selected.Clear();
            if (handle >= 0) selected.Add(handle);
            GridControl?.Host.ShowFocus(this);
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, handle));
            if (MultiSelectEnabled) SelectionChanged?.Invoke(this, new Data.SelectionChangedEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
        }

        public GridColumn FocusedColumn
        {
            get => focusedColumn;
            set
            {
                if (focusedColumn == value) return;
                var prev = focusedColumn;
                focusedColumn = value;
                GridControl?.Host.ShowFocus(this);
                FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(prev, value));
            }
        }

        public void MoveFirst() => SetFocusedRow(0);

        public void MoveLast() => SetFocusedRow(rows.Count - 1);

        public void MoveNext() => SetFocusedRow(focusedRowHandle + 1);

        public void MovePrev() => SetFocusedRow(Math.Max(0, focusedRowHandle - 1));

        /// <summary>
        /// A plain stored value in this stub: setting it neither scrolls nor is clamped to the row
        /// count. In DevExpress, setting TopRowIndex scrolls the view so that the given row is the
        /// first one shown.
        /// </summary>
        public int TopRowIndex { get; set; }

        /// <summary>
        /// The row handle is ignored in this stub: it only asks the host to show the focused row.
        /// In DevExpress, MakeRowVisible scrolls the given row into view, whether or not it has
        /// focus.
        /// </summary>
        public void MakeRowVisible(int rowHandle) => GridControl?.Host.ShowFocus(this);

        // ---- selection ----

        internal virtual bool MultiSelectEnabled => false;

        internal virtual bool EditableCore => OptionsBehavior.Editable && !OptionsBehavior.ReadOnly;

        internal virtual bool SortingAllowed => true;

        public event Data.SelectionChangedEventHandler SelectionChanged;

        public int SelectedRowsCount => GetSelectedRows().Length;

        public int[] GetSelectedRows()
        {
            if (!MultiSelectEnabled) return IsValidRowHandle(focusedRowHandle) ? new[] { focusedRowHandle } : new int[0];
            return selected.Where(IsValidRowHandle).OrderBy(h => h).ToArray();
        }

        public void SelectRow(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle) || !selected.Add(rowHandle)) return;
            GridControl?.Host.ShowSelection(this);
            SelectionChanged?.Invoke(this, new Data.SelectionChangedEventArgs(System.ComponentModel.CollectionChangeAction.Add, rowHandle));
        }

        public void UnselectRow(int rowHandle)
        {
            if (!selected.Remove(rowHandle)) return;
            GridControl?.Host.ShowSelection(this);
            SelectionChanged?.Invoke(this, new Data.SelectionChangedEventArgs(System.ComponentModel.CollectionChangeAction.Remove, rowHandle));
        }

        public void SelectAll()
        {
            for (int h = 0; h < rows.Count; h++) selected.Add(h);
            GridControl?.Host.ShowSelection(this);
            SelectionChanged?.Invoke(this, new Data.SelectionChangedEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
        }

        public void ClearSelection()
        {
            selected.Clear();
            GridControl?.Host.ShowSelection(this);
            SelectionChanged?.Invoke(this, new Data.SelectionChangedEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
        }

        public bool IsRowSelected(int rowHandle) => MultiSelectEnabled ? selected.Contains(rowHandle) : rowHandle == focusedRowHandle;

        internal void SyncSelectionFromHost(IEnumerable<int> handles)
        {
            selected.Clear();
            foreach (var h in handles) selected.Add(h);
            SelectionChanged?.Invoke(this, new Data.SelectionChangedEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
        }

        // ---- filter and sort ----

        /// <summary>The filter as the code sets and reads it; the stand-in applies column values and the find text,
        /// a criteria string is kept and reported but not evaluated here.</summary>
        public string ActiveFilterString
        {
            get => activeFilterString;
            set
            {
                Data.Filtering.CriteriaOperator criteria = null;
                try { criteria = string.IsNullOrWhiteSpace(value) ? null : Data.Filtering.CriteriaOperator.Parse(value); }
                catch (Exception) { }
                activeFilterCriteria = criteria;
                activeFilterString = value ?? "";
                UpdateFilterCriteria(criteria);
            }
        }


        public void ClearColumnsFilter()
        {
            foreach (var c in Columns) c.FilterInfo = new ColumnFilterInfo();
            activeFilterString = "";
            Rebuild();
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ClearSorting()
        {
            SortInfo.ClearCore();
            foreach (var c in Columns) c.SortOrderCore = Data.ColumnSortOrder.None;
            Rebuild();
        }

        internal void OnColumnFilterChanged()
        {
            Rebuild();
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
