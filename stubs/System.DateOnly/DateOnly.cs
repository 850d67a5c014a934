// Stand-in for System.DateOnly (missing on .NET Framework 4.8): a calendar date without a time of day.
using System.Globalization;

namespace System
{
    public readonly struct DateOnly : IEquatable<DateOnly>, IComparable<DateOnly>, IFormattable
    {
        private readonly DateTime _date;

        public DateOnly(int year, int month, int day)
        {
            _date = new DateTime(year, month, day);
        }

        private DateOnly(DateTime date)
        {
            _date = date.Date;
        }

        public static DateOnly FromDateTime(DateTime dateTime) => new DateOnly(dateTime);

        public int Year => _date.Year;
        public int Month => _date.Month;
        public int Day => _date.Day;

        /// <summary>
        /// The real DateOnly.ToDateTime takes a TimeOnly, which stays within one day. This stub
        /// adds any TimeSpan, so 25 hours or a negative span moves the result to another date.
        /// </summary>
        public DateTime ToDateTime(TimeSpan timeOfDay) => _date + timeOfDay;

        public bool Equals(DateOnly other) => _date == other._date;
        public override bool Equals(object obj) => obj is DateOnly other && Equals(other);
        public override int GetHashCode() => _date.GetHashCode();
        public int CompareTo(DateOnly other) => _date.CompareTo(other._date);

        public static bool operator ==(DateOnly left, DateOnly right) => left.Equals(right);
        public static bool operator !=(DateOnly left, DateOnly right) => !left.Equals(right);

        /// <summary>
        /// "o"/"O" give the ISO date (yyyy-MM-dd); no format gives the culture's short date.
        /// </summary>
        public string ToString(string format, IFormatProvider provider)
        {
            if (format == "o" || format == "O")
                return _date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            return _date.ToString(string.IsNullOrEmpty(format) ? "d" : format, provider);
        }

        public string ToString(string format) => ToString(format, null);
        public override string ToString() => ToString(null, null);
    }
}
