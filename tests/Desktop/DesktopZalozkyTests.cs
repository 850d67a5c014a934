using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Alvilia.Win;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>The main window's task tabs: the button on a page's header closes the task.</summary>
    [Collection("SupervisorCore")]
    public class DesktopZalozkyTests
    {
        [Fact]
        public void TheButtonOnAListsPageHeaderClosesItsTab()
        {
            using var desktop = new SpustenyDesktop();
            var okno = desktop.Program.HlavniOkno;
            var kniha = desktop.Otevri("FirmaCollectionFormTask");
            var stranka = Assert.IsType<AXRibbonToolbarPage>(okno.Ribbon.SelectedPage);

            // A click on the × at the right end of the page's header (the header is a tab of the ribbon's tab control).
            var zalozky = okno.Ribbon.Controls.OfType<TabControl>().Single();
            var tlacitko = okno.Ribbon.ViewInfo.GetPageButtonBounds(stranka);
            var klik = new MouseEventArgs(MouseButtons.Left, 1, tlacitko.X + tlacitko.Width / 2 - zalozky.Left, tlacitko.Y + tlacitko.Height / 2 - zalozky.Top, 0);
            foreach (var udalost in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(udalost, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(zalozky, new object[] { klik });
            Pumpuj();

            Assert.DoesNotContain(stranka, okno.Ribbon.Pages);
            Assert.DoesNotContain(okno.FormContainers, x => x.FormContainer?.Form == kniha);
        }
    }
}
