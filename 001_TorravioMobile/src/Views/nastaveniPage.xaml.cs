/*
 * A settings page bound to the shared SupervisorMobile.Nastaveni object. Saving persists those
 * settings and swaps the main page for a new LoginPage. A second button pushes a ScannerPage whose
 * callback, nactiqr, decrypts the scanned text with the stored Heslo and fills in the connection
 * fields.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Torravio.Framework;
using Alvilia.Aplikace;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class nastaveniPage : ContentPage
    {
        public nastaveniPage()
        {
            InitializeComponent();

            BindingContext = SupervisorMobile.Nastaveni;
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            SupervisorMobile.Nastaveni.Ulozit();
            Application.Current.MainPage = new LoginPage();
        }
        private void nactiqr(string qr)
        {
            try
            {

                // Only the last line of a multi-line scan is kept, so "header" + NewLine +
                // "payload" becomes "payload".
                qr = qr.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None).LastOrDefault();

                string[] parametry = SupervisorKlasikCore.Decrypt(qr, SupervisorMobile.Nastaveni.Heslo).Split(';');

                // Fields at indexes 2 and 3 are ignored, and a result with fewer than five fields
                // leaves the settings unchanged.
                if (parametry.Length >= 5)
                {
                    SupervisorMobile.Nastaveni.Server = parametry[0];
                    SupervisorMobile.Nastaveni.Databaze = parametry[1];
                    SupervisorMobile.Nastaveni.Uzivatel = parametry[4];
                }
            }
            catch (Exception e)
            {
                SupervisorCore.ShowDialogMessage(e.Message);
            }
        }
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            Shell.Current.Navigation.PushAsync(new ScannerPage(nactiqr));
        }
    }
}
