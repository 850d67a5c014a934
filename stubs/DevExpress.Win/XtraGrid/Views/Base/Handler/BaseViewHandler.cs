// Stand-in for DevExpress.XtraGrid.Views.Base.Handler.BaseViewHandler (DevExpress isn't served): the
// input handler of a view; input goes to the shown DataGridView here.
namespace DevExpress.XtraGrid.Views.Base.Handler
{
    public class BaseViewHandler
    {
        public BaseViewHandler(BaseView view) { View = view; }

        public BaseView View { get; }
    }
}
