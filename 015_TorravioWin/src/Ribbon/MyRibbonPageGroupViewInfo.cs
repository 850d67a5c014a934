/*
 * Page group view info that draws every group without its caption. MyRibbonPanelViewInfo creates
 * one for each group.
 */
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;

namespace Torravio.Win.Ribbon
{
    public class MyRibbonPageGroupViewInfo : RibbonPageGroupViewInfo
    {
        public MyRibbonPageGroupViewInfo(RibbonViewInfo viewInfo, RibbonPageGroup group)
            : base(viewInfo, group) { }

        protected override GroupObjectInfoArgs SetupDrawArgs()
        {
            GroupObjectInfoArgs args = base.SetupDrawArgs();
            var _viewInfo = args.Tag as MyRibbonPageGroupViewInfo;
            var _ribbon = Ribbon ?? _viewInfo.ViewInfo.Manager.Ribbon;
            // Starts from the base draw arguments and turns off only the caption.
            args.ShowCaption = false;
            return args;
        }

        /// <summary>
        /// The base ribbon viewed as AXRibbonControl; null when it is another type.
        /// </summary>
        protected AXRibbonControl Ribbon { get { return base.Ribbon as AXRibbonControl; } }
    }
}
