// Stand-in for DevExpress.XtraBars.Ribbon.RadialMenu (DevExpress isn't served): a popup menu of the same items,
// shown as a plain drop-down list instead of a ring.
using System.Drawing;

namespace DevExpress.XtraBars.Ribbon
{
    public class RadialMenu : PopupMenu
    {
        public RadialMenu(BarManager manager) : base(manager) { }

        /// <summary>The image in the ring's centre (kept; the list shows none).</summary>
        public Image Glyph { get; set; }

        /// <summary>Shows the menu at a screen point; the ring's expanded state has no list counterpart.</summary>
        public void ShowPopup(Point screenPoint, bool expanded) => ShowPopup(screenPoint);
    }
}
