// Stand-in for DevExpress.XamarinForms.Charts: a bar chart as a plain Xamarin.Forms view. The series' points
// are read from its data source, grouped by the X axis' date unit, aggregated, and drawn as one box a bar
// under the axis titles. Only the members the project calls.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Charts
{
    public enum ValueType { Value }
    public enum AggregationType { None, Sum, Average, Count, Min, Max }
    public enum DateTimeMeasureUnit { Day, Week, Month, Quarter, Year }
    public enum AxisLabelPosition { Inside, Outside }

    public class ValueDataMember
    {
        public ValueType Type { get; set; }
        public string Member { get; set; }
    }

    public abstract class DataSourceAdapterBase : BindableObject
    {
        public static readonly BindableProperty DataSourceProperty = Bind.Create<DataSourceAdapterBase, object>(nameof(DataSource), changed: (b, o, n) => ((DataSourceAdapterBase)b).Changed?.Invoke(b, EventArgs.Empty));
        public object DataSource { get => GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }

        internal event EventHandler Changed;
    }

    /// <summary>Reads the argument and the value of each data item by member name.</summary>
    public class SeriesDataAdapter : DataSourceAdapterBase
    {
        public string ArgumentDataMember { get; set; }
        public ObservableCollection<ValueDataMember> ValueDataMembers { get; } = new ObservableCollection<ValueDataMember>();

        internal (object Argument, double Value)[] Points()
        {
            var member = ValueDataMembers.FirstOrDefault(m => m.Type == ValueType.Value)?.Member;
            if (!(DataSource is IEnumerable items) || member == null) return new (object, double)[0];
            return items.Cast<object>()
                .Select(i => (Read(i, ArgumentDataMember), Read(i, member)))
                .Where(p => p.Item2 != null)
                .Select(p => (p.Item1, Convert.ToDouble(p.Item2, CultureInfo.InvariantCulture)))
                .ToArray();
        }

        static object Read(object item, string member) =>
            member == null || item == null ? null : item.GetType().GetProperty(member)?.GetValue(item);
    }

    public abstract class Series : BindableObject
    {
        public SeriesDataAdapter Data { get; set; }
    }

    public class BarSeries : Series
    {
    }

    public class AxisTitle
    {
        public string Text { get; set; }
    }

    public class AxisLabel
    {
        public string TextFormat { get; set; }
        public AxisLabelPosition Position { get; set; }
    }

    public abstract class AxisBase
    {
        public AxisTitle Title { get; set; }
        public AxisLabel Label { get; set; }
    }

    public class DateTimeAxisX : AxisBase
    {
        public AggregationType AggregationType { get; set; }
        public DateTimeMeasureUnit MeasureUnit { get; set; } = DateTimeMeasureUnit.Day;
        public double GridSpacing { get; set; }
        public double GridOffset { get; set; }

        /// <summary>The start of the unit period that holds a date.</summary>
        internal DateTime PeriodOf(DateTime d)
        {
            switch (MeasureUnit)
            {
                case DateTimeMeasureUnit.Year: return new DateTime(d.Year, 1, 1);
                case DateTimeMeasureUnit.Quarter: return new DateTime(d.Year, (d.Month - 1) / 3 * 3 + 1, 1);
                case DateTimeMeasureUnit.Month: return new DateTime(d.Year, d.Month, 1);
                case DateTimeMeasureUnit.Week: return d.Date.AddDays(-(((int)d.DayOfWeek + 6) % 7));
                default: return d.Date;
            }
        }

        internal string Caption(DateTime period) =>
            MeasureUnit == DateTimeMeasureUnit.Quarter ? $"Q{(period.Month - 1) / 3 + 1} {period.Year}"
            : MeasureUnit == DateTimeMeasureUnit.Year ? period.Year.ToString(CultureInfo.CurrentCulture)
            : MeasureUnit == DateTimeMeasureUnit.Month ? period.ToString("MM/yyyy", CultureInfo.CurrentCulture)
            : period.ToString("d", CultureInfo.CurrentCulture);
    }

    public class NumericAxisY : AxisBase
    {
    }

    public class ChartView : ContentView
    {
        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();

        AxisBase axisX, axisY;
        public AxisBase AxisX { get => axisX; set { axisX = value; Redraw(); } }
        public AxisBase AxisY { get => axisY; set { axisY = value; Redraw(); } }

        public ChartView()
        {
            Series.CollectionChanged += (s, e) =>
            {
                foreach (var series in Series) if (series.Data != null) { series.Data.Changed -= DataChanged; series.Data.Changed += DataChanged; }
                Redraw();
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var series in Series) if (series.Data != null) series.Data.BindingContext = BindingContext;
            Redraw();
        }

        void DataChanged(object sender, EventArgs e) => Redraw();

        /// <summary>The bars of the first series: arguments grouped by the X axis' unit, values aggregated.</summary>
        internal (string Caption, double Value)[] Bars()
        {
            // Only the first series is drawn, unlike DevExpress, which plots every series in
            // Series; a first series with no Data gives no bars at all.
            var points = Series.FirstOrDefault()?.Data?.Points() ?? new (object, double)[0];
            if (AxisX is DateTimeAxisX x)
            {
                return points.Where(p => p.Argument is DateTime)
                    .GroupBy(p => x.PeriodOf((DateTime)p.Argument))
                    .OrderBy(g => g.Key)
                    .Select(g => (x.Caption(g.Key), Aggregate(x.AggregationType, g.Select(p => p.Value).ToArray())))
                    .ToArray();
            }
            return points.Select(p => (Convert.ToString(p.Argument, CultureInfo.CurrentCulture), p.Value)).ToArray();
        }

        static double Aggregate(AggregationType type, double[] values)
        {
            switch (type)
            {
                case AggregationType.Average: return values.Average();
                case AggregationType.Count: return values.Length;
                case AggregationType.Min: return values.Min();
                case AggregationType.Max: return values.Max();
                default: return values.Sum();
            }
        }

        void Redraw()
        {
            var bars = Bars();
            // Bars are plain boxes scaled to the largest absolute value: a bar stands |value| /
            // max × 0.6 of HeightRequest, or of 100 when none is set, so with max 50 and no
            // request a value of 25 or -25 stands 30 high; negative values rise like positive
            // ones, unlike a DevExpress bar series, which draws them below zero.
            double max = bars.Length == 0 ? 0 : bars.Max(b => Math.Abs(b.Value));
            double height = HeightRequest > 0 ? HeightRequest : 100;
            var format = AxisY?.Label?.TextFormat;
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.End };
            foreach (var bar in bars)
            {
                row.Children.Add(new StackLayout
                {
                    VerticalOptions = LayoutOptions.End,
                    Children =
                    {
                        new Label { Text = bar.Value.ToString(format, CultureInfo.CurrentCulture), FontSize = 10 },
                        new BoxView { Color = Color.Accent, WidthRequest = 20, HeightRequest = max == 0 ? 0 : Math.Abs(bar.Value) / max * height * 0.6 },
                        new Label { Text = bar.Caption, FontSize = 10 },
                    }
                });
            }
            var layout = new StackLayout();
            // Only the Y axis title is shown, above the bars; the X axis title, the label
            // positions, GridSpacing and GridOffset have no effect, unlike DevExpress, which draws
            // axis titles, labels and grid lines.
            if (AxisY?.Title?.Text != null) layout.Children.Add(new Label { Text = AxisY.Title.Text, FontSize = 10 });
            layout.Children.Add(row);
            Content = layout;
        }
    }
}
