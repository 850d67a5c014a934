// Stand-in for DevExpress.Utils.ToolTipControllerShowEventArgs (DevExpress isn't served): what a tool tip is about to
// show; a BeforeShow handler may change the text or title.
using System;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public ToolTipControllerShowEventArgs(Control selectedControl, object selectedObject, string toolTip)
        {
            SelectedControl = selectedControl;
            SelectedObject = selectedObject;
            ToolTip = toolTip;
        }

        public Control SelectedControl { get; }

        public object SelectedObject { get; }

        public string ToolTip { get; set; }

        public string Title { get; set; }
    }

    public delegate void ToolTipControllerBeforeShowEventHandler(object sender, ToolTipControllerShowEventArgs e);
}
