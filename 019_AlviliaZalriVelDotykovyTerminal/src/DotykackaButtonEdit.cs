/*
 * A DevExpress button editor for touch screens: a tap on its text box while that box is unfocused
 * focuses it and selects all the text instead of only placing the caret.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class DotykackaButtonEdit : ButtonEdit
    {
        public DotykackaButtonEdit()
        {
        }

        protected override bool OnMaskBoxPreWndProc(ref Message msg)
        {
            const int WM_LBUTTONDOWN = 0x0201;
            if (msg.Msg == WM_LBUTTONDOWN && !MaskBox.Focused)
            {
                MaskBox.Focus();
                SelectAll();
                return true;
            }
            return base.OnMaskBoxPreWndProc(ref msg);
        }
    }
}
