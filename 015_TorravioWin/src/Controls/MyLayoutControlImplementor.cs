/*
 * Implementor handed to a DevExpress layout control so that the layout builds this project's own
 * types. Items become AXLayoutItemControl, tabbed groups become AXTabbedControlGroup and groups
 * become AXLayoutGroup. The focus helper is created as an AXFocusHelper on first read. Dispose
 * disposes that helper and clears the field, so a later read creates a new one.
 */
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Helpers;
using System;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using DevExpress.Utils;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    public sealed class MyLayoutControlImplementor : LayoutControlImplementor, IDisposable
    {
        public MyLayoutControlImplementor(ILayoutControlOwner owner) : base(owner)
        {
        }


        public override BaseLayoutItem CreateLayoutItem(LayoutGroup parent)
        {
            // A LayoutControlGroup parent is passed to the item's parented constructor. Any other
            // parent gets an unparented item.
            if (parent is LayoutControlGroup)
            {
                return new AXLayoutItemControl(parent as LayoutControlGroup);
            }
            return new AXLayoutItemControl();
        }

        public override TabbedGroup CreateTabbedGroup(LayoutGroup parent)
        {
            return new AXTabbedControlGroup(parent);
        }

        public override LayoutGroup CreateLayoutGroup(LayoutGroup parent)
        {
            return new AXLayoutGroup(parent);
        }

        private DevExpress.XtraLayout.Helpers.FocusHelperBase _FocusHelper;
        public override FocusHelperBase FocusHelper { 
            get {
                // Created lazily from castedOwner. A value assigned through the setter replaces it
                // and is what Dispose later disposes.
                if (_FocusHelper == null)
                {
                    _FocusHelper = new AXFocusHelper(castedOwner);
                }
                return _FocusHelper;
            } 
            set { _FocusHelper = value; }
        }

        public void Dispose()
        {
            ((IDisposable)_FocusHelper)?.Dispose();
            _FocusHelper = null;
            GC.SuppressFinalize(this);
        }
    }
}
