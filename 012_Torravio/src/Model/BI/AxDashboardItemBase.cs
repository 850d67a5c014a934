/*
 * Name, description and title shared by dashboard items.
 */
namespace Torravio.Model.BI
{
    public class AXDashboardItemBase
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
    }
}
