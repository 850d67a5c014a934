// Stand-in for DevExpress.Export.Xl (DevExpress isn't served): a streaming spreadsheet writer. Sheets,
// columns, rows and cells are collected as the code creates them and written to the stream as xlsx by
// ClosedXML when the document is disposed.
using System;
using System.Collections.Generic;
using System.IO;

namespace DevExpress.Export.Xl
{
    public enum XlDocumentFormat { Xlsx, Xls, Csv }

    public static class XlExport
    {
        public static IXlExporter CreateExporter(XlDocumentFormat format) => new XlExporter(format);
    }

    public interface IXlExporter
    {
        IXlDocument CreateDocument(Stream stream);
    }

    public interface IXlDocument : IDisposable
    {
        IXlSheet CreateSheet();
    }

    public interface IXlSheet : IDisposable
    {
        string Name { get; set; }
        IXlRow CreateRow();
        IXlColumn CreateColumn();
    }

    public interface IXlRow : IDisposable
    {
        IXlCell CreateCell();
    }

    public interface IXlColumn : IDisposable
    {
        int WidthInPixels { get; set; }
        XlCellFormatting Formatting { get; set; }
    }

    public interface IXlCell : IDisposable
    {
        XlVariantValue Value { get; set; }
        XlCellFormatting Formatting { get; set; }
    }

    /// <summary>A cell value: text, number, date, boolean or empty.</summary>
    public class XlVariantValue
    {
        private object value;

        public string TextValue { get => value as string; set => this.value = value; }
        public double NumericValue { get => value is double d ? d : 0; set => this.value = value; }
        public DateTime DateTimeValue { get => value is DateTime d ? d : DateTime.MinValue; set => this.value = value; }
        public bool BooleanValue { get => value is bool b && b; set => this.value = value; }
        public bool IsEmpty => value == null;

        internal object Raw => value;

        public static XlVariantValue FromObject(object value)
        {
            switch (value)
            {
                case null: return new XlVariantValue();
                case string s: return new XlVariantValue { TextValue = s };
                case bool b: return new XlVariantValue { BooleanValue = b };
                case DateTime d: return new XlVariantValue { DateTimeValue = d };
                case Enum e: return new XlVariantValue { TextValue = e.ToString() };
                case IConvertible c when value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal:
                    return new XlVariantValue { NumericValue = c.ToDouble(System.Globalization.CultureInfo.InvariantCulture) };
                default: return new XlVariantValue { TextValue = value.ToString() };
            }
        }

        public static implicit operator XlVariantValue(string value) => FromObject(value);
        public static implicit operator XlVariantValue(double value) => FromObject(value);
        public static implicit operator XlVariantValue(int value) => FromObject(value);
        public static implicit operator XlVariantValue(bool value) => FromObject(value);
        public static implicit operator XlVariantValue(DateTime value) => FromObject(value);
    }

    public class XlCellFormatting
    {
        public string NetFormatString { get; private set; }
        public bool IsDateTimeFormat { get; private set; }

        /// <summary>
        /// The date flag is only stored and never read, and the .NET format string later goes to
        /// ClosedXML unchanged as an Excel number format. DevExpress instead converts .NET format
        /// strings to Excel ones.
        /// </summary>
        public static XlCellFormatting FromNetFormat(string netFormatString, bool isDateTimeFormatString) =>
            new XlCellFormatting { NetFormatString = netFormatString, IsDateTimeFormat = isDateTimeFormatString };
    }

    internal class XlExporter : IXlExporter
    {
        private readonly XlDocumentFormat format;
        public XlExporter(XlDocumentFormat format) { this.format = format; }

        public IXlDocument CreateDocument(Stream stream)
        {
            // Only Xlsx is written in this stub, and Xls and Csv throw, unlike DevExpress's
            // exporter, which writes all three formats.
            if (format != XlDocumentFormat.Xlsx)
                throw new NotSupportedException("The spreadsheet export stand-in writes xlsx only, not " + format + ".");
            return new XlDocument(stream);
        }
    }

    internal class XlDocument : IXlDocument
    {
        private readonly Stream stream;
        private readonly List<XlSheet> sheets = new List<XlSheet>();
        private bool written;

        public XlDocument(Stream stream) { this.stream = stream; }

        public IXlSheet CreateSheet()
        {
            var s = new XlSheet { Name = "Sheet" + (sheets.Count + 1) };
            sheets.Add(s);
            return s;
        }

        public void Dispose()
        {
            if (written) return;
            written = true;
            using (var wb = new ClosedXML.Excel.XLWorkbook())
            {
                foreach (var s in sheets)
                {
                    var ws = wb.Worksheets.Add(s.Name);
                    for (int c = 0; c < s.Columns.Count; c++)
                    {
                        var col = s.Columns[c];
                        if (col.WidthInPixels > 0) ws.Column(c + 1).Width = col.WidthInPixels / 7.0;
                        if (col.Formatting?.NetFormatString != null) ws.Column(c + 1).Style.NumberFormat.Format = col.Formatting.NetFormatString;
                    }
                    for (int r = 0; r < s.Rows.Count; r++)
                        for (int c = 0; c < s.Rows[r].Cells.Count; c++)
                        {
                            var cell = s.Rows[r].Cells[c];
                            var xc = ws.Cell(r + 1, c + 1);
                            switch (cell.Value?.Raw)
                            {
                                case string t: xc.Value = t; break;
                                case double d: xc.Value = d; break;
                                case DateTime dt: xc.Value = dt; break;
                                case bool b: xc.Value = b; break;
                            }
                            if (cell.Formatting?.NetFormatString != null) xc.Style.NumberFormat.Format = cell.Formatting.NetFormatString;
                        }
                }
                wb.SaveAs(stream);
            }
        }
    }

    internal class XlSheet : IXlSheet
    {
        public string Name { get; set; }
        public List<XlRow> Rows { get; } = new List<XlRow>();
        public List<XlColumn> Columns { get; } = new List<XlColumn>();

        public IXlRow CreateRow()
        {
            var r = new XlRow();
            Rows.Add(r);
            return r;
        }

        public IXlColumn CreateColumn()
        {
            var c = new XlColumn();
            Columns.Add(c);
            return c;
        }

        /// <summary>
        /// Disposing a sheet, row, column or cell does nothing in this stub. All content stays in
        /// memory until the document itself is disposed.
        /// </summary>
        public void Dispose() { }
    }

    internal class XlRow : IXlRow
    {
        public List<XlCell> Cells { get; } = new List<XlCell>();

        public IXlCell CreateCell()
        {
            var c = new XlCell();
            Cells.Add(c);
            return c;
        }

        public void Dispose() { }
    }

    internal class XlColumn : IXlColumn
    {
        public int WidthInPixels { get; set; }
        public XlCellFormatting Formatting { get; set; }
        public void Dispose() { }
    }

    internal class XlCell : IXlCell
    {
        public XlVariantValue Value { get; set; }
        public XlCellFormatting Formatting { get; set; }
        public void Dispose() { }
    }
}
