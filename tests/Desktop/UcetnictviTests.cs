using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// The side menu's Účetnictví on two issued invoices of a month: 1 000 at 21 % with 500 at 12 % (1 770 with VAT),
    /// and 20 000 at 21 % (24 200).
    /// </summary>
    [Collection("SupervisorCore")]
    public class UcetnictviTests
    {
        private static void Fakturovano(int mesic)
        {
            Fakturace.Zaloz((typeof(FakturaVystavena), "FU", 501));
            using (var prostor = new DatovyProstor<FakturaVystavena>())
            {
                Fakturace.Vystav(prostor, "FU", mesic, (1000m, "21"), (500m, "12"));
                Fakturace.Vystav(prostor, "FU", mesic, (20000m, "21"));
            }
        }

        /// <summary>Přiznání DPH → new return for October → "Sestavit": its lines from the invoices; saved, "Exportovat do XML" files it.</summary>
        [Fact]
        public void TheVatReturnOfTheMonthIsBuiltFromTheIssuedInvoicesAndExportedForTheTaxOffice()
        {
            using var desktop = new SpustenyDesktop();
            Fakturovano(10);
            var form = Obsluha.Novy<FormKartaPriznaniDPH>(desktop.Otevri("KnihaPriznaniDPH"), typeof(PriznaniKDPH));
            var priznani = (PriznaniKDPH)form.Data;
            priznani.Rok = Fakturace.Rok;
            priznani.Obdobi = priznani.MesicOd = priznani.MesicDo = 10;

            SpustenyDesktop.Klikni(form, "Sestavit");

            Assert.Equal((21000m, 4410m, 500m, 60m), (priznani.r1z, priznani.r1d, priznani.r2z, priznani.r2d));
            SpustenyDesktop.Klikni(form, "Uložit");
            Assert.Empty(desktop.Program.Hlaseni);
            Assert.Equal(TypPraceSDatyEnum.Oprava, form.StavEditace);
            string soubor = Path.Combine(Path.GetTempPath(), "dphdp3-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                using (Obsluha.VyberSoubor(soubor, "Save"))
                    SpustenyDesktop.Klikni(form, "Exportovat do XML");
                var veta1 = XDocument.Load(soubor).Descendants("Veta1").Single();
                Assert.Equal(("21000", "4410", "500", "60"), ((string)veta1.Attribute("obrat23"), (string)veta1.Attribute("dan23"), (string)veta1.Attribute("obrat5"), (string)veta1.Attribute("dan5")));
            }
            finally
            {
                File.Delete(soubor);
            }
        }

        /// <summary>Kontrolní hlášení → new statement, Rok and Období (September) typed in → "Sestavit": the card's lines hold the large invoice as an A.4 line with the customer's VAT number, the small one in A.5.</summary>
        [Fact]
        public void TheControlStatementOfTheMonthListsTheLargeInvoiceInA4AndTheSmallOneInA5()
        {
            using var desktop = new SpustenyDesktop();
            Fakturovano(9);
            var form = Obsluha.Novy<FormKartaKontrolniHlaseni>(desktop.Otevri("KnihaKontrolnichHlaseniDPH"), typeof(KontrolniHlaseniDPH));
            SpustenyDesktop.Napis(form, "Rok", Fakturace.Rok.ToString());
            SpustenyDesktop.Napis(form, "Obdobi", "9");

            SpustenyDesktop.Klikni(form, "Sestavit");

            var vety = SpustenyDesktop.RadkyKarty(form);
            object Bunka(int radek, string pole) => vety.GetRowCellValue(radek, pole);
            Assert.Equal(new[] { (false, "12345678", 20000m, 4200m, 0m, 0m), (true, "12345678", 1000m, 210m, 500m, 60m) },
                Enumerable.Range(0, vety.RowCount).Select(x => ((bool)Bunka(x, "JeA5"), (string)Bunka(x, "VatID"), (decimal)Bunka(x, "Zaklad1"), (decimal)Bunka(x, "Dan1"), (decimal)Bunka(x, "Zaklad2"), (decimal)Bunka(x, "Dan2"))).OrderBy(x => x.Item1));
            SpustenyDesktop.Klikni(form, "Uložit");

            // Účtová osnova → "Nový ucet": the account typed on its card is saved and listed.
            SpustenyDesktop.Klikni(desktop.BocniMenu, "Účtová osnova");
            var ucet = SpustenyDesktop.Nova(desktop.Program.HlavniOkno, "Nový ucet");
            SpustenyDesktop.Napis(ucet, "Kod", "399123");
            SpustenyDesktop.Napis(ucet, "Nazev", "Odberatele");
            SpustenyDesktop.Klikni(ucet, "Uložit a zavřít");
            var ucty = (System.Windows.Forms.DataGridView)SpustenyDesktop.Najdi(desktop.Program.HlavniOkno, c => c is System.Windows.Forms.DataGridView && c.Visible);
            Assert.True(SpustenyDesktop.ZobrazujeRadek(ucty, "399123", "Odberatele"));
            Assert.Empty(desktop.Program.Hlaseni);
        }
    }
}
