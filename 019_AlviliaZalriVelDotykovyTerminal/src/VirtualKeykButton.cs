/*
 * Shows a pressed key as highlighted for 200 ms after each click, then returns it to normal.
 * OnClick starts the timer, and the custom view info keeps the hot state only while the timer
 * runs, so a pointer resting on the button does not keep it highlighted. The timer's tick resets
 * the state and repaints.
 */
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class VirtualKeykButton : SimpleButton
    {
        internal System.Windows.Forms.Timer Timer = new System.Windows.Forms.Timer();
        public VirtualKeykButton()
            : base()
        {
            Timer.Interval = 200;
            Timer.Tick += Timer_Tick;
        }

        private void Timer_Tick(object sender, System.EventArgs e)
        {
            Timer.Enabled = false;
            ViewInfo.State = ObjectState.Normal;
            Refresh();
        }

        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            // A click handler can dispose the button, as a keyboard rebuild does, so the timer is
            // started only if it still exists.
            if (!IsDisposed)
            {
                Timer.Enabled = true;
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Timer.Dispose();
            }

            base.Dispose(disposing);
        }
        protected override BaseStyleControlViewInfo CreateViewInfo()
        {
            return new CustomCheckButtonViewInfo(this);
        }

    }
    public class CustomCheckButtonViewInfo : SimpleButtonViewInfo
    {
        public CustomCheckButtonViewInfo(SimpleButton owner)
            : base(owner)
        {
        }
        /// <summary>
        /// Hot is shown only while the owner's timer runs; every other state is computed as usual.
        /// </summary>
        protected override ObjectState CalcButtonState(EditorButtonObjectInfoArgs buttonInfo, ObjectState state)
        {
            if (state == ObjectState.Hot)
            {

                if (((VirtualKeykButton)OwnerControl).Timer.Enabled)
                    return ObjectState.Hot;
                else
                    return ObjectState.Normal;
            }
            else
                return base.CalcButtonState(buttonInfo, state);
        }
    }
}
