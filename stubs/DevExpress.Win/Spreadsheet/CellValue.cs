// Stand-in for DevExpress.Spreadsheet.CellValue (DevExpress isn't served): the value of a spreadsheet
// cell, a text, number, date, boolean or empty.
using System;
using System.Globalization;

namespace DevExpress.Spreadsheet
{
    public enum CellValueType { None, Boolean, Numeric, DateTime, Text, Error }

    public class CellValue : IEquatable<CellValue>
    {
        private readonly object value;

        private CellValue(object value, CellValueType type)
        {
            this.value = value;
            Type = type;
        }

        public static readonly CellValue Empty = new CellValue(null, CellValueType.None);

        public CellValueType Type { get; }

        public bool IsEmpty => Type == CellValueType.None;
        public bool IsText => Type == CellValueType.Text;
        public bool IsNumeric => Type == CellValueType.Numeric;
        public bool IsDateTime => Type == CellValueType.DateTime;
        public bool IsBoolean => Type == CellValueType.Boolean;
        public bool IsError => Type == CellValueType.Error;

        public string TextValue => IsText ? (string)value : null;
        public double NumericValue => IsNumeric ? (double)value : IsDateTime ? ((DateTime)value).ToOADate() : 0;
        public DateTime DateTimeValue => IsDateTime ? (DateTime)value : IsNumeric ? DateTime.FromOADate((double)value) : DateTime.MinValue;
        public bool BooleanValue => IsBoolean && (bool)value;

        public static CellValue FromObject(object value)
        {
            switch (value)
            {
                case null: return Empty;
                case CellValue cv: return cv;
                case string s: return s.Length == 0 ? Empty : new CellValue(s, CellValueType.Text);
                case bool b: return new CellValue(b, CellValueType.Boolean);
                case DateTime d: return new CellValue(d, CellValueType.DateTime);
                case char c: return new CellValue(c.ToString(), CellValueType.Text);
                case IConvertible conv when value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal:
                    return new CellValue(conv.ToDouble(CultureInfo.InvariantCulture), CellValueType.Numeric);
                default: return new CellValue(value.ToString(), CellValueType.Text);
            }
        }

        /// <summary>
        /// The use1904DateSystem argument is ignored here. In DevExpress it chooses between the
        /// 1900 and 1904 date systems when turning the date into a cell value.
        /// </summary>
        public static CellValue FromDateTime(DateTime value, bool use1904DateSystem) => new CellValue(value, CellValueType.DateTime);

        public static implicit operator CellValue(string value) => FromObject(value);
        public static implicit operator CellValue(double value) => FromObject(value);
        public static implicit operator CellValue(int value) => FromObject(value);
        public static implicit operator CellValue(decimal value) => FromObject(value);
        public static implicit operator CellValue(bool value) => FromObject(value);
        public static implicit operator CellValue(DateTime value) => FromObject(value);

        public object ToObject() => value;

        public override string ToString() => value is double d ? d.ToString(CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture) ?? "";

        public bool Equals(CellValue other) => other is object && Type == other.Type && Equals(value, other.value);

        public override bool Equals(object obj) => obj is CellValue c && Equals(c);

        public override int GetHashCode() => value?.GetHashCode() ?? 0;
    }
}
