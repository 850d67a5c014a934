/*
 * Layout item that hosts a pane container's control. Assigning PaneContainer places its
 * ThisControl in the item and names the item after the pane, and FormContainer is only stored.
 */
using DevExpress.XtraLayout;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    public class AXPaneLayoutItem : LayoutControlItem
    {
        private IAXPaneContainer _PaneContainer;

        public AXPaneLayoutItem()
        {
            this.Init();
        }



        /// <summary>
        /// The getter always returns false, so this item never shows a caption, whatever Init or a
        /// caller sets.
        /// </summary>
        public override bool TextVisible
        {
            get
            {
                return false;
            }
        }

        private void Init()
        {
            this.TextVisible = false;
        }

        public IAXPaneContainer PaneContainer
        {
            get
            {
                return _PaneContainer;
            }
            set
            {
                if (_PaneContainer == value)
                    return;

                _PaneContainer = value;
                // A null value sent to this setter throws here, because the value is stored and
                // then dereferenced.
                this.Control = _PaneContainer.ThisControl;
                this.Name = _PaneContainer.Pane.Name;
            }
        }

        public IAXFormContainer FormContainer { get; set; }
    }
}
