// Stand-in for DevExpress.Utils behaviors and drag-and-drop events (DevExpress isn't served): the components a
// form declares for dragging rows between its views. The stand-in's views are not dragged, so nothing is raised.
using System.ComponentModel;

namespace DevExpress.Utils.Behaviors
{
    public class BehaviorManager : Component
    {
    }
}

namespace DevExpress.Utils.DragDrop
{
    public class DragDropEvents : Component
    {
    }

    /// <summary>The end of a drag-and-drop.</summary>
    public class EndDragDropEventArgs : System.EventArgs
    {
    }
}
