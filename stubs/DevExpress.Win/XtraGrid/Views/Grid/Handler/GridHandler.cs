// Stand-in for DevExpress.XtraGrid.Views.Grid.Handler.GridHandler (DevExpress isn't served).
using DevExpress.XtraGrid.Views.Base.Handler;

namespace DevExpress.XtraGrid.Views.Grid.Handler
{
    public class GridHandler : BaseViewHandler
    {
        public GridHandler(GridView gridView) : base(gridView) { }
    }
}
