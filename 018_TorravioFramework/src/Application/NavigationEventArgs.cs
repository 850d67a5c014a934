/*
 * Carries the kind of navigation for a navigation event.
 */
namespace Torravio.Framework.Application
{
    public class NavigationEventArgs
    {
        public AXListDataSource.NavigationTypeEnum NavigationType;
    }
}
