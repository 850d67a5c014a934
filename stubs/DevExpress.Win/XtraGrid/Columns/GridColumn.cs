// Stand-in for DevExpress.XtraGrid.Columns.GridColumn (DevExpress isn't served): a column of a view,
// bound to a field of the data source's rows.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn : Component
    {
        private bool visible;
        private int visibleIndex = -1;
        private Data.ColumnSortOrder sortOrder = Data.ColumnSortOrder.None;
        private ColumnFilterInfo filterInfo = new ColumnFilterInfo();
        private string caption;

        public GridColumn() { }

        public ColumnView View { get; internal set; }

        public string Name { get; set; } = "";

        public string FieldName { get; set; } = "";

        public string Caption
        {
            get => caption ?? FieldName;
            set => caption = value;
        }


        public string ToolTip { get; set; }

        public object Tag { get; set; }

        /// <summary>A width set by the program (AXGridColumn.UpdateWidth once the grid is shown) is shown at once, not only when the columns are built.</summary>
        public virtual int Width { get => width; set { width = value; View?.GridControl?.Host.ShowWidth(this); } }
        private int width = 75;

        public int MinWidth { get; set; }

        public int MaxWidth { get; set; }

        public int AbsoluteIndex => View?.Columns.IndexOf(this) ?? -1;

        public virtual bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                if (value && visibleIndex < 0) visibleIndex = View?.Columns.Count(c => c != this && c.visibleIndex >= 0) ?? 0;
                if (!value) visibleIndex = -1;
                View?.GridControl?.Host.Reload(View);
            }
        }

        public virtual int VisibleIndex
        {
            get => visibleIndex;
            set
            {
                visibleIndex = value;
                visible = value >= 0;
                View?.GridControl?.Host.Reload(View);
            }
        }

        public Utils.FormatInfo DisplayFormat { get; } = new Utils.FormatInfo();

        public XtraEditors.Repository.RepositoryItem ColumnEdit { get; set; }

        public Data.UnboundColumnType UnboundType { get; set; } = Data.UnboundColumnType.Bound;

        public string UnboundExpression { get; set; }

        public Type ColumnType => UnboundType switch
        {
            Data.UnboundColumnType.Integer => typeof(int),
            Data.UnboundColumnType.Decimal => typeof(decimal),
            Data.UnboundColumnType.DateTime => typeof(DateTime),
            Data.UnboundColumnType.String => typeof(string),
            Data.UnboundColumnType.Boolean => typeof(bool),
            Data.UnboundColumnType.Object => typeof(object),
            _ => FindPropertyType() ?? typeof(object),
        };

        private Type FindPropertyType()
        {
            var l = View?.List;
            if (l == null || string.IsNullOrEmpty(FieldName)) return null;
            PropertyDescriptorCollection props = l is ITypedList tl ? tl.GetItemProperties(null)
                : l.Count > 0 && l[0] != null ? TypeDescriptor.GetProperties(l[0]) : null;
            return props?.Find(FieldName, false)?.PropertyType;
        }

        public Data.ColumnSortOrder SortOrder
        {
            get => sortOrder;
            set
            {
                if (sortOrder == value) return;
                sortOrder = value;
                if (View == null) return;
                View.SortInfo.RemoveCore(this);
                if (value != Data.ColumnSortOrder.None) View.SortInfo.AddCore(new GridColumnSortInfo(this, value));
                View.Rebuild();
            }
        }

        internal Data.ColumnSortOrder SortOrderCore { set => sortOrder = value; }

        public int SortIndex
        {
            get => View?.SortInfo.IndexOfColumn(this) ?? -1;
            set
            {
                if (View == null) return;
                View.SortInfo.RemoveCore(this);
                if (value < 0) { sortOrder = Data.ColumnSortOrder.None; View.Rebuild(); return; }
                if (sortOrder == Data.ColumnSortOrder.None) sortOrder = Data.ColumnSortOrder.Ascending;
                View.SortInfo.InsertCore(Math.Min(value, View.SortInfo.Count), new GridColumnSortInfo(this, sortOrder));
                View.Rebuild();
            }
        }

        public ColumnSortMode SortMode { get; set; }

        /// <summary>
        /// Setting GroupIndex tells the view nothing in this stub, so the rows are not regrouped;
        /// in DevExpress, a value of 0 or more groups the view's rows by this column at once.
        /// </summary>
        public int GroupIndex { get; set; } = -1;

        public ColumnFilterInfo FilterInfo
        {
            get => filterInfo;
            set { filterInfo = value ?? new ColumnFilterInfo(); View?.OnColumnFilterChanged(); }
        }

        public FixedStyle Fixed { get; set; }

        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();

        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();

        public Utils.AppearanceObject AppearanceCell { get; } = new Utils.AppearanceObject();

        public Utils.AppearanceObject AppearanceHeader { get; } = new Utils.AppearanceObject();

        public GridColumnSummaryItemCollection Summary { get; } = new GridColumnSummaryItemCollection();

        public GridSummaryItem SummaryItem => Summary.Count > 0 ? Summary[0] : AddSummary();

        private GridSummaryItem AddSummary()
        {
            var s = new GridColumnSummaryItem { FieldName = FieldName };
            Summary.Add(s);
            return s;
        }

        public void BestFit() => Width = GetBestWidth();

        public int GetBestWidth() => View?.GridControl?.Host.BestWidth(this) ?? Width;

        public bool ReadOnly => !OptionsColumn.AllowEdit || OptionsColumn.ReadOnly;

        public Views.Base.ShowButtonModeEnum ShowButtonMode { get; set; }

        public System.Drawing.Image Image { get; set; }

        public System.Drawing.StringAlignment ImageAlignment { get; set; }

        public ColumnGroupInterval GroupInterval { get; set; }

        public Utils.FormatInfo GroupFormat { get; } = new Utils.FormatInfo();

        public ColumnFilterMode FilterMode { get; set; }

        public string FieldNameSortGroup { get; set; } = "";

        public bool ShowUnboundExpressionMenu { get; set; }

        public Type UnboundDataType { get; set; }

        protected virtual void OnFilterGroupingChanged() { }

        /// <summary>The text a value shows in this column: its display format, else the value's own text.</summary>
        internal string FormatValue(object value)
        {
            // This stub applies DisplayFormat.FormatString to any formattable value, which
            // DevExpress does only when DisplayFormat.FormatType is not None; a format holding a
            // brace is used as a composite format, so "{0:n2}" turns 3.5 into "3.50", and anything
            // else as a format string, so "c2" turns it into a currency text.
            if (value == null) return "";
            string fmt = DisplayFormat.FormatString;
            if (!string.IsNullOrEmpty(fmt) && value is IFormattable f)
                return fmt.Contains("{") ? string.Format(fmt, value) : f.ToString(fmt, null);
            return value.ToString();
        }

        public override string ToString() => Caption;
    }

    public class GridColumnCollection : System.Collections.ObjectModel.Collection<GridColumn>
    {
        private readonly ColumnView view;

        public GridColumnCollection(ColumnView view) { this.view = view; }

        public ColumnView View => view;

        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);

        public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);

        public GridColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);

        public GridColumn AddField(string fieldName)
        {
            var c = new GridColumn { FieldName = fieldName };
            Add(c);
            return c;
        }

        public GridColumn AddVisible(string fieldName) => AddVisible(fieldName, fieldName);

        public GridColumn AddVisible(string fieldName, string caption)
        {
            var c = AddField(fieldName);
            c.Caption = caption;
            c.Visible = true;
            return c;
        }

        public void AddRange(GridColumn[] columns)
        {
            foreach (var c in columns) Add(c);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            item.View = view;
            base.InsertItem(index, item);
            view?.GridControl?.Host.Reload(view);
        }

        protected override void RemoveItem(int index)
        {
            this[index].View = null;
            base.RemoveItem(index);
            view?.GridControl?.Host.Reload(view);
        }

        protected override void ClearItems()
        {
            foreach (var c in this) c.View = null;
            base.ClearItems();
            view?.GridControl?.Host.Reload(view);
        }
    }

    /// <summary>Columns as a read-only list (a view's visible columns).</summary>
    public class GridColumnReadOnlyCollection : System.Collections.ObjectModel.ReadOnlyCollection<GridColumn>
    {
        public GridColumnReadOnlyCollection(IEnumerable<GridColumn> columns) : base(columns.ToList()) { }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, Data.ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        public GridColumn Column { get; }
        public Data.ColumnSortOrder SortOrder { get; }
    }

    public class GridColumnSortInfoCollection : IEnumerable<GridColumnSortInfo>
    {
        private readonly List<GridColumnSortInfo> items = new List<GridColumnSortInfo>();
        private readonly ColumnView view;

        public GridColumnSortInfoCollection(ColumnView view) { this.view = view; }

        public int Count => items.Count;

        public GridColumnSortInfo this[int index] => items[index];

        public void Add(GridColumnSortInfo info) => info.Column.SortOrder = info.SortOrder;

        public void Add(GridColumn column, Data.ColumnSortOrder order) => column.SortOrder = order;

        public void Clear() => view.ClearSorting();

        public void AddRange(GridColumnSortInfo[] infos)
        {
            foreach (var i in infos) Add(i);
        }

        public void ClearAndAddRange(GridColumnSortInfo[] infos)
        {
            view.BeginSort();
            view.ClearSorting();
            foreach (var i in infos) Add(i);
            view.EndSort();
        }

        internal int IndexOfColumn(GridColumn c) => items.FindIndex(i => i.Column == c);
        internal void AddCore(GridColumnSortInfo i) => items.Add(i);
        internal void InsertCore(int index, GridColumnSortInfo i) => items.Insert(index, i);
        internal void RemoveCore(GridColumn c) => items.RemoveAll(i => i.Column == c);
        internal void ClearCore() => items.Clear();

        public IEnumerator<GridColumnSortInfo> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A column's filter: a value the rows must show in the column, or a criteria text kept as set.</summary>
    public class ColumnFilterInfo
    {
        public ColumnFilterInfo() { }

        public ColumnFilterInfo(string filterString) { FilterString = filterString; }

        public ColumnFilterInfo(object value) { Value = value; }

        public ColumnFilterInfo(string filterString, object value) { FilterString = filterString; Value = value; }

        public string FilterString { get; } = "";

        public object Value { get; }
    }

    public enum FixedStyle { None, Left, Right }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowFocus { get; set; } = true;
        public DevExpress.Utils.DefaultBoolean AllowSort { get; set; }
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool ShowCaption { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool AllowShowHide { get; set; } = true;
        public bool TabStop { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
        public AutoFilterCondition AutoFilterCondition { get; set; }
        public Utils.DefaultBoolean FilterBySortField { get; set; }
    }

    public enum AutoFilterCondition { Default, Like, Equals, Contains, BeginsWith, EndsWith, DoesNotContain, DoesNotEqual, Greater, GreaterOrEqual, Less, LessOrEqual }
}
