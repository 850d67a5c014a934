/*
 * Report label whose CreateBrick override returns a HyperlinkBrick built from this control,
 * ignoring childrenBricks.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Torravio.Framework
{
    public class XRHyperlink : XRLabel
    {
        protected override VisualBrick CreateBrick(VisualBrick[] childrenBricks)
        {
            return new HyperlinkBrick(this);
        }
    }
}
