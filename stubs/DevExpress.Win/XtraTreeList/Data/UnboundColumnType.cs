// Stand-in for DevExpress.XtraTreeList.Data.UnboundColumnType (DevExpress isn't served): whether a tree
// list column is bound to a field or holds values of its own.
namespace DevExpress.XtraTreeList.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
