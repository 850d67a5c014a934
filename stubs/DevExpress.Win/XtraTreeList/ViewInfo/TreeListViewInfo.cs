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
    }

    public class TreeListViewRects
    {
        private readonly TreeList treeList;
        internal TreeListViewRects(TreeList treeList) { this.treeList = treeList; }
        public System.Drawing.Rectangle Client => treeList.ClientRectangle;
    }
}
