/*
 * A DevExpress text editor for touch screens that turns every left-button press on its text box,
 * focused or not, into focus plus select-all and also sends a Ctrl+A keystroke.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class DotykackaTextEdit : TextEdit
    {
        public DotykackaTextEdit()
        {
        }

        protected override bool OnMaskBoxPreWndProc(ref Message msg)
        {
            const int WM_LBUTTONDOWN = 0x0201;
            if (msg.Msg == WM_LBUTTONDOWN)
            {
                MaskBox.Focus();
                SelectAll();
                SendKeys.Send("^a");
                return true;
            }
            return base.OnMaskBoxPreWndProc(ref msg);
        }
    }
}
