/*
 * Turns any bound list into an in-memory XLSX, CSV or XML stream. Each public exporter first calls
 * ReadTable, which reads the column names and every row's values through the list's property
 * descriptors and normalizes each value. The exporter then writes a header and the rows in its own
 * format. The returned MemoryStream is rewound to position 0, so the caller can read it from the
 * start and must dispose it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Export.Xl;

namespace Alvilia.Aplikace.Forms
{
    internal static class TabularDataExporter
    {
        /// <summary>
        /// Writes one sheet named "Data": a header row of property names, then one row per item.
        /// Each row and cell is created and disposed before the next one, so the output follows
        /// sheet order.
        /// </summary>
        public static Stream ExportToXlsx(IList data)
        {
            var table = ReadTable(data);
            var stream = new MemoryStream();

            using (var doc = XlExport.CreateExporter(XlDocumentFormat.Xlsx).CreateDocument(stream))
            using (var sheet = doc.CreateSheet())
            {
                sheet.Name = "Data";

                using (var header = sheet.CreateRow())
                {
                    foreach (var column in table.Columns)
                    {
                        using (var cell = header.CreateCell())
                        {
                            cell.Value = column;
                        }
                    }
                }

                foreach (var rowValues in table.Rows)
                {
                    using (var row = sheet.CreateRow())
                    {
                        foreach (var value in rowValues)
                        {
                            using (var cell = row.CreateCell())
                            {
                                SetCellValue(cell, value);
                            }
                        }
                    }
                }
            }

            // Rewinds the stream, which was left at its end by the writes.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// The UTF8Encoding(true) writes a byte order mark. The leaveOpen argument keeps the
        /// MemoryStream usable after the writer is disposed; that disposal flushes the last
        /// buffered text.
        /// </summary>
        public static Stream ExportToCsv(IList data, string separator = ";")
        {
            var table = ReadTable(data);
            var stream = new MemoryStream();

            using (var writer = new StreamWriter(stream, new UTF8Encoding(true), 1024, true))
            {
                writer.WriteLine(string.Join(separator, table.Columns.Select(x => EscapeCsv(x, separator))));

                foreach (var rowValues in table.Rows)
                {
                    // Leading formula characters are prefixed before quoting, so "=1+1" becomes
                    // "'=1+1" and stays unquoted.
                    writer.WriteLine(string.Join(separator, rowValues.Select(x => EscapeCsv(ToCsvText(x), separator))));
                }
            }

            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Nulls become empty elements. Column names pass through XmlConvert.EncodeLocalName, so
        /// "Cena produktu" becomes "Cena_x0020_produktu".
        /// </summary>
        public static Stream ExportToXml(IList data)
        {
            var table = ReadTable(data);
            var stream = new MemoryStream();
            var settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = true,
                CloseOutput = false
            };

            using (var writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("Data");

                foreach (var rowValues in table.Rows)
                {
                    writer.WriteStartElement("Row");

                    for (var i = 0; i < table.Columns.Count; i++)
                    {
                        // Index i is valid for rowValues because ReadTable builds each row array
                        // from the same descriptor list, in the same order as Columns.
                        writer.WriteElementString(XmlConvert.EncodeLocalName(table.Columns[i]), ToXmlText(rowValues[i]));
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Column names and row values come from one descriptor list, so every row array has
        /// exactly one entry per column. An empty list still yields the header columns, with no
        /// rows. A null list throws ArgumentNullException.
        /// </summary>
        private static ExportTable ReadTable(IList data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var descriptors = ListBindingHelper.GetListItemProperties(data)
                .Cast<PropertyDescriptor>()
                .ToList();

            var rows = new List<object[]>();

            foreach (var item in data)
            {
                rows.Add(descriptors.Select(x => NormalizeValue(x.GetValue(item))).ToArray());
            }

            return new ExportTable(descriptors.Select(x => x.Name).ToList(), rows);
        }

        /// <summary>
        /// Null and DBNull both become null. Enums become their names. A byte[] becomes Base64
        /// text. The listed primitive types are kept as they are, and anything else, such as a
        /// Guid, char or TimeSpan, becomes a current-culture string.
        /// </summary>
        private static object NormalizeValue(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }

            if (value.GetType().IsEnum)
            {
                return value.ToString();
            }

            if (value is byte[] bytes)
            {
                return Convert.ToBase64String(bytes);
            }

            if (value is string || value is bool || value is DateTime || value is decimal || value is double ||
                value is float || value is sbyte || value is byte || value is short || value is ushort ||
                value is int || value is uint || value is long || value is ulong)
            {
                return value;
            }

            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Null leaves the cell empty. A DateTime is shown with the dd.MM.yyyy format, which hides
        /// its time part. All other values go through XlVariantValue.FromObject.
        /// </summary>
        private static void SetCellValue(IXlCell cell, object value)
        {
            if (value == null)
            {
                return;
            }

            if (value is DateTime date)
            {
                cell.Value = new XlVariantValue
                {
                    DateTimeValue = date
                };
                cell.Formatting = XlCellFormatting.FromNetFormat("dd.MM.yyyy", true);
                return;
            }

            cell.Value = XlVariantValue.FromObject(value);
        }

        /// <summary>
        /// Quotes a value only when it contains the separator, a double quote, a CR or an LF. Inner
        /// quotes are doubled, so a"b;c becomes "a""b;c".
        /// </summary>
        private static string EscapeCsv(string value, string separator)
        {
            value = value ?? string.Empty;

            if (value.Contains(separator) || value.Contains('"') || value.Contains('\r') || value.Contains('\n'))
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }

            return value;
        }

        /// <summary>
        /// Uses the current culture, so CSV numbers and dates follow it; in a Czech culture, 1.5 is
        /// written as 1,5.
        /// </summary>
        private static string ToText(object value)
        {
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Only original string values get the apostrophe prefix; a negative number such as -5
        /// keeps its sign unchanged.
        /// </summary>
        private static string ToCsvText(object value)
        {
            var text = ToText(value);

            if (value is string && text.Length > 0 && "=+-@\t\r".Contains(text[0]))
            {
                return "'" + text;
            }

            return text;
        }

        /// <summary>
        /// Unlike the CSV path, it writes culture-independent text. A bool becomes "true"/"false",
        /// and a DateTime uses round-trip ISO form. IFormattable numbers use the invariant culture,
        /// so decimal 1.5 becomes "1.5".
        /// </summary>
        private static string ToXmlText(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (value is bool boolValue)
            {
                return XmlConvert.ToString(boolValue);
            }

            if (value is DateTime dateValue)
            {
                return XmlConvert.ToString(dateValue, XmlDateTimeSerializationMode.RoundtripKind);
            }

            if (value is IFormattable formattableValue)
            {
                return formattableValue.ToString(null, CultureInfo.InvariantCulture);
            }

            return value.ToString();
        }

        /// <summary>
        /// Holds the column names and normalized row arrays shared by the three exporters.
        /// </summary>
        private sealed class ExportTable
        {
            public ExportTable(IReadOnlyList<string> columns, IReadOnlyList<object[]> rows)
            {
                Columns = columns;
                Rows = rows;
            }

            public IReadOnlyList<string> Columns { get; }

            public IReadOnlyList<object[]> Rows { get; }
        }
    }
}
