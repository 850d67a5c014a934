using System;
using Torravio.Framework;

namespace Torravio.Win.Classes
{
    /// <summary>
    /// Shows a time span in the long form the time-span editors display (hours over 24 kept, e.g.
    /// "36:30"); other values as their text. Written from its callers (grid, pivot and editor display
    /// formats).
    /// </summary>
    public class AXTimeSpanFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            return this;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is TimeSpan timeSpan)
                return timeSpan.ToLongString(false);
            return arg?.ToString();
        }
    }
}
