// Stand-in for DevExpress.XtraTreeList.Columns (DevExpress isn't served): the columns of a tree list; a
// node shows the texts of the visible ones.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn : Component
    {
        private bool visible;
        private int visibleIndex = -1;

        public TreeList TreeList { get; internal set; }

        public string Name { get; set; } = "";

        public string FieldName { get; set; } = "";

        public string Caption { get; set; } = "";

        public object Tag { get; set; }

        public int Width { get; set; } = 75;

        public int MinWidth { get; set; }

        public int AbsoluteIndex => TreeList?.Columns.IndexOf(this) ?? -1;

        public bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                if (value && visibleIndex < 0) visibleIndex = TreeList?.Columns.Count(c => c != this && c.visibleIndex >= 0) ?? 0;
                if (!value) visibleIndex = -1;
                TreeList?.RefreshAllTexts();
            }
        }

        public int VisibleIndex
        {
            get => visibleIndex;
            set
            {
                visibleIndex = value;
                visible = value >= 0;
                TreeList?.RefreshAllTexts();
            }
        }

        public Utils.FormatInfo Format { get; } = new Utils.FormatInfo();

        public XtraEditors.Repository.RepositoryItem ColumnEdit { get; set; }

        public XtraTreeList.Data.UnboundColumnType UnboundType { get; set; }

        public FixedStyle Fixed { get; set; }

        public System.Windows.Forms.SortOrder SortOrder { get; set; }

        public int SortIndex { get; set; } = -1;

        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();

        public Utils.AppearanceObject AppearanceCell { get; } = new Utils.AppearanceObject();

        public Utils.AppearanceObject AppearanceHeader { get; } = new Utils.AppearanceObject();

        /// <summary>
        /// Empty here, so the width stays as it is, unlike DevExpress, which sizes the column to
        /// fit its header and cell texts.
        /// </summary>
        public void BestFit() { }

        public ShowButtonModeEnum ShowButtonMode { get; set; }

        public XtraGrid.ColumnSortMode SortMode { get; set; }

        public XtraGrid.ColumnFilterMode FilterMode { get; set; }

        internal string FormatValue(object value)
        {
            if (value == null) return "";
            string fmt = Format.FormatString;
            if (!string.IsNullOrEmpty(fmt) && value is IFormattable f)
                return fmt.Contains("{") ? string.Format(fmt, value) : f.ToString(fmt, null);
            return value.ToString();
        }

        public override string ToString() => Caption;
    }

    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        private readonly TreeList treeList;

        public TreeListColumnCollection(TreeList treeList) { this.treeList = treeList; }

        public TreeListColumn this[string fieldName] => ColumnByFieldName(fieldName);

        public TreeListColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);

        public TreeListColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);

        public TreeListColumn Add()
        {
            var c = new TreeListColumn();
            Add(c);
            return c;
        }

        public TreeListColumn AddField(string fieldName)
        {
            var c = new TreeListColumn { FieldName = fieldName, Caption = fieldName };
            Add(c);
            return c;
        }

        public TreeListColumn AddVisible(string fieldName)
        {
            var c = AddField(fieldName);
            c.Visible = true;
            return c;
        }

        public void AddRange(TreeListColumn[] columns)
        {
            foreach (var c in columns) Add(c);
        }

        internal TreeListColumn Resolve(object columnId) => columnId switch
        {
            TreeListColumn c => c,
            string s => ColumnByFieldName(s) ?? ColumnByName(s),
            int i when i >= 0 && i < Count => this[i],
            _ => null,
        };

        protected override void InsertItem(int index, TreeListColumn item)
        {
            item.TreeList = treeList;
            base.InsertItem(index, item);
            treeList.RaiseColumnAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].TreeList = null;
            base.RemoveItem(index);
            treeList.RefreshAllTexts();
        }
    }

    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowFocus { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool AllowMoveToCustomizationForm { get; set; } = true;
    }

    public enum FixedStyle { None, Left, Right }
}
