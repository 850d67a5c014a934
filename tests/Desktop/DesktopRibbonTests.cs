using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>The main window's own items: the views menu of the status bar.</summary>
    [Collection("SupervisorCore")]
    public class DesktopRibbonTests
    {
        [Fact]
        public void TheViewsMenuListsTheActiveListsOwnSavedViews()
        {
            using var desktop = new SpustenyDesktop();
            var okno = desktop.Program.HlavniOkno;
            var kniha = Assert.IsAssignableFrom<FormData>(desktop.Otevri("FirmaCollectionFormTask"));

            // A view of the list saved as "Uložit nastavení jako" saves it; the menu lists it and no other form's settings.
            Serializace.ZacniSledovatZmeny();
            Serializace.DejNovouSerializaciObjektu("Odběratelé", kniha.SerializationType).XmlSerialization = kniha.XMLSerialization;
            Serializace.Ulozit(false);
            var lista = (StatusStrip)SpustenyDesktop.Najdi(okno, c => c is StatusStrip);
            var pohledy = lista.Items.OfType<ToolStripDropDownItem>().Single(x => x.Text == "Pohledy");
            pohledy.ShowDropDown();
            Assert.Equal(new[] { "Odběratelé (P)", "Fulltext" }, pohledy.DropDownItems.OfType<ToolStripMenuItem>().Select(x => x.Text));
            pohledy.HideDropDown();
            Assert.Equal(new[] { "Nastavení uloženo" }, desktop.Program.Hlaseni);
        }
    }
}
