/*
 * Tests that a ribbon with page reordering enabled moves a page when its header is dragged onto
 * another. A subclass replays a left-button drag through the protected mouse handlers. The ribbon
 * is shown in a real window, and messages are pumped so its view info has header bounds. The first
 * header is then dragged to the centre of the third, and the test checks the new page order.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using Torravio.Win.Ribbon;
using Xunit;

namespace Torravio.Tests.Win
{
    /// <summary>The framework ribbon lets the user drag a page header to another place.</summary>
    [Collection("SupervisorCore")]
    public class AXRibbonControlTests
    {
        /// <summary>
        /// Exists only to reach the protected mouse handlers of the ribbon.
        /// </summary>
        private class DraggedRibbon : AXRibbonControl
        {
            /// <summary>
            /// Press at from, a single move to to with click count 0, then release at to.
            /// </summary>
            public void Drag(Point from, Point to)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
            }
        }

        /// <summary>
        /// Uses integer division, so Rectangle(10, 0, 61, 20) gives (40, 10).
        /// </summary>
        private static Point Centre(Rectangle r) => new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);

        [Fact]
        public void APageHeaderDraggedOntoAnotherMovesThePageThere()
        {
            using (var window = new Form { Width = 600, Height = 200 })
            {
                var ribbon = new DraggedRibbon { AllowPageReorder = true };
                window.Controls.Add(ribbon);
                ribbon.Pages.Add(new RibbonPage("Doklady"));
                ribbon.Pages.Add(new RibbonPage("Sklad"));
                ribbon.Pages.Add(new RibbonPage("Účetnictví"));
                // Showing the window and pumping messages gives the header bounds their values
                // before the drag reads them.
                window.Show();
                Application.DoEvents();

                ribbon.Drag(Centre(ribbon.ViewInfo.GetPageHeaderBounds(ribbon.Pages[0])), Centre(ribbon.ViewInfo.GetPageHeaderBounds(ribbon.Pages[2])));
                Application.DoEvents();

                // The first page ends up last, and the other two each move one place left.
                Assert.Equal(new[] { "Sklad", "Účetnictví", "Doklady" }, ribbon.Pages.Select(p => p.Text));
            }
        }
    }
}
