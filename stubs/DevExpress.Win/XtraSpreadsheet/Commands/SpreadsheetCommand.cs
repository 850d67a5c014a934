// Stand-in for DevExpress.XtraSpreadsheet.Commands (DevExpress isn't served): commands of a spreadsheet
// control; saving asks for an xlsx file and writes the workbook there.
using System.Windows.Forms;

namespace DevExpress.XtraSpreadsheet
{
    public class SpreadsheetCommand
    {
        public SpreadsheetCommand(ISpreadsheetControl control) { Control = control; }

        public ISpreadsheetControl Control { get; }

        public virtual void Execute() { }
    }
}

namespace DevExpress.XtraSpreadsheet.Commands
{
    public class SaveDocumentCommand : SpreadsheetCommand
    {
        public SaveDocumentCommand(ISpreadsheetControl control) : base(control) { }

        public override void Execute()
        {
            using (var dlg = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" })
                if (dlg.ShowDialog() == DialogResult.OK)
                    ((Spreadsheet.Workbook)Control.Document).SaveDocument(dlg.FileName, Spreadsheet.DocumentFormat.OpenXml);
        }
    }
}
