using Torravio.Framework;

namespace Alvilia.Win
{
    /// <summary>A navigation control (side tree, hamburger menu) that asks the main window to open a task.</summary>
    public interface IAXNavigation
    {
        event IAXNavigationHandler Navigated;
    }

    public delegate void IAXNavigationHandler(object sender, IAXNavigationEventArgs e);

    /// <summary>The task chosen in a navigation control, with the serialization and parameters it opens with.</summary>
    public class IAXNavigationEventArgs : System.EventArgs
    {
        public IAXTask SelectedTask { get; set; }

        public IAXSerialization SelectedSerialization { get; set; }

        public string Parameters { get; set; }

        /// <summary>The form the navigation opened (set by the container that ran the task).</summary>
        public AXForm Form { get; set; }
    }
}
