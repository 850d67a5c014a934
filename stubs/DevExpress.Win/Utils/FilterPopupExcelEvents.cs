// Stand-in for the Excel-style filter popup events of DevExpress.Utils (DevExpress isn't served): the
// criteria, parsed values and offered values of a column's filter popup, as the grid and pivot raise them.
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;

namespace DevExpress.Utils
{
    public delegate void FilterPopupExcelQueryFilterCriteriaEventHandler(object sender, FilterPopupExcelQueryFilterCriteriaEventArgs e);

    public class FilterPopupExcelQueryFilterCriteriaEventArgs : EventArgs
    {
        public FilterPopupExcelQueryFilterCriteriaEventArgs(XtraGrid.Columns.GridColumn column, string path, object value, CriteriaOperator filterCriteria)
        {
            Column = column;
            Path = path;
            Value = value;
            FilterCriteria = filterCriteria;
        }

        public XtraGrid.Columns.GridColumn Column { get; }
        public string Path { get; }
        public object Value { get; }
        public CriteriaOperator FilterCriteria { get; set; }
    }

    public delegate void FilterPopupExcelParseFilterCriteriaEventHandler(object sender, FilterPopupExcelParseFilterCriteriaEventArgs e);

    public class FilterPopupExcelParseFilterCriteriaEventArgs : EventArgs
    {
        public FilterPopupExcelParseFilterCriteriaEventArgs(XtraGrid.Columns.GridColumn column, CriteriaOperator filterCriteria)
        {
            Column = column;
            FilterCriteria = filterCriteria;
        }

        public XtraGrid.Columns.GridColumn Column { get; }
        public CriteriaOperator FilterCriteria { get; }
        public object Value { get; private set; }
        public object[] Values { get; private set; }
        public void SetValue(object value) => Value = value;
        public void SetValues(object[] values) => Values = values;
    }

    public delegate void FilterPopupExcelDataEventHandler(object sender, FilterPopupExcelDataEventArgs e);

    public class FilterPopupExcelDataEventArgs : EventArgs
    {
        private readonly List<KeyValuePair<object, string>> data = new List<KeyValuePair<object, string>>();

        public FilterPopupExcelDataEventArgs(XtraGrid.Columns.GridColumn column, object[] values)
        {
            Column = column;
            Values = values;
        }

        public XtraGrid.Columns.GridColumn Column { get; }
        public object[] Values { get; }
        public IList<KeyValuePair<object, string>> Data => data;
        public void ClearData() => data.Clear();
        /// <summary>
        /// Drops isChecked and keeps only the value and its display text, so no entry handed to the
        /// popup carries a checked state. DevExpress uses that flag to show the item checked.
        /// </summary>
        public void AddData(object value, string displayText, bool isChecked) => data.Add(new KeyValuePair<object, string>(value, displayText));
    }
}
