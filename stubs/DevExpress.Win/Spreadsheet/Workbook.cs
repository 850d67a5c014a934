// Stand-in for DevExpress.Spreadsheet.Workbook (DevExpress isn't served): worksheets of cells held in
// memory. Xlsx files are read and written by ClosedXML; CSV and text files are read as lines split on
// their delimiter; other formats are not read.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace DevExpress.Spreadsheet
{
    public enum DocumentFormat { Undefined, OpenXml, Xlsx = OpenXml, Xls, Xlsm, Csv, Text, Xlsb, Xltx, Xlt }

    public interface IWorkbook : IDisposable
    {
        WorksheetCollection Worksheets { get; }
    }

    public class Workbook : IWorkbook
    {
        public Workbook()
        {
            Worksheets = new WorksheetCollection(this);
            Worksheets.Add("Sheet1");
        }

        public WorksheetCollection Worksheets { get; }

        public WorkbookOptions Options { get; } = new WorkbookOptions();

        public Office.DocumentUnit Unit { get; set; }

        /// <summary>Names defined in the workbook (name → reference such as "Sheet1!$A$1:$B$4").</summary>
        internal Dictionary<string, string> DefinedNames { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A range by a defined name or an A1 reference ("Sheet!A1:B2" or on the active sheet).</summary>
        public WorkbookRangeProvider Range => new WorkbookRangeProvider(this);

        public void ExportToPdf(Stream stream) => ExportToPdf(stream, null, null);

        public void ExportToPdf(string fileName, XtraPrinting.PdfExportOptions options, IEnumerable<string> sheetNames)
        {
            using (var f = File.Create(fileName)) ExportToPdf(f, options, sheetNames);
        }

        /// <summary>Writes the sheets' text rows to a PDF by PdfPig (no page layout of the cells).</summary>
        public void ExportToPdf(Stream stream, XtraPrinting.PdfExportOptions options, IEnumerable<string> sheetNames)
        {
            // The options argument is never read here, although DevExpress applies the
            // PdfExportOptions to the export.
            var rows = new List<string[]>();
            foreach (var ws in Worksheets.Where(w => sheetNames == null || sheetNames.Contains(w.Name)))
            {
                var cells = ws.Cells.Existing.ToList();
                foreach (var g in cells.GroupBy(c => c.RowIndex).OrderBy(g => g.Key))
                    rows.Add(g.OrderBy(c => c.ColumnIndex).Select(c => c.DisplayText).ToArray());
            }
            XtraPrinting.Native.DocumentWriters.WritePdf(rows, stream);
        }

        public Worksheet ActiveWorksheet
        {
            get => activeWorksheet ?? Worksheets.FirstOrDefault();
            set => activeWorksheet = value;
        }
        private Worksheet activeWorksheet;

        public bool LoadDocument(string fileName) => LoadDocument(fileName, FormatOf(fileName));

        public bool LoadDocument(string fileName, DocumentFormat format)
        {
            using (var f = File.OpenRead(fileName)) return LoadDocument(f, format == DocumentFormat.Undefined ? FormatOf(fileName) : format);
        }

        public bool LoadDocument(Stream stream) => LoadDocument(stream, DocumentFormat.OpenXml);

        public bool LoadDocument(byte[] buffer, DocumentFormat format) => LoadDocument(new MemoryStream(buffer), format);

        public bool LoadDocument(Stream stream, DocumentFormat format)
        {
            Worksheets.ClearCore();
            DefinedNames.Clear();
            activeWorksheet = null;
            switch (format)
            {
                case DocumentFormat.Csv:
                case DocumentFormat.Text:
                    LoadDelimited(stream, format == DocumentFormat.Csv ? Options.Import.Csv : Options.Import.Txt);
                    return true;
                case DocumentFormat.OpenXml:
                case DocumentFormat.Xlsm:
                case DocumentFormat.Xltx:
                    // Only cell values, formulas and defined names are read. Number formats,
                    // fills, fonts and column widths in the file are not loaded, though DevExpress
                    // loads them.
                    LoadXlsx(stream);
                    return true;
                // Xls and Xlsb files, and any other format not listed, throw here. DevExpress
                // loads xls files.
                default:
                    throw new NotSupportedException("The spreadsheet stand-in reads xlsx, csv and text files, not " + format + ".");
            }
        }

        private static DocumentFormat FormatOf(string fileName)
        {
            switch (Path.GetExtension(fileName ?? "").ToLowerInvariant())
            {
                case ".csv": return DocumentFormat.Csv;
                case ".txt": return DocumentFormat.Text;
                case ".xls": return DocumentFormat.Xls;
                case ".xlsm": return DocumentFormat.Xlsm;
                case ".xlsb": return DocumentFormat.Xlsb;
                default: return DocumentFormat.OpenXml;
            }
        }

        private void LoadXlsx(Stream stream)
        {
            using (var wb = new ClosedXML.Excel.XLWorkbook(stream))
            {
                foreach (var dn in wb.DefinedNames)
                    DefinedNames[dn.Name] = dn.RefersTo;
                foreach (var xs in wb.Worksheets)
                {
                    var ws = Worksheets.Add(xs.Name);
                    foreach (var c in xs.CellsUsed())
                    {
                        var cell = ws.Cells[c.Address.RowNumber - 1, c.Address.ColumnNumber - 1];
                        if (c.HasFormula) cell.FormulaCore = "=" + c.FormulaA1;
                        var v = c.Value;
                        cell.Value = v.IsBlank ? CellValue.Empty : v.IsBoolean ? v.GetBoolean() : v.IsNumber ? v.GetNumber()
                            : v.IsDateTime ? v.GetDateTime() : v.IsTimeSpan ? v.GetTimeSpan().TotalDays : (CellValue)v.ToString();
                    }
                }
            }
            if (Worksheets.Count == 0) Worksheets.Add("Sheet1");
        }

        private void LoadDelimited(Stream stream, XtraSpreadsheet.Import.CsvDocumentImporterOptions options)
        {
            var ws = Worksheets.Add("Sheet1");
            var encoding = options.Encoding ?? Encoding.UTF8;
            string text;
            using (var r = new StreamReader(stream, encoding, options.AutoDetectEncoding)) text = r.ReadToEnd();
            var lines = text.Replace("\r\n", "\n").Split('\n');
            char delimiter = options.Delimiter;
            if (options.AutoDetectDelimiter)
            {
                var first = lines.FirstOrDefault() ?? "";
                delimiter = new[] { ';', ',', '\t', '|' }.OrderByDescending(d => first.Count(ch => ch == d)).First();
            }
            for (int row = 0; row < lines.Length; row++)
            {
                if (row == lines.Length - 1 && lines[row].Length == 0) break;
                var fields = SplitCsv(lines[row], delimiter);
                for (int col = 0; col < fields.Count; col++)
                    if (fields[col].Length > 0) ws.Cells[row, col].Value = fields[col];
            }
        }

        private static List<string> SplitCsv(string line, char delimiter)
        {
            var fields = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else sb.Append(ch);
                }
                else if (ch == '"') quoted = true;
                else if (ch == delimiter) { fields.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(ch);
            }
            fields.Add(sb.ToString());
            return fields;
        }

        public void SaveDocument(string fileName) => SaveDocument(fileName, FormatOf(fileName));

        public void SaveDocument(string fileName, DocumentFormat format)
        {
            using (var f = File.Create(fileName)) SaveDocument(f, format);
        }

        public byte[] SaveDocument(DocumentFormat format)
        {
            var ms = new MemoryStream();
            SaveDocument(ms, format);
            return ms.ToArray();
        }

        /// <summary>Writes the cells' values (and formulas) to an xlsx file by ClosedXML.</summary>
        public void SaveDocument(Stream stream, DocumentFormat format)
        {
            // DevExpress also writes xls, csv and text files, but this stub writes xlsx only.
            if (format != DocumentFormat.OpenXml && format != DocumentFormat.Xlsm)
                throw new NotSupportedException("The spreadsheet stand-in writes xlsx files only, not " + format + ".");
            using (var wb = new ClosedXML.Excel.XLWorkbook())
            {
                foreach (var ws in Worksheets)
                {
                    var xs = wb.Worksheets.Add(ws.Name);
                    foreach (var cell in ws.Cells.Existing)
                    {
                        var xc = xs.Cell(cell.RowIndex + 1, cell.ColumnIndex + 1);
                        // Only a formula or a value is written for each cell. Number formats, fill
                        // colors, fonts and column widths are not saved, although DevExpress saves
                        // them.
                        if (!string.IsNullOrEmpty(cell.FormulaCore)) { xc.FormulaA1 = cell.FormulaCore.TrimStart('='); continue; }
                        var v = cell.Value;
                        if (v.IsText) xc.Value = v.TextValue;
                        else if (v.IsNumeric) xc.Value = v.NumericValue;
                        else if (v.IsDateTime) xc.Value = v.DateTimeValue;
                        else if (v.IsBoolean) xc.Value = v.BooleanValue;
                    }
                }
                wb.SaveAs(stream);
            }
        }

        /// <summary>
        /// This does nothing here, while DevExpress recalculates every formula in the workbook. A
        /// formula cell keeps the value read from the file, or Empty when its formula was set in
        /// code.
        /// </summary>
        public void Calculate() { }

        /// <summary>
        /// BeginUpdate and EndUpdate do nothing here. In DevExpress the pair batches the changes
        /// made between them.
        /// </summary>
        public void BeginUpdate() { }

        public void EndUpdate() { }

        public void Dispose() { }
    }

    public class WorkbookRangeProvider
    {
        private readonly Workbook workbook;
        internal WorkbookRangeProvider(Workbook workbook) { this.workbook = workbook; }

        public CellRange this[string reference]
        {
            get
            {
                if (workbook.DefinedNames.TryGetValue(reference, out var target)) reference = target.TrimStart('=');
                int bang = reference.LastIndexOf('!');
                var sheet = bang < 0 ? workbook.ActiveWorksheet : workbook.Worksheets[reference.Substring(0, bang).Trim('\'', '"')];
                return sheet == null ? null : CellRange.Parse(sheet, bang < 0 ? reference : reference.Substring(bang + 1));
            }
        }
    }

    public class WorkbookOptions
    {
        public WorkbookImportOptions Import { get; } = new WorkbookImportOptions();
    }

    public class WorkbookImportOptions
    {
        public XtraSpreadsheet.Import.CsvDocumentImporterOptions Csv { get; } = new XtraSpreadsheet.Import.CsvDocumentImporterOptions(',');
        public XtraSpreadsheet.Import.CsvDocumentImporterOptions Txt { get; } = new XtraSpreadsheet.Import.CsvDocumentImporterOptions('\t');
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> items = new List<Worksheet>();
        private readonly Workbook workbook;

        internal WorksheetCollection(Workbook workbook) { this.workbook = workbook; }

        public int Count => items.Count;

        public Worksheet this[int index] => items[index];

        public Worksheet this[string name] => items.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase));

        public Worksheet ActiveWorksheet { get => workbook.ActiveWorksheet; set => workbook.ActiveWorksheet = value; }

        public Worksheet Add() => Add("Sheet" + (items.Count + 1));

        /// <summary>
        /// The name is not checked against sheets already in the collection, so two sheets can
        /// share a name here, unlike in DevExpress, which rejects a duplicate sheet name.
        /// </summary>
        public Worksheet Add(string name)
        {
            var ws = new Worksheet(workbook, name);
            items.Add(ws);
            return ws;
        }

        public void Remove(Worksheet worksheet) => items.Remove(worksheet);

        internal void ClearCore() => items.Clear();

        public IEnumerator<Worksheet> GetEnumerator() => items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
