/*
 * Supplies the about screen: its title, the installed version from Essentials version tracking,
 * and a command that opens the vendor's website.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Torravio.Mobile.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public string Verze { get; set; }

        public AboutViewModel()
        {
            Title = "O programu";
            Verze=VersionTracking.CurrentVersion;
            OpenWebCommand = new Command(() => Device.OpenUri(new Uri("http://www.vendor.example")));

        }

        public ICommand OpenWebCommand { get; }
    }
}
