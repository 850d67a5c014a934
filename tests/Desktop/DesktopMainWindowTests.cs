using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>The main window's navigation, and a task's list, card and save as a user clicks through them.</summary>
    [Collection("SupervisorCore")]
    public class DesktopMainWindowTests
    {
        [Fact]
        public void TheNavigationListsTheTasksAndACompanyTypedOnANewCardIsSaved()
        {
            using var desktop = new SpustenyDesktop();
            var okno = desktop.Program.HlavniOkno;
            var menu = (TreeView)SpustenyDesktop.Najdi(okno, c => c is TreeView && c.Parent is HamburgerMenu);
            var polozky = Uzly(menu.Nodes).Select(x => x.Text).ToList();
            Assert.Contains("Produkty", polozky);
            Assert.Contains("Bankovní doklady", polozky);

            Klikni(menu, "Firmy");
            var kniha = Assert.IsAssignableFrom<FormData>(okno.ActivatedForm);
            Assert.Equal(typeof(Firma), kniha.DataType);

            var karta = Nova(okno, "Nový firma");
            Napis(karta, "Nazev", "Beta a.s.");
            Napis(karta, "Ico", "25596641");
            Klikni(karta, "Uložit a zavřít");

            using (var session = SupervisorCore.GetSession())
                Assert.Equal("25596641", session.Query<Firma>().Single(x => x.Nazev == "Beta a.s.").Ico);
            Assert.Empty(desktop.Program.Hlaseni);
        }

        private static IEnumerable<TreeNode> Uzly(TreeNodeCollection uzly) =>
            uzly.Cast<TreeNode>().SelectMany(x => new[] { x }.Concat(Uzly(x.Nodes)));

        /// <summary>A click on the side menu's item.</summary>
        private static void Klikni(TreeView menu, string polozka)
        {
            var uzel = Uzly(menu.Nodes).Single(x => x.Text == polozka);
            typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(menu, new object[] { new TreeNodeMouseClickEventArgs(uzel, MouseButtons.Left, 1, 0, 0) });
            SpustenyDesktop.Pumpuj();
        }

        /// <summary>A click on the toolbar item of the window that shows the form.</summary>
        private static void Klikni(AXForm form, string polozka)
        {
            var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == form);
            var tlacitko = Prvky(okno).OfType<ToolStrip>().SelectMany(x => x.Items.Cast<ToolStripItem>()).First(x => x.Text == polozka && x.Visible);
            tlacitko.PerformClick();
            SpustenyDesktop.Pumpuj();
        }

        /// <summary>The list's "Nový" on its toolbar; the card opens in a window of its own.</summary>
        private static FormData Nova(AXFormHlavniRibbon okno, string polozka)
        {
            var okna = Application.OpenForms.OfType<AXFormHlavniRibbon>().ToList();
            Klikni(okno.ActivatedForm, polozka);
            var karta = Application.OpenForms.OfType<AXFormHlavniRibbon>().Except(okna).Single().ActivatedForm;
            return Assert.IsAssignableFrom<FormData>(karta);
        }

        /// <summary>Text typed into the card's field and the field left, as a user does.</summary>
        private static void Napis(AXForm karta, string pole, string text)
        {
            var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta);
            var editor = Prvky(okno).OfType<DevExpress.XtraEditors.BaseEdit>()
                .Single(x => ((x as AXTextEdit)?.AXComponent ?? (x as AXHledacekEdit)?.AXComponent)?.FieldName == pole);
            editor.Focus();
            editor.Text = text;
            editor.DoValidate();
            SpustenyDesktop.Pumpuj(300);
        }

        private static IEnumerable<Control> Prvky(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Prvky));
    }
}
