// Stand-in for DevExpress.XtraEditors.ViewInfo, Drawing and Accessibility classes (DevExpress isn't served):
// the stand-in editors draw through WinForms, so these only name an editor's parts when it is registered.
namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo { }

    public class ButtonEditViewInfo : BaseEditViewInfo
    {
        private readonly System.Windows.Forms.Control owner, text;

        public ButtonEditViewInfo() { }

        internal ButtonEditViewInfo(System.Windows.Forms.Control owner, System.Windows.Forms.Control text)
        {
            this.owner = owner; this.text = text;
        }

        /// <summary>The text area, in the editor's coordinates.</summary>
        public System.Drawing.Rectangle GetTextBounds() => text?.Bounds ?? owner?.ClientRectangle ?? System.Drawing.Rectangle.Empty;
    }

    public class PopupContainerEditViewInfo : ButtonEditViewInfo { }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class BaseEditPainter { }

    public class ButtonEditPainter : BaseEditPainter { }
}

namespace DevExpress.Accessibility
{
    public class BaseAccessible { }

    public class ButtonEditAccessible : BaseAccessible { }
}
