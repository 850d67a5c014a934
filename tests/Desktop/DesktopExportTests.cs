using System.ComponentModel;
using System.IO;
using System.Linq;
using Alvilia.Aplikace;
using ClosedXML.Excel;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>Faktury vystavené's exports to XLSX: the book's grid ("Export do excelu"), opened with ClosedXML.</summary>
    [Collection("SupervisorCore")]
    public class DesktopExportTests
    {
        /// <summary>
        /// "Export do excelu" on the book's toolbar: the grid's rows saved where the user picks, the invoice's number and
        /// total among them, also where the invoice has no bank account for its QR-code column.
        /// </summary>
        [Fact]
        public void TheInvoiceBooksGridIsExportedToAnXlsxWorkbookWhereTheUserPicks()
        {
            using var desktop = new SpustenyDesktop();
            Fakturace.Zaloz((typeof(FakturaVystavena), "FB", 1));
            FakturaVystavena faktura;
            // Without a bank account: its QR-code column can't be made.
            using (var prostor = new DatovyProstor<FakturaVystavena>())
                faktura = Fakturace.Vystav(prostor, "FB", 12, (1000m, "21"));
            var kniha = Fakturace.Kniha(desktop, faktura.Cislo);
            string xlsx = Path.Combine(Path.GetTempPath(), "kniha-" + System.Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                // The program then opens the file (the fixture answers its question OK); there is no spreadsheet program here.
                using (Obsluha.VyberSoubor(xlsx, "Save"))
                    Assert.Throws<Win32Exception>(() => SpustenyDesktop.Klikni(kniha, "Export do excelu"));
                using (var sesit = new XLWorkbook(xlsx))
                {
                    var bunky = sesit.Worksheet(1).CellsUsed().Select(x => x.GetString()).ToArray();
                    Assert.Contains("Částka celkem", bunky);
                    Assert.Contains(faktura.Cislo.ToString(), bunky);
                    Assert.Contains("1210", bunky);
                }
            }
            finally
            {
                File.Delete(xlsx);
            }
        }
    }
}
