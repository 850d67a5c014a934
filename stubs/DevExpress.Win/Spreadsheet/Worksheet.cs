// Stand-in for DevExpress.Spreadsheet.Worksheet, Cell and CellRange (DevExpress isn't served): a sheet's
// cells by row and column index (zero based), ranges over them and the used range.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Spreadsheet
{
    public class Worksheet
    {
        internal Worksheet(Workbook workbook, string name)
        {
            Workbook = workbook;
            Name = name;
            Cells = new CellCollection(this);
            Columns = new ColumnCollection(this);
            Rows = new RowCollection(this);
        }

        public Workbook Workbook { get; }

        public string Name { get; set; }

        public CellCollection Cells { get; }

        public ColumnCollection Columns { get; }

        public RowCollection Rows { get; }

        public CellRange this[string reference] => Range[reference];

        public Cell this[int rowIndex, int columnIndex] => Cells[rowIndex, columnIndex];

        public RangeProvider Range => new RangeProvider(this);

        /// <summary>The smallest range holding every non-empty cell (null on an empty sheet).</summary>
        public CellRange GetUsedRange()
        {
            var used = Cells.Existing.Where(c => !c.Value.IsEmpty || !string.IsNullOrEmpty(c.FormulaCore)).ToList();
            if (used.Count == 0) return new CellRange(this, 0, 0, 0, 0);
            return new CellRange(this, used.Min(c => c.RowIndex), used.Min(c => c.ColumnIndex), used.Max(c => c.RowIndex), used.Max(c => c.ColumnIndex));
        }

        public WorksheetView ActiveView { get; } = new WorksheetView();

        public PageBreakCollection HorizontalPageBreaks { get; } = new PageBreakCollection();

        public PageBreakCollection VerticalPageBreaks { get; } = new PageBreakCollection();

        public CellRange PrintRange { get; private set; }

        public void SetPrintRange(CellRange range) => PrintRange = range;

        /// <summary>No printing in the stand-in (no renderer).</summary>
        public void Print() { }
    }

    public class WorksheetView
    {
        public bool ShowFormulas { get; set; }
        public float Zoom { get; set; } = 100;
    }

    public class PageBreakCollection : List<int>
    {
    }

    public class RangeProvider
    {
        private readonly Worksheet sheet;
        internal RangeProvider(Worksheet sheet) { this.sheet = sheet; }

        public CellRange this[string reference] => CellRange.Parse(sheet, reference);

        public CellRange FromLTRB(int leftColumnIndex, int topRowIndex, int rightColumnIndex, int bottomRowIndex) =>
            new CellRange(sheet, topRowIndex, leftColumnIndex, bottomRowIndex, rightColumnIndex);
    }

    public class CellCollection
    {
        private readonly Dictionary<long, Cell> cells = new Dictionary<long, Cell>();
        private readonly Worksheet sheet;

        internal CellCollection(Worksheet sheet) { this.sheet = sheet; }

        public Cell this[int rowIndex, int columnIndex]
        {
            get
            {
                long key = ((long)rowIndex << 20) | (uint)columnIndex;
                if (!cells.TryGetValue(key, out var c)) cells[key] = c = new Cell(sheet, rowIndex, columnIndex);
                return c;
            }
        }

        public Cell this[string reference]
        {
            get
            {
                CellRange.ParseCell(reference, out int row, out int col);
                return this[row, col];
            }
        }

        /// <summary>The rows up to the last one holding a value.</summary>
        public int RowCount => Existing.Select(c => c.RowIndex + 1).DefaultIfEmpty(0).Max();

        internal IEnumerable<Cell> Existing => cells.Values.Where(c => !c.Value.IsEmpty || !string.IsNullOrEmpty(c.FormulaCore)).OrderBy(c => c.RowIndex).ThenBy(c => c.ColumnIndex);
    }

    /// <summary>A rectangle of cells, inclusive, by zero-based indexes.</summary>
    public class CellRange : IEnumerable<Cell>
    {
        internal CellRange(Worksheet worksheet, int top, int left, int bottom, int right)
        {
            Worksheet = worksheet;
            TopRowIndex = top;
            LeftColumnIndex = left;
            BottomRowIndex = bottom;
            RightColumnIndex = right;
        }

        public Worksheet Worksheet { get; }
        public int TopRowIndex { get; }
        public int LeftColumnIndex { get; }
        public int BottomRowIndex { get; }
        public int RightColumnIndex { get; }
        public int RowCount => BottomRowIndex - TopRowIndex + 1;
        public int ColumnCount => RightColumnIndex - LeftColumnIndex + 1;

        /// <summary>A cell of the range by its row and column offsets.</summary>
        public Cell this[int rowOffset, int columnOffset] => Worksheet.Cells[TopRowIndex + rowOffset, LeftColumnIndex + columnOffset];

        public Cell this[int index] => this[index / ColumnCount, index % ColumnCount];

        public virtual CellValue Value
        {
            get => Worksheet.Cells[TopRowIndex, LeftColumnIndex].Value;
            set { foreach (var c in this) c.Value = value; }
        }

        public IEnumerable<Cell> ExistingCells => Worksheet.Cells.Existing.Where(Contains);

        public bool HasFormula => this.Any(c => !string.IsNullOrEmpty(c.FormulaCore));

        public string NumberFormat
        {
            get => Worksheet.Cells[TopRowIndex, LeftColumnIndex].NumberFormatCore;
            set { foreach (var c in this) c.NumberFormatCore = value; }
        }

        public System.Drawing.Color FillColor
        {
            get => Worksheet.Cells[TopRowIndex, LeftColumnIndex].FillColorCore;
            set { foreach (var c in this) c.FillColorCore = value; }
        }

        /// <summary>
        /// Only the top-left cell's font is returned, so setting Bold or Size through it changes
        /// only that one cell. In DevExpress a range's Font formatting applies to every cell in the
        /// range.
        /// </summary>
        public SpreadsheetFont Font => Worksheet.Cells[TopRowIndex, LeftColumnIndex].FontCore;

        public double ColumnWidth
        {
            get => Worksheet.Columns[LeftColumnIndex].WidthCore;
            set { for (int c = LeftColumnIndex; c <= RightColumnIndex; c++) Worksheet.Columns[c].WidthCore = value; }
        }

        /// <summary>
        /// Copies the source range (values, formulas, number formats and fill) onto the cells that start at
        /// this range's top-left cell, keeping the source's size.
        /// </summary>
        public void CopyFrom(CellRange source)
        {
            // Formulas are copied as plain text, so their relative references do not shift, and
            // fonts are not copied. DevExpress's CopyFrom adjusts relative references and copies
            // all formatting.
            for (int r = 0; r < source.RowCount; r++)
                for (int c = 0; c < source.ColumnCount; c++)
                {
                    var from = source[r, c];
                    var to = Worksheet.Cells[TopRowIndex + r, LeftColumnIndex + c];
                    to.Value = from.Value;
                    to.FormulaCore = from.FormulaCore;
                    to.NumberFormatCore = from.NumberFormatCore;
                    to.FillColorCore = from.FillColorCore;
                }
        }

        private bool Contains(Cell c) => c.RowIndex >= TopRowIndex && c.RowIndex <= BottomRowIndex && c.ColumnIndex >= LeftColumnIndex && c.ColumnIndex <= RightColumnIndex;

        public IEnumerator<Cell> GetEnumerator()
        {
            for (int r = TopRowIndex; r <= BottomRowIndex; r++)
                for (int c = LeftColumnIndex; c <= RightColumnIndex; c++)
                    yield return Worksheet.Cells[r, c];
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public string GetReferenceA1() => ColumnName(LeftColumnIndex) + (TopRowIndex + 1) + (RowCount == 1 && ColumnCount == 1 ? "" : ":" + ColumnName(RightColumnIndex) + (BottomRowIndex + 1));

        /// <summary>The A1 reference, with its sheet's name in front when asked (Sheet1!A1).</summary>
        public string GetReferenceA1(ReferenceElement options) => ((options & ReferenceElement.IncludeSheetName) != 0 ? Worksheet.Name + "!" : "") + GetReferenceA1();

        internal static string ColumnName(int index)
        {
            string s = "";
            for (index++; index > 0; index = (index - 1) / 26) s = (char)('A' + (index - 1) % 26) + s;
            return s;
        }

        internal static void ParseCell(string reference, out int row, out int col)
        {
            reference = reference.Replace("$", "").Trim().ToUpperInvariant();
            int i = 0;
            col = 0;
            while (i < reference.Length && char.IsLetter(reference[i])) col = col * 26 + (reference[i++] - 'A' + 1);
            row = int.Parse(reference.Substring(i)) - 1;
            col--;
        }

        internal static CellRange Parse(Worksheet sheet, string reference)
        {
            var parts = reference.Split(':');
            ParseCell(parts[0], out int r1, out int c1);
            int r2 = r1, c2 = c1;
            if (parts.Length > 1) ParseCell(parts[1], out r2, out c2);
            return new CellRange(sheet, Math.Min(r1, r2), Math.Min(c1, c2), Math.Max(r1, r2), Math.Max(c1, c2));
        }
    }

    public class Cell : CellRange
    {
        private CellValue value = CellValue.Empty;

        internal Cell(Worksheet sheet, int row, int column) : base(sheet, row, column, row, column) { }

        public int RowIndex => TopRowIndex;

        public int ColumnIndex => LeftColumnIndex;

        public override CellValue Value
        {
            get => value;
            set { this.value = value ?? CellValue.Empty; FormulaCore = null; }
        }

        internal string FormulaCore { get; set; }

        public string Formula
        {
            get => FormulaCore ?? "";
            set => FormulaCore = value;
        }

        internal string NumberFormatCore { get; set; } = "";

        internal System.Drawing.Color FillColorCore { get; set; } = System.Drawing.Color.Empty;

        internal SpreadsheetFont FontCore { get; } = new SpreadsheetFont();

        public string DisplayText => Value.ToString();

        public void SetValue(object value) => Value = CellValue.FromObject(value);
    }

    public class Column : CellRange
    {
        internal Column(Worksheet sheet, int index) : base(sheet, 0, index, 1048575, index) { }

        public int Index => LeftColumnIndex;

        internal double WidthCore { get; set; } = 64;

        public double Width { get => WidthCore; set => WidthCore = value; }

        /// <summary>
        /// A fixed 7 width units stand for one character here. DevExpress works out this width from
        /// the workbook's default font.
        /// </summary>
        public double WidthInCharacters { get => WidthCore / 7.0; set => WidthCore = value * 7.0; }

        public double ColumnWidthInCharacters { get => WidthInCharacters; set => WidthInCharacters = value; }

        public int WidthInPixels { get => (int)WidthCore; set => WidthCore = value; }

        public bool Visible { get; set; } = true;
    }

    public class Row : CellRange
    {
        internal Row(Worksheet sheet, int index) : base(sheet, index, 0, index, 16383) { }

        public int Index => TopRowIndex;

        public bool Visible { get; set; } = true;
    }

    public class ColumnCollection
    {
        private readonly Worksheet sheet;
        private readonly Dictionary<int, Column> columns = new Dictionary<int, Column>();
        internal ColumnCollection(Worksheet sheet) { this.sheet = sheet; }
        public Column this[int index] => columns.TryGetValue(index, out var c) ? c : columns[index] = new Column(sheet, index);
        public Column this[string name] { get { CellRange.ParseCell(name + "1", out _, out int c); return this[c]; } }

        public int LastUsedIndex => sheet.Cells.Existing.Select(c => c.ColumnIndex).DefaultIfEmpty(-1).Max();

        /// <summary>Widens the columns to their longest text.</summary>
        public void AutoFit(int first, int last)
        {
            for (int i = first; i <= last; i++)
            {
                // The width comes from the character count of each cell's display text, with 8 for
                // a column with no cells. DevExpress measures the rendered text in the cell's
                // font.
                int chars = sheet.Cells.Existing.Where(c => c.ColumnIndex == i).Select(c => c.DisplayText.Length).DefaultIfEmpty(8).Max();
                this[i].WidthInCharacters = Math.Max(chars, 1) + 1;
            }
        }
    }

    public class RowCollection
    {
        private readonly Worksheet sheet;
        private readonly Dictionary<int, Row> rows = new Dictionary<int, Row>();
        internal RowCollection(Worksheet sheet) { this.sheet = sheet; }
        public Row this[int index] => rows.TryGetValue(index, out var r) ? r : rows[index] = new Row(sheet, index);

        public int LastUsedIndex => sheet.Cells.Existing.Select(c => c.RowIndex).DefaultIfEmpty(-1).Max();
    }
}

namespace DevExpress.Spreadsheet
{
    public class SpreadsheetFont
    {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public double Size { get; set; } = 11;
        public string Name { get; set; } = "Calibri";
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Empty;
    }

    [System.Flags]
    public enum ReferenceElement
    {
        None = 0,
        IncludeSheetName = 1
    }
}
