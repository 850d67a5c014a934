/*
 * Code-behind for a Xamarin.Forms page whose content is declared in XAML.
 */
using System.ComponentModel;

using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            // Loads the XAML layout; named controls are null until this runs.
            InitializeComponent();
        }
    }
}
