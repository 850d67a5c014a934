// Stand-in for DevExpress.XtraTreeList.ViewInfo (DevExpress isn't served): layout figures of a tree list,
// taken from the shown TreeView.
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraTreeList.ViewInfo
{
    public class TreeListViewInfo
    {
        public TreeListViewInfo(TreeList treeList) { TreeList = treeList; }

        public TreeList TreeList { get; }

        public int RowHeight => TreeList.ItemHeight;

        public int HierarchyColumnIndent => TreeList.Indent;

        public GraphicsInfo GInfo { get; } = new GraphicsInfo();

        public TreeListViewRects ViewRects => new TreeListViewRects(TreeList);

        /// <summary>The rows shown now: the visible nodes with their bounds.</summary>
        public RowsInfo RowsInfo
        {
            get
            {
                var info = new RowsInfo();
                foreach (var n in TreeList.GetNodeList())
                    if (n.TreeNode.IsVisible) info.Rows.Add(new RowInfo(n, n.TreeNode.Bounds));
                return info;
            }
        }
    }

    public class RowsInfo
    {
        public System.Collections.Generic.List<RowInfo> Rows { get; } = new System.Collections.Generic.List<RowInfo>();
    }

    public class RowInfo
    {
        internal RowInfo(Nodes.TreeListNode node, System.Drawing.Rectangle bounds) { Node = node; ClientBounds = bounds; Bounds = bounds; }
        public Nodes.TreeListNode Node { get; }
        public System.Drawing.Rectangle ClientBounds { get; }
        public System.Drawing.Rectangle Bounds { get; }
    }

    public class TreeListViewRects
    {
        private readonly TreeList treeList;
        internal TreeListViewRects(TreeList treeList) { this.treeList = treeList; }
        public System.Drawing.Rectangle Client => treeList.ClientRectangle;
    }
}
