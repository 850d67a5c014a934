// Stand-in for DevExpress.XtraGrid.Filtering.Provider.GridExcelFilteringUIViewModelProvider (DevExpress
// isn't served): the provider behind a column's filter popup; it knows its view and its options factory.
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Filtering.Provider
{
    public class GridExcelFilteringUIViewModelProvider
    {
        public GridExcelFilteringUIViewModelProvider(ColumnView view) { View = view; }

        public ColumnView View { get; }

        public virtual void Initialize(XtraEditors.Filtering.Internal.SpecificExcelFilteringUIViewModelProvider.IFilterColumnInfo column, XtraEditors.ExcelFilteringDataEventArgs dataArgs) { }

        protected virtual Utils.Filtering.Internal.ICustomUIFiltersOptionsFactory CreateCustomUIFiltersOptionsFactory() => null;
    }
}
