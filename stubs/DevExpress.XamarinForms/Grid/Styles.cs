// Stand-in for the style objects and summaries of DevExpress.XamarinForms.DataGrid: plain Xamarin.Forms
// bindable objects, only the members the project calls.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid
{
    public class RowStyleBase : BindableObject
    {
        public static readonly BindableProperty PaddingProperty = Bind.Create<RowStyleBase, Thickness>(nameof(Padding));
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    }

    public class CellStyle : RowStyleBase
    {
        public static readonly BindableProperty FontSizeProperty = Bind.Create<CellStyle, double>(nameof(FontSize));
        public static readonly BindableProperty FontAttributesProperty = Bind.Create<CellStyle, FontAttributes>(nameof(FontAttributes));
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }

        /// <summary>Gives a label of the grid this style's font and margin.</summary>
        internal void Apply(Label label)
        {
            label.FontAttributes = FontAttributes;
            if (FontSize > 0) label.FontSize = FontSize;
            label.Margin = Padding;
        }
    }

    public class GroupRowStyle : CellStyle
    {
    }

    public class ColumnHeaderStyle : CellStyle
    {
    }

    public class TotalSummaryStyle : CellStyle
    {
    }

    public class SwipeItemStyle : BindableObject
    {
        public static readonly BindableProperty FontSizeProperty = Bind.Create<SwipeItemStyle, double>(nameof(FontSize));
        public static readonly BindableProperty WidthProperty = Bind.Create<SwipeItemStyle, double>(nameof(Width));
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }

    /// <summary>A total under one column: the sum, count, minimum, maximum or average of its values.</summary>
    public class GridColumnSummary : BindableObject
    {
        public string FieldName { get; set; }
        public SummaryType Type { get; set; }
        public string DisplayFormat { get; set; }

        internal string Compute(IList rows)
        {
            var values = rows.Cast<object>().Select(r => FieldValue.Get(r, FieldName)).Where(v => v != null).ToList();
            object result;
            switch (Type)
            {
                case SummaryType.Count: result = values.Count; break;
                case SummaryType.Sum: result = values.Sum(v => Convert.ToDecimal(v, CultureInfo.CurrentCulture)); break;
                case SummaryType.Min: result = values.Count == 0 ? (object)null : values.Min(v => Convert.ToDecimal(v, CultureInfo.CurrentCulture)); break;
                case SummaryType.Max: result = values.Count == 0 ? (object)null : values.Max(v => Convert.ToDecimal(v, CultureInfo.CurrentCulture)); break;
                case SummaryType.Average: result = values.Count == 0 ? (object)null : values.Average(v => Convert.ToDecimal(v, CultureInfo.CurrentCulture)); break;
                default: return "";
            }
            if (result == null) return "";
            if (string.IsNullOrEmpty(DisplayFormat)) return Convert.ToString(result, CultureInfo.CurrentCulture);
            return DisplayFormat.IndexOf('{') >= 0
                ? string.Format(CultureInfo.CurrentCulture, DisplayFormat, result)
                : ((IFormattable)result).ToString(DisplayFormat, CultureInfo.CurrentCulture);
        }
    }
}
