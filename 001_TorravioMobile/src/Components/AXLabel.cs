/*
 * Label whose text colour follows its background colour, switching each time BackgroundColor
 * changes.
 */
namespace Torravio.Mobile.Components
{
    using Xamarin.Forms;
    using Xamarin.Essentials;
    using System.Runtime.CompilerServices;

    public class AXLabel : Label
    {

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(BackgroundColor))
            {
                // White text only on the four AppShell colours compared here; any other
                // background, including the default, gets black text.
                if (this.BackgroundColor == AppShell.RedColor || this.BackgroundColor == AppShell.GreenColor || this.BackgroundColor == AppShell.BlueColor || this.BackgroundColor == AppShell.OrangeColor)
                {
                    this.TextColor = Color.White;
                }
                else
                {
                    this.TextColor = Color.Black;
                }
            }
        }
    }
}
