/*
 * Prints a TimeSpan as only its largest part, whole hours when Hours is above zero and otherwise
 * minutes, each with a short unit suffix; days and seconds are ignored.
 */
using System;

namespace Torravio.Framework.Classes
{
    internal class TimeSpanUpominkaFormatter : IFormatProvider, ICustomFormatter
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
                // For example 2 h 30 min gives '2 hod.' and 0 h 45 min gives '45 min.'; single
                // digits are printed without padding.
                if (t.Hours > 0)
                {
                    if (t.Hours > 9)
                        return string.Format("{0:hh} hod.", t);
                    return string.Format("{0:%h} hod.", t);
                }
                if (t.Minutes > 9)
                    return string.Format("{0:mm} min.", t);
                return string.Format("{0:%m} min.", t);
            }
            return arg.ToString();
        }



    }
}
