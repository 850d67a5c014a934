/*
 * Code-behind that loads the page's XAML layout, compiled at build time as the XamlCompilation
 * attribute requests, when the page is created.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage
    {
        public SettingPage()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {

        }
    }
}
