// Stand-in for DevExpress.XtraPrinting.ExportTarget (DevExpress isn't served) and the grid export behind
// GridView.Export: an xlsx file is written by ClosedXML; other targets have no writer here.
using System;
using System.Linq;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraPrinting
{
    public enum ExportTarget { Xls, Xlsx, Html, Mht, Pdf, Text, Rtf, Csv, Image, Docx }

    internal static class GridExport
    {
        /// <summary>Writes the view's visible columns and rows (their display texts) to an xlsx file.</summary>
        public static void Export(ColumnView view, ExportTarget target, string filePath)
        {
            if (target != ExportTarget.Xlsx)
                throw new NotSupportedException("The stand-in exports grids to xlsx only, not " + target + ".");
            var columns = view.VisibleColumns;
            using (var wb = new ClosedXML.Excel.XLWorkbook())
            {
                var ws = wb.Worksheets.Add("Sheet1");
                for (int c = 0; c < columns.Count; c++)
                    ws.Cell(1, c + 1).Value = columns[c].Caption;
                for (int r = 0; r < view.RowCount; r++)
                    for (int c = 0; c < columns.Count; c++)
                        ws.Cell(r + 2, c + 1).Value = view.GetRowCellDisplayText(r, columns[c]);
                wb.SaveAs(filePath);
            }
        }
    }
}
