using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// A tree list drawn on its parent's background, used as a navigation list (navigation trees, the site
    /// and filter browsers, the search popup of the main window): the node under the mouse can take the
    /// focus, and a click on a node can open or close it. Written from its callers and derived classes.
    /// </summary>
    public class AXTransparentTreeList : TreeList
    {
        public AXTransparentTreeList()
        {
        }

        protected AXTransparentTreeList(object ignore)
            : base(ignore)
        {
        }

        /// <summary>A click on a node with children opens it, or closes it when it is open.</summary>
        public bool ExpandNodeWhenClicked { get; set; }

        /// <summary>Background of the focused node; null keeps the look's own focus colour.</summary>
        public Color? FocusedColor { get; set; }

        /// <summary>The node under the mouse becomes the focused one.</summary>
        public bool FocusNodeOnMouseOver { get; set; }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (FocusNodeOnMouseOver)
            {
                var node = CalcHitInfo(e.Location).Node;
                if (node != null && FocusedNode != node)
                    FocusedNode = node;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (ExpandNodeWhenClicked && e.Button == MouseButtons.Left)
            {
                var hit = CalcHitInfo(e.Location);
                // The expand button opens and closes the node by itself.
                if (hit.Node != null && hit.Node.HasChildren && hit.HitInfoType != HitInfoType.Button)
                    hit.Node.Expanded = !hit.Node.Expanded;
            }
        }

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
