// Stand-in for the data controller of DevExpress.Data (DevExpress isn't served): the grid view's rows as
// list-source indices, read through the view that owns it.
using System;
using System.Collections;
using System.Linq;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.Data
{
    public class DataControllerBase
    {
        internal DataControllerBase(ColumnView view) { View = view; }

        internal ColumnView View { get; }

        /// <summary>The list the view shows.</summary>
        public System.Collections.IList DataSource => View.List;

        public int ListSourceRowCount => View.List?.Count ?? 0;

        public int VisibleCount => View.RowCount;

        public object GetListSourceRow(int listSourceRowIndex) =>
            View.List != null && listSourceRowIndex >= 0 && listSourceRowIndex < View.List.Count ? View.List[listSourceRowIndex] : null;

        public object GetRowByListSourceIndex(int listSourceRowIndex) => GetListSourceRow(listSourceRowIndex);

        public int GetListSourceRowIndex(int controllerRow) => View.GetDataSourceRowIndex(controllerRow);

        /// <summary>
        /// This stub always gives the invalid row handle, unlike DevExpress, which returns the
        /// handle of the row's parent group row.
        /// </summary>
        public int GetParentRowHandle(int controllerRow) => XtraGrid.GridControl.InvalidRowHandle;

        public int FindRowByRowValue(object value, int startRowHandle) => View.FindRow(value);

        public int[] GetAllFilteredAndSortedRows() => Enumerable.Range(0, View.RowCount).Select(View.GetDataSourceRowIndex).ToArray();

        public CacheRowValuesMode ValuesCacheMode { get; set; }
    }

    public class CurrencyDataController : DataControllerBase
    {
        internal CurrencyDataController(ColumnView view) : base(view) { }

        public int CurrentListSourceIndex
        {
            get => View.GetDataSourceRowIndex(View.FocusedRowHandle);
            set => View.FocusedRowHandle = View.GetRowHandle(value);
        }
    }

    public enum CacheRowValuesMode { Default, CacheAll, Disabled }

    public class CurrentRowChangedEventArgs : EventArgs
    {
        public CurrentRowChangedEventArgs(object row) { Row = row; }
        public object Row { get; }
    }
}
