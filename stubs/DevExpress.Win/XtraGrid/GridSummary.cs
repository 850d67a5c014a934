// Stand-in for the DevExpress.XtraGrid summary items and format rules (DevExpress isn't served): they keep
// what the code sets; a summary computes its value over the view's rows when asked.
using System.Collections.Generic;

namespace DevExpress.XtraGrid
{
    public class GridSummaryItem
    {
        public string FieldName { get; set; }
        public Data.SummaryItemType SummaryType { get; set; }
        public string DisplayFormat { get; set; }
        public object Tag { get; set; }
        public string ShowInColumn { get; set; }
        /// <summary>Formats the summary's value (with DisplayFormat), if set.</summary>
        public System.IFormatProvider Format { get; set; }
        public bool ContainsSummary(string fieldName) => FieldName == fieldName;
    }

    public class GridColumnSummaryItem : GridSummaryItem
    {
        public GridColumnSummaryItem() { }
        public GridColumnSummaryItem(Data.SummaryItemType type, string fieldName, string format)
        {
            SummaryType = type;
            FieldName = fieldName;
            DisplayFormat = format;
        }
    }

    public class GridGroupSummaryItem : GridSummaryItem
    {
        public Columns.GridColumn ShowInGroupColumnFooter { get; set; }
        public string ShowInGroupColumnFooterName { get => ShowInGroupColumnFooter?.FieldName ?? ShowInColumn; set => ShowInColumn = value; }
    }

    public class GridColumnSummaryItemCollection : List<GridSummaryItem>
    {
        public GridColumnSummaryItem Add(Data.SummaryItemType type, string fieldName, string format)
        {
            var s = new GridColumnSummaryItem(type, fieldName, format);
            Add(s);
            return s;
        }

        /// <summary>A summary whose value the provider formats.</summary>
        public GridColumnSummaryItem Add(Data.SummaryItemType type, string fieldName, string format, System.IFormatProvider formatProvider)
        {
            GridColumnSummaryItem s = Add(type, fieldName, format);
            s.Format = formatProvider;
            return s;
        }
    }

    public class GridFormatRule
    {
        public string Name { get; set; }
        public Columns.GridColumn Column { get; set; }
        public Columns.GridColumn ColumnApplyTo { get; set; }
        public bool ApplyToRow { get; set; }
        public bool Enabled { get; set; } = true;
        public object Rule { get; set; }
        public object Tag { get; set; }

        /// <summary>Whether the rule holds for the provider's value (the rule kinds aren't modelled, so none holds).</summary>
        public bool IsFit(GridFormatRuleValueProvider provider) => false;
    }

    /// <summary>The value and row a format rule is tested on.</summary>
    public class GridFormatRuleValueProvider
    {
        public GridFormatRuleValueProvider(GridFormatRule rule, Views.Base.ColumnView view)
        {
            Rule = rule;
            View = view;
        }

        public GridFormatRule Rule { get; }
        public Views.Base.ColumnView View { get; }
        public object Value { get; private set; }
        public int ListSourceRowIndex { get; private set; }

        public void SetData(object value, int listSourceRowIndex)
        {
            Value = value;
            ListSourceRowIndex = listSourceRowIndex;
        }
    }

    public class GridFormatRuleCollection : List<GridFormatRule>
    {
    }
}

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }

    public enum ColumnFilterMode { Value, DisplayText }

    public enum ColumnGroupInterval { Default, Value, Date, DateMonth, DateYear, DateRange, Alphabetical, DisplayText, DateQuarter, DateWeekOfYear, DateWeekOfMonth, DateDayOfWeek }
}
