/*
 * Panel view info that builds caption-less group view infos. When the ribbon shows tabs in the
 * caption, it moves the content top down to the caption height.
 */
using System.Drawing;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.ViewInfo;

namespace Torravio.Win.Ribbon
{
    public class MyRibbonPanelViewInfo : RibbonPanelViewInfo
    {
        public MyRibbonPanelViewInfo(RibbonViewInfo viewInfo)
            : base(viewInfo) { }

        protected override RibbonPageGroupViewInfo CreateGroupViewInfo(RibbonPageGroup group)
        {
            return new MyRibbonPageGroupViewInfo(ViewInfo, group);
        }

        protected override Rectangle CalcContentBounds()
        {
            // The cast throws if the ribbon is not an AXRibbonControl. Only the Y of the base
            // bounds is replaced.
            if (((AXRibbonControl)ViewInfo.Ribbon).TabsInCaption)
            {
                var r = base.CalcContentBounds();
                return new Rectangle(r.X, ViewInfo.Caption.Bounds.Height, r.Width, r.Height);
            }
            return base.CalcContentBounds();
        }
    }
}
