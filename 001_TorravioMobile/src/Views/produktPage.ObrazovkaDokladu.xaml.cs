/*
 * Code-behind for a document detail page that turns grid row taps and image gestures into popup
 * state on the ViewModel. The three item grids share one tap handler, and the inventory-node grid
 * has its own. Both read the first tapped row and check the flag at index 1 of PoleSpravitBtn.
 * Other handlers fill and open an assembly-schema image popup, reset its zoom on gestures, and
 * build a popup caption from the selected item. The shared state is the ViewModel's popup
 * properties, its PoleSpravitBtn flags and the time of the previous image tap.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Xamarin.Essentials;
using Plugin.Media;
using Xamarin.Forms;
using DevExpress.XamarinForms.Editors;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using DevExpress.XamarinForms.CollectionView;
using Torravio.Mobile.ViewModels;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class produktPage : DetailPage
    {
        public produktPage()
        {
            InitializeComponent();
            NavigationPageOrder = 40;
            gridProvedNavazPolozky.RowTap += dnpolozky_RowTap;
            gridPrijemPolozky.RowTap += dnpolozky_RowTap;
            gridExpedPolozky.RowTap += dnpolozky_RowTap;
            gridInvUzel.RowTap += invUzel_RowTap;
        }

        public override void NavigatedTo()
        {
            base.NavigatedTo();
        }

        private DNVzor _ChosenSklLWP
        {
            // Returns the first chosen LWP, or null when the selection is empty.
            get { return ViewModel.ChosenSkladnikLWPs.FirstOrDefault(); }
        }
        private DNPolozka _ChosenDNPolozka
        {
            get
            {
                // Movements of type ProvedeniNaVazby read the first row of ChosenPrijemPolozky.
                // An empty selection gives null.
                if (ViewModel._Doklad.DruhPohybuEnum == DruhPohybuEnum.ProvedeniNaVazby)
                    return (DNPolozka)ViewModel.ChosenPrijemPolozky.FirstOrDefault();
                // The "as" cast yields null when the first row is not a DNPolozka, where the
                // direct cast above would throw.
                return ViewModel.ChosenDNPolozky.FirstOrDefault() as DNPolozka;
            }
        }

        public void dnpolozky_RowTap(object sender, DataGridViewRowTapEventArgs e)
        {
            // Acts only on an item in state Prilozen. It then toggles the popup, closing it if
            // open or anchoring it at dnPolozkyPanel and opening it.
            if (e.ChosenRows.FirstOrDefault() is DNPolozka pol &&
                pol.Stav == DokladPolozkaStavyEnum.Prilozen &&
                    ViewModel.PoleSpravitBtn[1])
            {
                if (ViewModel.Popup.PopupIsOpen)
                    ViewModel.Popup.PopupIsOpen = false;
                else
                {
                    ViewModel.Popup.PopupLocations = dnPolozkyPanel;
                    ViewModel.Popup.PopupIsOpen = true;
                }
            }
        }

        private void invUzel_RowTap(object sender, DataGridViewRowTapEventArgs e)
        {
            if (e.ChosenRows.FirstOrDefault() is InvUzel uzl && ViewModel.PoleSpravitBtn[1])
                ViewModel.ShowPopup(dnPolozkyPanel, ViewModel.CDAktivniVyrobaUzelVariantaVyrobaMnoz(uzl), uzl.InvUzelPolozkaReadOnly);
        }

        private void onNastavDatumOKClick() => btnDokladDatDoruceni.IsPopupOpen = false;

        public void OnAssySchemaClick(bool navbar = false)
        {
            // Compares underlying enum values, so only movement kinds numbered above Expedice show
            // the schema.
            if (ViewModel._Doklad.DruhPohybuEnum > DruhPohybuEnum.Expedice)
            {
                ViewModel.Popup.PopupLocations = dnPolozkyPanel;
                ViewModel.Popupdata.PopupShowCloseBtn = true;
                ViewModel.Popup.PopupHeaderText = "Montážní schéma";
                ViewModel.Popup.PopupHeaderTextColor = Color.FromHex("#222222");
                // The image path is resolved through the platform IFileHelper service.
                importImage.Source = ImageSource.FromFile(DependencyService.Get<IFileHelper>().GetLocalFilePath("ukazkota100.png"));
                ViewModel.Popup.PopupIsOpen = true;
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue, so the first tap never counts as a double tap.
        /// </summary>
        DateTime _CurrentTime;
        private async void OnAssySchemaImgTap(object sender, EventArgs e)
        {
            // For example, taps at 0 ms and 250 ms give 250 < 300, which flips flag 26 and resets
            // the zoom. The time is stored after every tap, so a third tap 200 ms later flips it
            // again.
            if ((DateTime.Now - _CurrentTime).TotalMilliseconds < 300)
            {
                ViewModel.PoleSpravitBtn[26] = !ViewModel.PoleSpravitBtn[26];

                var img = (Image)sender;
                img.Scale = 1;
                img.TranslationY = 0;
                img.TranslationX = 0;
            }
            _CurrentTime = DateTime.Now;
        }

        private void onImgPanGestureUpdated()
        {
            // Acts only when the image is zoomed in: it animates the offset back to zero over 500
            // ms and resets the scale at once.
            if (importImage.Scale > 1)
            {
                ViewModel.PoleSpravitBtn[26] = false;
                importImage.TranslateTo(0, 0, 500, Easing.Linear);
                importImage.Scale = 1;
            }
        }

        private void onLstVyrobaLocalClick()
        {
            if (_ChosenSklLWP == null)
            {
                // Missing references give empty parts of the caption, and "?" stands in for a
                // missing full name.
                ViewModel.ShowPopup(gridSeznamLWPPanel, $"{_ChosenDNPolozka?.VzorReference?.SkladReference?.Zkratka} - {_ChosenDNPolozka?.VzorReference?.SkladReference?.Nazev}\n{_ChosenDNPolozka?.VzorReference?.Sortiment?.PlnyNazev ?? "?"}");
                ViewModel.MNOZPopup.PopupLocations = gridSeznamLWPPanel;
            }
        }
    }
}
