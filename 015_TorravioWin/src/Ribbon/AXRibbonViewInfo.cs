using System.Drawing;
using System.Linq;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.ViewInfo;

namespace Torravio.Win.Ribbon
{
    /// <summary>
    /// The framework ribbon's view info: its panel lays the groups out through MyRibbonPanelViewInfo, it
    /// tells where a page header is (for the reorder marker), how wide the ribbon must at least be, and what
    /// is at a point (an AXRibbonHitInfo). Written from its callers.
    /// </summary>
    public class AXRibbonViewInfo : RibbonViewInfo
    {
        public AXRibbonViewInfo(AXRibbonControl ribbon) : base(ribbon)
        {
        }

        protected override RibbonPanelViewInfo CreatePanelInfo()
        {
            return new MyRibbonPanelViewInfo(this);
        }

        /// <summary>The header bounds of the page, when the page's header is shown.</summary>
        public bool TryGetPageHeaderBounds(RibbonPage page, out Rectangle bounds)
        {
            bounds = GetPageHeaderBounds(page);
            return !bounds.IsEmpty;
        }

        /// <summary>The width all visible page headers need side by side.</summary>
        public int MinWidth
        {
            get { return Ribbon.Pages.Where(p => p.Visible).Select(GetPageHeaderBounds).Sum(r => r.Width); }
        }

        /// <summary>The page header's own button (the main window closes the page's task by it): a square at the header's right end.</summary>
        public override Rectangle GetPageButtonBounds(RibbonPage page)
        {
            Rectangle header = GetPageHeaderBounds(page);
            return header.IsEmpty || !((AXRibbonControl)Ribbon).IsMainForm ? Rectangle.Empty : new Rectangle(header.Right - 16, header.Top, 16, header.Height);
        }

        /// <summary>What is at the point, with whether it is the page header's own button.</summary>
        public override RibbonHitInfo CalcHitInfo(Point point)
        {
            RibbonHitInfo hit = base.CalcHitInfo(point);
            return new AXRibbonHitInfo { HitTest = hit.HitTest, Page = hit.Page, InPageButton = hit.Page != null && GetPageButtonBounds(hit.Page).Contains(point) };
        }
    }

    /// <summary>What is at a point of the framework ribbon; InPageButton tells a press on a page header's button.</summary>
    public class AXRibbonHitInfo : RibbonHitInfo
    {
        public bool InPageButton { get; set; }
    }
}
