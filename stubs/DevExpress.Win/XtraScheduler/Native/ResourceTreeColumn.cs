// Stand-in for DevExpress.XtraScheduler.Native.ResourceTreeColumn (DevExpress isn't served): a column of
// a resources tree.
namespace DevExpress.XtraScheduler.Native
{
    public class ResourceTreeColumn : XtraTreeList.Columns.TreeListColumn
    {
    }
}
