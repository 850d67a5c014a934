// Stand-in for DevExpress.XtraPivotGrid.Data (DevExpress isn't served): the data object behind a pivot grid.
namespace DevExpress.XtraPivotGrid.Data
{
    public class PivotGridData
    {
    }

    public class PivotGridViewInfoData : PivotGridData
    {
    }
}
