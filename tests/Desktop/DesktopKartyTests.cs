/*
 * Drives a running desktop through a new product card: a save without its material group is
 * refused with a message, then the group picked in the lookup's drop-down lets the save succeed.
 * The popup's grid is read by display text, a row is clicked, and both the editor's value and the
 * product saved in a fresh session are checked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Torravio.Framework;
using Torravio.Win.Controls;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>A card's lookup editor as a user uses it: its drop-down lists the objects and a picked row is the field's value.</summary>
    [Collection("SupervisorCore")]
    public class DesktopKartyTests
    {
        [Fact]
        public void AProductIsRefusedWithoutItsGroupAndSavedWithTheGroupPickedInTheLookup()
        {
            using var desktop = new SpustenyDesktop();
            var okno = desktop.Program.HlavniOkno;
            Klikni(desktop.BocniMenu, "Produkty");
            var karta = Nova(okno, "Nový produkt");

            Napis(karta, "Kod", "P-300");
            Napis(karta, "Nazev", "Podložka 8");
            Klikni(karta, "Uložit");
            Assert.Contains("Nezadána skupina produktu (MS)", desktop.Program.Hlaseni.Single());

            // The drop-down button at the right of the field opens the groups the first fill made.
            var skupina = Prvky(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta)).OfType<AXHledacekEdit>().Single(x => x.AXComponent?.FieldName == "MS");
            // The drop-down button is the one whose EditorButton tag is of the Combo kind.
            var tlacitko = Prvky(skupina).OfType<Button>().Single(x => ((EditorButton)x.Tag).Kind == ButtonPredefines.Combo);
            tlacitko.PerformClick();
            SpustenyDesktop.Pumpuj();
            Assert.True(skupina.IsPopupOpen);
            var radky = ((HledacekPopUpControl)skupina.Properties.PopupControl).Grid;
            // Every row's ThisString display text is collected, so the check matches what the user
            // sees.
            var texty = Enumerable.Range(0, radky.RowCount).Select(x => radky.GetRowCellDisplayText(x, "ThisString")).ToList();
            Assert.Contains("1 Zboží", texty);

            Klikni(radky, "2 Materiál");
            Assert.False(skupina.IsPopupOpen);
            // The cast uses as, so a value of another type gives null and fails the check instead
            // of throwing.
            Assert.Equal("Materiál", (skupina.Value as MaterialovaSkupina)?.Nazev);

            Klikni(karta, "Uložit a zavřít");
            using (var session = SupervisorCore.GetSession())
                Assert.Equal("Materiál", session.Query<Produkt>().Single(x => x.Kod == "P-300").MS.Nazev);
            // Still one message, the refused save's: the second save added none.
            Assert.Single(desktop.Program.Hlaseni);
        }
    }
}
