using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win;
using ClosedXML.Excel;
using Torravio.Framework;
using Torravio.Framework.Application;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// The issued invoices' book (its report comes with the program's definitions): the report's print preview and its
    /// PDF and XLSX, opened with the served readers.
    /// </summary>
    [Collection("SupervisorCore")]
    public class DesktopTiskTests
    {
        /// <summary>Faktury vystavené with an invoice of 1000 at 21 % and 500 at 12 %; the book positioned on it, the list's bar's "Tisknout faktura vystavena" opens the report window.</summary>
        private static FormSestava Sestava(SpustenyDesktop desktop, out string vs)
        {
            long cislo;
            Fakturace.Zaloz((typeof(FakturaVystavena), "FB", 1));
            using (var prostor = new DatovyProstor<FakturaVystavena>())
            {
                // Paid by transfer to the company's account, which its payment QR code names by IBAN.
                var faktura = Fakturace.Vystav(prostor, "FB", 11, (1000m, "21"), (500m, "12"));
                faktura.BankovniUcet = prostor.Session.Query<BankovniUcet>().FirstOrDefault(x => x.Cislo == "192000145399")
                    ?? new BankovniUcet(prostor.Session) { Cislo = "192000145399", KodBanky = "0800", IBAN = "CZ6508000000192000145399" };
                Assert.True(prostor.Save(), prostor.Exception?.Message);
                vs = faktura.VariabilniSymbol;
                cislo = faktura.Cislo;
            }
            var kniha = Fakturace.Kniha(desktop, cislo);
            SpustenyDesktop.Klikni(kniha, "Tisknout faktura vystavena");
            return Assert.IsAssignableFrom<FormSestava>(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last().ActivatedForm);
        }

        /// <summary>The user at the print preview, once it is open.</summary>
        private static Timer UNahledu(Action<AXReportViewerForm> akce) => Obsluha.Az(() => Application.OpenForms.OfType<AXReportViewerForm>().FirstOrDefault(x => x.Visible), okno =>
        {
            akce(okno);
            okno.Close();
        });

        /// <summary>"Tisknout faktura vystavena" → Náhled: the preview lists the invoice's lines; its "Uložit PDF" writes them (the invoice's VS and total) as a PDF that opens.</summary>
        [Fact]
        public void TheInvoiceBooksReportOpensItsPrintPreviewWhichSavesItAsPdf()
        {
            using var desktop = new SpustenyDesktop();
            var sestava = Sestava(desktop, out var vs);
            string pdf = Path.Combine(Path.GetTempPath(), "tisk-" + Guid.NewGuid().ToString("N") + ".pdf"), nahled = null;
            var radky = new System.Collections.Generic.List<string>();
            try
            {
                using (Obsluha.VyberSoubor(pdf, "Save"))
                using (UNahledu(okno =>
                {
                    nahled = okno.Text;
                    var tabulka = (DataGridView)SpustenyDesktop.Najdi(okno, c => c is DataGridView);
                    radky.AddRange(tabulka.Rows.Cast<DataGridViewRow>().Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
                    ((Button)SpustenyDesktop.Najdi(okno, c => c.Text == "Uložit PDF")).PerformClick();
                }))
                    sestava.Components.OfType<AXButtonDataField>().Single(x => x.Caption == "Náhled").Click();
                Assert.Equal("Náhled - Faktura vystavená", nahled);
                Assert.Contains(radky, x => x.Trim() == "Faktura vystavená");
                using (var dokument = UglyToad.PdfPig.PdfDocument.Open(pdf))
                {
                    // The standard PDF font carries no Czech accents: the writer drops them.
                    string text = string.Join(" ", dokument.GetPages().Select(x => x.Text));
                    Assert.Contains("Faktura vystavena", text);
                    // The invoice's detail line: its variable symbol and its total (1000 + 21 % and 500 + 12 %).
                    Assert.False(string.IsNullOrEmpty(vs));
                    Assert.Contains(vs, text);
                    Assert.Contains("1770", text);
                }
            }
            finally
            {
                File.Delete(pdf);
            }
        }

        /// <summary>
        /// The report window's "Export" → "Excel s formátem": the report written as export.xlsx in the temp folder, with the
        /// invoice's VS and total; the program then opens it in the spreadsheet program, of which there is none here (its error is shown).
        /// </summary>
        [Fact]
        public void TheInvoiceBooksReportIsExportedToAnXlsxWorkbook()
        {
            using var desktop = new SpustenyDesktop();
            var sestava = Sestava(desktop, out var vs);
            string xlsx = Path.Combine(SupervisorCore.PlatformSuperVisor.GetTempFolder(), "export.xlsx");
            File.Delete(xlsx);
            var export = sestava.Components.OfType<AXButtonDataField>().Single(x => x.Caption == "Export");
            export.DropDownMenu.Items.Single(x => x.Caption == "Excel s formátem").Click();
            Assert.Contains(desktop.Program.Hlaseni, x => x.Contains("Win32Exception"));
            using (var sesit = new XLWorkbook(xlsx))
            {
                var bunky = sesit.Worksheet(1).CellsUsed().Select(x => x.GetString()).ToArray();
                Assert.Contains("Faktura vystavená", bunky);
                Assert.Contains(vs, bunky);
                Assert.Contains(bunky, x => x.StartsWith("1770"));
            }
        }

        [Fact]
        public void ASubreportWhoseMasterHasOnlyAPlainDetailBandStillExports()
        {
            var hlavni = new DevExpress.XtraReports.UI.XtraReport();
            hlavni.Bands.Add(new DevExpress.XtraReports.UI.DetailBand());
            using (var podrizena = new AXReport { MasterReport = hlavni })
            using (var pdf = new MemoryStream())
            {
                podrizena.ExportToPdf(pdf);

                Assert.True(pdf.Length > 0);
            }
        }
    }
}
