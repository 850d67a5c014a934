/*
 * Report control that prints as a PanelBrick and sets its BorderWidth to 0.1 after the base class
 * has copied its state into the brick.
 */
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;

namespace WindowsFormsApplication130
{
    [ToolboxItem(true)]
    public class Headline : XRControl
    {
        public Headline()
        {

        }

        protected override VisualBrick CreateBrick(VisualBrick[] childrenBricks)
        {
            return new PanelBrick(this);
        }

        protected override void PutStateToBrick(VisualBrick brick, PrintingSystemBase ps)
        {
            base.PutStateToBrick(brick, ps);
            ((PanelBrick)brick).BorderWidth = 0.1f;
        }
    }
}
