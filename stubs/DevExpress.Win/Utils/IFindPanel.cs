// Stand-in for DevExpress.Utils.IFindPanel (DevExpress isn't served): the find panel of a tree list.
namespace DevExpress.Utils
{
    public interface IFindPanel
    {
    }
}
