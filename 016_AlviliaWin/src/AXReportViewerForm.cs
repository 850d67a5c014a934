/*
 * Shows a report as a read-only grid built from its text export, with a button that saves the
 * report as PDF. Show and ShowDialog both call Nacti first. Nacti builds the document, exports it
 * to text, splits that text into lines and tab-separated cells, and fills the grid. The report is
 * kept so the PDF button can export it later.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraReports.UI;
using Torravio.Framework;

namespace Alvilia.Win
{
    /// <summary>
    /// The print preview of a report (PrintPrevievInPlatform): the report's rows as its text export gives them, with
    /// saving to PDF.
    /// </summary>
    public class AXReportViewerForm : XtraForm
    {
        private readonly DataGridView radky = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, ColumnHeadersVisible = false, RowHeadersVisible = false };
        private readonly SimpleButton simpleButtonPdf = new SimpleButton { Text = "Uložit PDF" };
        /// <summary>
        /// Set by Nacti; until a Show call it is null and the PDF button does nothing.
        /// </summary>
        private AXReport report;

        public AXReportViewerForm()
        {
            Text = "Náhled";
            ClientSize = new Size(800, 600);
            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
            tlacitka.Controls.Add(simpleButtonPdf);
            Controls.Add(radky);
            // The Fill grid is added before the Top panel so that the panel takes the top edge
            // rather than lying over the grid.
            Controls.Add(tlacitka);
            simpleButtonPdf.Click += simpleButtonPdf_Click;
        }

        public void Show(AXReport report, AXForm form)
        {
            Nacti(report, form);
            Show();
        }

        public DialogResult ShowDialog(AXReport report, AXForm form, IWin32Window owner)
        {
            Nacti(report, form);
            // With no owner, the dialog is shown without a parent window.
            return owner != null ? ShowDialog(owner) : ShowDialog();
        }

        private void Nacti(AXReport report, AXForm form)
        {
            this.report = report;
            Text = "Náhled - " + (string.IsNullOrEmpty(report.DisplayName) ? form?.Caption : report.DisplayName);
            report.CreateDocument();
            var text = new System.IO.MemoryStream();
            report.ExportToText(text, null);
            // Listing "\r\n" before "\n" keeps a stray "\r" off each line, and RemoveEmptyEntries
            // drops blank lines.
            var rows = System.Text.Encoding.UTF8.GetString(text.ToArray())
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split('\t')).ToList();
            // The grid gets as many columns as the widest row, so rows of 3 and 5 cells give 5
            // columns and the shorter rows leave their last cells empty; an export with no rows
            // still gets 1 column.
            radky.ColumnCount = Math.Max(1, rows.Count == 0 ? 1 : rows.Max(x => x.Length));
            foreach (var row in rows)
                radky.Rows.Add(row);
        }

        private void simpleButtonPdf_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { Filter = "PDF|*.pdf", FileName = report?.DisplayName })
            {
                if (report != null && dialog.ShowDialog(this) == DialogResult.OK)
                    report.ExportToPdf(dialog.FileName);
            }
        }
    }
}
