using Xamarin.Forms;


namespace Torravio.Mobile
{
    /// <summary>
    /// trochu az moc formalni predstava swipe action
    /// </summary>
    public class SwipeActionDescription
    {
        public string Image { get; set; }
        public string Caption { get; set; }
        /// <summary>
        /// Defaults to the app's primary color when not set.
        /// </summary>
        public Color BackgroundColor { get; set; } = AppShell.PrimaryColor;

        /// <summary>
        /// Identifies which swipe action was chosen.
        /// </summary>
        public string Id { get; set; }
    }
}
