// Stand-in for DevExpress.XtraTreeList.Menu.TreeListMenu (DevExpress isn't served): the context menu of
// a tree list.
namespace DevExpress.XtraTreeList.Menu
{
    public class TreeListMenu : Utils.Menu.DXPopupMenu
    {
        public TreeListMenu(TreeList treeList) { TreeList = treeList; }
        public TreeList TreeList { get; }
    }
}
