// Stand-in for DevExpress.XtraEditors.Filtering.Internal (DevExpress isn't served): the column a filter
// popup is built for.
namespace DevExpress.XtraEditors.Filtering.Internal
{
    public class SpecificExcelFilteringUIViewModelProvider
    {
        public interface IFilterColumnInfo
        {
            string FieldName { get; }
        }
    }
}
