/*
 * Xamarin.Forms page with no code-side logic; its content comes from the paired XAML.
 */
using Torravio.Mobile.ViewModels;
using System.ComponentModel;
using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    public partial class LostInternetPage : ContentPage
    {
        public LostInternetPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
