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
        /// "Export do excelu" on the book's toolbar: the grid's rows saved where the user picks under their columns' headers,
        /// the invoice's number and total among them, also where the invoice has no bank account for its QR-code column.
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
                    // Each header stands over its column's values: the invoice's row has its total under "Částka celkem".
                    var list = sesit.Worksheet(1);
                    int celkem = list.Row(1).CellsUsed().Single(x => x.GetString() == "Částka celkem").Address.ColumnNumber;
                    var radek = list.RowsUsed().Single(x => x.CellsUsed().Any(c => c.GetString() == faktura.Cislo.ToString()));
                    Assert.Equal("1210", radek.Cell(celkem).GetString());
                    Assert.Equal(list.Row(1).LastCellUsed().Address.ColumnNumber, list.LastColumnUsed().ColumnNumber());
                }
            }
            finally
            {
                File.Delete(xlsx);
            }
        }
    }
}
