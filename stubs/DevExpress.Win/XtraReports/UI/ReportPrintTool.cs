// Stand-in for DevExpress.XtraReports.UI.ReportPrintTool (DevExpress isn't served): previews a report as
// a window listing its text rows; printing sends those rows to the printer through PrintDocument.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public class ReportPrintTool : IDisposable
    {
        public ReportPrintTool(XtraReport report) : this(report, true) { }

        /// <summary>
        /// The createDocument argument is ignored, and nothing is built here; DevExpress builds the
        /// document on construction when it is true. In this stub, the text rows are rebuilt on
        /// every preview and print.
        /// </summary>
        public ReportPrintTool(XtraReport report, bool createDocument) { Report = report; }

        public XtraReport Report { get; }

        public PrintingSystemBase PrintingSystem => Report.PrintingSystem;

        public PrinterSettings PrinterSettings { get; } = new PrinterSettings();

        public void ShowPreview() => Preview(false, null);

        public void ShowPreviewDialog() => Preview(true, null);

        public void ShowPreviewDialog(IWin32Window owner) => Preview(true, owner);

        /// <summary>
        /// This opens the same modal text window as ShowPreviewDialog, with no ribbon, whereas the
        /// DevExpress method opens a preview form with a ribbon toolbar.
        /// </summary>
        public void ShowRibbonPreviewDialog() => Preview(true, null);

        private void Preview(bool modal, IWin32Window owner)
        {
            var text = string.Join(Environment.NewLine, Report.DocumentRows().Select(r => string.Join("   ", r)));
            var form = new Form { Text = string.IsNullOrEmpty(Report.DisplayName) ? Report.Name : Report.DisplayName, Width = 800, Height = 600 };
            form.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = text, Font = new Font(FontFamily.GenericMonospace, 9f) });
            if (modal) form.ShowDialog(owner); else form.Show(owner);
        }

        /// <summary>Prints the report's text rows on the printer of the settings.</summary>
        public void Print() => Print(PrinterSettings.PrinterName);

        public void Print(string printerName)
        {
            var rows = Report.DocumentRows().Select(r => string.Join("   ", r)).ToList();
            int next = 0;
            using (var doc = new PrintDocument { PrinterSettings = PrinterSettings, DocumentName = Report.DisplayName })
            {
                if (!string.IsNullOrEmpty(printerName)) doc.PrinterSettings.PrinterName = printerName;
                doc.PrintPage += (s, e) =>
                {
                    float y = e.MarginBounds.Top;
                    using (var font = new Font(FontFamily.GenericSansSerif, 10f))
                        while (next < rows.Count && y + font.Height <= e.MarginBounds.Bottom)
                        {
                            e.Graphics.DrawString(rows[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                            y += font.Height;
                        }
                    e.HasMorePages = next < rows.Count;
                };
                doc.Print();
            }
        }

        /// <summary>Asks for a printer in the print dialog and prints there; null when cancelled.</summary>
        public bool? PrintDialog()
        {
            using (var dlg = new System.Windows.Forms.PrintDialog { PrinterSettings = PrinterSettings, UseEXDialog = true })
            {
                if (dlg.ShowDialog() != DialogResult.OK) return null;
                Print(PrinterSettings.PrinterName);
                return true;
            }
        }

        public void Dispose() { }
    }
}
