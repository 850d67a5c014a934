/*
 * Displays the text of an AXLabelControl in a DevExpress label. The AXComponent setter moves the
 * DataChanged and ObjectChanged subscriptions from the old component to the new one and then
 * refreshes Text. Both events route to the same SetData. A component that is not an AXLabelControl
 * is accepted, but Text is left unchanged.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;

using Torravio.Framework.Application;
using Torravio.Win.Interfaces;

namespace Torravio.Win.Controls
{
    public class AXLabelWinControl : LabelControl, IAXControl
    {
        Torravio.Framework.Application.AXDataComponent _XComponent;
        public AXLayoutItemControl LayoutItem
        {
            get; set;
        }
        public virtual void AfterShown()
        {
            IsShown = true;
        }
        public bool IsShown
        {
            get;
            set;
        }
        public AXDataComponent AXComponent
        {
            get
            {
                return _XComponent;
            }
            set
            {
                // Assigning the same instance exits early, so the handlers are not attached twice.
                if (_XComponent == value)
                {
                    return;
                }
                if (_XComponent != null)
                {
                    _XComponent.DataChanged -= value_DataChanged;
                    _XComponent.ObjectChanged -= _XComponent_ObjectChanged;
                }
                _XComponent = value;
                if (_XComponent != null)
                {
                    _XComponent.DataChanged += value_DataChanged;
                    _XComponent.ObjectChanged += _XComponent_ObjectChanged;
                }
                // This also runs when the new component is null. SetData then keeps the last Text,
                // because null is not an AXLabelControl.
                SetData();
            }
        }

        private void _XComponent_ObjectChanged(object sender, Framework.IAXObjectChangedEventArgs e)
        {
            SetData();
        }

        private void value_DataChanged(object sender, System.EventArgs e)
        {
            SetData();
        }
        private void SetData()
        {
            // Text is only ever written from GetText of an AXLabelControl. Other component types
            // never clear or change it.
            if (AXComponent is AXLabelControl)
            {
                Text = ((AXLabelControl)AXComponent).GetText();
            }
        }
        public AXLabelWinControl()
        {

        }
        public void BeginDataUpdate()
        {
            SuspendLayout();
        }

        public void EndDataUpdate()
        {
            ResumeLayout();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LayoutItem = null;
                // The component is detached through the setter only when disposing is true, so its
                // events stop reaching this label.
                AXComponent = null;
            }
            base.Dispose(disposing);
        }
    }
}
