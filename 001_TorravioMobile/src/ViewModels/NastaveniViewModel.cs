/*
 * Holds the connection and login settings shown on the settings screen. The constructor reads six
 * values from the preferences service, with non-empty defaults for server and PIN, and Ulozit
 * writes the same six keys back. The bound properties raise change notifications. UserName,
 * Password, Heslo and the two document flags are neither loaded nor saved here.
 * SupervisorMobile.Nastaveni shares one instance across the app.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using Torravio.Mobile.Services;

namespace Torravio.Mobile.ViewModels
{
    public class NastaveniViewModel : BaseViewModel
    {
        // The settings go through the app's preferences service: Essentials' Preferences needs its
        // platform part, which the device registers and a host replaces.
        static IPreferencesService Preferences => DependencyService.Get<IPreferencesService>();

        public NastaveniViewModel()
        {
            Title = "Nastavení aplikace";
            // Keys must match those in Ulozit. Until they are saved, Databaze and Uzivatel are
            // null, so JeVseNastaveno stays false on first run.
            Databaze = Preferences.Get("Databaze",null );
            Server = Preferences.Get("Server", "dbserver.example");
            Uzivatel = Preferences.Get("Uzivatel", null);
            PIN = Preferences.Get("PIN","1111");
            API = Preferences.Get("API", "");
            Firma = Preferences.Get("Firma", "");

            // Opens the install package address with the system launcher, which lets the user
            // fetch an updated build of the app.
            AktualizovatCommand = new Command(async () => await Launcher.OpenAsync(new Uri("https://storage.example/install/com.Vendor.ERP.apk")));

            UlozitCommand = new Command(() => Ulozit());
        }

        private string databaze;
        /// <summary>
        /// True only when database, server and user are all non-empty; PIN, API and Firma are not
        /// required. It raises no change notification of its own when those properties change.
        /// </summary>
        public bool JeVseNastaveno { get { return !String.IsNullOrEmpty(Databaze) && !String.IsNullOrEmpty(Server) && !String.IsNullOrEmpty(Uzivatel); } }
        public String Databaze {
            get { return databaze;  }
            set
            {
                databaze = value;
                OnPropertyChanged("Databaze");
            }
        }
        private string server;
        public String Server
        {
            get { return server; }
            set
            {
                server = value;
                OnPropertyChanged("Server");
            }
        }
        private string uzivatel;
        public String Uzivatel
        {
            get { return uzivatel; }
            set
            {
                uzivatel = value;
                OnPropertyChanged("Uzivatel");
            }
        }


        private string aPI;
        public String API
        {
            get { return aPI; }
            set
            {
                aPI = value;
                OnPropertyChanged("API");
            }
        }
        public String Heslo { get; set; }
        /// <summary>Stock documents are saved while their lines are entered (the app's screens read it).</summary>
        public bool UkladatPrubezneSkladoveDoklady { get; set; }
        /// <summary>Packed lines are inserted into the document as they are packed.</summary>
        public bool VkladatPrubezne { get; set; }
        public String PIN { get; set; }


        private string userName;
        public string UserName
        {
            get => userName;
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }

        public string Password { get; set; }
        private string firma;
        public string Firma
        {
            get => firma;
            set
            {
                firma = value;
                OnPropertyChanged("Firma");
            }
        }





        /// <summary>
        /// Persists only the six preference keys. The values take effect in the next
        /// NastaveniViewModel constructed, which reads them back.
        /// </summary>
        public void Ulozit()
        {
            Preferences.Set("Databaze", Databaze);
            Preferences.Set("Server", Server);
            Preferences.Set("Uzivatel", Uzivatel);
            Preferences.Set("PIN", PIN);
            Preferences.Set("API", API);
            Preferences.Set("Firma", Firma);

        }

        public ICommand AktualizovatCommand { get; }
        public ICommand UlozitCommand { get; }
    }
}
