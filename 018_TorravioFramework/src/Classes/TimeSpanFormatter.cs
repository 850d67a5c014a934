/*
 * Prints a TimeSpan as two-digit hours and minutes, dropping days and seconds; other arguments use
 * ToString.
 */
using System;

namespace Torravio.Framework.Classes
{
    internal class TimeSpanFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type type)
        {
            return this;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is TimeSpan)
            {
                var t = (TimeSpan)arg;
                // Hours is the 0 to 23 component, so 1 day 2 h 5 min gives '02:05'.
                return string.Format("{0}:{1}", t.Hours < 10 ? "0" + t.Hours.ToString() : t.Hours.ToString(), t.Minutes < 10 ? "0" + t.Minutes.ToString() : t.Minutes.ToString());
            }
            return arg.ToString();
        }



    }
}
