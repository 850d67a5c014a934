/*
 * Menu button tied to a viewer control. Assigning a different View raises the OnViewChanged hook
 * for subclasses.
 */
using Torravio.Framework.Core;

namespace Torravio.Framework.Application
{
    public class AXGridMenuButtonItem : AXButtonDataField
    {
        private AXViewerControl _View;

        public AXGridMenuButtonItem(AXForm form) : base(form, null)
        {
        }

        public virtual AXViewerControl View
        {
            get
            {
                return _View;
            }
            set
            {
                // Assigning the same reference returns early, so OnViewChanged is not raised.
                if (_View == value)
                {
                    return;
                }
                _View = value;
                OnViewChanged();
            }
        }

        protected virtual void OnViewChanged()
        {
        }
    }
}
