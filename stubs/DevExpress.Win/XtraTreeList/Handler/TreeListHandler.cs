// Stand-in for DevExpress.XtraTreeList.Handler (DevExpress isn't served): the input handler of a tree
// list and its states; dragging nodes is left to the TreeView here.
using System.Windows.Forms;

namespace DevExpress.XtraTreeList.Handler
{
    public class TreeListHandler
    {
        public TreeListHandler(TreeList treeList) { TreeList = treeList; }

        public TreeList TreeList { get; }

        protected virtual TreeListControlState CreateState(TreeListState state) =>
            state == TreeListState.NodeDragging ? new NodeDraggingState(this) : new TreeListControlState(this);

        public class NodeDraggingState : TreeListControlState
        {
            public NodeDraggingState(TreeListHandler handler) : base(handler) { }

            protected virtual DragInsertPosition GetDragInsertPosition(DragEventArgs e) => DragInsertPosition.AsChild;
        }
    }

    public class TreeListControlState
    {
        public TreeListControlState(TreeListHandler handler) { Handler = handler; }

        public TreeListHandler Handler { get; }
    }
}

namespace DevExpress.XtraTreeList
{
    public enum TreeListState { Regular, Editing, NodePressed, NodeDragging, ColumnDragging, ColumnSizing, Selection }

    public enum DragInsertPosition { None, AsChild, Before, After }
}
