// Stand-in for DevExpress.DashboardWin.Native's grid editor type (DevExpress isn't served): the hyperlink editor a
// dashboard grid gives its hyperlink columns.
namespace DevExpress.DashboardWin.Native
{
    public class DashboardGridRepositoryItemHyperlinkEdit : XtraEditors.Repository.RepositoryItemHyperLinkEdit
    {
    }
}
