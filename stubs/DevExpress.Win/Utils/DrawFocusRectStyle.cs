// Stand-in for DevExpress.Utils.DrawFocusRectStyle (DevExpress isn't served): how grids and tree lists
// mark the focused cell or row.
namespace DevExpress.Utils
{
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
}
