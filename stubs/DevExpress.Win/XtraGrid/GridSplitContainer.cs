// Stand-in for DevExpress.XtraGrid.GridSplitContainer (DevExpress isn't served): a split container whose
// first panel holds a grid (the second, split view of the grid isn't offered).
using System.Windows.Forms;

namespace DevExpress.XtraGrid
{
    public class GridSplitContainer : SplitContainer
    {
        public GridSplitContainer() { Panel2Collapsed = true; }

        public GridControl Grid { get; set; }
    }
}
