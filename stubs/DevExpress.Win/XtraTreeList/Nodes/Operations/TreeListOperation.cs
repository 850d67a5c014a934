// Stand-in for DevExpress.XtraTreeList.Nodes.Operations (DevExpress isn't served): operations run over a
// tree list's nodes by its nodes iterator.
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    public abstract class TreeListOperation
    {
        public abstract void Execute(TreeListNode node);

        public virtual bool NeedsVisitChildren(TreeListNode node) => true;

        public virtual bool CanContinueIteration(TreeListNode node) => true;
    }

    /// <summary>The widest text of a column over the visited nodes, with the node's indent.</summary>
    public class TreeListOperationColumnBestWidth : TreeListOperation
    {
        private readonly TreeList treeList;
        private readonly TreeListColumn column;

        public TreeListOperationColumnBestWidth(TreeList treeList, TreeListColumn column)
        {
            this.treeList = treeList;
            this.column = column;
        }

        public int BestWidth { get; private set; }

        public override void Execute(TreeListNode node)
        {
            int w = TextRenderer.MeasureText(node.GetDisplayText(column) ?? "", treeList.Font).Width + (node.Level + 1) * treeList.Indent + 8;
            BestWidth = Math.Max(BestWidth, w);
        }
    }

    /// <summary>Walks the nodes depth first, asking the operation which children to visit and when to stop.</summary>
    public class TreeListNodesIterator
    {
        private readonly TreeList treeList;

        public TreeListNodesIterator(TreeList treeList) { this.treeList = treeList; }

        public void DoOperation(TreeListOperation operation) => DoOperation(treeList.Nodes, operation);

        public void DoOperation(TreeListNodes nodes, TreeListOperation operation) => Walk(nodes, operation);

        private static bool Walk(TreeListNodes nodes, TreeListOperation op)
        {
            foreach (TreeListNode n in nodes)
            {
                if (!op.CanContinueIteration(n)) return false;
                op.Execute(n);
                if (op.NeedsVisitChildren(n) && !Walk(n.Nodes, op)) return false;
            }
            return true;
        }
    }
}
