// Stand-in for DevExpress.XtraEditors.ViewInfo, Drawing and Accessibility classes (DevExpress isn't served):
// the stand-in editors draw through WinForms, so these only name an editor's parts when it is registered.
namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo { }

    public class ButtonEditViewInfo : BaseEditViewInfo { }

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
