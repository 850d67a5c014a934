/*
 * Lists the available swipe actions and runs the one named by a caption on an item.
 */
using System.Threading.Tasks;

namespace Torravio.Mobile
{
    public interface ISwipeActionListener
    {
        SwipeActionDescription[] Actions { get; }
        Task DoSwipeAction(string caption, object item, bool doubleclick = false);
    }
}
