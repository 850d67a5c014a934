/*
 * Lists and manages the documents attached to the item shown by a detail view model.
 * dokumentyViewModel fills itself with dokumentWrapper rows from a query over file versions, and
 * it uploads picked media into the item's folder. Each dokumentWrapper formats its size and icon
 * data and opens its own file. LoadDocuments reads through the item's own session, while the
 * folder lookup and the upload commits go through a separate, lazily built UnitOfWork. Opening a
 * file caches it in the app cache directory as name.extension and then hands it to the system
 * launcher.
 */
using Torravio.Mobile.Views;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using Plugin.Media.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Torravio.Mobile.ViewModels
{
    public class dokumentyViewModel : ObservableCollection<dokumentWrapper>
    {
        private Slozka _Slozka;
		private UnitOfWork _Session;

		private DetailDataBaseViewModel forModel { get; set; }
        /// <summary>
        /// Resolved once and then cached. The item's GUID object is loaded in this class's own
        /// Session and its folder is taken; if there is none, one is created and read again. The
        /// value stays null while the item or its GUID object is missing, so a later access tries
        /// again.
        /// </summary>
        private Slozka Slozka { get { if (_Slozka == null) { if (forModel.Item?.GUID.GetDataObject(Session) is AXGUID guid) { _Slozka = guid.Slozka; if (_Slozka == null) { guid?.VytvorSlozkuObjektuPokudPotreba(true); _Slozka = guid.Slozka; } } } return _Slozka; } }
		/// <summary>
		/// Built on first use over a ThreadSafeDataLayer from the framework's connection provider;
		/// folder reads and upload commits share this one UnitOfWork.
		/// </summary>
		private UnitOfWork Session { get { if (_Session == null) { ThreadSafeDataLayer safeDataLayer = new ThreadSafeDataLayer(Torravio.Framework.SupervisorCore.GetConnectionProvider()); _Session = new UnitOfWork(safeDataLayer); } return _Session; } }

        public dokumentyViewModel(DetailDataBaseViewModel forModel)
        {
            this.forModel = forModel;
        }

        public async Task LoadDocuments()
        {
			// Cleared first so that repeated loads replace the rows rather than append to them;
			// with no item GUID the list stays empty.
			Clear();
			var GUID = forModel.Item?.GUID?.GUID;
			if (GUID != null) { var data = GUID.GetValueOrDefault();
				// Matches versions whose file is linked to a folder of the item or to a direct
				// subfolder of it. JeOdkaz is set for files stored at the Torravio location. Rows
				// are added only after the whole array arrives.
				foreach (var item in await forModel.Item.Session.Query<VerzeSouboru>().Where(x => x.Soubor.Slozky.Any(y => y.Slozka.Objekt.GUID == data || y.Slozka.Nadslozka.Objekt.GUID == data)).Select(x => new dokumentWrapper()
				{
					Nahled = x.Soubor.Nahled,
					JeOdkaz = x.Soubor.Umisteni == Soubor.UmisteniSouboruEnum.Torravio,
					Datum = x.DatumVytvoreniSouboru.GetValueOrDefault(),
					Nazev = x.Soubor.Nazev,
					Pripona = x.Soubor.Pripona,
					Velikost = x.Soubor.Velikost,
					Oid = x.Oid,
					Url = x.Url
				}).ToArrayAsync())
				{ Add(item); }
			}
        }

        /// <summary>
        /// Does nothing when the folder, the core implementation or a file name is unavailable. Any
        /// exception hides the loading indicator and is shown as an alert.
        /// </summary>
        public async Task NahrejStream(MediaFile file)
        {
            try
            {
                if (Slozka != null)
                {
                    if ((DokumentyHelperCore.Implementace as DokumentyImplementaceCore) is DokumentyImplementaceCore imp)
                    {
                        // The name is the text after the last '/', so a path without a slash uses
                        // the whole path.
                        if (file.Path?.Split('/')?.LastOrDefault() is string nazev)
                        {
                            // A newly created folder is committed before the upload so that it
                            // already exists in the store.
                            if (Slozka.IsNew) { Session.CommitChanges(); }
                            SupervisorMobile.ShowLoading($"nahrávám soubor {nazev} ...");
                            string url = await imp.NahrejSouborDoSlozkyAsync(file.GetStream(), nazev, Slozka);

                            // Saves the folder entry whose current version URL equals the returned
                            // URL, which the commit below then persists; if no entry matches,
                            // nothing is saved.
                            Slozka.Soubory.FirstOrDefault(x => x.Soubor?.UrlAktualniVerze == url)?.Save();

                            Session.CommitChanges();
                            SupervisorMobile.HideLoading();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorMobile.HideLoading();
                await SupervisorMobile.AlertAsync(ex.Message);
            }
        }
	}

    public class dokumentWrapper
    {
        public byte[] Nahled { get; set; }
        public int Oid { get; set; }
        public string Nazev { get; set; }
        public string Pripona { get; set; }
        public long Velikost { get; set; }
        public bool JeOdkaz { get; set; } = false;

        public string CelyNazev => $"{Nazev}.{Pripona}";
        /// <summary>
        /// Uses decimal thousands: 2,500,000 gives 2.5 mb, while exactly 1,000,000 is not over the
        /// limit and gives 1000 kb.
        /// </summary>
        public string VelikostText => Velikost > 1000000 ? $"{Math.Round(Velikost / 1000000.0, 1)} mb" : $"{Math.Round(Velikost / 1000.0, 1)} kb";
        public DateTime Datum { get; set; }

        public string Obrazek
        {
			get
			{
				if (Pripona?.Trim().Length > 0)
				{
					// The extension is trimmed and lowercased, so " DOCX " hits the doc case.
					// Anything containing doc or xls matches, and jpeg falls through to the
					// default.
					switch (Pripona.Trim().ToLower())
					{
						case "pdf":return "\uF1C1";
						case string doc when doc.Contains("doc"):return "\uF1C2";
						case string xls when xls.Contains("xls"):return "\uF1C3";
						case string img when new string[] { "jpg", "png", "bmp" }.Contains(img):return "\uF1C5";
					}
				}
				return "\uF15C";
			}
        }

        public Color ObrazekBarva
        {
			get
			{
				if (Pripona?.Trim().Length > 0)
				{
					// Uses the same matching as Obrazek; jpg, png and bmp share the colour of doc
					// files.
					switch (Pripona.Trim().ToLower())
					{
						case "pdf": return AppShell.RedColor;
						case string doc when doc.Contains("doc"): return AppShell.BlueColor;
						case string xls when xls.Contains("xls"): return AppShell.GreenColor;
						case string img when new string[] { "jpg", "png", "bmp" }.Contains(img): return AppShell.BlueColor;
					}
				}
				return Color.Default;
			}
        }

        public string Url { get; set; }

        public async Task Otevrit()
        {
            try
            {
                // Files with the same name and extension share one cache path.
                var file = Path.Combine(FileSystem.CacheDirectory, Nazev + "." + Pripona);
                if (JeOdkaz)
                {
                    // Spreadsheet links open straight from Url, with no local copy.
                    if (new string[] { "xlsx", "xls" }.Contains(Pripona?.ToLower()))
                    {
                        await Launcher.OpenAsync(Url);
                        return;
                    }
                    else
                    {
                        // Linked files are downloaded again on every open, overwriting the cached
                        // copy.
                        var data = await Alvilia.Komunikace.HTTP.GetBytesAsync(Url);
                        File.WriteAllBytes(file, data);
                    }
                }
                else if (DokumentyHelperCore.Implementace as DokumentyImplementaceCore is DokumentyImplementaceCore imp)
                {
                    // Any extension starting with jpg opens the in-app image page instead of the
                    // launcher, before any download.
                    if (Pripona?.ToLower().StartsWith("jpg") ?? false)
                    {
                        await Shell.Current.Navigation.PushAsync(new ImageDetailPage(this));
                        return;
                    }
                    // Stored files are downloaded only when no cached copy exists yet.
                    if (!File.Exists(file))
                    {
                        SupervisorMobile.ShowLoading($"stahuji soubor ...");
                        var stream = await imp.StahniDokumentAsync(Url);
                        if (stream != null)
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                // Rewinds the returned stream before copying so that its whole
                                // content is written.
                                stream.Position = 0;
                                await stream.FlushAsync();
                                await stream.CopyToAsync(ms);
                                var data = ms.ToArray();
                                File.WriteAllBytes(file, data);
                            }
                        }
                    }
                }
                SupervisorMobile.ShowLoading("otevírám soubor ...");
                await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(file) });
                SupervisorMobile.HideLoading();
            }
            catch (Exception ex)
            {
                SupervisorMobile.HideLoading();
                await SupervisorMobile.AlertAsync(ex.Message);
            }
        }
    }
}
