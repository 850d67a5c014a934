using System;
using System.Linq;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using Torravio.Framework;
using Torravio.Win.Controls;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>A stock inventory and the attendance board with the absences plan, each opened from the main window.</summary>
    [Collection("SupervisorCore")]
    public class InventuraDochazkaTests
    {
        /// <summary>The inventories' series of the year (Řady dokladů).</summary>
        private static void PripravRaduInventur(DevExpress.Xpo.Session session)
        {
            if (!session.Query<RadaDokladu>().Any(x => x.Rada == "IZ"))
                session.Save(new RadaDokladu(session)
                {
                    Rada = "IZ", CisloOd = 1, CisloDo = 99999, UcetniRok = session.Query<UcetniRok>().Single(x => x.Rok == DateTime.Today.Year.ToString()),
                    TypDokladu = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(InventuraZasob)))
                });
        }

        /// <summary>The user's answer No to the program's question; then the desktop's own supervisor again.</summary>
        private sealed class OdpovedNe : SupervisorKlasikWin
        {
            public SupervisorCore Puvodni;

            protected override SupervisorCore.AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "",
                SupervisorCore.AXDialogButtons buttons = SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons? icon = null)
            {
                SupervisorCore.PlatformSuperVisor = Puvodni;
                return SupervisorCore.AXDialogResultEnum.No;
            }
        }

        /// <summary>The list loaded again on an inventory that has one: No to deleting and recreating it keeps its lines.</summary>
        [Fact]
        public void AnInventorysListStaysWhenTheUserDeclinesToRecreateIt()
        {
            using var desktop = new SpustenyDesktop();
            DesktopSkladTests.Pripravit();
            DesktopSkladTests.Uloz(desktop, "Příjemky", "Nový prijemka", 5);
            using (var session = SupervisorCore.GetSession())
                PripravRaduInventur(session);
            var karta = Obsluha.Novy<FormDokladInventuraZasob>(desktop.Otevri("KnihaInventuraZasob"), typeof(InventuraZasob));
            using (Obsluha.Stiskni("Načti"))
                Klikni(karta, "Načíst soupis podle skladové evidence");
            var radky = ((InventuraZasob)karta.FocusedDataObject).Radky.ToList();
            Assert.NotEmpty(radky);

            SupervisorCore.PlatformSuperVisor = new OdpovedNe { Puvodni = desktop.Program };
            using (Obsluha.Stiskni("Načti"))
                Klikni(karta, "Načíst soupis podle skladové evidence");
            Pumpuj();
            Assert.Same(desktop.Program, SupervisorCore.PlatformSuperVisor);
            Assert.Equal(radky, ((InventuraZasob)karta.FocusedDataObject).Radky.ToList());
        }

        [Fact]
        public void AnInventoryLoadsTheStockListAndItsCountGivesTheShortage()
        {
            using var desktop = new SpustenyDesktop();
            DesktopSkladTests.Pripravit();
            DesktopSkladTests.Uloz(desktop, "Příjemky", "Nový prijemka", 5);
            double zustatek;
            using (var session = SupervisorCore.GetSession())
            {
                PripravRaduInventur(session);
                zustatek = session.Query<SkladovaKarta>().Single(x => x.Polozka.Kod == "P-100" && x.Sklad.Kod == "HL").ZustatekMnozstvi;
            }

            var karta = Obsluha.Novy<FormDokladInventuraZasob>(desktop.Otevri("KnihaInventuraZasob"), typeof(InventuraZasob));
            // The criteria dialog (Načtení soupisu zásob): its "Načti" loads the list.
            using (Obsluha.Stiskni("Načti"))
                Klikni(karta, "Načíst soupis podle skladové evidence");
            var inventura = (InventuraZasob)karta.FocusedDataObject;
            // Popis typed once the list is loaded (loading it writes the criteria's description there).
            Napis(karta, "Popis", "Inventura skladu");
            // The card's row of P-100 in HL shows the books' quantity; the counted one, a piece less, typed in its "Zjíštěno" cell.
            var radky = RadkyKarty(karta);
            string Bunka(int radek, string sloupec) => radky.GetRowCellDisplayText(radek, radky.Columns.Single(x => x.Caption == sloupec && x.Visible));
            radky.FocusedRowHandle = Enumerable.Range(0, radky.RowCount).Single(x => Bunka(x, "Produkt").StartsWith("P-100") && Bunka(x, "Sklad").StartsWith("HL"));
            Assert.Equal(zustatek, double.Parse(Bunka(radky.FocusedRowHandle, "V evidenci"), System.Globalization.CultureInfo.CurrentCulture));
            NapisDoBunky(karta, "Zjíštěno", (zustatek - 1).ToString());
            Klikni(karta, "Uložit");
            Assert.Equal(-1, double.Parse(Bunka(radky.FocusedRowHandle, "Rozdíl"), System.Globalization.CultureInfo.CurrentCulture));
            Assert.True(inventura.CelkemChybi > 0);

            // Vytvořit výdejku na rozdíly: the movement kind 60 Výdej picked in its dialog's lookup, "Vytvořit doklad"; the issue opens with the shortage.
            var okna = Application.OpenForms.OfType<AXFormHlavniRibbon>().ToList();
            using (Obsluha.Stiskni("Vytvořit doklad", dialog =>
            {
                var dp = (AXHledacekEdit)Najdi(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == dialog), c => c.Name == "dpLookup");
                Prvky(dp).OfType<Button>().Single(x => ((EditorButton)x.Tag).Kind == ButtonPredefines.Combo).PerformClick();
                Pumpuj();
                Klikni(((HledacekPopUpControl)dp.Properties.PopupControl).Grid, "60 Výdej");
            }))
                Klikni(karta, "Vytvořit výdejku na rozdíly");
            var vydejka = Application.OpenForms.OfType<AXFormHlavniRibbon>().Except(okna).Select(x => x.ActivatedForm).OfType<FormDokladVydejka>().Single();
            Klikni(vydejka, "Uložit a zavřít");
            using (var session = SupervisorCore.GetSession())
            {
                Assert.Equal(zustatek - 1, session.Query<SkladovaKarta>().Single(x => x.Polozka.Kod == "P-100" && x.Sklad.Kod == "HL").ZustatekMnozstvi);
                var ulozena = session.GetObjectByKey<InventuraZasob>(inventura.Oid);
                Assert.NotNull(ulozena.Vydejka);
                Assert.Equal(SystemovyStavInventuryZasobEnum.Inventura_dokončena, ulozena.SystemovyStav);
            }
            // The inventory reopened from the list shows its typed Popis.
            var znovu = (AXForm)ChovaniAplikace.OpravData(typeof(InventuraZasob), desktop.Otevri("KnihaInventuraZasob"), inventura.Oid);
            Pumpuj();
            Assert.Equal("Inventura skladu", Precti(znovu, "Popis"));
            Assert.Empty(desktop.Program.Hlaseni);
        }

        [Fact]
        public void AnInventoryListedByCodeAfterTheNameOrderWasPickedAndLeftIsInTheCodesOrder()
        {
            using var desktop = new SpustenyDesktop();
            DesktopSkladTests.Pripravit();
            DesktopSkladTests.Uloz(desktop, "Příjemky", "Nový prijemka", 5);
            // A second product on the receipt, its name before P-100's and its code after.
            using (var session = SupervisorCore.GetSession())
            {
                PripravRaduInventur(session);
                var prijem = session.Query<PohybProduktu>().AsEnumerable().First(x => x.Produkt.Kod == "P-100" && x.Sklad.Kod == "HL" && x.Doklad is Prijemka);
                var hrebik = new Produkt(session) { Kod = "P-900", Nazev = "Hrebik", MS = prijem.Produkt.MS, Jednotka = prijem.Produkt.Jednotka };
                var radek = new PohybProduktu(session) { Produkt = hrebik, Sklad = prijem.Sklad, DP = prijem.DP, Strana = DruhPrijemVydejEnum.Příjem, Mnozstvi = 3, CastkaNaklad = 30 };
                prijem.Doklad.PohybyProduktu.Add(radek);
                session.Save(new object[] { hrebik, radek });
            }

            // In the criteria dialog the name order picked, then the code order again; "Načti" loads the list.
            var karta = Obsluha.Novy<FormDokladInventuraZasob>(desktop.Otevri("KnihaInventuraZasob"), typeof(InventuraZasob));
            using (Obsluha.Stiskni("Načti", dialog =>
            {
                var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == dialog);
                foreach (var razeni in new[] { "Dle skladu a názvu produktu", "Dle skladu a kódu produktu" })
                {
                    Prvky(okno).OfType<RadioButton>().Single(x => x.Text == razeni).PerformClick();
                    Pumpuj(300);
                }
            }))
                Klikni(karta, "Načíst soupis podle skladové evidence");
            var radky = RadkyKarty(karta);
            var produkty = Enumerable.Range(0, radky.RowCount).Select(x => radky.GetRowCellDisplayText(x, radky.Columns.Single(c => c.Caption == "Produkt" && c.Visible)))
                .Where(x => x.StartsWith("P-100") || x.StartsWith("P-900")).ToList();
            Assert.True(produkty.Count >= 2 && produkty.First().StartsWith("P-100"), string.Join(", ", produkty));
        }

        [Fact]
        public void TheAttendanceBoardShowsTheLeavingAsEnteredAndTheAbsencesPlanShowsTheAbsenceEnteredOnItsCard()
        {
            using var desktop = new SpustenyDesktop();
            // The logged-in user's employee, taking part in attendance.
            int osoba;
            using (var session = SupervisorCore.GetSession())
            {
                var eva = new Osoba(session) { Jmeno = "Eva", Prijmeni = "Malá", PorizujeDochazku = true };
                var uzivatel = session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele);
                uzivatel.Subjekt = eva;
                session.Save(new object[] { eva, uzivatel, new Zamestnanec(session) { Osoba = eva } });
                osoba = eva.Oid;
            }

            // Docházkový terminál (its user is the logged-in one): "Použít čas" ticked, the time of the arrival typed into its hour and
            // minute (the date with the time, "dddd, dd MMMM yyyy HH:mm"), Příchod, then the time of the leaving, Odchod.
            var terminal = desktop.Otevri("DochazkovyTerminalTask");
            var ted = DateTime.Now;
            var prichod = ted.Date.AddMinutes((int)(ted - ted.Date).TotalMinutes / 3);
            var odchod = ted.Date.AddMinutes((int)(ted - ted.Date).TotalMinutes * 2 / 3);
            var oknoTerminalu = Application.OpenForms.OfType<AXFormHlavniRibbon>().First(x => x.ActivatedForm == terminal);
            Aktivuj(oknoTerminalu);
            var casPole = Prvky(oknoTerminalu).OfType<AXDateTimeEdit>().Single(x => x.AXComponent.Name == "casTextBox");
            foreach (var (cas, tlacitko, zaskrtni) in new[] { (prichod, "prichodButton", "{space}"), (odchod, "odchodButton", "") })
            {
                casPole.Focus();
                Stiskni(zaskrtni + "{Right}{Right}{Right}{Right}{Right}" + cas.ToString("HH") + "{Right}" + cas.ToString("mm"));
                // The button clicked: it takes the focus (the field gives its value), then its click.
                var tl = (Button)Najdi(oknoTerminalu, c => c.Name == tlacitko);
                tl.Focus();
                tl.PerformClick();
                Pumpuj();
            }

            // Docházka → Docházka: the board's people list Eva's arrival (present) and leaving at the times entered (no shift is
            // planned for her day, so the two records aren't chained into one and both are the day's latest).
            var nastenka = desktop.Otevri("NastenkaDochazky");
            object Clen(object radek, string nazev) => radek?.GetType().GetProperty(nazev)?.GetValue(radek);
            var zaznamy = ((System.Collections.IEnumerable)((Torravio.Framework.Application.AXViewerControl)nastenka.Components["UzivateleQueryGrid"]).Data).Cast<object>()
                .Where(x => (string)Clen(x, "Jmeno") == "Eva Malá").Select(x => (Clen(x, "JePritomen"), Clen(x, "Cas"))).ToList();
            Assert.Contains((true, prichod), zaznamy.Select(x => ((bool)x.Item1, (DateTime?)x.Item2)));
            Assert.Contains((false, odchod), zaznamy.Select(x => ((bool)x.Item1, (DateTime?)x.Item2)));

            // Docházka → Plán dovolených, the leave book (knihaSubjektDovolena) shown as its custom grid "dovolene": Eva's row
            // clicked, "Nová dovolená" opens the absence's card for her; the days 21.-23.12. picked in its date fields' calendars,
            // "Uložit a zavřít": the plan counts her absence's days. (When today is one of those days, 21.-23.11. instead: her absence
            // below is for today.)
            Klikni(desktop.BocniMenu, "Plán dovolených");
            Pumpuj(2000);
            var plan = (RozvrhDovoleneControl)Najdi(desktop.Program.HlavniOkno, c => c is RozvrhDovoleneControl);
            var lide = Prvky(plan).OfType<DevExpress.XtraTreeList.TreeList>().Single();
            lide.SelectedNode = Uzly(((TreeView)lide).Nodes).Single(x => x.Text.StartsWith("Eva Malá"));
            var karta = Nova(desktop.Program.HlavniOkno, "Nová dovolená");
            var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta);
            int mesic = DateTime.Today.Month == 12 && DateTime.Today.Day >= 21 && DateTime.Today.Day <= 23 ? 11 : 12;
            foreach (var (pole, den) in new[] { ("DatumOd", 21), ("DatumDo", 23) })
                Prvky(Prvky(okno).OfType<AXDateTimeEdit>().Single(x => x.AXComponent.FieldName == pole)).OfType<DateTimePicker>().Single().Value = new DateTime(DateTime.Today.Year, mesic, den);
            Klikni(karta, "Uložit a zavřít");
            using (var session = SupervisorCore.GetSession())
                Assert.Equal(new DateTime(DateTime.Today.Year, mesic, 23), session.Query<SubjektDovolena>().Single(x => x.Subjekt.Oid == osoba && x.DatumOd == new DateTime(DateTime.Today.Year, mesic, 21)).DatumDo);
            Assert.True(plan.Resources.Values.Single(x => x.Oid == osoba).DovolenaDny > 0);

            // "Nový subjekt dovolena" opens an empty card: Eva picked as its Subjekt, both date fields ticked by the keyboard (the
            // focus on a field is on its check box, Space ticks it), each then showing today; "Uložit a zavřít" saves her absence
            // with that day.
            karta = Nova(desktop.Program.HlavniOkno, "Nový subjekt dovolena");
            okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta);
            Vyber(karta, "Subjekt", "Malá");
            Aktivuj(okno);
            foreach (var pole in new[] { "DatumOd", "DatumDo" })
            {
                Prvky(okno).OfType<AXDateTimeEdit>().Single(x => x.AXComponent.FieldName == pole).Focus();
                Stiskni("{space}");
            }
            Klikni(karta, "Uložit a zavřít");
            using (var session = SupervisorCore.GetSession())
                Assert.Equal(DateTime.Today, session.Query<SubjektDovolena>().Single(x => x.Subjekt.Oid == osoba && x.DatumOd.Date == DateTime.Today).DatumDo.Date);
            Assert.Empty(desktop.Program.Hlaseni);
        }

        [Fact]
        public void TheAttendanceBoardSavesOneRecordOfTheMonthShownTwice()
        {
            using var desktop = new SpustenyDesktop();
            // The logged-in user's employee, with no month record stored.
            int osoba;
            using (var session = SupervisorCore.GetSession())
            {
                var ema = new Osoba(session) { Jmeno = "Ema", Prijmeni = "Veselá", PorizujeDochazku = true };
                var uzivatel = session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele);
                uzivatel.Subjekt = ema;
                session.Save(new object[] { ema, uzivatel, new Zamestnanec(session) { Osoba = ema } });
                osoba = ema.Oid;
            }

            // Docházka → Docházka, "Editovat", another month's button, this month's again, "Uložit".
            var nastenka = desktop.Otevri("NastenkaDochazky");
            Klikni(nastenka, "Editovat");
            var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == nastenka);
            foreach (var mesic in new[] { DateTime.Today.Month % 12 + 1, DateTime.Today.Month })
            {
                ((Button)Najdi(okno, c => c.Name == "TlacitkoMesic" + mesic)).PerformClick();
                Pumpuj();
            }
            Klikni(nastenka, "Uložit");
            using (var session = SupervisorCore.GetSession())
                Assert.Single(session.Query<ZamestnanecMesic>().Where(x => x.Zamestnanec.Osoba.Oid == osoba && x.Rok == DateTime.Today.Year && x.Mesic == DateTime.Today.Month));
        }
    }
}