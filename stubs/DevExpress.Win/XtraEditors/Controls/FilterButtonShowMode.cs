// Stand-in for DevExpress.XtraEditors.Controls.FilterButtonShowMode (DevExpress isn't served): how the
// grid and pivot headers show their filter button.
namespace DevExpress.XtraEditors.Controls
{
    public enum FilterButtonShowMode { Default, Button, SmartTag }
}
