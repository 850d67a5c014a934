/*
 * Four independent checks each start a fresh SpustenyDesktop and drive its main window: every
 * side-menu node has a caption, the product grid lists a product created with no supplier codes,
 * the Popis typed on a general accounting document's card reaches the document object, and the
 * company settings' category tree is wide enough. Any data a check needs is seeded first, through
 * a session or Fakturace.Zaloz, before the window is touched.
 */
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using Torravio.Framework;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>What a user's walk through the main window showed wrong: the side menu's last caption, the product list, the general document's fields, the settings' categories.</summary>
    [Collection("SupervisorCore")]
    public class ProhlidkaTests
    {
        [Fact]
        public void EverySideMenuItemShowsItsCaption()
        {
            using var desktop = new SpustenyDesktop();
            var menu = desktop.BocniMenu;
            Assert.Contains("Střediska", Uzly(menu.Nodes).Select(x => x.Text));
            // An empty caption on any node Uzly yields fails the test even when Střediska is
            // present.
            Assert.DoesNotContain(Uzly(menu.Nodes), x => string.IsNullOrEmpty(x.Text));
        }

        [Fact]
        public void TheProductListListsAProductWithoutSupplierCodes()
        {
            using var desktop = new SpustenyDesktop();
            using (var session = SupervisorCore.GetSession())
                if (!session.Query<Produkt>().Any(x => x.Kod == "P-400"))
                    new Produkt(session) { Kod = "P-400", Nazev = "Matice", MS = session.Query<MaterialovaSkupina>().Single(x => x.Kod == "1"), Jednotka = session.Query<Jednotka>().First() }.Save();
            var okno = desktop.Program.HlavniOkno;
            Klikni(desktop.BocniMenu, "Produkty");
            Pumpuj(2000);
            // Only one visible GridControl is expected in the main window; hidden grids are
            // skipped by the Visible filter.
            var radky = (GridView)Prvky(okno).OfType<DevExpress.XtraGrid.GridControl>().Single(x => x.Visible).MainView;
            Assert.Contains("P-400", Enumerable.Range(0, radky.RowCount).Select(x => radky.GetRowCellValue(x, "Kod")));
        }

        [Fact]
        public void AGeneralAccountingDocumentsCardWritesItsDescription()
        {
            using var desktop = new SpustenyDesktop();
            Fakturace.Zaloz((typeof(ObecnyUcetniDoklad), "UD", 1));
            var form = Obsluha.Novy<FormObecnyDoklad>(desktop.Otevri("KnihaObecnychDokladu"), typeof(ObecnyUcetniDoklad));
            Napis(form, "Popis", "Oprava");
            // The typed text must reach the Doklad bound to the card, not only its editor.
            Assert.Equal("Oprava", form.Doklad.Popis);
        }

        [Fact]
        public void TheCompanySettingsShowTheirCategories()
        {
            using var desktop = new SpustenyDesktop();
            int sirka = 0;
            desktop.PodnikoveNastaveni(dialog =>
            {
                // The width is read inside the callback, before the dialog closes, and checked
                // after PodnikoveNastaveni returns.
                sirka = Prvky(dialog).OfType<TreeList>().Single().Width;
                dialog.Close();
            });
            // Any width up to 200 fails, and the message carries the measured width.
            Assert.True(sirka > 200, "categories " + sirka);
        }
    }
}
