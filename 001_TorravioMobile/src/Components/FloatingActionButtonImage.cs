/*
 * A round floating button, 60 units square with a corner radius of 30 so it draws as a circle. It
 * shows one glyph from the solid icon font and re-raises Clicked as ItemTapped.
 */
using System;

using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    public class FloatingActionButtonImage : Button
    {
        /// <summary>
        /// The empty default handler keeps the event non-null when nothing subscribes.
        /// </summary>
        public event EventHandler ItemTapped = delegate { };
        public FloatingActionButtonImage ()
        {
            this.Initialize();
        }

        public void Initialize()
        {
            this.VerticalOptions = LayoutOptions.EndAndExpand;
            this.WidthRequest = 60;
            this.HeightRequest = 60;
            this.CornerRadius = 30;
            this.Text = "\uF067";
            this.FontSize = 24;
            this.FontFamily = AppShell.AwesomeFontFamilySolid;
            this.HorizontalOptions = LayoutOptions.EndAndExpand;
            this.Clicked  += FloatingActionButtonImage_Clicked; ;
        }

        void FloatingActionButtonImage_Clicked(object sender, EventArgs e)
        {
            ItemTapped?.Invoke(this, new EventArgs());
        }
    }
}
