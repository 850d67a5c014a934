using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win;
using Torravio.Framework;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>The side menu's Banka: a bank statement imported on a new bank document, a payment order exported.</summary>
    [Collection("SupervisorCore")]
    public class BankaTests
    {
        /// <summary>
        /// Bankovní doklady → "Nový bankovni doklad", its bank account (ČSOB) and ledger account picked on the card →
        /// "Načíst výpis" of its GPC file: the card's lines show the statement's payment paired with the issued invoice by
        /// its variable symbol, and the fee; saved, the document is listed.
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
                var kniha = desktop.Otevri("KnihaBankovnichDokladu");
                var form = Assert.IsType<FormDokladBankovniDoklad>(Nova(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == kniha), "Nový bankovni doklad"));
                Vyber(form, "BankovniUcet", "117865432");
                Vyber(form, "Ucet", "221000");
                using (Obsluha.VyberSoubor(soubor, "Open"))
                    Klikni(form, "Načíst výpis");

                Assert.Empty(desktop.Program.Hlaseni);
                var radky = RadkyKarty(form);
                string Bunka(int radek, string sloupec) => radky.GetRowCellDisplayText(radek, radky.Columns.Single(x => x.Caption == sloupec && x.Visible));
                Assert.Equal(new[] { ("Příjem", "1,210.00", vs, true), ("Výdej", "10.00", "0", false) },
                    Enumerable.Range(0, radky.RowCount).Select(x => (Bunka(x, "Strana"), Bunka(x, "Částka"), Bunka(x, "VS"), Bunka(x, "Položka saldokonta").Contains("VS" + vs))));
                Klikni(form, "Uložit");
                Assert.Empty(desktop.Program.Hlaseni);
                Assert.Equal(TypPraceSDatyEnum.Zobrazeni, form.StavEditace);
                Assert.Equal((7, 51200m), (form.Doklad.VypisCislo, form.Doklad.Konecnyzustatek));
                // Bankovní doklady lists the saved document.
                Klikni(kniha, "Obnovit");
                var seznam = (DataGridView)Najdi(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == kniha), c => c is DataGridView);
                Assert.Equal(1, seznam.Rows.Count);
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
                // The supplier pays by transfer and the series' template approves its invoices (the card shows neither).
                s.Query<Firma>().Single(x => x.Nazev == "Dodavatel a.s.").ZpusobUhrady = s.Query<ZpusobUhrady>().First(x => x.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem);
                s.Query<RadaDokladu>().Single(x => x.Rada == "FD").SablonaDefault = new SablonaFakturaDosla(s) { SchvalenoHodnota = true, UcetHodnota = s.Query<Ucet>().Single(x => x.Kod == "321000") };
                Assert.True(prostor.Save(), prostor.Exception?.Message);
            }
            // Two invoices of the supplier typed on the received invoice's card, Ev.číslo DD key by key: the VS is the whole number.
            foreach (var cislo in new[] { "5501", "7702" })
            {
                var karta = Obsluha.Novy<FormDokladFakturaDosla>(desktop.Otevri("KnihaFakturDoslych"), typeof(FakturaDosla));
                // The supplier's name typed key by key into the card's Subjekt lookup and picked in its drop-down.
                var (subjekt, nabidka) = NapisDoHledacku(karta, "Subjekt", "dodav");
                desktop.Pockej(() => subjekt.IsPopupOpen && nabidka.RowCount > 0);
                Klikni(nabidka, "Dodavatel");
                Assert.Equal("Dodavatel a.s.", (((FakturaDosla)karta.FocusedDataObject).Subjekt as Firma)?.Nazev);
                Prvky(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta)).OfType<Torravio.Win.Controls.AXTextEdit>().Single(x => x.AXComponent?.FieldName == "EvidencniCisloDD").Focus();
                Stiskni(cislo);
                Napis(karta, "CastkaPredpis", "1210");
                Klikni(karta, "Uložit");
            }
            Assert.Empty(desktop.Program.Hlaseni);
            string slozka = Path.Combine(Path.GetTempPath(), "prikaz-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(slozka);
            try
            {
                var form = Obsluha.Novy<FormDokladPrikazKUhrade>(desktop.Otevri("KnihaPrikazuKUhrade"), typeof(PrikazKUhrade));
                // The order's bank account picked in its lookup's drop-down.
                Vyber(form, "BankovniUcet", "19-2000145399");
                using (Obsluha.Stiskni("Načti"))
                    Klikni(form, "Načíst");
                var radky = RadkyKarty(form);
                string Bunka(string sloupec, int radek) => radky.GetRowCellDisplayText(radek, radky.VisibleColumns.Single(x => x.Caption == sloupec));
                Assert.Equal(new[] { "5501", "7001", "7702" }, Enumerable.Range(0, radky.RowCount).Select(x => Bunka("VS", x)).OrderBy(x => x));
                int r = Enumerable.Range(0, radky.RowCount).Single(x => Bunka("VS", x) == "7001");
                Assert.Contains("VS7001 Dodavatel a.s.", Bunka("Saldo", r));
                Assert.Equal(605m, radky.GetRowCellValue(r, radky.VisibleColumns.Single(x => x.Caption == "Částka")));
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
