// Stand-in for DevExpress.Utils tool tips and hyperlink events (DevExpress isn't served): tips go to a
// WinForms ToolTip; GetActiveObjectInfo lets the code choose the text shown.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class HyperlinkClickEventArgs : EventArgs
    {
        public string Link { get; set; }
        public string Text { get; set; }
        public MouseEventArgs MouseArgs { get; set; }
    }

    public delegate void HyperlinkClickEventHandler(object sender, HyperlinkClickEventArgs e);

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo() { }
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
        public ToolTipControlInfo(object obj, string text, string title) : this(obj, text) => Title = title;

        public object Object { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public ToolTipIconType IconType { get; set; }
        public ToolTipType ToolTipType { get; set; }
    }

    public enum ToolTipType { Default, Standard, SuperTip, Flyout }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, object selectedObject, ToolTipControlInfo info, Point controlMousePosition)
        {
            SelectedControl = control; SelectedObject = selectedObject; Info = info; ControlMousePosition = controlMousePosition;
        }

        public Control SelectedControl { get; }
        public object SelectedObject { get; }
        public ToolTipControlInfo Info { get; set; }
        public Point ControlMousePosition { get; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>A form's component standing for the program's default tool tip controller (ToolTipController.DefaultController).</summary>
    public class DefaultToolTipController : Component
    {
        public DefaultToolTipController() { }

        public DefaultToolTipController(IContainer container) => container?.Add(this);

        public ToolTipController DefaultController => ToolTipController.DefaultController;

        /// <summary>Whether the tips may hold HTML text (Default leaves the controller's setting).</summary>
        public void SetAllowHtmlText(Control control, DefaultBoolean value)
        {
            if (value != DefaultBoolean.Default) DefaultController.AllowHtmlText = value == DefaultBoolean.True;
        }
    }

    public class ToolTipController : Component
    {
        public int ReshowDelay { get => tip.ReshowDelay; set => tip.ReshowDelay = value; }

        /// <summary>
        /// Sets one title for every tip of this controller, whatever the control, where DevExpress
        /// keeps a title for each control.
        /// </summary>
        public void SetTitle(Control control, string title) => tip.ToolTipTitle = title;

        /// <summary>
        /// Empty here: the super tip, and the icon type below, are dropped, while DevExpress shows
        /// them for the control.
        /// </summary>
        public void SetSuperTip(Control control, SuperToolTip superTip) { }

        public void SetToolTipIconType(Control control, ToolTipIconType type) { }

        private readonly ToolTip tip = new ToolTip();

        public ToolTipController() { }

        public ToolTipController(IContainer container) => container?.Add(this);

        public static ToolTipController DefaultController { get; } = new ToolTipController();

        public int InitialDelay { get => tip.InitialDelay; set => tip.InitialDelay = value; }

        public int AutoPopDelay { get => tip.AutoPopDelay; set => tip.AutoPopDelay = value; }

        public bool Active { get => tip.Active; set => tip.Active = value; }

        public ToolTipType ToolTipType { get; set; }

        /// <summary>
        /// Stored only: tips show as plain text, while DevExpress renders HTML tags in them when
        /// this is set.
        /// </summary>
        public bool AllowHtmlText { get; set; }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        /// <summary>Raised before a tip found by ShowFor is shown; the handler may change its text.</summary>
        public event ToolTipControllerBeforeShowEventHandler BeforeShow;

        public void SetToolTip(Control control, string text) => tip.SetToolTip(control, text);

        public void ShowHint(string text, Point location) => tip.Show(text, Form.ActiveForm, location);

        /// <summary>
        /// Only the text is shown here; the info's title, super tip and icon are ignored.
        /// </summary>
        public void ShowHint(ToolTipControlInfo info) => ShowHint(info.Text, Cursor.Position);

        public void HideHint() { foreach (Form f in Application.OpenForms) tip.Hide(f); }

        /// <summary>Asks the GetActiveObjectInfo handlers what the control shows at the point, and shows it.</summary>
        public void ShowFor(Control control, Point point)
        {
            var e = new ToolTipControllerGetActiveObjectInfoEventArgs(control, null, null, point);
            GetActiveObjectInfo?.Invoke(this, e);
            if (e.Info != null)
            {
                var show = new ToolTipControllerShowEventArgs(control, e.Info.Object, e.Info.Text);
                BeforeShow?.Invoke(this, show);
                // A Title set by a BeforeShow handler is not shown.
                tip.Show(show.ToolTip, control, point.X, point.Y + 16);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) tip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.Utils
{
    /// <summary>A mouse event a control raises as its Click/MouseDown, which a handler may mark handled.</summary>
    public class DXMouseEventArgs : System.Windows.Forms.MouseEventArgs
    {
        public DXMouseEventArgs(System.Windows.Forms.MouseButtons button, int clicks, int x, int y, int delta) : base(button, clicks, x, y, delta) { }

        public bool Handled { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>A click on a hyperlink in a grid cell.</summary>
    public class GridHyperlinkClickEventArgs : DevExpress.Utils.HyperlinkClickEventArgs
    {
    }
}
