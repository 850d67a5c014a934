// Stand-in for DevExpress.XtraTreeList.TreeList (DevExpress isn't served): a TreeView whose nodes carry a
// value per column; each node shows its visible columns' texts. Nodes come from code, from a data source
// with key and parent fields, or from the virtual-tree events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public class TreeList : TreeView, DevExpress.Utils.ISearchControlClient, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        private object dataSource;
        private TreeListNode focusedNode;
        internal bool Syncing;

        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            OptionsView = new TreeListOptionsView(this);
            Nodes = new TreeListNodes(this, null);
            HideSelection = false;
            // DevExpress's tree list takes a transparent background (of the layout it sits in); a plain TreeView refuses one.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        protected TreeList(object ignore) : this() { }

        public TreeListColumnCollection Columns { get; }

        public new TreeListNodes Nodes { get; }

        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();

        public TreeListOptionsView OptionsView { get; }

        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();

        public string KeyFieldName { get; set; } = "ID";

        public string ParentFieldName { get; set; } = "ParentID";


        public string DataMember { get; set; } = "";

        public object DataSource
        {
            get => dataSource;
            set { dataSource = value; RefreshDataSource(); }
        }

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public new event BeforeExpandEventHandler BeforeExpand;
        public new event BeforeCollapseEventHandler BeforeCollapse;
        public new event NodeEventHandler AfterExpand;
        public new event NodeEventHandler AfterCollapse;
        public event NodeEventHandler AfterCheckNode;
        public event VirtualTreeGetChildNodesEventHandler VirtualTreeGetChildNodes;
        public event VirtualTreeGetCellValueEventHandler VirtualTreeGetCellValue;
        /// <summary>
        /// These custom-draw events are declared but never raised by this stub. DevExpress raises
        /// them while it paints cells, rows, column headers and node images.
        /// </summary>
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;
        public event CustomDrawRowEventHandler CustomDrawRow;
        public event CustomDrawColumnHeaderEventHandler CustomDrawColumnHeader;
        public event CustomDrawNodeImagesEventHandler CustomDrawNodeImages;
        public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
        public event CompareNodeValuesEventHandler CompareNodeValues;
        public event CalcNodeDragImageIndexEventHandler CalcNodeDragImageIndex;
        public event AfterDropNodeEventHandler AfterDropNode;
        public event GetStateImageEventHandler GetStateImage;
        public new event FocusedColumnChangedEventHandler FocusedColumnChanged;

        /// <summary>Asks the handlers for a node's state image.</summary>
        internal void RaiseGetStateImage(TreeListNode node)
        {
            if (GetStateImage == null) return;
            var e = new GetStateImageEventArgs(node, node.StateImageIndex);
            GetStateImage(this, e);
            node.StateImageIndex = e.NodeImageIndex;
        }

        public TreeListOptionsFind OptionsFind { get; } = new TreeListOptionsFind();

        public TreeListOptionsFilter OptionsFilter { get; } = new TreeListOptionsFilter();

        public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; } = new TreeListOptionsDragAndDrop();

        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();

        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();

        public Utils.ToolTipController ToolTipController { get; set; }

        public Utils.Menu.IDXMenuManager MenuManager { get; set; }

        /// <summary>
        /// The border style is only stored here and changes nothing on screen. DevExpress draws the
        /// control's border with it.
        /// </summary>
        public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        public object StateImageList
        {
            get => StateImageListCore;
            set => StateImageListCore = value as ImageList;
        }

        private ImageList StateImageListCore { get => base.StateImageList; set => base.StateImageList = value; }

        public ScrollVisibility HorzScrollVisibility { get; set; }

        public ScrollVisibility VertScrollVisibility { get; set; }

        public event PopupMenuShowingEventHandler PopupMenuShowing;

        /// <summary>Shows the tree list's context menu after the handlers have seen it.</summary>
        protected virtual void DoShowTreeListMenu(Menu.TreeListMenu menu, HitInfoType hitTest)
        {
            var e = new PopupMenuShowingEventArgs(menu, PointToClient(Cursor.Position));
            PopupMenuShowing?.Invoke(this, e);
            if (!e.Allow || menu.Items.Count == 0) return;
            var strip = new ContextMenuStrip();
            foreach (var item in menu.Items)
            {
                var mi = item;
                strip.Items.Add(new ToolStripMenuItem(mi.Caption, mi.Image, (s, a) => mi.GenerateClickEvent()) { Enabled = mi.Enabled, Visible = mi.Visible });
            }
            strip.Show(this, e.Point);
        }

        /// <summary>Keeps the nodes whose text holds the find text (and their parents) expanded and selects the first.</summary>
        public void ApplyFindFilter(string text)
        {
            var match = string.IsNullOrEmpty(text) ? null : GetNodeList().FirstOrDefault(n => n.TreeNode.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);
            if (match == null) return;
            for (var p = match.ParentNode; p != null; p = p.ParentNode) p.Expanded = true;
            FocusedNode = match;
        }

        /// <summary>
        /// This does nothing in the stub. In DevExpress, ForceInitialize makes the control finish
        /// its initialization, so its columns and nodes are ready before it is first shown.
        /// </summary>
        public void ForceInitialize() { }

        private DevExpress.Utils.ISearchControl searchControl;

        /// <summary>The search box whose text finds nodes of the tree.</summary>
        public void SetSearchControl(DevExpress.Utils.ISearchControl searchControl) => this.searchControl = searchControl;

        public bool IsAttachedToSearchControl => searchControl != null;

        public DevExpress.Utils.SearchControlProviderBase CreateSearchProvider() => new DevExpress.Utils.FindTextSearchProvider();

        void DevExpress.Utils.ISearchControlClient.ApplyFindFilter(DevExpress.Utils.SearchInfoBase searchInfo) => ApplyFindFilter(searchInfo?.SearchText);

        /// <summary>Whether the control is being designed (not run).</summary>
        public bool IsDesignMode => DesignMode;

        private List<TreeListNode> VisibleNodes()
        {
            var list = new List<TreeListNode>();
            void Walk(IEnumerable nodes)
            {
                foreach (TreeListNode n in nodes)
                {
                    list.Add(n);
                    if (n.Expanded)
                        Walk(n.Nodes);
                }
            }
            Walk(Nodes);
            return list;
        }

        /// <summary>The node's place among the nodes shown (expanded parents' children included), or -1.</summary>
        public int GetVisibleIndexByNode(TreeListNode node) => node == null ? -1 : VisibleNodes().IndexOf(node);

        public TreeListNode GetNodeByVisibleIndex(int index)
        {
            List<TreeListNode> nodes = VisibleNodes();
            return index >= 0 && index < nodes.Count ? nodes[index] : null;
        }

        /// <summary>The node's index among its parent's nodes.</summary>
        public int GetNodeIndex(TreeListNode node) => node == null ? -1 : (node.ParentNode?.Nodes ?? Nodes).IndexOf(node);

        public void MoveFirst() => FocusedNode = GetNodeByVisibleIndex(0);

        public void MoveLast()
        {
            List<TreeListNode> nodes = VisibleNodes();
            if (nodes.Count > 0) FocusedNode = nodes[nodes.Count - 1];
        }

        public void MoveNext()
        {
            TreeListNode next = GetNodeByVisibleIndex(GetVisibleIndexByNode(FocusedNode) + 1);
            if (next != null) FocusedNode = next;
        }

        public void MovePrev()
        {
            TreeListNode prev = GetNodeByVisibleIndex(GetVisibleIndexByNode(FocusedNode) - 1);
            if (prev != null) FocusedNode = prev;
        }

        /// <summary>The width the column needs for its caption and the texts of the nodes shown.</summary>
        public int CalcColumnBestWidth(Columns.TreeListColumn column)
        {
            int width = TextRenderer.MeasureText(column?.Caption ?? "", Font).Width;
            foreach (TreeListNode node in VisibleNodes())
                width = Math.Max(width, TextRenderer.MeasureText(Convert.ToString(node.GetValue(column)) ?? "", Font).Width);
            return width + 10;
        }

        /// <summary>The filter of the nodes; the stand-in tree keeps it for the code that reads it.</summary>
        public DevExpress.Data.Filtering.CriteriaOperator ActiveFilterCriteria { get; set; }

        /// <summary>Shows the find panel (the stand-in finds through ApplyFindFilter).</summary>
        public void ShowFindPanel() { }

        /// <summary>The field shown as each node's preview.</summary>
        public string PreviewFieldName { get; set; }

        /// <summary>The data row behind a node by its id.</summary>
        public object GetRow(int nodeId) => FindNodeByID(nodeId)?.DataRow;

        public IEnumerable<TreeListNode> FindNodes(Func<TreeListNode, bool> predicate) => GetNodeList().Where(predicate);

        /// <summary>Editors the columns use (kept with the tree).</summary>
        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();

        /// <summary>Expands the node's parents and scrolls it into view.</summary>
        public void MakeNodeVisible(TreeListNode node) => node?.TreeNode.EnsureVisible();

        public TreeListNode FocusedNode
        {
            get => focusedNode;
            set
            {
                if (focusedNode == value) return;
                var old = focusedNode;
                focusedNode = value;
                if (!Syncing)
                {
                    Syncing = true;
                    try { SelectedNode = value?.TreeNode; } finally { Syncing = false; }
                }
                FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, value));
            }
        }

        private TreeListColumn focusedColumn;

        public TreeListColumn FocusedColumn
        {
            get => focusedColumn;
            set
            {
                if (focusedColumn == value) return;
                var old = focusedColumn;
                focusedColumn = value;
                FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(old, value));
            }
        }

        private ViewInfo.TreeListViewInfo viewInfo;

        public ViewInfo.TreeListViewInfo ViewInfo => viewInfo ?? (viewInfo = new ViewInfo.TreeListViewInfo(this));

        public Nodes.Operations.TreeListNodesIterator NodesIterator => new Nodes.Operations.TreeListNodesIterator(this);

        public int RowHeight
        {
            get => ItemHeight;
            set { if (value > 0) ItemHeight = value; }
        }

        public virtual int FixedLineWidth { get; set; } = 2;

        private Handler.TreeListHandler handler;

        internal Handler.TreeListHandler Handler => handler ?? (handler = CreateHandler());

        protected virtual Handler.TreeListHandler CreateHandler() => new Handler.TreeListHandler(this);

        /// <summary>The pixel offset of the top visible node (the TreeView scrolls by whole nodes).</summary>
        public int TopVisibleNodePixel
        {
            get => (TopNode?.Index ?? 0) * ItemHeight;
            set
            {
                var nodes = GetNodeList().Where(n => n.TreeNode.IsVisible || n.ParentNode == null || n.ParentNode.Expanded).ToList();
                int i = ItemHeight > 0 ? value / ItemHeight : 0;
                if (i >= 0 && i < nodes.Count) TopNode = nodes[i].TreeNode;
            }
        }

        protected virtual Utils.IFindPanel CreateFindPanelCore() => null;

        /// <summary>The node under a point (the column is the first visible one).</summary>
        public TreeListHitInfo CalcHitInfo(System.Drawing.Point pt)
        {
            var info = new TreeListHitInfo { MousePoint = pt };
            var tn = GetNodeAt(pt);
            if (tn?.Tag is TreeListNode n)
            {
                info.Node = n;
                info.Bounds = tn.Bounds;
                // The column is always the first visible one, whatever column the point lies in.
                // DevExpress reports the column under the point.
                info.Column = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault();
                info.HitInfoType = tn.Bounds.Contains(pt) ? HitInfoType.Cell : HitInfoType.Row;
            }
            else
                info.HitInfoType = HitInfoType.Empty;
            return info;
        }


        public List<TreeListNode> GetNodeList()
        {
            var list = new List<TreeListNode>();
            void Walk(TreeListNodes nodes) { foreach (TreeListNode n in nodes) { list.Add(n); Walk(n.Nodes); } }
            Walk(Nodes);
            return list;
        }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode) => AppendNode(nodeData, parentNode, null);

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
        {
            var node = new TreeListNode(this);
            node.Tag = tag;
            if (nodeData is object[] values)
                for (int i = 0; i < values.Length && i < Columns.Count; i++) node.SetValueCore(Columns[i], values[i]);
            else if (nodeData != null)
                node.DataRow = nodeData;
            (parentNode?.Nodes ?? Nodes).AddCore(node);
            return node;
        }

        public TreeListNode AppendNode(object nodeData, int parentNodeId) => AppendNode(nodeData, FindNodeByID(parentNodeId));

        public TreeListNode FindNodeByID(int nodeID) => GetNodeList().FirstOrDefault(n => n.Id == nodeID);

        public TreeListNode FindNodeByKeyID(object keyID) =>
            GetNodeList().FirstOrDefault(n => Equals(n.GetValue(KeyFieldName), keyID));

        public TreeListNode FindNodeByFieldValue(string fieldName, object cellValue) =>
            GetNodeList().FirstOrDefault(n => Equals(n.GetValue(fieldName), cellValue));

        public void ClearNodes() => Nodes.Clear();

        public object GetDataRecordByNode(TreeListNode node) => node?.DataRow;

        public void SetFocusedNode(TreeListNode node) => FocusedNode = node;

        /// <summary>
        /// The selection holds at most the one selected TreeView node, even when multiple selection
        /// is enabled. DevExpress returns every selected node.
        /// </summary>
        public TreeListNode[] Selection => SelectedNode is TreeNode tn && tn.Tag is TreeListNode n ? new[] { n } : new TreeListNode[0];

        public void RefreshNode(TreeListNode node) => node?.UpdateText();

        public void RefreshDataSource()
        {
            BeginUpdate();
            try
            {
                Nodes.Clear();
                if (dataSource == null) return;
                if (VirtualTreeGetChildNodes != null)
                {
                    LoadVirtualChildren(null, dataSource);
                    return;
                }
                IList list = ResolveList(dataSource, DataMember);
                if (list == null) return;
                if (Columns.Count == 0) PopulateColumns(list);
                BuildFromList(list);
            }
            finally { EndUpdate(); }
        }

        private static IList ResolveList(object source, string member)
        {
            if (source is IListSource ls) source = ls.GetList();
            if (!string.IsNullOrEmpty(member) && source != null)
                source = TypeDescriptor.GetProperties(source).Find(member, true)?.GetValue(source);
            if (source is IList l) return l;
            return (source as IEnumerable)?.Cast<object>().ToList();
        }

        public void PopulateColumns()
        {
            var list = ResolveList(dataSource, DataMember);
            if (list != null) PopulateColumns(list);
        }

        private void PopulateColumns(IList list)
        {
            PropertyDescriptorCollection props = list is ITypedList tl ? tl.GetItemProperties(null)
                : list.Count > 0 && list[0] != null ? TypeDescriptor.GetProperties(list[0]) : null;
            if (props == null) return;
            foreach (PropertyDescriptor p in props)
            {
                if (!p.IsBrowsable || p.Name == KeyFieldName || p.Name == ParentFieldName) continue;
                var c = Columns.AddField(p.Name);
                c.Caption = p.DisplayName;
                c.Visible = true;
            }
        }

        /// <summary>Nodes from rows whose parent field points at another row's key field.</summary>
        private void BuildFromList(IList list)
        {
            var byKey = new Dictionary<object, TreeListNode>();
            var pending = new List<Tuple<TreeListNode, object>>();
            foreach (var row in list)
            {
                var node = new TreeListNode(this) { DataRow = row };
                object key = TreeListNode.ReadField(row, KeyFieldName);
                if (key != null && !byKey.ContainsKey(key)) byKey[key] = node;
                pending.Add(Tuple.Create(node, TreeListNode.ReadField(row, ParentFieldName)));
            }
            foreach (var p in pending)
            {
                if (p.Item2 != null && byKey.TryGetValue(p.Item2, out var parent) && parent != p.Item1)
                    parent.Nodes.AddCore(p.Item1);
                else
                    Nodes.AddCore(p.Item1);
            }
        }

        /// <summary>Children of a node (or of the root) asked from the virtual-tree events.</summary>
        internal void LoadVirtualChildren(TreeListNode parent, object parentData)
        {
            var info = new VirtualTreeGetChildNodesInfo(parentData);
            VirtualTreeGetChildNodes?.Invoke(this, info);
            if (info.Children == null) return;
            foreach (var child in info.Children)
            {
                var node = new TreeListNode(this) { DataRow = child, IsVirtual = true };
                foreach (TreeListColumn c in Columns)
                {
                    var ci = new VirtualTreeGetCellValueInfo(child, c);
                    VirtualTreeGetCellValue?.Invoke(this, ci);
                    node.SetValueCore(c, ci.CellData);
                }
                (parent?.Nodes ?? Nodes).AddCore(node);
                var probe = new VirtualTreeGetChildNodesInfo(child);
                VirtualTreeGetChildNodes?.Invoke(this, probe);
                if (probe.Children != null && probe.Children.Cast<object>().Any()) node.AddPlaceholder();
            }
        }

        internal void RefreshAllTexts()
        {
            foreach (var n in GetNodeList()) n.UpdateText();
        }

        protected virtual void OnColumnAdded(TreeListColumn column) => RefreshAllTexts();

        internal void RaiseColumnAdded(TreeListColumn column) => OnColumnAdded(column);

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            if (!(e.Node.Tag is TreeListNode n)) return;
            var args = new BeforeExpandEventArgs(n);
            BeforeExpand?.Invoke(this, args);
            e.Cancel = !args.CanExpand;
            if (!e.Cancel && n.HasPlaceholder)
            {
                n.RemovePlaceholder();
                LoadVirtualChildren(n, n.DataRow);
            }
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCollapse(e);
            if (!(e.Node.Tag is TreeListNode n)) return;
            var args = new BeforeCollapseEventArgs(n);
            BeforeCollapse?.Invoke(this, args);
            e.Cancel = !args.CanCollapse;
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            if (e.Node.Tag is TreeListNode n) AfterExpand?.Invoke(this, new NodeEventArgs(n));
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            if (e.Node.Tag is TreeListNode n) AfterCollapse?.Invoke(this, new NodeEventArgs(n));
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            // Recursive checking here only pushes the new state down to the children. DevExpress's
            // recursive node checking also updates the parent nodes, which become indeterminate
            // when their children differ.
            if (OptionsBehavior.AllowRecursiveNodeChecking && e.Action != TreeViewAction.Unknown)
                foreach (TreeNode child in e.Node.Nodes)
                    SetCheckedRecursive(child, e.Node.Checked);
            if (e.Node.Tag is TreeListNode n) AfterCheckNode?.Invoke(this, new NodeEventArgs(n));
        }

        private static void SetCheckedRecursive(TreeNode node, bool value)
        {
            node.Checked = value;
            foreach (TreeNode child in node.Nodes) SetCheckedRecursive(child, value);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (Syncing) return;
            Syncing = true;
            try { FocusedNode = e.Node?.Tag as TreeListNode; } finally { Syncing = false; }
        }
    }
}
