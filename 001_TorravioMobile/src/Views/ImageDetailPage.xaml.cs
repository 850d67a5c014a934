/*
 * Shows one image or document on a page and lets the user go back or open the item. Either
 * constructor fills Obrazek with an ImageMetadata and makes it the binding context. The wrapper
 * constructor also keeps the wrapper, so the open button launches its Url directly. Without a
 * wrapper, the open button looks up a file version by the image GUID in the default XPO session
 * and opens that.
 */
using Torravio.Mobile.ViewModels;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageDetailPage : ContentPage
    {
        public ImageDetailPage(ImageMetadata image)
        {
            Obrazek = image;

            InitializeComponent();

            BindingContext = image;

            if (image?.URL != null)
            {
                ImageControl.Source = ImageSource.FromUri(new Uri(image.URL?.Replace("http:", "https:")));
            }
        }

        /// <summary>
        /// Set only by the wrapper constructor. When it is non-null, the open button uses its Url
        /// and skips the database query.
        /// </summary>
        dokumentWrapper dokument;

        public ImageDetailPage(dokumentWrapper wrapper)
        {
            dokument = wrapper;

            // With a null wrapper, Obrazek stays null and the page gets a null binding context.
            if (wrapper != null)
            {
                Obrazek = new ImageMetadata(wrapper.Nahled, null, wrapper.CelyNazev, wrapper.Url);
            }

            InitializeComponent();

            if (Obrazek?.URL != null)
            {
                // The source follows URL on the binding context; when URL is null, the source is
                // left unset.
                ImageControl.SetBinding(Image.SourceProperty, nameof(ImageMetadata.URL));
            }

            BindingContext = Obrazek;
        }

        public ImageMetadata Obrazek { get; private set; }


        /// <summary>
        /// Goes back one page on the Shell navigation stack; the returned task is not awaited.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            Shell.Current.Navigation.PopAsync();
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            // Any exception from launching or querying is caught and ignored, so a failed open
            // leaves the page unchanged.
            try
            {
                if (dokument != null)
                {
                    await Launcher.OpenAsync(dokument.Url);
                    return;
                }
                if (Obrazek?.GUID != null)
                {
                    Guid guid = Obrazek.GUID.Value;

                    DevExpress.Xpo.Session session = DevExpress.Xpo.Session.DefaultSession;

                    // Matches versions whose file sits in a folder whose object, or whose parent
                    // folder's object, has this GUID. All matches are loaded by ToList and the
                    // first is kept, with no ordering applied.
                    var wrapper = session.Query<VerzeSouboru>()
                        .Where(x => x.Soubor.Slozky.Any(y=>y.Slozka.Objekt.GUID == guid || y.Slozka.Nadslozka.Objekt.GUID == guid))
                        .Select(x => new dokumentWrapper
                        {
                            JeOdkaz = x.Soubor.Umisteni == Soubor.UmisteniSouboruEnum.URL,
                            Datum = x.Datum,
                            Nazev = x.Soubor.Nazev,
                            Pripona = x.Soubor.Pripona,
                            Velikost = x.Velikost,
                            Oid = x.Oid,
                            Url = x.Url
                        })
                        .ToList()
                        .FirstOrDefault();
                    await wrapper.Otevrit();
                    return;
                }


            }
            catch (Exception)
            {

            }
        }




    }

    public class ImageMetadata
    {
        /// <summary>
        /// The file name falls back to a fixed caption when omitted, and the url may stay null,
        /// which leaves the page's image source unset.
        /// </summary>
        public ImageMetadata(byte[] picture, Guid? guid, string filename = "detail obrázku", string url = null)
        {
            Picture = picture;
            GUID = guid;
            URL = url;
            FileName = filename;
        }

        public Guid? GUID { get; private set; }
        public byte[] Picture { get; private set; }

        public string FileName { get; private set; }
        /// <summary>
        /// This is the only property with a public setter, so callers can change it after
        /// construction.
        /// </summary>
        public string URL { get; set; }
    }
}
