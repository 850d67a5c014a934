// Stand-in for DevExpress.XtraTreeList.TreeListHitInfo (DevExpress isn't served): the node and column
// under a point of the tree list.
using System.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
        public HitInfoType HitTest => HitInfoType;
        public Rectangle Bounds { get; internal set; }
        public Point MousePoint { get; internal set; }
        public bool InRow => Node != null;
        public bool InRowCell => HitInfoType == HitInfoType.Cell;
    }

    public enum HitInfoType { None, Empty, Cell, Row, Button, StateImage, SelectImage, Column, ColumnEdge, RowIndicator, CheckBox, FilterPanel, SummaryFooter, VScrollBar, HScrollBar }
}
