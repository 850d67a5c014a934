// Stand-in for DevExpress.XtraPrinting.Preview.PrintDialogRunner (DevExpress isn't served): the runner
// that shows the print dialog; the code replaces the instance with its own.
using System.Windows.Forms;

namespace DevExpress.XtraPrinting.Preview
{
    public class PrintDialogRunner
    {
        public static PrintDialogRunner Instance { get; set; } = new PrintDialogRunner();

        public virtual DialogResult Run(System.Drawing.Printing.PrintDocument document, IWin32Window owner)
        {
            using (var dlg = new PrintDialog { Document = document, UseEXDialog = true })
                return dlg.ShowDialog(owner);
        }
    }
}
