using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    /// <summary>
    /// Binding converters named in the XAML resources (App.xaml and the pages).
    /// </summary>
    static class ConverterColors
    {
        /// <summary>
        /// The colour of an App.xaml resource key, or the given one when the key is missing.
        /// </summary>
        public static Color Resource(string key, Color fallback)
        {
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var value) && value is Color c)
                return c;
            return fallback;
        }

        public static Color Green => Resource("Green", Color.Green);
        public static Color Red => Resource("Red", Color.Red);
        public static Color Orange => Resource("Orange", Color.Orange);

        /// <summary>
        /// The sign of a number in any numeric type or numeric text; null and non-numbers count as zero.
        /// </summary>
        public static int Sign(object value)
        {
            if (value == null) return 0;
            if (value is string s)
                return decimal.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out var d) ? Math.Sign(d) : 0;
            try { return Math.Sign(System.Convert.ToDecimal(value, CultureInfo.InvariantCulture)); }
            catch (Exception) { return 0; }
        }
    }

    /// <summary>True when the text has anything but white space.</summary>
    public class AnyTextToLogicalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrWhiteSpace(value?.ToString());
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>False when the camera is not wanted (a barcode reader is there, App's ShowCameraButton); else the bound flag, true without one.</summary>
    public class FalseIfCameraNotWantedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => AppShell.ShowCameraButton && (value as bool? ?? true);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>True when there are any bytes (an image is stored).</summary>
    public class AnyBytesToLogicalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is byte[] b && b.Length > 0;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>A stored picture as an image source; no bytes give no image.</summary>
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is byte[] bytes && bytes.Length > 0)
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class IsNotNullToLogicalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class IsNullToLogicalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class NegationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>Positive numbers green, negative red, zero the default colour.</summary>
    public class NumberToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var sign = ConverterColors.Sign(value);
            return sign > 0 ? ConverterColors.Green : sign < 0 ? ConverterColors.Red : Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Positive numbers green, others the default colour.</summary>
    public class NumberToGreenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ConverterColors.Sign(value) > 0 ? ConverterColors.Green : Color.Default;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Negative numbers red, others the default colour.</summary>
    public class NumberToRedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ConverterColors.Sign(value) < 0 ? ConverterColors.Red : Color.Default;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Zero (or nothing) red, other numbers the default colour.</summary>
    public class ZeroToRedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ConverterColors.Sign(value) == 0 ? ConverterColors.Red : Color.Default;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class PositiveNumberToLogicalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ConverterColors.Sign(value) > 0;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>The sign of a number as a Font Awesome glyph: plus for positive, minus for negative, none for zero.</summary>
    public class NumberToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var sign = ConverterColors.Sign(value);
            return sign > 0 ? "\uf067" : sign < 0 ? "\uf068" : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>A colour stored as a number (ARGB) as a Forms colour; nothing gives the default colour.</summary>
    public class UIntToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return Color.Default;
            try { return Color.FromUint(unchecked((uint)System.Convert.ToInt64(value, CultureInfo.InvariantCulture))); }
            catch (Exception) { return Color.Default; }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>A due date as a warning colour: past red, today orange, later or none transparent.</summary>
    public class DateImportanceToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date)) return Color.Transparent;
            if (date.Date < DateTime.Today) return ConverterColors.Red;
            if (date.Date == DateTime.Today) return ConverterColors.Orange;
            return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>HTML text as a web view source.</summary>
    public class StringToHTMLSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => new HtmlWebViewSource { Html = value?.ToString() ?? "" };
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Chart points from text: one point a line (or between ';'), the date and the value
    /// separated by a tab or '|', for example "1.2.2024|150,5".
    /// </summary>
    public class String2PlotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var points = new List<PlotTimeData<decimal>>();
            if (!(value is string text)) return points;
            foreach (var line in text.Split(new[] { '\n', '\r', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = line.Split('\t', '|');
                if (parts.Length < 2) continue;
                if (DateTime.TryParse(parts[0].Trim(), culture, DateTimeStyles.None, out var date)
                    && decimal.TryParse(parts[1].Trim(), NumberStyles.Any, culture, out var number))
                    points.Add(new PlotTimeData<decimal> { Argument = date, Value = number });
            }
            return points;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
