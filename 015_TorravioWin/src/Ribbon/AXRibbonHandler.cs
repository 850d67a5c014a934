using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon.Handler;

namespace Torravio.Win.Ribbon
{
    /// <summary>
    /// The framework ribbon's mouse handler: a click on a page header's button raises the ribbon's
    /// PageButtonClick for that page. Written from its callers.
    /// </summary>
    public class AXRibbonHandler : RibbonHandler
    {
        public AXRibbonHandler(AXRibbonControl ribbon) : base(ribbon)
        {
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && Ribbon.CalcHitInfo(e.Location) is AXRibbonHitInfo hit && hit.InPageButton && hit.Page != null)
            {
                ((AXRibbonControl)Ribbon).RaisePageButtonClick(hit.Page);
            }
        }
    }
}
