using Torravio.Framework.Application;

namespace Torravio.Win.Controls
{
    public partial class AXMemoEdit
    {
        /// <summary>
        /// Applies the component's current display settings to the memo: a border only when the component
        /// asks for one (BorderVisible). A memo takes free text, so it has no input mask. Written from its
        /// callers (on binding, and on a reset or a BorderVisible change).
        /// </summary>
        private void ApplyMask()
        {
            if (AXComponent is AXControl control)
            {
                BorderStyle = control.BorderVisible ? DevExpress.XtraEditors.Controls.BorderStyles.Default : DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            }
        }
    }
}
