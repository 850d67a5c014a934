using System.Linq;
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

        /// <summary>The name of the selected page, or null.</summary>
        public string SelectedTabPageName => SelectedTabPage?.Name;

        /// <summary>Selects the page with the caption (no change when none has it).</summary>
        public void UpdateSelectedPageByCaption(string caption)
        {
            var page = TabPages.FirstOrDefault(p => p.Text == caption);
            if (page != null)
                SelectedTabPage = page;
        }

        /// <summary>Selects the page with the name (no change when none has it).</summary>
        public void UpdateSelectedPageByName(string name)
        {
            var page = TabPages.FirstOrDefault(p => p.Name == name);
            if (page != null)
                SelectedTabPage = page;
        }
    }
}
