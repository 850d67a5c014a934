// Stand-in for DevExpress.Utils.FlyoutPanel (DevExpress isn't served): a panel shown over its owner control
// when the code asks, and hidden again.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum PopupToolWindowAnchor { Manual, TopLeft, TopRight, Top, Bottom, Left, Right, Center }

    public class FlyoutPanelOptions
    {
        public PopupToolWindowAnchor AnchorType { get; set; }
        public bool CloseOnOuterClick { get; set; }
        public int HorzIndent { get; set; }
        public int VertIndent { get; set; }
    }

    public class FlyoutPanelButtonOptions
    {
        public int ButtonPanelHeight { get; set; }
    }

    public class FlyoutPanel : Panel, System.ComponentModel.ISupportInitialize, IMessageFilter
    {
        private bool beak;

        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public FlyoutPanel()
        {
            Visible = false;
            BorderStyle = BorderStyle.FixedSingle;
        }

        public Control OwnerControl { get; set; }

        public FlyoutPanelOptions Options { get; } = new FlyoutPanelOptions();

        public FlyoutPanelButtonOptions OptionsButtonPanel { get; } = new FlyoutPanelButtonOptions();

        public bool IsPopupOpen => Visible;

        /// <summary>Shows the panel over the owner control's form at the anchor's corner.</summary>
        public void ShowPopup()
        {
            Control host = OwnerControl?.FindForm() ?? OwnerControl;
            if (host != null && Parent != host)
                host.Controls.Add(this);
            if (OwnerControl != null && host != null)
            {
                Point origin = host.PointToClient(OwnerControl.PointToScreen(Point.Empty));
                Location = new Point(origin.X + Options.HorzIndent, origin.Y + Options.VertIndent);
            }
            Visible = true;
            BringToFront();
            beak = false;
            Application.RemoveMessageFilter(this);
            Application.AddMessageFilter(this);
        }

        /// <summary>A mouse button pressed outside the shown panel hides it once the click is handled, as the library hides its beak
        /// form (OptionsBeakPanel.CloseOnOuterClick, on by default) and a panel with Options.CloseOnOuterClick.</summary>
        public bool PreFilterMessage(ref Message m)
        {
            if ((m.Msg == 0x201 || m.Msg == 0x204) && Visible && IsHandleCreated && (beak || Options.CloseOnOuterClick)
                && !(FromHandle(m.HWnd) is Control c && (c == this || Contains(c))))
                BeginInvoke((MethodInvoker)HidePopup);
            return false;
        }

        public void HidePopup()
        {
            Visible = false;
            Application.RemoveMessageFilter(this);
        }

        public void HidePopup(bool immediate) => HidePopup();

        public void ShowPopup(bool immediate) => ShowPopup();

        public void ShowBeakForm() => ShowPopup();

        /// <summary>Shows the panel at a screen point (no beak is drawn), not at the anchor.</summary>
        public void ShowBeakForm(System.Drawing.Point point)
        {
            ShowPopup();
            beak = true;
            if (Parent != null) Location = Parent.PointToClient(point);
        }

        public void HideBeakForm() => HidePopup();
    }

    /// <summary>The content area of a flyout panel.</summary>
    public class FlyoutPanelControl : Panel, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public FlyoutPanel FlyoutPanel { get; set; }

        public new XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
    }
}
