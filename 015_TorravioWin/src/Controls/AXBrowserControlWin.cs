/*
 * Shows the string data of an AXDataComponent as HTML in a WinForms web browser. Assigning
 * AXComponent renders the current data into DocumentText and subscribes to DataChanged so later
 * changes re-render the page. Assigning null, or disposing, detaches that handler.
 */
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;

namespace Torravio.Win.Controls
{
    public class AXBrowserControlWin : System.Windows.Forms.WebBrowser, IAXControl
    {
        public void BeginDataUpdate()
        {
            SuspendLayout();
        }
        public void EndDataUpdate()
        {
            ResumeLayout();
        }
        Torravio.Framework.Application.AXDataComponent _AXComponent;
        public Torravio.Framework.Application.AXDataComponent AXComponent
        {
            get
            {
                return _AXComponent;
            }
            set
            {
                // Reassigning the same component returns early, so the handler is not subscribed
                // twice and the page is not reloaded.
                if (_AXComponent == value)
                {
                    return;
                }
                if (_AXComponent != null)
                {
                    _AXComponent.DataChanged -= _AXComponent_DataChanged;
                }
                _AXComponent = value;
                if (_AXComponent != null)
                {
                    // Data is rendered before subscribing, so the page reflects the component
                    // immediately instead of waiting for the first DataChanged.
                    SetData();
                    _AXComponent.DataChanged += _AXComponent_DataChanged;
                }
            }
        }

        public AXLayoutItemControl LayoutItem
        {
            get; set;
        }
        protected override void Dispose(bool disposing)
        {
            LayoutItem = null;
            // Going through the setter unhooks DataChanged from the old component.
            AXComponent = null;
            base.Dispose(disposing);
        }
        private void _AXComponent_DataChanged(object sender, System.EventArgs e)
        {
            SetData();
        }
        void SetData()
        {
            // Non-string data, including null, and a missing component all set DocumentText to
            // null rather than formatting the object.
            if ((AXComponent != null) && (AXComponent.Data is string))
            {
                DocumentText = (string)AXComponent.Data;
            }
            else
            {
                DocumentText = null;
            }
        }
        bool _Shown = false;
        public void AfterShown()
        {
            IsShown = true;
        }
        public bool IsShown
        {
            get
            {
                return _Shown;
            }
            set
            {
                _Shown = value;
            }
        }
    }
}
