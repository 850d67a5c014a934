using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Win;
using DevExpress.XtraEditors.Controls;
using Torravio.Framework;
using Torravio.Win.Controls;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>The side menu's Banka: a bank statement imported on a new bank document, a payment order exported.</summary>
    [Collection("SupervisorCore")]
    public class BankaTests
    {
        /// <summary>
        /// Bankovní doklady → new document on the ČSOB account → "Načíst výpis" of its GPC file: the statement's lines
        /// come in and the payment of the issued invoice pairs with it by its variable symbol.
        /// </summary>
        [Fact]
        public void AGpcStatementOnANewBankDocumentPairsThePaymentWithTheIssuedInvoiceByItsVariableSymbol()
        {
            using var desktop = new SpustenyDesktop();
            Fakturace.Zaloz((typeof(FakturaVystavena), "FB", 1), (typeof(BankovniDoklad), "BV", 1));
            string vs;
            using (var prostor = new DatovyProstor<FakturaVystavena>())
            {
                vs = Fakturace.Vystav(prostor, "FB", 11, (1000m, "21")).VariabilniSymbol;
                new BankovniUcet(prostor.Session) { Cislo = "117865432", KodBanky = "0300", TypABO = TypABOEnum.CSOB_KM, Mena = prostor.Session.Query<Mena>().First(x => x.Kod == "Kč"), KodRadyBankovnichDokladu = "BV" };
                Assert.True(prostor.Save(), prostor.Exception?.Message);
            }
            string soubor = Path.Combine(Path.GetTempPath(), "vypis-" + Guid.NewGuid().ToString("N") + ".gpc");
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(BankaTests).Assembly.Location), "Desktop", "vypis.gpc"), soubor);
            try
            {
                var form = Obsluha.Novy<FormDokladBankovniDoklad>(desktop.Otevri("KnihaBankovnichDokladu"), typeof(BankovniDoklad));
                var doklad = form.Doklad;
                // The user picks the bank account and its ledger account on the document.
                doklad.BankovniUcet = form.DataSpace.Query<BankovniUcet>().Single(x => x.Cislo == "117865432");
                doklad.Ucet = form.DataSpace.Query<Ucet>().Single(x => x.Kod == "221000");
                using (Obsluha.VyberSoubor(soubor, "Open"))
                    SpustenyDesktop.Klikni(form, "Načíst výpis");

                Assert.Empty(desktop.Program.Hlaseni);
                Assert.Equal(7, doklad.VypisCislo);
                Assert.Equal(51200m, doklad.Konecnyzustatek);
                var platba = doklad.Radky.Single(x => x.Castka == 1210m);
                Assert.Equal(StranaBankovniTransakceEnum.Příjem, platba.Strana);
                Assert.Equal(vs, platba.VariabilniSymbol);
                Assert.Equal(vs, platba.PolozkaSalda?.VariabilniSymbol);
                Assert.Equal(StranaBankovniTransakceEnum.Výdej, doklad.Radky.Single(x => x.Castka == 10m).Strana);
                SpustenyDesktop.Klikni(form, "Uložit");
                Assert.Empty(desktop.Program.Hlaseni);
                Assert.Equal(TypPraceSDatyEnum.Zobrazeni, form.StavEditace);
            }
            finally
            {
                File.Delete(soubor);
            }
        }

        /// <summary>
        /// Příkazy k úhradě → new order, its KB account picked in the card's lookup → "Načíst" → "Načti": the card's lines
        /// show the received invoice due to the supplier's account → saved → "Export příkazu" into the folder typed in the
        /// dialog writes it in the KM format of the account.
        /// </summary>
        [Fact]
        public void APaymentOrderLoadsTheReceivedInvoiceDueAndExportsItInTheKmFormat()
        {
            using var desktop = new SpustenyDesktop();
            Fakturace.Zaloz((typeof(FakturaDosla), "FD", 1), (typeof(PrikazKUhrade), "PU", 1));
            using (var prostor = new DatovyProstor<FakturaDosla>())
            {
                var s = prostor.Session;
                Fakturace.Prijmi(prostor, "FD", "7001", 500m, new DateTime(Fakturace.Rok, 11, 20));
                // The order's lookup offers the accounts of the program's own company (the licence owner's IČO).
                var majitel = s.Query<Firma>().FirstOrDefault(x => x.Ico == SupervisorKlasikCore.IcoMajiteleLicence) ?? new Firma(s) { Nazev = "Plátce s.r.o.", Ico = SupervisorKlasikCore.IcoMajiteleLicence };
                new BankovniUcet(s) { Subjekt = majitel, Cislo = "19-2000145399", KodBanky = "0100", TypABO = TypABOEnum.KB_KM, Mena = s.Query<Mena>().First(x => x.Kod == "Kč") };
                Assert.True(prostor.Save(), prostor.Exception?.Message);
            }
            string slozka = Path.Combine(Path.GetTempPath(), "prikaz-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(slozka);
            try
            {
                var form = Obsluha.Novy<FormDokladPrikazKUhrade>(desktop.Otevri("KnihaPrikazuKUhrade"), typeof(PrikazKUhrade));
                // The order's bank account picked in its lookup's drop-down, as in DesktopDokladyTests.
                var ucet = Prvky(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == form)).OfType<AXHledacekEdit>().Single(x => x.AXComponent?.FieldName == "BankovniUcet");
                Prvky(ucet).OfType<Button>().Single(x => ((EditorButton)x.Tag).Kind == ButtonPredefines.Combo).PerformClick();
                var ucty = ((HledacekPopUpControl)ucet.Properties.PopupControl).Grid;
                desktop.Pockej(() => ucty.RowCount > 0);
                Klikni(ucty, "19-2000145399");
                using (Obsluha.Stiskni("Načti"))
                    Klikni(form, "Načíst");
                var radky = RadkyKarty(form);
                Assert.Equal(1, radky.RowCount);
                string Bunka(string sloupec) => radky.GetRowCellDisplayText(0, radky.VisibleColumns.Single(x => x.Caption == sloupec));
                Assert.Contains("VS7001 Dodavatel a.s.", Bunka("Saldo"));
                Assert.Equal("7001", Bunka("VS"));
                Assert.Equal(605m, radky.GetRowCellValue(0, radky.VisibleColumns.Single(x => x.Caption == "Částka")));
                Klikni(form, "Uložit");

                using (Obsluha.Stiskni("Uložit", dialog => Napis(dialog, "TxtBoxSlozka", slozka)))
                    Klikni(form, "Export příkazu");

                var soubor = Assert.Single(Directory.GetFiles(slozka, "*.kpc"));
                Assert.Equal("Příkaz vyexportován do souboru:" + Environment.NewLine + soubor, desktop.Program.Hlaseni.Last());
                var radkySouboru = File.ReadAllLines(soubor);
                Assert.StartsWith("UHL1", radkySouboru[0]);
                Assert.Equal("2 19-2000145399 60500 " + DateTime.Today.ToString("ddMMyy"), radkySouboru[2]);
                Assert.StartsWith("1234567890 60500 7001 0100", radkySouboru[3]);
                Assert.Equal("5 +", radkySouboru.Last());
            }
            finally
            {
                Directory.Delete(slozka, true);
            }
        }
    }
}
