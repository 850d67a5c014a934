using System;
using System.Collections.Generic;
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
    /// <summary>Stock receipts and issues opened from the main window's side menu (Sklad), as a user clicks through them, and the stock cards they move.</summary>
    [Collection("SupervisorCore")]
    public class DesktopSkladTests
    {
        [Fact]
        public void AReceiptRaisesTheStockOnTheStockCard()
        {
            using var desktop = new SpustenyDesktop();
            var pred = Pripravit();
            // Sklad → Sklady, a code list without a definition: its type's columns with their headers, the warehouse in a row.
            Klikni(desktop.BocniMenu, "Sklady");
            var sklady = (DataGridView)Najdi(desktop.Program.HlavniOkno, c => c is DataGridView);
            desktop.Pockej(() => sklady.ColumnHeadersVisible && sklady.Rows.Cast<DataGridViewRow>().Any(r => r.Cells.Cast<DataGridViewCell>().Any(c => c.FormattedValue?.ToString() == "HL")));
            Uloz(desktop, "Příjemky", "Nový prijemka", 5);
            Assert.Empty(desktop.Program.Hlaseni);
            Assert.Equal(pred + 5, Zustatek(desktop));
            // The pointer resting on a row of the stock cards' list shows the row's preview flyout; a click on the side menu hides it.
            var mrizka = Prvky(desktop.Program.HlavniOkno).OfType<DataGridView>().First(x => x.Visible && x.RowCount > 0);
            Cursor.Position = mrizka.PointToScreen(new System.Drawing.Point(60, mrizka.ColumnHeadersHeight + 5));
            desktop.Pockej(() => Prvky(desktop.Program.HlavniOkno).OfType<DevExpress.Utils.FlyoutPanel>().Any(x => x.Visible));
            KlikniMysi(desktop.BocniMenu, new System.Drawing.Point(20, desktop.BocniMenu.Height - 20));
            Assert.DoesNotContain(Prvky(desktop.Program.HlavniOkno).OfType<DevExpress.Utils.FlyoutPanel>(), x => x.Visible);
        }

        [Fact]
        public void AnIssueLowersTheStock()
        {
            using var desktop = new SpustenyDesktop();
            Pripravit();
            Uloz(desktop, "Příjemky", "Nový prijemka", 5);
            var pred = Zustatek(desktop);
            Uloz(desktop, "Výdejky", "Nový vydejka", 2);
            Assert.Empty(desktop.Program.Hlaseni);
            Assert.Equal(pred - 2, Zustatek(desktop));
        }

        [Fact]
        public void AnIssuePastTheStockIsRefusedWhereTheSettingForbidsIt()
        {
            using var desktop = new SpustenyDesktop();
            Pripravit();
            Uloz(desktop, "Příjemky", "Nový prijemka", 5);
            var pred = Zustatek(desktop);
            // Nastavení (header) → Data → Zásoby: "Výdej zásob do mínusu?" Nepovolit, Uložit (the dialog closes).
            desktop.PodnikoveNastaveni(dialog =>
            {
                var strom = Prvky(dialog).OfType<TreeView>().Single();
                strom.SelectedNode = Uzly(strom.Nodes).Single(x => x.Text == "Zásoby" && x.Parent.Text == "Data");
                var popisek = Prvky(dialog).Single(x => x is DevExpress.XtraEditors.LabelControl && x.Text == "Výdej zásob do mínusu?");
                var tabulka = (TableLayoutPanel)popisek.Parent;
                ((DevExpress.XtraEditors.ComboBoxEdit)tabulka.GetControlFromPosition(1, tabulka.GetRow(popisek))).EditValue = Alvilia.Aplikace.VydejZasobDoMinusuEnum.Nepovolit;
                Prvky(dialog).OfType<Button>().Single(x => x.Text == "Uložit").PerformClick();
            });
            try
            {
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), x => x.Text == "Podnikové nastavení");
                var karta = Uloz(desktop, "Výdejky", "Nový vydejka", pred + 1);
                Assert.Contains("Množství není k dispozici na skladě HL", Assert.Single(desktop.Program.Hlaseni));
                Assert.Equal(pred, Zustatek(desktop));
                Assert.Contains(Application.OpenForms.OfType<AXFormHlavniRibbon>(), x => x.ActivatedForm == karta);
            }
            finally
            {
                // The shared database's other tests issue without the setting.
                SupervisorKlasikWin.NastaveniProgramu.Data.VydejZasobyDoMinusu = Alvilia.Aplikace.VydejZasobDoMinusuEnum.Povolit_vždy;
                SupervisorKlasikWin.UlozitPodnikoveNastaveniProgramu();
                SupervisorKlasikWin.NactiNastaveniProgramu();
            }
        }

        /// <summary>Zůstatky půjčovny, "Za sklad, produkt": a product lent in and out of a rental warehouse is listed under "Nulové zůstatky", not under "Nenulové".</summary>
        [Fact]
        public void TheRentalBalancesReportListsAZeroBalanceWhenZeroBalancesAreChosen()
        {
            // Its own database: the receipt entered below, outside a series, stays out of the other tests' receipts.
            using var desktop = new SpustenyDesktop("Pujcovna");
            Pripravit();
            using (var session = SupervisorCore.GetSession())
            {
                var sklad = new Sklad(session) { Kod = "PJ", Nazev = "Půjčovna", JeSkladPujcovny = true, Skupina = session.Query<SkupinaSkladu>().First() };
                var produkt = session.Query<Produkt>().Single(x => x.Kod == "P-100");
                var doklad = new Prijemka(session) { Datum = DateTime.Today };
                session.Save(new object[]
                {
                    sklad, doklad, new PohybProduktu(session) { Doklad = doklad, Sklad = sklad, Produkt = produkt, Strana = DruhPrijemVydejEnum.Příjem, Mnozstvi = 1 },
                    new PohybProduktu(session) { Doklad = doklad, Sklad = sklad, Produkt = produkt, Strana = DruhPrijemVydejEnum.Výdej, Mnozstvi = 1 },
                });
            }
            var sestava = (FormSestava)desktop.Otevri("SestavaZustatkyPujcovny");
            sestava.ZvolenaVarianta = "Za sklad, produkt";
            var volba = Application.OpenForms.Cast<Form>().SelectMany(Prvky).OfType<Torravio.Win.Controls.AXRadioBoxEdit>().Single(x => x.Visible);
            int Radku(int index)
            {
                volba.SelectedIndex = index;
                Pumpuj(300);
                return sestava.DejData().Cast<object>().Count(x => (string)x.GetType().GetProperty("SkladKod").GetValue(x) == "PJ");
            }
            Assert.Equal((0, 1), (Radku(1), Radku(2)));
        }

        /// <summary>What the user enters before the jobs: this year with its receipt and issue series (the status bar's year), a
        /// warehouse in a group, the movement kinds 10 Příjem and 60 Výdej allowed for the goods group, a product, and the role's
        /// right to the series. Returns the product's stock.</summary>
        internal static double Pripravit()
        {
            int rok = DateTime.Today.Year;
            var session = SupervisorCore.GetSession();
            var ucetniRok = session.Query<UcetniRok>().SingleOrDefault(x => x.Rok == rok.ToString());
            // Other tests of the shared database may have entered this year already.
            if (!session.Query<RadaDokladu>().Any(x => x.Rada == "PR"))
            {
                ucetniRok ??= new UcetniRok(session) { Rok = rok.ToString(), Nazev = rok.ToString(), DatumOd = new DateTime(rok, 1, 1), DatumDo = new DateTime(rok, 12, 31) };
                var zbozi = session.Query<MaterialovaSkupina>().Single(x => x.Kod == "1");
                var prijem = new DruhPohybuMaterialu(session) { Kod = "10", Nazev = "Příjem", Strana = DruhPrijemVydejEnum.Příjem, JeNakup = true };
                var vydej = new DruhPohybuMaterialu(session) { Kod = "60", Nazev = "Výdej", Strana = DruhPrijemVydejEnum.Výdej };
                session.Save(new object[]
                {
                    ucetniRok, prijem, vydej, new VazbaDPMS(session) { DP = prijem, MS = zbozi }, new VazbaDPMS(session) { DP = vydej, MS = zbozi },
                    new Sklad(session) { Kod = "HL", Nazev = "Hlavní sklad", Skupina = new SkupinaSkladu(session) { Nazev = "Sklady" } },
                    new Produkt(session) { Kod = "P-100", Nazev = "Šroub M6", MS = zbozi, Jednotka = session.Query<Jednotka>().First() },
                });
                foreach (var (rada, typ, sablona) in new (string, Type, SablonaDokladu)[] { ("PR", typeof(Prijemka), new SablonaPrijemka(session)), ("VY", typeof(Vydejka), new SablonaVydejka(session)) })
                {
                    sablona.DPVarianta = VariantaDoplneniZSablonyEnum.Zadaná_hodnota;
                    sablona.DPHodnota = rada == "PR" ? prijem : vydej;
                    new RadaDokladu(session)
                    {
                        Rada = rada, CisloOd = 1, CisloDo = 99999, UcetniRok = ucetniRok, TypDokladu = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typ)), SablonaDefault = sablona
                    }.Save();
                }
                var role = session.GetObjectByKey<Role>(Role.RolePrihlasenehouzivatele.Oid);
                role.VychoziPravoKRadam = RightEnum.All;
                role.Save();
                Role.RolePrihlasenehouzivatele.Reload();
            }
            SupervisorKlasikCore.ProstrediUzivatele.AktualniRok = ucetniRok;
            return session.Query<SkladovaKarta>().Where(x => x.Polozka.Kod == "P-100").Select(x => x.ZustatekMnozstvi).FirstOrDefault();
        }

        /// <summary>Side menu → the book → its "Nový …" → a row of the product in HL in the rows grid (a receipt's at price 10;
        /// HL typed on the Sklad cell, picked in its drop-down) → Uložit a zavřít. Returns the card.</summary>
        internal static FormData Uloz(SpustenyDesktop desktop, string kniha, string novy, double mnozstvi)
        {
            var okno = desktop.Program.HlavniOkno;
            Klikni(desktop.BocniMenu, kniha);
            var okna = Application.OpenForms.OfType<AXFormHlavniRibbon>().ToList();
            Klikni(okno.ActivatedForm, novy);
            var nove = Application.OpenForms.OfType<AXFormHlavniRibbon>().Except(okna).ToList();
            Assert.True(nove.Count == 1, "no card: " + string.Join("; ", desktop.Program.Hlaseni) + " active=" + okno.ActivatedForm + " forms=" + Application.OpenForms.Count);
            var karta = Assert.IsAssignableFrom<FormData>(nove[0].ActivatedForm);
            var bunky = new (string, string)[] { ("Množství", mnozstvi.ToString()), ("Produkt", "P-100") };
            Radek(karta, karta is FormDokladPrijemka ? bunky.Prepend(("Cena", "10")).ToArray() : bunky);
            // The card's window enlarged and the pointer left on its rows bar's "Přidat záznam", as the user's click leaves it; Tab on
            // to Sklad and "hl" typed on its cell (no editor open) while the program opens the editor: the editor takes both keys, and
            // its drop-down lists what they find.
            var oknoKarty = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta);
            oknoKarty.Bounds = new System.Drawing.Rectangle(0, 0, 1200, 900);
            Pumpuj(300);
            var pridat = Polozky(oknoKarty).First(x => x.Text == "Přidat záznam" && x.Visible);
            Cursor.Position = pridat.Owner.PointToScreen(new System.Drawing.Point(pridat.Bounds.X + 5, pridat.Bounds.Y + 5));
            Stiskni("{Tab}");
            Stiskni("hl", 0);
            Pumpuj(300);
            var sklad = (Torravio.Win.Controls.AXHledacekEdit)RadkyKarty(karta).ActiveEditor;
            desktop.Pockej(() => sklad.IsPopupOpen && ((Torravio.Win.Controls.HledacekPopUpControl)sklad.Properties.PopupControl).Grid.RowCount > 0);
            // It shows the lookup's type icon and name, not the list's keys and ordering.
            Assert.Equal(new[] { "DataInfo.Oid", "ThisString" }, Prvky(((Torravio.Win.Controls.HledacekPopUpControl)sklad.Properties.PopupControl).Grid.GridControl).OfType<DataGridView>().Single().Columns.Cast<DataGridViewColumn>().Select(x => x.HeaderText));
            Assert.Equal("hl", sklad.Text);
            Klikni(((Torravio.Win.Controls.HledacekPopUpControl)sklad.Properties.PopupControl).Grid, "HL");
            Klikni(karta, "Uložit a zavřít");
            return karta;
        }

        /// <summary>The product's stock card in HL (Skladové karty), its balance.</summary>
        private static double Zustatek(SpustenyDesktop desktop)
        {
            var okno = desktop.Program.HlavniOkno;
            Klikni(desktop.BocniMenu, "Skladové karty");
            Assert.IsType<FormKnihaSkladovychPolozek>(okno.ActivatedForm);
            using (var session = SupervisorCore.GetSession())
                return session.Query<SkladovaKarta>().Single(x => x.Polozka.Kod == "P-100" && x.Sklad.Kod == "HL").ZustatekMnozstvi;
        }
    }
}
