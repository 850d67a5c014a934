// Stand-in for DevExpress.XtraSpreadsheet.SpreadsheetControl (DevExpress isn't served): a grid showing
// the active worksheet's cells of a workbook (the Spreadsheet stand-in), editable in place; commands are
// made by CreateCommand, and saving goes through the workbook.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Spreadsheet;

namespace DevExpress.XtraSpreadsheet
{
    public interface ISpreadsheetControl
    {
        IWorkbook Document { get; }
    }

    public class SpreadsheetControl : UserControl, ISpreadsheetControl
    {
        /// <summary>
        /// A DataGridView in virtual mode stands in for the worksheet: cells show their display
        /// text and an edit passes the typed text to the cell's Value, unlike DevExpress, which
        /// draws its own grid with cell formatting and editors.
        /// </summary>
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, VirtualMode = true, AllowUserToAddRows = false, RowHeadersWidth = 50 };
        private readonly Workbook workbook = new Workbook();

        public SpreadsheetControl()
        {
            Controls.Add(grid);
            grid.CellValueNeeded += (s, e) => e.Value = Sheet?.Cells[e.RowIndex, e.ColumnIndex].DisplayText;
            grid.CellValuePushed += (s, e) => { if (Sheet != null) Sheet.Cells[e.RowIndex, e.ColumnIndex].Value = Convert.ToString(e.Value); };
            grid.RowPostPaint += (s, e) => TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), grid.Font, e.RowBounds.Location, grid.RowHeadersDefaultCellStyle.ForeColor);
            ShowSheet();
        }

        public IWorkbook Document => workbook;

        public Worksheet ActiveWorksheet => workbook.ActiveWorksheet;

        private Worksheet Sheet => workbook.ActiveWorksheet;

        public SpreadsheetControlOptions Options { get; } = new SpreadsheetControlOptions();

        public bool LoadDocument(string fileName)
        {
            bool ok = workbook.LoadDocument(fileName);
            ShowSheet();
            return ok;
        }

        public bool LoadDocument(Stream stream, Spreadsheet.DocumentFormat format)
        {
            bool ok = workbook.LoadDocument(stream, format);
            ShowSheet();
            return ok;
        }

        public void SaveDocument(Stream stream, Spreadsheet.DocumentFormat format) => workbook.SaveDocument(stream, format);

        public void SaveDocument(string fileName) => workbook.SaveDocument(fileName);

        /// <summary>
        /// Only FileSave gives a command that does anything; every other id gives a base command
        /// whose Execute is empty, unlike DevExpress, where each id runs its own action.
        /// </summary>
        public virtual SpreadsheetCommand CreateCommand(SpreadsheetCommandId commandId) =>
            commandId == SpreadsheetCommandId.FileSave ? new Commands.SaveDocumentCommand(this) : new SpreadsheetCommand(this);

        /// <summary>Shows the used range of the active sheet (at least 26 columns and 100 rows).</summary>
        internal void ShowSheet()
        {
            var used = Sheet?.GetUsedRange();
            int cols = Math.Max(26, (used?.RightColumnIndex ?? 0) + 2);
            int rows = Math.Max(100, (used?.BottomRowIndex ?? 0) + 2);
            grid.RowCount = 0;
            grid.ColumnCount = cols;
            for (int c = 0; c < cols; c++) grid.Columns[c].HeaderText = CellRange.ColumnName(c);
            grid.RowCount = rows;
        }
    }

    public class SpreadsheetControlOptions
    {
        public SpreadsheetImportOptions Import { get; } = new SpreadsheetImportOptions();
        public SpreadsheetExportOptions Export { get; } = new SpreadsheetExportOptions();
        public SpreadsheetBehaviorOptions Behavior { get; } = new SpreadsheetBehaviorOptions();
    }

    public class SpreadsheetImportOptions
    {
        public Import.CsvDocumentImporterOptions Csv { get; } = new Import.CsvDocumentImporterOptions(',');
        public Import.CsvDocumentImporterOptions Txt { get; } = new Import.CsvDocumentImporterOptions('\t');
        public bool ThrowExceptionOnInvalidDocument { get; set; }
    }

    public class SpreadsheetExportOptions
    {
        public TextExportOptions Csv { get; } = new TextExportOptions { ValueSeparator = ',' };
        public TextExportOptions Txt { get; } = new TextExportOptions { ValueSeparator = '\t' };
    }

    public class TextExportOptions
    {
        public char ValueSeparator { get; set; }
        public CultureInfo Culture { get; set; }
    }

    public class SpreadsheetBehaviorOptions
    {
        public SpreadsheetCellEditorOptions CellEditor { get; } = new SpreadsheetCellEditorOptions();
    }

    public enum CellEditorCommitMode { Auto, ControlLostFocus, CellChanged, ChangedOnly }

    public class SpreadsheetCellEditorOptions
    {
        public CellEditorCommitMode CommitMode { get; set; }
    }

    public enum SpreadsheetCommandId { None, FileNew, FileOpen, FileSave, FileSaveAs, FilePrint }
}
