/*
 * Adapts the shared supervisor to the mobile app. It loads the logged-in user's saved program
 * settings from a Serializace record into SupervisorKlasikCore.Nastaveni, matching XML property
 * elements to writable properties by reflection. It downloads and loads a per-licence user library
 * and appends it to the assembly list. It sends beeps, alerts, action sheets and loading
 * indicators to Acr.UserDialogs and DependencyService services, and reports logged exceptions to
 * App Center Crashes before base logging. When the user has mobile roles, it lets them pick one
 * from a sheet.
 */
using Acr.UserDialogs;
using Torravio.Framework;
using Torravio.Mobile.Components;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Alvilia.Aplikace;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Torravio.Mobile

{
    public class SupervisorMobile : SupervisorCore
    {
        private static Assembly _uzivatelskaKnihovna;
        /// <summary>
        /// This and the async variant both read the logged-in user's settings record and pass it to
        /// NastavNoveParametry, which returns without changes when there is no record.
        /// </summary>
        public static void NactiNastaveniProgramu()
        {
            NastavNoveParametry(DejUzivatelskeNastaveni());
        }

        public static async Task NactiNastaveniProgramuAsync()
        {
            NastavNoveParametry(await DejUzivatelskeNastaveniAsync());
        }

        /// <summary>
        /// This is created on the first read of Nastaveni and then reused by every later caller.
        /// </summary>
        static ViewModels.NastaveniViewModel nastaveni;
        public static ViewModels.NastaveniViewModel Nastaveni
        {
            get
            {
                if (nastaveni == null)
                    nastaveni = new ViewModels.NastaveniViewModel();
                return nastaveni;
            }
        }

        //uzivatele
        public override async Task<int?> GetUserRole(int oid)
        {
            // Only the user's roles marked Mobil are offered. Each is projected to an oid/name
            // pair so the sheet shows names and the chosen name maps back to an oid.
            var roles = Session.DefaultSession
                .Query<UzivatelVRoli>()
                .Where(u => u.Uzivatel.Oid == oid && u.Mobil)
                .Select(x => new { oid = x.Role.Oid, nazev = x.Role.Nazev }).ToList();
            if (roles.Any())
            {
                // The sheet returns the text of the pressed button. A text that matches no role
                // name, such as the cancel button's, makes FirstOrDefault give null. If two roles
                // share a name, the first one's oid wins.
                var result = await ActionSheetAsync("Výběr role", "storno", null, default, roles.Select(x => x.nazev).ToArray());

                return roles.FirstOrDefault(x=>x.nazev==result)?.oid;
            }
            // A user with no mobile roles gets the base class's choice.
            return await base.GetUserRole(oid);
        }

        /// <summary>
        /// Returns true only when a library name is licensed, the local file was missing and the
        /// download completed. An existing file, a null name or any exception gives false.
        /// </summary>
        public static bool StahniKnihovnu()
        {
            try
            {
                var nazev = LicenceUzivatele.Licence.NazevUzivatelskeKnihovny;
                var url = LicenceUzivatele.Licence.UrlProVerzi;
                if (nazev != null)
                {
                    // This builds the same path that DejUzivatelskouKnihovnu checks, so a file
                    // downloaded here is the one later loaded.
                    var knihovna = SupervisorKlasikCore.DejNazevUzivatelskeKnihovny(ApplicationVersion, JmenoUzivatelskeKnihovny, true);
                    if (!File.Exists(knihovna))
                    {
                        using (WebClient client = new WebClient())
                        {
                            // The library's address is built from the licence's version URL by
                            // replacing the application file name with "<nazev>.Core.dll".
                            var fileUrl = url.Replace("Torravio.application", $"{nazev}.Core.dll");
                            client.DownloadFile(fileUrl, knihovna);
                            return true;
                        }
                    }
                }
            }
            catch { }
            // Every exception from the lookup or download is swallowed and ends here.
            return false;
        }

        /// <summary>
        /// The beeping service is told whether a warning was passed at all (non-null), while an
        /// alert appears only for non-empty text. For example, BeepFalse() passes "", so the
        /// service gets true but no alert is shown.
        /// </summary>
        public static void Beep(int number = 1, string warning = null)
        {
            // GlobalInstance returns the single shared service instance. The null-conditional call
            // skips beeping when no platform registered one.
            DependencyService.Get<IBeeping>(DependencyFetchTarget.GlobalInstance)?.Beep(number, warning!=null);
            if(warning?.Length>0)
                Alert(warning); 
        }
        public static void BeepFalse(string warning = "") => Beep(1, warning);
        public static void BeepNotFound(Barcode barcode) => Beep(1, $"Kód {barcode.Code} v systému nenalezen.");
        public static void BeepException(Exception ex) => Beep(1, ex.Message);
        internal static void BeepMaxNabaleni(Produkt produkt) => Beep(1, $"Byl překročen požadovaný počet k nabalení produktu {produkt?.Nazev}.");


        /// <summary>
        /// Combined with ApplicationVersion to build the local file path of the user library.
        /// </summary>
        public static string JmenoUzivatelskeKnihovny { get;  set; }

        /// <summary>The app's service App registers.</summary>
        public static Services.TorravioService TorravioService => DependencyService.Get<Services.TorravioService>();
        /// <summary>
        /// The data space of the screen currently shown (the service's current detail model).
        /// </summary>
        public static DatovyProstor DataStore => TorravioService?.CurrentModel?.Item?.DatovyProstor;

        /// <summary>
        /// Loads the library only when the application supervisor's type is exactly
        /// SupervisorKlasikCore (a subclass does not match) and the file exists on disk. Otherwise
        /// it returns null.
        /// </summary>
        public static Assembly DejUzivatelskouKnihovnu()
        {
            if (ApplicationSupervisor?.GetType() == typeof(SupervisorKlasikCore))
            {
                string nazev = SupervisorKlasikCore.DejNazevUzivatelskeKnihovny(ApplicationVersion, JmenoUzivatelskeKnihovny, true);
                if (File.Exists(nazev))
                    return Assembly.LoadFile(new FileInfo(nazev).FullName);
            }
            return null;
        }
        /// <summary>
        /// The subfolder is created under the app's data directory on first use, so callers always
        /// get an existing folder.
        /// </summary>
        public override DirectoryInfo GetCommonDataFolder(string subfolder)
        {
            var folder = Path.Combine(FileSystem.AppDataDirectory, subfolder);
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            return new DirectoryInfo(folder);
        }
        public override IList<Assembly> GetAssemblies()
        {
            // The user library, when present, is appended to the base list so its types are
            // included with the rest.
            var result = base.GetAssemblies();
            var knihovna = DejUzivatelskouKnihovnu();
            if (knihovna != null)
            {
                result.Add(knihovna);
            }
            return result;
        }

        /// <summary>
        /// Scans all descendants for the first "property" element whose first attribute is "name"
        /// with the given value, and returns that element's text. The attribute must come first; an
        /// element that lists "name" second is not matched, and no match gives null.
        /// </summary>
        private static object GetXmlValue(XElement xml, string name)
        {
            var elm = xml.Descendants().FirstOrDefault(x => x.Name.LocalName == "property" && x.FirstAttribute != null && x.FirstAttribute.Name.LocalName=="name" && x.FirstAttribute.Value==name);
            if (elm != null)
                return elm.Value;
            return null;
        }

        public static Serializace DejUzivatelskeNastaveni()
        {
            // Finds the first settings record of class "NastaveniProgramu" belonging to the
            // logged-in user, or returns null.
            return GetSession(null, AutoCreateOption.SchemaAlreadyExists, null, false, null, true, "DejUzivatelskeNastaveni").Query<Serializace>().Where(x => x.Trida == "NastaveniProgramu" && x.Uzivatel != null && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele).FirstOrDefault();
        }
        public static Task<Serializace> DejUzivatelskeNastaveniAsync()
        {
            return GetSession(null, AutoCreateOption.SchemaAlreadyExists, null, false, null, true, "DejUzivatelskeNastaveniAsync").Query<Serializace>().Where(x => x.Trida == "NastaveniProgramu" && x.Uzivatel != null && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele).FirstOrDefaultAsync();
        }

        private static void NastavNoveParametry(Serializace serializace)
        {
            if (serializace == null) return;
            var xml = serializace.XmlSerialization;
            // The licence owner's IČO is read separately into ProstrediUzivatele; it is not copied
            // through the property loop below.
            SupervisorKlasikCore.ProstrediUzivatele.IcoMajiteleLicence = GetXmlValue(xml, "IcoMajiteleLicence")?.ToString();
            // Every writable property of the settings object is looked up by its own name in the
            // XML. Properties without a matching element keep their current value.
            foreach (var p in SupervisorKlasikCore.Nastaveni.GetType().GetProperties())
            {
                if (p != null && p.CanWrite)
                {
                    object hodnota = null;
                    hodnota = GetXmlValue(xml, p.Name);
                    if(hodnota!=null)
                    {
                        // XML values arrive as strings, so a property of another type needs
                        // conversion. Enums are expected to be stored as numbers: "2" becomes 2,
                        // while a name such as "Abc" makes Convert.ToInt32 throw FormatException.
                        // That exception is not caught here. Other types go through
                        // Convert.ChangeType.
                        if (p.PropertyType != hodnota.GetType())
                        {
                            if (p.PropertyType.IsEnum)
                            {
                                hodnota = Convert.ToInt32(hodnota);
                            }
                            else
                                hodnota = Convert.ChangeType(hodnota, p.PropertyType);
                        }
                        p.SetValue(SupervisorKlasikCore.Nastaveni, hodnota);
                    }
                }
            }
        }

        //Zobrazeni zprav
        protected override AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "", AXDialogButtons buttons = AXDialogButtons.Ok,AXDialogIcons? icon=null)
        {
            if (buttons == AXDialogButtons.Ok)
                Alert(message);
            if (buttons == AXDialogButtons.YesNo || buttons == AXDialogButtons.YesNoCancel)
            {
                if (buttons == AXDialogButtons.YesNo)
                    return AXDialogResultEnum.Yes;
                else
                    return AXDialogResultEnum.Cancel;
            }
            return AXDialogResultEnum.Ok;
        }
        protected override void LogExceptionInternal(Exception ex, LogSeverityEnum severity = LogSeverityEnum.Error, Session session = null)
        {
            // The exception is sent to App Center first, then logged by the base class as well.
            Crashes.TrackError(ex);
            base.LogExceptionInternal(ex, severity, session);
        }

        public static async Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = default, params string[] buttons)
        {
            // Returns the text of the button the user pressed.
            return await UserDialogs.Instance.ActionSheetAsync(title, cancel, destructive, cancelToken, buttons);
        }
        public static string ActionSheet(string title, string cancel, string destructive, params string[] buttons)
        {
            var config = new ActionSheetConfig()
            {
                Title = title
            };
            config.SetCancel(cancel);
            foreach (var item in buttons)
            {
                config.Add(item);
            }
            UserDialogs.Instance.ActionSheet(config);
            return null;
        }


        public static Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = default)
        {
            return UserDialogs.Instance.ConfirmAsync(message, title, okText, cancelText, cancelToken);
        }

        public static bool Confirm(string message, string title = null, string okText = null, string cancelText = null)
        {
            UserDialogs.Instance.Confirm(new ConfirmConfig()
            {
                Message = message,
                Title = title,
                OkText = okText,
                CancelText = cancelText
            });
            return true;
        }

        public static void Alert(string message)
        {
            // Any loading overlay is closed first, so the alert is not left behind it.
            HideLoading();
            UserDialogs.Instance.Alert(message);
        }
        public static async Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = default)
        {
            await UserDialogs.Instance.AlertAsync(message, title, okText, cancelToken);
        }
        public static void ShowLoading(string message)
        {
            // A failure to show the indicator is ignored, so the caller's work continues without
            // it.
            try
            {
                UserDialogs.Instance.ShowLoading(message);
            }
            catch { }

        }
        public static void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }
    }
}
