// Stand-in for DevExpress.DashboardWin.DashboardDesigner (DevExpress isn't served): the dashboard designer shows the
// dashboard as the viewer stand-in does (title and item names) and raises the same events; it offers no design surface.
namespace DevExpress.DashboardWin
{
    public class DashboardDesigner : DashboardViewer
    {
    }

    // a data item's context menu in the designer (nothing here raises it: the stand-in has no design surface)
    public class DataItemPopupMenuShowingEventArgs : System.EventArgs
    {
    }
}
