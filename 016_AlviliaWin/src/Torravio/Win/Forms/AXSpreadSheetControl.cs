/*
 * Redirects the spreadsheet's Save command so the open workbook is written back to a stored file
 * record rather than to disk. When the control holds that record's key, the replacement command
 * loads the record in a new session, saves the workbook as OpenXml into memory and passes it to
 * the record's current version; otherwise the standard save runs.
 */
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;
using DevExpress.XtraSpreadsheet.Commands;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System.IO;
using Torravio.Framework;

namespace Torravio.Win.Forms;

public class AXSpreadSheetControl : SpreadsheetControl
{
    /// <summary>
    /// Zero, the default, means no stored record is open, and Save then uses the standard behavior.
    /// </summary>
    internal int EditovanySouborOid { get; set; } = 0;
    
    public AXSpreadSheetControl()
    { }
    public override SpreadsheetCommand CreateCommand(SpreadsheetCommandId commandId)
    {
        if (commandId == SpreadsheetCommandId.FileSave)
        {
            return new AXSaveDocumentCommand(this);
        }
        return base.CreateCommand(commandId);
    }
}
public class AXSaveDocumentCommand : SaveDocumentCommand
{
    public AXSaveDocumentCommand(ISpreadsheetControl control) : base(control)
    { }
    // Overrides UI command execution.
    public override async void Execute()
    {
        if (Control is AXSpreadSheetControl control && control.EditovanySouborOid > 0)
        {
            using Session session = SupervisorCore.GetSession();
            Soubor soubor = session.GetObjectByKey<Soubor>(control.EditovanySouborOid);
            using MemoryStream stream = new MemoryStream();
            control.SaveDocument(stream, DevExpress.Spreadsheet.DocumentFormat.OpenXml);
            await DokumentyHelper.PrehrejSoubor(soubor.AktualniVerze, stream);
        }
        else
        {
            // command will be executed regularly.
            base.Execute();
        }
    }
}
