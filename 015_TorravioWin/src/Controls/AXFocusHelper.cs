using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Helpers;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// The focus helper of the framework's layouts (MyLayoutControlImplementor makes it): moves the focus
    /// back to the previous editor of the layout, as LayoutKlasik does for the left arrow at the start of a
    /// text. Written from its callers.
    /// </summary>
    public class AXFocusHelper : FocusHelperBase
    {
        public AXFocusHelper(LayoutControl owner) : base(owner)
        {
        }

        /// <summary>Focuses the editor before the focused one in the layout's tab order.</summary>
        public void FocusPrevious()
        {
            Control current = Owner?.Controls.Cast<Control>().FirstOrDefault(c => c.ContainsFocus);
            if (current != null)
            {
                Owner.SelectNextControl(current, false, true, true, false);
            }
        }
    }
}
