// Stand-in for DevExpress.XtraTreeList.Nodes (DevExpress isn't served): a tree list node holding a value
// per column (or reading them from its data row), shown by a TreeNode of the TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        private static int nextId;
        private readonly Dictionary<TreeListColumn, object> values = new Dictionary<TreeListColumn, object>();
        private const string PlaceholderText = "\u2026";

        public TreeListNode(TreeList treeList)
        {
            TreeList = treeList;
            Id = nextId++;
            TreeNode = new TreeNode { Tag = this };
            Nodes = new TreeListNodes(treeList, this);
        }

        internal TreeNode TreeNode { get; }

        internal object DataRow { get; set; }

        internal bool IsVirtual { get; set; }

        public TreeList TreeList { get; }

        public int Id { get; }

        public object Tag { get; set; }

        public TreeListNodes Nodes { get; }

        public TreeListNode ParentNode { get; internal set; }

        public TreeListNode RootNode => ParentNode == null ? this : ParentNode.RootNode;

        public TreeListNodes Owner => ParentNode?.Nodes ?? TreeList.Nodes;

        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

        public bool HasChildren => Nodes.Count > 0 || HasPlaceholder;

        public TreeListNode FirstNode => Nodes.FirstNode;

        public TreeListNode LastNode => Nodes.LastNode;

        public TreeListNode NextNode => TreeNode.NextNode?.Tag as TreeListNode;

        public TreeListNode PrevNode => TreeNode.PrevNode?.Tag as TreeListNode;

        public bool Expanded
        {
            get => TreeNode.IsExpanded;
            set { if (value) TreeNode.Expand(); else TreeNode.Collapse(); }
        }

        public bool Checked
        {
            get => TreeNode.Checked;
            set => TreeNode.Checked = value;
        }

        /// <summary>
        /// Indeterminate is stored as checked and never read back, unlike DevExpress, where a node
        /// can hold three check states.
        /// </summary>
        public CheckState CheckState
        {
            get => TreeNode.Checked ? CheckState.Checked : CheckState.Unchecked;
            set => TreeNode.Checked = value != CheckState.Unchecked;
        }

        public bool Visible { get; set; } = true;

        public bool Selected
        {
            get => TreeList.SelectedNode == TreeNode;
            // Setting false does nothing, unlike DevExpress, which takes the node out of the
            // selection.
            set { if (value) TreeList.SelectedNode = TreeNode; }
        }

        public bool Focused => TreeList.FocusedNode == this;

        public int ImageIndex
        {
            get => TreeNode.ImageIndex;
            set => TreeNode.ImageIndex = value;
        }

        public int SelectImageIndex
        {
            get => TreeNode.SelectedImageIndex;
            set => TreeNode.SelectedImageIndex = value;
        }

        public int StateImageIndex
        {
            get => TreeNode.StateImageIndex;
            set => TreeNode.StateImageIndex = value;
        }

        public object this[object columnId]
        {
            get => GetValue(columnId);
            set => SetValue(columnId, value);
        }

        /// <summary>The value of a column (given as the column, its field name or its index).</summary>
        public object GetValue(object columnId)
        {
            var column = TreeList.Columns.Resolve(columnId);
            if (column != null && values.TryGetValue(column, out var v)) return v;
            string field = column?.FieldName ?? columnId as string;
            return DataRow != null && !IsVirtual ? ReadField(DataRow, field) : null;
        }

        public void SetValue(object columnId, object value)
        {
            var column = TreeList.Columns.Resolve(columnId);
            if (column == null) return;
            var p = DataRow != null && !IsVirtual ? TypeDescriptor.GetProperties(DataRow).Find(column.FieldName, false) : null;
            if (p != null && !p.IsReadOnly) p.SetValue(DataRow, value);
            else values[column] = value;
            UpdateText();
        }

        internal void SetValueCore(TreeListColumn column, object value)
        {
            values[column] = value;
            UpdateText();
        }

        public string GetDisplayText(object columnId)
        {
            var column = TreeList.Columns.Resolve(columnId);
            return column?.FormatValue(GetValue(columnId)) ?? Convert.ToString(GetValue(columnId));
        }

        internal static object ReadField(object row, string field)
        {
            if (row == null || string.IsNullOrEmpty(field)) return null;
            if (row is System.Data.DataRowView drv) return drv.Row.Table.Columns.Contains(field) ? (drv[field] == DBNull.Value ? null : drv[field]) : null;
            object current = row;
            foreach (var part in field.Split('.'))
            {
                if (current == null) return null;
                var p = TypeDescriptor.GetProperties(current).Find(part, false);
                if (p == null) return null;
                current = p.GetValue(current);
            }
            return current;
        }

        internal void UpdateText()
        {
            var shown = TreeList.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            TreeList.RaiseGetStateImage(this);
            // The visible columns' values are joined into the single text of one TreeNode, unlike
            // DevExpress, which shows each column in a cell of its own.
            TreeNode.Text = shown.Count == 0 ? Convert.ToString(DataRow ?? "") : string.Join("   ", shown.Select(c => GetDisplayText(c)));
        }

        public void ExpandAll() => TreeNode.ExpandAll();

        public void Collapse() => TreeNode.Collapse();

        public void Expand() => TreeNode.Expand();

        public bool HasAsParent(TreeListNode node)
        {
            for (var p = ParentNode; p != null; p = p.ParentNode)
                if (p == node) return true;
            return false;
        }

        internal bool HasPlaceholder => TreeNode.Nodes.Count == 1 && TreeNode.Nodes[0].Tag == null && TreeNode.Nodes[0].Text == PlaceholderText;

        internal void AddPlaceholder() => TreeNode.Nodes.Add(new TreeNode(PlaceholderText));

        internal void RemovePlaceholder() => TreeNode.Nodes.Clear();
    }

    /// <summary>The child nodes of a node or the root nodes of a tree list.</summary>
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> items = new List<TreeListNode>();

        internal TreeListNodes(TreeList treeList, TreeListNode owner)
        {
            TreeList = treeList;
            ParentNode = owner;
        }

        public TreeList TreeList { get; }

        public TreeListNode ParentNode { get; }

        private TreeNodeCollection UiNodes => ParentNode?.TreeNode.Nodes ?? ((TreeView)TreeList).Nodes;

        public int Count => items.Count;

        public TreeListNode this[int index] => items[index];

        public TreeListNode FirstNode => items.FirstOrDefault();

        public TreeListNode LastNode => items.LastOrDefault();

        public TreeListNode Add(object nodeData) => TreeList.AppendNode(nodeData, ParentNode);

        public TreeListNode Add(params object[] nodeData) => TreeList.AppendNode(nodeData, ParentNode);

        internal void AddCore(TreeListNode node)
        {
            node.ParentNode = ParentNode;
            items.Add(node);
            node.UpdateText();
            UiNodes.Add(node.TreeNode);
        }

        public void Remove(TreeListNode node)
        {
            if (node == null || !items.Remove(node)) return;
            node.TreeNode.Remove();
            if (TreeList.FocusedNode == node) TreeList.FocusedNode = null;
        }

        public void Clear()
        {
            items.Clear();
            UiNodes.Clear();
        }

        public int IndexOf(TreeListNode node) => items.IndexOf(node);

        public IEnumerator<TreeListNode> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
