// Stand-in for DevExpress.Utils.FormatInfo (DevExpress isn't served): a format string of a kind, applied
// with String.Format.
using System;

namespace DevExpress.Utils
{
    public enum FormatType { None, Numeric, DateTime, Custom }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }

        public string FormatString { get; set; } = "";

        public IFormatProvider Format { get; set; }

        public string GetDisplayText(object value)
        {
            if (value == null || value is DBNull)
                return "";
            if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString))
                return Convert.ToString(value);
            string format = FormatString.Contains("{") ? FormatString : "{0:" + FormatString + "}";
            return string.Format(Format, format, value);
        }
    }
}
