using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Win;
using DevExpress.XtraScheduler;
using Torravio.Framework;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>The reservation scheduler (Obchod → Rezervace): the rental rows' list variant "rezervace", its custom view RezervaceConrol.</summary>
    [Collection("SupervisorCore")]
    public class DesktopRezervaceTests
    {
        [Fact]
        public void AReservationEnteredOnTheSchedulerIsSavedAndShowsAgainWhenTheScreenReopens()
        {
            using var desktop = new SpustenyDesktop();
            Pripravit();
            var okno = desktop.Program.HlavniOkno;
            var menu = desktop.BocniMenu;
            var rozvrh = Otevri(okno, menu);
            var seznam = Seznam(rozvrh);
            var okna = Application.OpenForms.OfType<AXFormHlavniRibbon>().ToList();
            // A right click on the machine's row: the scheduler's menu offers "Nová rezervace" for the selected days.
            seznam.ContextMenuStrip.Show(seznam, new Point(40, 40));
            seznam.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(x => x.Text == "Nová rezervace").PerformClick();
            seznam.ContextMenuStrip.Close();
            Pumpuj(2000);
            var karta = Assert.IsType<KartaZapujckaForm>(Application.OpenForms.OfType<AXFormHlavniRibbon>().Except(okna).Single().ActivatedForm);
            var zapujcka = Assert.IsType<Zapujcka>(karta.FocusedDataObject);
            Assert.Equal("BAG-R", zapujcka.Radky.Single().Produkt.Kod);
            // The card shows the reserved dates in its fields and the reserved row, its machine, in its rows grid.
            var pole = Prvky(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta)).ToList();
            Assert.Equal((object)zapujcka.DatumRezervaceOd, pole.OfType<Torravio.Win.Controls.AXDateTimeEdit>().Single(x => x.AXComponent.FieldName == "DatumRezervaceOd").EditValue);
            // The reservation ends a day earlier, by the keyboard in its field: its day (the date's second part, MM/dd/yyyy) chosen, then the day before.
            var konec = zapujcka.DatumRezervaceDo;
            Aktivuj(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta));
            pole.OfType<Torravio.Win.Controls.AXDateTimeEdit>().Single(x => x.AXComponent.FieldName == "DatumRezervaceDo").Focus();
            Stiskni("{Right}{Right}{Down}");
            Assert.Equal(konec.Value.AddDays(-1), zapujcka.DatumRezervaceDo);
            // "Rezervace od" unticked by the keyboard (the focus on the field is on its check box, Space unticks it) empties the
            // date; ticked again, it is the date shown.
            var od = zapujcka.DatumRezervaceOd;
            pole.OfType<Torravio.Win.Controls.AXDateTimeEdit>().Single(x => x.AXComponent.FieldName == "DatumRezervaceOd").Focus();
            Stiskni("{space}");
            Assert.Null(zapujcka.DatumRezervaceOd);
            Stiskni("{space}");
            Assert.Equal(od, zapujcka.DatumRezervaceOd);
            var radky = (DevExpress.XtraGrid.Views.Base.ColumnView)pole.OfType<DevExpress.XtraGrid.GridControl>().Single().MainView;
            Assert.Equal("BAG-R Bagr", radky.GetRowCellDisplayText(0, radky.Columns.Single(x => x.Caption == "Produkt" && x.Visible)));
            Klikni(karta, "Uložit a zavřít");
            Assert.True(zapujcka.Oid > 0, string.Join("; ", desktop.Program.Hlaseni));

            okno.ActivatedForm.Close();
            Pumpuj();
            rozvrh = Otevri(okno, menu);
            var rezervace = Assert.Single(rozvrh.Reservations, x => x.DocumentId == zapujcka.Oid);
            Assert.Equal((DateTime.Today, zapujcka.DatumRezervaceDo.Value.AddDays(1)), (rezervace.Start, rezervace.End));
            Assert.Equal(1, Prvky(rozvrh).OfType<DevExpress.XtraGrid.GridControl>().Single().MainView is DevExpress.XtraGrid.Views.Base.ColumnView dlazdice ? dlazdice.RowCount : 0);
            // "Aktivity stroje" draws the machine's reservations on its timeline.
            Prvky(rozvrh).OfType<DevExpress.XtraEditors.ToggleSwitch>().Single(x => x.Properties.OnText == "Aktivity stroje").IsOn = true;
            Pumpuj();
            Assert.StartsWith("BAG-R Bagr", Seznam(rozvrh).Items.Cast<ListViewItem>().Single().SubItems[3].Text);
        }

        [Fact]
        public void SavingOneMachinesReservationKeepsTheOtherMachinesBookedDays()
        {
            // Its own database: the other test's series and reservation stay out of it.
            using var desktop = new SpustenyDesktop("Rezervace");
            Pripravit();
            using (var prostor = new DatovyProstor())
            {
                new Produkt(prostor.Session) { Kod = "JER-B", Nazev = "Jeřáb", MS = prostor.Session.Query<MaterialovaSkupina>().Single(x => x.Kod == "PUJ") };
                Assert.True(prostor.Save(), prostor.Exception?.ToString());
            }
            var okno = desktop.Program.HlavniOkno;
            var rozvrh = Otevri(okno, desktop.BocniMenu);
            var bagr = rozvrh.Resources.Values.Single(x => x.ProduktKod == "BAG-R").Id;
            var jerab = rozvrh.Resources.Values.Single(x => x.ProduktKod == "JER-B").Id;
            // A reservation on the excavator, saved; then one on the crane, chosen in the tree beside the timeline.
            Rezervuj(rozvrh);
            Assert.Equal(1d, rozvrh.GetUsage(bagr, DateTime.Today).Item1);
            TreeView stroje = Prvky(rozvrh).OfType<DevExpress.XtraScheduler.UI.ResourcesTree>().Single();
            stroje.SelectedNode = stroje.Nodes.Cast<TreeNode>().Single(x => x.Text.StartsWith("JER-B"));
            Pumpuj();
            Rezervuj(rozvrh);
            Assert.Equal((1d, 1d), (rozvrh.GetUsage(bagr, DateTime.Today).Item1, rozvrh.GetUsage(jerab, DateTime.Today).Item1));
        }

        /// <summary>"Nová rezervace" on the scheduler for the machine chosen in the tree, and "Uložit a zavřít" on its card.</summary>
        private static void Rezervuj(RezervaceConrol rozvrh)
        {
            var seznam = Seznam(rozvrh);
            var okna = Application.OpenForms.OfType<AXFormHlavniRibbon>().ToList();
            seznam.ContextMenuStrip.Show(seznam, new Point(40, 40));
            seznam.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(x => x.Text == "Nová rezervace").PerformClick();
            seznam.ContextMenuStrip.Close();
            Pumpuj(2000);
            var karta = Assert.IsType<KartaZapujckaForm>(Application.OpenForms.OfType<AXFormHlavniRibbon>().Except(okna).Single().ActivatedForm);
            Klikni(karta, "Uložit a zavřít");
            Pumpuj();
        }

        private static ListView Seznam(RezervaceConrol rozvrh) => Prvky(rozvrh).OfType<SchedulerControl>().Single().Controls.OfType<ListView>().Single();

        /// <summary>The Rezervace menu item, and the user's click on the machine in the tree beside the timeline.</summary>
        private static RezervaceConrol Otevri(AXFormHlavniRibbon okno, TreeView menu)
        {
            Klikni(menu, "Rezervace");
            Pumpuj(2000);
            var rozvrh = Prvky(okno).OfType<RezervaceConrol>().Single();
            TreeView stroje = Prvky(rozvrh).OfType<DevExpress.XtraScheduler.UI.ResourcesTree>().Single();
            stroje.SelectedNode = stroje.Nodes.Cast<TreeNode>().Single(x => x.Text.StartsWith("BAG-R Bagr"));
            Pumpuj();
            return rozvrh;
        }

        /// <summary>
        /// A machine (a product of a material group whose products are the rental's), this year chosen in the status bar
        /// with the rental series ZA, whose template gives the rental centre, and the centre's rental warehouse.
        /// </summary>
        private static void Pripravit()
        {
            var role = Role.RolePrihlasenehouzivatele;
            role.VychoziPravoKRadam = RightEnum.Zobrazit | RightEnum.Zalozit | RightEnum.Opravit;
            role.Save();
            int letos = DateTime.Today.Year;
            using var prostor = new DatovyProstor();
            var s = prostor.Session;
            var rok = s.Query<UcetniRok>().SingleOrDefault(x => x.Rok == letos.ToString()) ?? new UcetniRok(s) { Rok = letos.ToString(), DatumOd = new DateTime(letos, 1, 1), DatumDo = new DateTime(letos, 12, 31) };
            var stredisko = new Stredisko(s) { Kod = "PUJ", Nazev = "Půjčovna" };
            new Sklad(s) { Kod = "PUJ", Nazev = "Půjčovna", Stredisko = stredisko, JeSkladPujcovny = true, SkupinaPujcovny = "Brno" };
            var stroje = new MaterialovaSkupina(s) { Kod = "PUJ", Nazev = "Stroje", SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka, JsouProduktyPujcovny = true };
            new Produkt(s) { Kod = "BAG-R", Nazev = "Bagr", MS = stroje };
            new RadaDokladu(s) { Rada = "ZA", Nazev = "Zápůjčky", CisloOd = 1, CisloDo = 99999, UcetniRok = rok, TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(Zapujcka), s),
                SablonaDefault = new SablonaZapujcka(s) { StrediskoVarianta = VariantaDoplneniZSablonyEnum.Zadaná_hodnota, StrediskoHodnota = stredisko } };
            Assert.True(prostor.Save(), prostor.Exception?.ToString());
            var prostredi = SupervisorKlasikCore.ProstrediUzivatele;
            prostredi.AktualniRok = prostredi.ProstorNastaveni.GetObjectByKey<UcetniRok>(rok.Oid) ?? SupervisorCore.GetSession().GetObjectByKey<UcetniRok>(rok.Oid);
        }
    }
}
