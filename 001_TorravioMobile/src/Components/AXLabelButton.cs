/*
 * A Label styled as a 20x20 icon placed at the end of its layout. A tap on it raises ItemTapped,
 * so it works as a button while still rendering as text.
 */
using System;
using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    public class AXLabelButton : Label
    {
        /// <summary>
        /// The empty default handler keeps the event non-null before anyone subscribes.
        /// </summary>
        public event EventHandler ItemTapped = delegate { };
        public AXLabelButton()
        {
            this.Initialize();   
        }
        public void Initialize()
        {
            this.VerticalOptions = LayoutOptions.EndAndExpand;
            this.WidthRequest = 20;
            this.HeightRequest = 20;
            this.FontFamily = AppShell.AwesomeFontFamilySolid;
            this.HorizontalOptions = LayoutOptions.EndAndExpand;
            this.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(OnLabelClicked)
            });
        }
        void OnLabelClicked()
        {
            ItemTapped?.Invoke(this, new EventArgs());
        }
    }
}
