using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Torravio.Win.Forms;

/// <summary>
/// The window SupervisorKlasikWin opens for an Excel task: one spreadsheet (AXSpreadSheetControl) over the whole form.
/// A workbook opened from a stored file keeps that file's key, so saving writes a new version of it.
/// </summary>
public class AXSpreadSheetForm1 : XtraForm
{
    private readonly AXSpreadSheetControl spreadsheet = new AXSpreadSheetControl { Dock = DockStyle.Fill };

    public AXSpreadSheetForm1()
    {
        Text = "Sešit";
        Controls.Add(spreadsheet);
    }

    /// <summary>Opens a workbook file from disk.</summary>
    public void OpenFile(string path)
    {
        spreadsheet.EditovanySouborOid = 0;
        spreadsheet.LoadDocument(path);
        Text = Path.GetFileName(path);
    }

    /// <summary>Opens the content of the stored file <paramref name="souborOid"/>.</summary>
    public void OpenFile(int souborOid, Stream obsah)
    {
        spreadsheet.EditovanySouborOid = souborOid;
        spreadsheet.LoadDocument(obsah, DevExpress.Spreadsheet.DocumentFormat.Xlsx);
    }
}
