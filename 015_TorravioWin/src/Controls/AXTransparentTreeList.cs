using System;
using DevExpress.XtraTreeList;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// A tree list drawn on its parent's background (navigation trees, the site and filter browsers, the
    /// search popup of the main window). Written from its callers and derived classes.
    /// </summary>
    public class AXTransparentTreeList : TreeList
    {
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null)
                BackColor = Parent.BackColor;
        }

        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            if (Parent != null)
                BackColor = Parent.BackColor;
        }
    }
}
