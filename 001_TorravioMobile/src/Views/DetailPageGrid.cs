using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    /// <summary>
    /// The root grid of the detail screens (tabs with floating action buttons laid over them).
    /// </summary>
    public class DetailPageGrid : Grid
    {
    }
}
