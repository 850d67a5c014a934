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
using Torravio.Win.Controls;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>Faktury vystavené's exports to XLSX: the book's report ("Excel s formátem") and the book's grid ("Export do excelu"), opened with ClosedXML.</summary>
    [Collection("SupervisorCore")]
    public class DesktopExportTests
    {
        /// <summary>An invoice of 1000 at 21 % paid to the company's account; the book opened from the side menu and its list positioned on the invoice.</summary>
        private static FormData Kniha(SpustenyDesktop desktop, out FakturaVystavena faktura)
        {
            Fakturace.Zaloz((typeof(FakturaVystavena), "FB", 1));
            using (var prostor = new DatovyProstor<FakturaVystavena>())
            {
                faktura = Fakturace.Vystav(prostor, "FB", 12, (1000m, "21"));
                faktura.BankovniUcet = prostor.Session.Query<BankovniUcet>().FirstOrDefault(x => x.Cislo == "192000145399")
                    ?? new BankovniUcet(prostor.Session) { Cislo = "192000145399", KodBanky = "0800", IBAN = "CZ6508000000192000145399" };
                Assert.True(prostor.Save(), prostor.Exception?.Message);
            }
            var okno = desktop.Program.HlavniOkno;
            Klikni((TreeView)Najdi(okno, c => c is TreeView && c.Parent is HamburgerMenu), "Faktury vystavené");
            var kniha = Assert.IsAssignableFrom<FormData>(okno.ActivatedForm);
            var tabulka = (DataGridView)Najdi(okno, c => c is DataGridView);
            string cislo = faktura.Cislo.ToString();
            var radek = tabulka.Rows.Cast<DataGridViewRow>().Single(r => r.Cells.Cast<DataGridViewCell>().Any(c => c.FormattedValue?.ToString() == cislo));
            ((DevExpress.XtraGrid.Views.Base.ColumnView)((DevExpress.XtraGrid.GridControl)tabulka.Parent).MainView).FocusedRowHandle = radek.Index;
            Pumpuj(300);
            return kniha;
        }

        private static string[] Bunky(string soubor)
        {
            using (var sesit = new XLWorkbook(soubor))
                return sesit.Worksheet(1).CellsUsed().Select(x => x.GetString()).ToArray();
        }

        /// <summary>
        /// Vytisknout → Export → "Excel s formátem": the report written as export.xlsx in the temp folder, a workbook that
        /// opens; the program then opens it in the spreadsheet program, of which there is none here (its error is shown).
        /// </summary>
        [Fact]
        public void TheInvoiceBooksReportIsExportedToAnXlsxWorkbook()
        {
            using var desktop = new SpustenyDesktop();
            Obsluha.Klikni(Kniha(desktop, out _), "Vytisknout");
            var sestava = Assert.IsAssignableFrom<FormSestava>(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last().ActivatedForm);
            string xlsx = Path.Combine(SupervisorCore.PlatformSuperVisor.GetTempFolder(), "export.xlsx");
            File.Delete(xlsx);
            var export = sestava.Components.OfType<AXButtonDataField>().Single(x => x.Caption == "Export");
            export.DropDownMenu.Items.Single(x => x.Caption == "Excel s formátem").Click();
            Assert.Contains(desktop.Program.Hlaseni, x => x.Contains("Win32Exception"));
            // The report's detail lines print empty so far (README): the workbook holds the report's title.
            Assert.Contains("Faktura vystavená", Bunky(xlsx));
        }

        /// <summary>
        /// "Export do excelu" on the book's toolbar: the grid's rows saved where the user picks, the invoice's number and
        /// total among them, also where another invoice has no bank account for its QR-code column.
        /// </summary>
        [Fact]
        public void TheInvoiceBooksGridIsExportedToAnXlsxWorkbookWhereTheUserPicks()
        {
            using var desktop = new SpustenyDesktop();
            var kniha = Kniha(desktop, out var faktura);
            // Another invoice, without a bank account: its QR-code column can't be made.
            using (var prostor = new DatovyProstor<FakturaVystavena>())
                Fakturace.Vystav(prostor, "FB", 12, (500m, "12"));
            string xlsx = Path.Combine(Path.GetTempPath(), "kniha-" + System.Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                // The program then opens the file (the fixture answers its question OK); there is no spreadsheet program here.
                using (Obsluha.VyberSoubor(xlsx, "Save"))
                    Assert.Throws<Win32Exception>(() => Obsluha.Klikni(kniha, "Export do excelu"));
                var bunky = Bunky(xlsx);
                Assert.Contains("Částka celkem", bunky);
                Assert.Contains(faktura.Cislo.ToString(), bunky);
                Assert.Contains("1210", bunky);
            }
            finally
            {
                File.Delete(xlsx);
            }
        }
    }
}
