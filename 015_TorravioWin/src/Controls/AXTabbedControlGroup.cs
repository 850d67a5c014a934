using DevExpress.XtraLayout;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// The tabbed group of the framework's layouts (LayoutKlasik creates it for every tabbed group; the
    /// pane's tabbed root is the first one with a tab header). Written from its callers.
    /// </summary>
    public class AXTabbedControlGroup : TabbedControlGroup
    {
        public AXTabbedControlGroup()
        {
        }

        /// <summary>A group (not a tabbed group) is taken as the new group's parent.</summary>
        public AXTabbedControlGroup(LayoutGroup parent)
            : base(parent as LayoutControlGroup)
        {
        }
    }
}
