using System;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using Alvilia.Win;
using Torravio.Framework;
using Torravio.Win.Controls;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>Documents made on their cards from the main window: an issued invoice; an order received made into a delivery note and that into an invoice.</summary>
    [Collection("SupervisorCore")]
    public class DesktopDokladyTests
    {
        [Fact]
        public void AnInvoiceForACompanyWithTwoVatRatesTakesItsNumberFromItsSeriesAndItsTotalsAndVatRecapAreComputed()
        {
            using var desktop = new SpustenyDesktop("Doklady");
            Priprav();
            var okno = desktop.Program.HlavniOkno;
            Klikni(desktop.BocniMenu, "Faktury vystavené");
            var kniha = Assert.IsAssignableFrom<FormData>(okno.ActivatedForm);
            // The list's columns, named by its definition, as wide as the program sets them (AXGridColumn.UpdateWidth).
            var seznam = (DataGridView)Najdi(okno, c => c is DataGridView);
            Assert.All(seznam.Columns.Cast<DataGridViewColumn>(), x => Assert.Equal(((AXGridColumn)x.Tag).AXColumn.Width * ((AXGridColumn)x.Tag).View.GridControl.DeviceDpi / 96, x.Width));

            var karta = Nova(okno, "Nový faktura vystavena");
            var faktura = Assert.IsType<FakturaVystavena>(karta.FocusedDataObject);
            // The customer's name typed on the keyboard into its lookup, and the company it finds picked in the drop-down.
            var (subjekt, nabidka) = NapisDoHledacku(karta, "Subjekt", "alfa");
            desktop.Pockej(() => subjekt.IsPopupOpen && nabidka.RowCount > 0);
            Assert.Equal("alfa", subjekt.Text);
            Klikni(nabidka, "Alfa");
            Assert.Equal("Alfa s.r.o.", (faktura.Subjekt as Firma)?.Nazev);
            Vyber(karta, "ZpusobUhrady", "Převodem");

            // The rows typed in the rows grid (Radek: "Přidat záznam", the cells typed; the VAT group picked in its cell's lookup).
            Radek(karta, ("Název", "Kniha"), ("Množství", "1"), ("Cena", "500"));
            Radek(karta, ("Název", "Konzultace"), ("Množství", "2"), ("Cena", "1000"), ("Skupina DPH", "TUZ 21"));
            // The first row's VAT group typed key by key into its cell's editor, opened and focused as a click in the cell does,
            // and the row its lookup's drop-down lists picked with Enter; the grid stays on that row.
            var mrizka = Prvky(RadkyKarty(karta).GridControl).OfType<DataGridView>().Single();
            Assert.True(mrizka.ColumnHeadersVisible && mrizka.RowHeadersVisible, "the rows grid shows its column headers and row indicator");
            mrizka.CurrentCell = mrizka.Rows[0].Cells[mrizka.Columns.Cast<DataGridViewColumn>().Single(x => x.HeaderText == "Skupina DPH").Index];
            mrizka.BeginEdit(true);
            Pumpuj(300);
            Assert.True(RadkyKarty(karta).ActiveEditor.ContainsFocus);
            Stiskni("tuz{space}10");
            desktop.Pockej(() => ((DevExpress.XtraEditors.PopupBaseEdit)RadkyKarty(karta).ActiveEditor).IsPopupOpen);
            Stiskni("{Return}");
            Assert.Equal(10, faktura.Radky.Single(x => x.Text == "Kniha").SkupinaDPH?.Sazba);
            Assert.Equal(0, RadkyKarty(karta).FocusedRowHandle);
            Assert.Equal(2, RadkyKarty(karta).RowCount);
            // A third row at 21 %, typed on the card enlarged with its VAT recap in view; the recap's cells record the texts they are
            // painted with (a value read from the grid would be asked of the data afresh).
            var rekapitulace = Prvky(RadkyKarty(karta, "RadkyDPH").GridControl).OfType<DataGridView>().Single();
            var namalovano = new System.Collections.Generic.Dictionary<(int, string), string>();
            rekapitulace.CellPainting += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex >= 0) namalovano[(e.RowIndex, ((DevExpress.XtraGrid.Columns.GridColumn)rekapitulace.Columns[e.ColumnIndex].Tag).FieldName)] = Convert.ToString(e.FormattedValue); };
            Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta).Bounds = new System.Drawing.Rectangle(0, 0, 1400, 1100);
            Radek(karta, ("Název", "Montaz"), ("Množství", "1"), ("Cena", "300"), ("Skupina DPH", "TUZ 21"));
            Klikni(karta, "Uložit");
            // The saved invoice's VAT recap on its card, as painted without a repaint by hand: base and tax per rate, the 21 % row's with the third row.
            Assert.Equal(new[] { ($"{2300m:n2}", $"{483m:n2}"), ($"{500m:n2}", $"{50m:n2}") }, Enumerable.Range(0, rekapitulace.RowCount)
                .Select(x => (namalovano[(x, "ZakladCM")], namalovano[(x, "DanPovinnostCM")])).OrderByDescending(x => decimal.Parse(x.Item1)));

            using (var session = SupervisorCore.GetSession())
            {
                var ulozena = session.Query<FakturaVystavena>().Single(x => x.Subjekt != null && x.Castka == 3333m);
                Assert.Equal("FV", ulozena.Rada.Rada);
                Assert.True(ulozena.Cislo > 0);
                Assert.Equal(2800m, ulozena.CastkaBezDPH);
                Assert.Equal(533m, ulozena.CastkaDPH);
                Assert.Equal(2, ulozena.RadkyDPH.Count);
            }
            // Opravit on the saved invoice, the series picker's OK: the rows bar's "Přidat záznam" is enabled at once, and Kniha's
            // quantity typed into its cell (the key opens the cell's editor), 1 → 3, is saved with the totals and the 10 % recap row.
            desktop.Oprav((FormEditovatelneData)karta);
            var oknoKarty = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta);
            Assert.True(Polozky(oknoKarty).Single(x => x.Text == "Přidat záznam").Enabled);
            // The main window offers its application button (☰, its menu's Konec), the card's window none (the program hides it there).
            Assert.Equal(new[] { 1, 0 }, new Form[] { okno, oknoKarty }.Select(o => Polozky(o).Count(x => x.Text == "\u2630" && x.Visible)));
            int sloupec(string nazev) => mrizka.Columns.Cast<DataGridViewColumn>().Single(x => x.HeaderText == nazev).Index;
            mrizka.CurrentCell = mrizka.Rows.Cast<DataGridViewRow>().Single(x => Equals(x.Cells[sloupec("Název")].Value, "Kniha")).Cells[sloupec("Množství")];
            Aktivuj(oknoKarty);
            mrizka.Focus();
            Stiskni("3{Return}");
            Klikni(karta, "Uložit");
            using (var session = SupervisorCore.GetSession())
            {
                var ulozena = session.GetObjectByKey<FakturaVystavena>(faktura.Oid);
                Assert.Equal((3800m, 633m, 150m), (ulozena.CastkaBezDPH, ulozena.CastkaDPH, ulozena.RadkyDPH.Single(x => x.ZakladCM == 1500m).DanPovinnostCM));
            }

            // Opravit (the series picker's OK); a right click on a row's Množství cell (it opens the cell's editor), "Vymazat záznam": that row goes
            // with its editor, and the recap follows at once. Uložit saves the invoice without the Konzultace row; Přerušit after the Montaz row
            // deleted brings it back (on the card shown anew).
            foreach (var (radek, tlacitko, zbyva, dph) in new[] { ("Konzultace", "Uložit", "Kniha Montaz", $"{1500m:n2}/{150m:n2} {300m:n2}/{63m:n2}"), ("Montaz", "Přerušit", "Kniha", $"{1500m:n2}/{150m:n2}") })
            {
                desktop.Oprav((FormEditovatelneData)karta);
                KlikniVTabulce(mrizka, (Enumerable.Range(0, RadkyKarty(karta).RowCount).Single(x => RadkyKarty(karta).GetRowCellDisplayText(x, "Text") == radek), "Množství"), "Vymazat záznam");
                Assert.False(mrizka.IsCurrentCellInEditMode, "the deleted row's cell editor is still open");
                Assert.Empty(desktop.Program.Hlaseni);
                Assert.Equal(zbyva, string.Join(" ", Enumerable.Range(0, RadkyKarty(karta).RowCount).Select(x => RadkyKarty(karta).GetRowCellDisplayText(x, "Text")).OrderBy(x => x)));
                Assert.Equal(dph, string.Join(" ", Enumerable.Range(0, rekapitulace.RowCount).Select(x => namalovano[(x, "ZakladCM")] + "/" + namalovano[(x, "DanPovinnostCM")]).OrderBy(x => x)));
                Klikni(karta, tlacitko);
            }
            desktop.Pockej(() => RadkyKarty(oknoKarty.ActivatedForm).RowCount == 2);
            using (var session = SupervisorCore.GetSession())
                Assert.Equal((2013m, 2), (session.GetObjectByKey<FakturaVystavena>(faktura.Oid).Castka, session.GetObjectByKey<FakturaVystavena>(faktura.Oid).Radky.Count));
            // On the card shown anew, "Opravit" (the series picker's OK), a click in the first row, the rows bar's "Opravit radek faktury vystavene": the row's own card opens to edit it.
            desktop.Oprav((FormEditovatelneData)oknoKarty.ActivatedForm);
            mrizka = Prvky(RadkyKarty(oknoKarty.ActivatedForm).GridControl).OfType<DataGridView>().Single();
            mrizka.CurrentCell = mrizka.Rows[0].Cells[mrizka.Columns.Cast<DataGridViewColumn>().Single(x => x.HeaderText == "Název").Index];
            var kartaRadku = (FormEditovatelneData)NoveOkno(() => Klikni(oknoKarty.ActivatedForm, "Opravit radek faktury vystavene"));
            Assert.Equal((TypPraceSDatyEnum.Oprava, "Kniha"), (kartaRadku.StavEditace, Precti(kartaRadku, "Text")));
            // Its "Storno" shows the row read-only in that window, and the window's close button (× at its header's right end) closes it.
            var oknoRadku = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == kartaRadku);
            Klikni(kartaRadku, "Storno");
            Klikni(oknoRadku.ActivatedForm, "×");
            Assert.DoesNotContain(oknoRadku, Application.OpenForms.OfType<AXFormHlavniRibbon>());
        }

        [Fact]
        public void AnInvoiceRowWithoutItsVatGroupIsRefusedWithTheProgramsMessageAndSavedOnceTheGroupIsChosen()
        {
            using var desktop = new SpustenyDesktop("Doklady");
            Priprav();
            var okno = desktop.Program.HlavniOkno;
            Klikni(desktop.BocniMenu, "Faktury vystavené");
            var karta = Nova(okno, "Nový faktura vystavena");
            var faktura = Assert.IsType<FakturaVystavena>(karta.FocusedDataObject);
            faktura.Subjekt = faktura.Session.Query<Firma>().Single(x => x.Ico == "12345679");
            Vyber(karta, "ZpusobUhrady", "Převodem");
            var radek = new RadekFakturyVystavene(faktura.Session) { Text = "Oprava", Mnozstvi = 1, Cena = 300 };
            faktura.Radky.Add(radek);
            Klikni(karta, "Uložit");
            Assert.Contains(desktop.Program.Hlaseni, x => x.Contains("Není vyplněná Skupina DPH na řádku"));
            using (var session = SupervisorCore.GetSession())
                Assert.DoesNotContain(session.Query<RadekFakturyVystavene>(), x => x.Text == "Oprava");

            radek.SkupinaDPH = faktura.Session.Query<SkupinaDPH>().Single(x => x.Kod == "PT21");
            Klikni(karta, "Uložit a zavřít");
            using (var session = SupervisorCore.GetSession())
                Assert.Equal(363m, session.Query<RadekFakturyVystavene>().Single(x => x.Text == "Oprava").Faktura.Castka);
        }

        [Fact]
        public void AnOrderReceivedBecomesADeliveryNoteAndThatAnInvoiceThroughTheirToolbars()
        {
            using var desktop = new SpustenyDesktop("Doklady");
            Priprav();
            var okno = desktop.Program.HlavniOkno;
            // A second service given the reduced rate on its card: the list's field, at the base rate, moved up to the reduced
            // rate by the keyboard.
            Klikni(desktop.BocniMenu, "Produkty");
            var produkt = Nova(okno, "Nový produkt");
            Napis(produkt, "Kod", "S2");
            Napis(produkt, "Nazev", "Kniha");
            Vyber(produkt, "MS", "Služby");
            var oknoProduktu = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == produkt);
            var sazba = Prvky(Prvky(oknoProduktu).OfType<AXComboBoxEdit>().Single(x => x.AXComponent?.FieldName == "DruhSazbyDPH")).OfType<ComboBox>().Single();
            Aktivuj(oknoProduktu);
            sazba.Focus();
            Stiskni("{Up}");
            Klikni(produkt, "Uložit a zavřít");
            Assert.Empty(desktop.Program.Hlaseni);
            Klikni(desktop.BocniMenu, "Objednávky došlé");
            var objednavka = (FormEditovatelneData)Nova(okno, "Nový objednavka dosla");
            var od = Assert.IsType<ObjednavkaDosla>(objednavka.FocusedDataObject);
            // The customer and the payment method picked in their lookups (the invoice series' template gives no payment method).
            Vyber(objednavka, "Subjekt", "Alfa");
            Vyber(objednavka, "ZpusobUhrady", "Převodem");
            // The rows typed in the rows grid; their products and VAT groups picked in their cells' lookups.
            Radek(objednavka, ("Produkt", "S1"), ("Potvrzené množství", "4"), ("Cena výnos", "650"), ("Skupina DPH", "TUZ 21"));
            Radek(objednavka, ("Produkt", "S2"), ("Potvrzené množství", "1"), ("Cena výnos", "700"), ("Skupina DPH", "TUZ 15"));
            Klikni(objednavka, "Uložit");

            var dodaciList = (FormEditovatelneData)NoveOkno(() => Klikni(objednavka, "Vystavit dodací list"));
            var dl = Assert.IsType<DodaciList>(dodaciList.FocusedDataObject);
            // The note's rows grid shows the order's rows.
            var radky = RadkyKarty(dodaciList);
            Assert.Equal((2, "S1", 4m, 650m), (radky.RowCount, (radky.GetRowCellValue(0, "Produkt") as Produkt)?.Kod, Convert.ToDecimal(radky.GetRowCellValue(0, "Mnozstvi")), Convert.ToDecimal(radky.GetRowCellValue(0, "CenaVynos"))));
            Klikni(dodaciList, "Uložit");

            var faktura = NoveOkno(() => Klikni(dodaciList, "Vystavit fakturu"));
            Klikni(faktura, "Uložit a zavřít");

            using (var session = SupervisorCore.GetSession())
            {
                var ulozeny = session.GetObjectByKey<DodaciList>(dl.Oid);
                Assert.All(ulozeny.PohybyProduktu, x => Assert.Equal(od.Oid, x.Pozadavek.Doklad.Oid));
                Assert.Equal("FV", ulozeny.Faktura.Rada.Rada);
                // The rows at their products' rates (the note takes a row's VAT group from its product): 2600 at 21 %, 700 at the
                // reduced rate, 15 % in the first fill's VAT groups.
                Assert.Equal((3300m, 651m, 3951m, "PRE"), (ulozeny.Faktura.CastkaBezDPH, ulozeny.Faktura.CastkaDPH, ulozeny.Faktura.Castka, ulozeny.Faktura.ZpusobUhrady.Kod));
                Assert.Equal("Alfa s.r.o.", ((Firma)ulozeny.Faktura.Subjekt).Nazev);
            }

            // A second order, with a row of goods and an empty row: the received orders' list shows both orders, the goods'
            // confirmed quantity in its column.
            Klikni(desktop.BocniMenu, "Objednávky došlé");
            var druha = Nova(okno, "Nový objednavka dosla");
            Vyber(druha, "Subjekt", "Alfa");
            Vyber(druha, "ZpusobUhrady", "Převodem");
            Radek(druha, ("Produkt", "KL-01"), ("Potvrzené množství", "4"), ("Cena výnos", "650"), ("Skupina DPH", "TUZ 21"));
            Klikni(druha, "Přidat záznam");
            Klikni(druha, "Uložit a zavřít");
            var seznam = (DevExpress.XtraGrid.Views.Grid.GridView)Prvky(okno).OfType<DevExpress.XtraGrid.GridControl>().Single(x => x.Visible).MainView;
            desktop.Pockej(() => seznam.RowCount == 2);
            Assert.Contains(4d, Enumerable.Range(0, 2).Select(x => seznam.GetRowCellValue(x, "KolikJeCelkem")));
        }

        /// <summary>What the user sets up first: the role's right to create in document series, this year chosen in the
        /// status bar, the invoice series FV whose template gives the receivable account, the order series OD,
        /// the delivery-note series DL whose template gives the issue movement and the invoice series, a company, a service and goods at 21 %.</summary>
        private static void Priprav()
        {
            var role = Role.RolePrihlasenehouzivatele;
            role.VychoziPravoKRadam = RightEnum.Zobrazit | RightEnum.Zalozit | RightEnum.Opravit;
            role.Save();
            int letos = DateTime.Today.Year, oidRoku;
            using (var session = SupervisorCore.GetSession())
            {
                // Other tests of the shared database may have entered this year and the receivables account already.
                if (!session.Query<RadaDokladu>().Any(x => x.Rada == "OD"))
                {
                    var rok = session.Query<UcetniRok>().SingleOrDefault(x => x.Rok == letos.ToString()) ?? new UcetniRok(session) { Rok = letos.ToString(), DatumOd = new DateTime(letos, 1, 1), DatumDo = new DateTime(letos, 12, 31) };
                    var sablona = new SablonaFakturaVystavena(session)
                    {
                        UcetHodnota = session.Query<Ucet>().FirstOrDefault(x => x.Kod == "311000") ?? new Ucet(session) { Kod = "311000", Nazev = "Odběratelé" }
                    };
                    var typ = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(FakturaVystavena)));
                    rok.Save();
                    var vydej = new DruhPohybuMaterialu(session) { Kod = "50", Nazev = "Výdej", Strana = DruhPrijemVydejEnum.Výdej };
                    var sablonaDL = new SablonaDodaciList(session) { DPVarianta = VariantaDoplneniZSablonyEnum.Zadaná_hodnota, DPHodnota = vydej, KodRadyFakturHodnota = "FV" };
                    session.Save(new object[] { vydej, sablonaDL,
                        new RadaDokladu(session) { Rada = "OD", Nazev = "Objednávky", CisloOd = 1, CisloDo = 99999, UcetniRok = rok, TypDokladu = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(ObjednavkaDosla))) },
                        new RadaDokladu(session) { Rada = "DL", Nazev = "Dodací listy", CisloOd = 1, CisloDo = 99999, UcetniRok = rok, TypDokladu = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(DodaciList))), SablonaDefault = sablonaDL },
                        new Produkt(session) { Kod = "S1", Nazev = "Montáž", MS = session.Query<MaterialovaSkupina>().Single(x => x.Kod == "8"), Jednotka = session.Query<Jednotka>().Single(x => x.Kod == "hod"), DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba },
                        new Produkt(session) { Kod = "KL-01", Nazev = "Klíč", MS = session.Query<MaterialovaSkupina>().Single(x => x.Kod == "1"), Jednotka = session.Query<Jednotka>().First(), DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba } });
                    session.Save(new object[] { rok, sablona, new RadaDokladu(session) { Rada = "FV", Nazev = "Faktury", CisloOd = 1, CisloDo = 99999, UcetniRok = rok, TypDokladu = typ, SablonaDefault = sablona },
                        new Firma(session) { Nazev = "Alfa s.r.o.", Ico = "12345679" } });
                }
                oidRoku = session.Query<UcetniRok>().Single(x => x.Rok == letos.ToString()).Oid;
            }
            var prostredi = SupervisorKlasikCore.ProstrediUzivatele;
            prostredi.AktualniRok = prostredi.ProstorNastaveni.GetObjectByKey<UcetniRok>(oidRoku) ?? SupervisorCore.GetSession().GetObjectByKey<UcetniRok>(oidRoku);
        }
    }
}
