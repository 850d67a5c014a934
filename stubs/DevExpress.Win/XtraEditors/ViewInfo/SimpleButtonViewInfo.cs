// Stand-in for the view info of DevExpress.XtraEditors.SimpleButton (DevExpress isn't served): the state
// (normal, hot, pressed) the button is drawn in, worked out by CalcButtonState as the mouse comes, presses
// and goes; a derived view info may change what state a button shows.
namespace DevExpress.Utils.Drawing
{
    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    using DevExpress.Utils.Drawing;
    using DevExpress.XtraEditors.Drawing;

    public class BaseStyleControlViewInfo
    {
        public BaseStyleControlViewInfo(System.Windows.Forms.Control owner) => OwnerControl = owner;

        public System.Windows.Forms.Control OwnerControl { get; }

        public ObjectState State { get; set; }

        /// <summary>The state the control shows for the mouse state it is in.</summary>
        internal virtual ObjectState CalcState(ObjectState state) => state;
    }

    public class SimpleButtonViewInfo : BaseStyleControlViewInfo
    {
        public SimpleButtonViewInfo(SimpleButton owner) : base(owner) { }

        protected virtual ObjectState CalcButtonState(EditorButtonObjectInfoArgs buttonInfo, ObjectState state) => state;

        internal override ObjectState CalcState(ObjectState state) => CalcButtonState(null, state);
    }
}
