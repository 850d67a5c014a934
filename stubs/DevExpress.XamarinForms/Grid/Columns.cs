// Stand-in for the columns of DevExpress.XamarinForms.DataGrid: plain Xamarin.Forms bindable objects,
// only the members the project calls.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using DevExpress.Utils;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid
{
    /// <summary>One column: which field of the row it shows, and how.</summary>
    public abstract class GridColumn : BindableObject
    {
        public static readonly BindableProperty FieldNameProperty = Bind.Create<GridColumn, string>(nameof(FieldName));
        public static readonly BindableProperty CaptionProperty = Bind.Create<GridColumn, string>(nameof(Caption));
        public static readonly BindableProperty IsVisibleProperty = Bind.Create<GridColumn, bool>(nameof(IsVisible), true);
        public static readonly BindableProperty IsReadOnlyProperty = Bind.Create<GridColumn, bool>(nameof(IsReadOnly));
        /// <summary>
        /// Stored only: this stub never groups rows by the column, unlike DevExpress.
        /// </summary>
        public static readonly BindableProperty IsGroupedProperty = Bind.Create<GridColumn, bool>(nameof(IsGrouped));
        public static readonly BindableProperty AllowSortProperty = Bind.Create<GridColumn, DefaultBoolean>(nameof(AllowSort), DefaultBoolean.Default);
        /// <summary>
        /// Stored only, like AllowSort: rows keep their source order in this stub, whereas
        /// DevExpress sorts rows by the column when this is set.
        /// </summary>
        public static readonly BindableProperty SortIndexProperty = Bind.Create<GridColumn, int>(nameof(SortIndex), -1);
        public static readonly BindableProperty WidthProperty = Bind.Create<GridColumn, GridLength>(nameof(Width), GridLength.Star);
        public static readonly BindableProperty MinWidthProperty = Bind.Create<GridColumn, double>(nameof(MinWidth));
        public static readonly BindableProperty DisplayFormatProperty = Bind.Create<GridColumn, string>(nameof(DisplayFormat));
        public static readonly BindableProperty VerticalContentAlignmentProperty = Bind.Create<GridColumn, TextAlignment>(nameof(VerticalContentAlignment), TextAlignment.Center);

        public string FieldName { get => (string)GetValue(FieldNameProperty); set => SetValue(FieldNameProperty, value); }
        public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public bool IsGrouped { get => (bool)GetValue(IsGroupedProperty); set => SetValue(IsGroupedProperty, value); }
        public DefaultBoolean AllowSort { get => (DefaultBoolean)GetValue(AllowSortProperty); set => SetValue(AllowSortProperty, value); }
        public int SortIndex { get => (int)GetValue(SortIndexProperty); set => SetValue(SortIndexProperty, value); }
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public double MinWidth { get => (double)GetValue(MinWidthProperty); set => SetValue(MinWidthProperty, value); }
        public string DisplayFormat { get => (string)GetValue(DisplayFormatProperty); set => SetValue(DisplayFormatProperty, value); }
        public TextAlignment VerticalContentAlignment { get => (TextAlignment)GetValue(VerticalContentAlignmentProperty); set => SetValue(VerticalContentAlignmentProperty, value); }

        /// <summary>The view of this column's cell for one row.</summary>
        internal virtual View CreateCell(object item)
        {
            var value = FieldValue.Get(item, FieldName);
            return new Label { Text = Format(value), VerticalTextAlignment = VerticalContentAlignment };
        }

        internal string Format(object value)
        {
            if (value == null) return "";
            if (string.IsNullOrEmpty(DisplayFormat)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            if (value is IFormattable f && DisplayFormat.IndexOf('{') < 0)
            {
                try { return f.ToString(DisplayFormat, CultureInfo.CurrentCulture); } catch (FormatException) { }
            }
            try { return string.Format(CultureInfo.CurrentCulture, DisplayFormat.IndexOf('{') < 0 ? "{0}" : DisplayFormat, value); }
            catch (FormatException) { return Convert.ToString(value, CultureInfo.CurrentCulture); }
        }
    }

    public class TextColumn : GridColumn
    {
        public static readonly BindableProperty SuffixProperty = Bind.Create<TextColumn, string>(nameof(Suffix));
        public string Suffix { get => (string)GetValue(SuffixProperty); set => SetValue(SuffixProperty, value); }

        internal override View CreateCell(object item)
        {
            var value = FieldValue.Get(item, FieldName);
            var text = Format(value);
            if (!string.IsNullOrEmpty(Suffix) && value != null) text += " " + Suffix;
            return new Label { Text = text, VerticalTextAlignment = VerticalContentAlignment };
        }
    }

    /// <summary>
    /// Empty in this stub, so its cells are plain labels and no numeric editor opens, unlike
    /// DevExpress.
    /// </summary>
    public class NumberColumn : GridColumn
    {
    }

    /// <summary>
    /// Empty in this stub, so its cells are plain labels and no date editor opens, unlike
    /// DevExpress.
    /// </summary>
    public class DateColumn : GridColumn
    {
    }

    public class ImageColumn : GridColumn
    {
        internal override View CreateCell(object item)
        {
            var value = FieldValue.Get(item, FieldName);
            var image = new Image();
            if (value is ImageSource source) image.Source = source;
            else if (value is byte[] bytes) image.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
            else if (value is string file) image.Source = ImageSource.FromFile(file);
            return image;
        }
    }

    /// <summary>A column whose cell is made from <see cref="DisplayTemplate"/>, bound to the row's <see cref="CellData"/>.</summary>
    public class TemplateColumn : GridColumn
    {
        public static readonly BindableProperty DisplayTemplateProperty = Bind.Create<TemplateColumn, DataTemplate>(nameof(DisplayTemplate));
        public DataTemplate DisplayTemplate { get => (DataTemplate)GetValue(DisplayTemplateProperty); set => SetValue(DisplayTemplateProperty, value); }

        internal override View CreateCell(object item)
        {
            if (DisplayTemplate == null) return base.CreateCell(item);
            var template = DisplayTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : DisplayTemplate;
            var view = template.CreateContent() as View ?? new ContentView();
            view.BindingContext = new CellData(item);
            return view;
        }
    }

    /// <summary>What a template cell is bound to: the row's object.</summary>
    public class CellData
    {
        public CellData(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
    }
}
