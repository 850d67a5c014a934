// Stand-in for DevExpress.XtraPivotGrid fields and their enums (DevExpress isn't served): a field's area,
// grouping, summary, top values and filter values, kept as the code sets them.
using DevExpress.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraPivotGrid.Data;

namespace DevExpress.XtraPivotGrid
{
    public enum PivotArea { RowArea, ColumnArea, FilterArea, DataArea }
    public enum PivotFilterType { Excluded, Included }
    public enum PivotGroupInterval { Default, Date, DateDay, DateDayOfWeek, DateDayOfYear, DateWeekOfMonth, DateWeekOfYear, DateMonth, DateQuarter, DateYear, YearAge, MonthAge, WeekAge, DayAge, Alphabetical, Numeric, Hour, Custom, DateMonthYear, DateQuarterYear, DateHour, DateHourMinute, DateHourMinuteSecond, Minute, Second, DateWeekYear }
    public enum PivotTopValueType { Absolute, Percent, Sum }
    /// <summary>The value of a cell whose summary could not be computed.</summary>
    public class PivotErrorValue
    {
    }

    [Flags]
    public enum PivotGridAllowedAreas { None = 0, RowArea = 1, ColumnArea = 2, FilterArea = 4, DataArea = 8, All = 15 }

    public enum ExcelFilterNumericValuesTabFilterType { Default, Range, List }

    public class PivotGridFieldOptionsFilter
    {
        public Utils.DefaultBoolean PopupExcelFilterShowBlanks { get; set; }
        public ExcelFilterNumericValuesTabFilterType PopupExcelFilterNumericValuesTabFilterType { get; set; }
    }

    public class PivotGridFieldSummaryFilter
    {
        public object StartValue { get; set; }
        public object EndValue { get; set; }
    }

    /// <summary>The looks of a field's header, values, totals and cells.</summary>
    public class PivotGridFieldAppearances
    {
        public Utils.AppearanceObject Header { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject Value { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject ValueTotal { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject ValueGrandTotal { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject Cell { get; } = new Utils.AppearanceObject();
    }
    public enum PivotSortOrder { Ascending, Descending }

    public class PivotGridFieldBase : Component
    {
        public PivotGridFieldBase() { FilterValues = new PivotGridFieldFilterValues(this); }

        public PivotGridFieldBase(string fieldName, PivotArea area) : this()
        {
            FieldName = fieldName;
            Area = area;
        }

        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Caption { get; set; } = "";
        public PivotArea Area { get; set; }
        public virtual int AreaIndex { get; set; } = -1;
        public bool Visible { get; set; } = true;
        public int Width { get; set; } = 100;
        public PivotGroupInterval GroupInterval { get; set; }
        public int TopValueCount { get; set; }
        public PivotTopValueType TopValueType { get; set; }
        public bool TopValueShowOthers { get; set; }
        public global::DevExpress.Data.PivotGrid.PivotSummaryType SummaryType { get; set; }
        public PivotSortOrder SortOrder { get; set; }
        public global::DevExpress.Data.UnboundColumnType UnboundType { get; set; }
        public string UnboundExpression { get; set; }
        public Type DataType { get; set; } = typeof(object);
        public bool IsOLAPField => false;
        public PivotGridFieldFilterValues FilterValues { get; protected set; }
        public Utils.FormatInfo CellFormat { get; } = new Utils.FormatInfo();
        public Utils.FormatInfo ValueFormat { get; } = new Utils.FormatInfo();
        public Utils.FormatInfo GrandTotalCellFormat { get; } = new Utils.FormatInfo();

        /// <summary>The distinct non-blank values of the field in the pivot grid's data source.</summary>
        public object[] GetUniqueValues()
        {
            var rows = (this as PivotGridField)?.PivotGrid?.GetRows();
            if (rows == null || string.IsNullOrEmpty(FieldName)) return new object[0];
            return rows.Select(r => TypeDescriptor.GetProperties(r).Find(FieldName, true)?.GetValue(r))
                .Where(v => v != null && !(v is DBNull)).Distinct().ToArray();
        }
    }

    public class PivotGridField : PivotGridFieldBase
    {
        public PivotGridField() { }
        public PivotGridField(PivotGridData data) { Data = data; }
        public PivotGridField(string fieldName, PivotArea area) : base(fieldName, area) { }
        internal PivotGridData Data { get; }
        public PivotGridFieldOptionsEx Options { get; } = new PivotGridFieldOptionsEx();
        public PivotGrid.DataBinding.DataBindingBase DataBinding { get; set; }
        /// <summary>The name under which expressions refer to this field.</summary>
        public string ExpressionFieldName => string.IsNullOrEmpty(Name) ? FieldName : Name;
        public PivotGridFieldAppearances Appearance { get; } = new PivotGridFieldAppearances();

        /// <summary>The pivot grid the field is in.</summary>
        public PivotGridControl PivotGrid { get; internal set; }

        /// <summary>The areas the user may drag the field to.</summary>
        public PivotGridAllowedAreas AllowedAreas { get; set; } = PivotGridAllowedAreas.All;

        public PivotGridFieldOptionsFilter OptionsFilter { get; } = new PivotGridFieldOptionsFilter();

        /// <summary>The range of summary values the field's values are filtered by.</summary>
        public PivotGridFieldSummaryFilter SummaryFilter { get; } = new PivotGridFieldSummaryFilter();

        public Utils.FormatInfo TotalCellFormat { get; } = new Utils.FormatInfo();

        /// <summary>Shows all values of the field expanded (the stand-in shows the rows flat, so all are).</summary>
        public void ExpandAll() { }

        /// <summary>Shows the field's values collapsed (the stand-in shows the rows flat, so nothing collapses).</summary>
        public void CollapseAll() { }
    }

    public class PivotGridFieldOptionsEx
    {
        public bool AllowDrag { get; set; } = true;
        public DefaultBoolean AllowFilter { get; set; }
        public bool AllowSort { get; set; } = true;
        public bool AllowExpand { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool ReadOnly { get; set; }
        public FieldFilterPopupMode FieldFilterPopupMode { get; set; }
        public bool ShowUnboundExpressionMenu { get; set; }
    }

    /// <summary>The values a field's filter lets through (included) or keeps out (excluded).</summary>
    public class PivotGridFieldFilterValues
    {
        public PivotGridFieldFilterValues(PivotGridFieldBase field) { Field = field; }

        public PivotGridFieldBase Field { get; }
        public PivotFilterType FilterType { get; private set; } = PivotFilterType.Excluded;
        public bool ShowBlanks { get; set; } = true;
        public List<object> Values { get; } = new List<object>();
        public bool HasFilter => FilterType == PivotFilterType.Included || Values.Count > 0;
        public int Count => Values.Count;
        public bool IsEmpty => Values.Count == 0;

        public void SetValues(IList<object> values, PivotFilterType filterType, bool showBlanks)
        {
            if (!OnChanging(filterType, showBlanks, values)) return;
            FilterType = filterType;
            ShowBlanks = showBlanks;
            Values.Clear();
            if (values != null) Values.AddRange(values);
        }

        public void Clear() => SetValues(null, PivotFilterType.Excluded, true);

        protected virtual bool OnChanging(PivotFilterType filterType, bool showBlanks, IList<object> values) => true;
    }
}

namespace DevExpress.Data.PivotGrid
{
    public enum PivotSummaryType { Count, Sum, Min, Max, Average, StdDev, StdDevp, Var, Varp, Custom, CountDistinct, Median, Mode }
}
