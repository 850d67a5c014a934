// Stand-in for DevExpress.XtraGrid.Columns.TileViewColumn (DevExpress isn't served): a column of a tile view.
namespace DevExpress.XtraGrid.Columns
{
    public class TileViewColumn : GridColumn
    {
    }
}
