/*
 * Tree list operations that work on a tree of AXNamedFilter records and on the tree's size. One
 * writes node check states into the filters' Active flags, one derives check states back from the
 * filters, and one adds up a size from the rows it visits.
 */
using System.Linq;

using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;


namespace Torravio.Win.Controls {
  public class TreeListUpdateteFiltersOperation : TreeListOperation {
    public override void Execute(TreeListNode node) {
      var obj = node.TreeList.GetDataRecordByNode(node);
      // Any state other than Unchecked, Indeterminate included, makes the filter active.
      if (obj is Torravio.Framework.Application.AXNamedFilter) {
        ((Torravio.Framework.Application.AXNamedFilter)obj).Active = node.CheckState != System.Windows.Forms.CheckState.Unchecked;
      }
    }

    public override bool NeedsVisitChildren(TreeListNode node) {
      // Children of unchecked nodes are not visited, so their filters keep their current Active
      // value.
      return node.CheckState != System.Windows.Forms.CheckState.Unchecked;
    }
  }

  public class TreeListUpdateteTreelistCheckedOperation : TreeListOperation {
    public override void Execute(TreeListNode node) {
      var obj = node.TreeList.GetDataRecordByNode(node);
      if (obj is Torravio.Framework.Application.AXNamedFilter) {
        var filter = (Torravio.Framework.Application.AXNamedFilter)obj;
        // A filter with no sub-filters takes its own Active flag, and a filter with sub-filters
        // looks only at their Active flags.
        if (!filter.Filters.Any()) {
          if (filter.Active) {
            node.CheckState = System.Windows.Forms.CheckState.Checked;
            return;
          } else {
            node.CheckState = System.Windows.Forms.CheckState.Unchecked;
            return;
          }
        } else {
          node.CheckState = System.Windows.Forms.CheckState.Indeterminate;
          foreach (var f in filter.Filters) {
            System.Windows.Forms.CheckState state;
            if (f.Active) {
              state = System.Windows.Forms.CheckState.Checked;
            } else {
              state = System.Windows.Forms.CheckState.Unchecked;
            }
            // Here Indeterminate means no sub-filter has been checked yet. The first sub-filter
            // sets the state, and a later mismatch sets Indeterminate and stops. For example,
            // active, active, inactive gives Checked and then Indeterminate.
            if (node.CheckState == System.Windows.Forms.CheckState.Indeterminate) {
              node.CheckState = state;
            } else if (node.CheckState != state) {
              node.CheckState = System.Windows.Forms.CheckState.Indeterminate;
              return;
            }
          }
        }
      }
    }

    public override bool NeedsVisitChildren(TreeListNode node) {
      return true;
    }
  }

  public class TreeListCalculateSizeOperation : TreeListOperation {
    public System.Drawing.Size Size = new System.Drawing.Size(5, 5);

    public override void Execute(TreeListNode node) {
      var treeView = node.TreeList;
      int indent = treeView.ViewInfo.HierarchyColumnIndent + 120;
      // Height grows by one row height for each visited node, starting from 5, while width is
      // replaced each time by the indent plus 120. For example, three rows of 20 give a height of
      // 65.
      int height = this.Size.Height + treeView.ViewInfo.RowHeight;
      this.Size = new System.Drawing.Size(indent, height);
    }

    public override bool NeedsVisitChildren(TreeListNode node) {
      // Children of a node are visited only when it is expanded, so collapsed subtrees add no
      // height.
      return node.Expanded;
    }
  }
}
