/*
 * Shows a detail page for a Prevodka record, whose grid rows are PohybProduktuWrapper items.
 * Tapping a row hands its data to the TorravioService and opens an editable
 * pohybProduktuDetailPage. Swiping a row deletes it after the user confirms, but only while the
 * view model is in edit mode. Two floating buttons either open a ScannerPage or start a product
 * search through the service.
 */
namespace Torravio.Mobile.Views {
    
    [global::System.ComponentModel.DesignTimeVisibleAttribute(false)]
    public partial class prevodkaPage : global::Torravio.Mobile.Views.DetailPage {
        
        public prevodkaPage() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Does nothing unless the tapped item is a PohybProduktuWrapper and the service resolves.
        /// </summary>
        private async void DataGridView_Tap(object sender, global::DevExpress.XamarinForms.DataGrid.DataGridGestureEventArgs e) {
            if ((e.Item is global::Torravio.Mobile.ViewModels.PohybProduktuWrapper pp)) {
                global::Torravio.Mobile.Services.TorravioService service = global::Xamarin.Forms.DependencyService.Get<global::Torravio.Mobile.Services.TorravioService>();
                if ((service != null)) {
                    try {
                        // Hands the row's data to the service before the detail page is pushed.
                        service.AddModel<global::Alvilia.Aplikace.PohybProduktu>(pp.Data);
                        await global::Xamarin.Forms.Shell.Current.Navigation.PushAsync(new pohybProduktuDetailPage(true, true));
                    }
                    catch (System.Exception ex) {
                        await global::Torravio.Mobile.SupervisorMobile.AlertAsync(ex.Message);
                    }
                }
            }
        }
        
        private void FloatingActionButtonImage_ItemTapped_1(object sender, global::System.EventArgs e) {
            // Navigation is marshalled onto the main thread.
            global::Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
                await global::Xamarin.Forms.Shell.Current.Navigation.PushAsync(new ScannerPage(null));
            });
        }
        
        private async void FloatingActionButtonImage_ItemTapped(object sender, global::System.EventArgs e) {
            if ((this.BindingContext is global::Torravio.Mobile.ViewModels.DetailDataBaseViewModel vm)) {
                global::Torravio.Mobile.Services.TorravioService service = global::Xamarin.Forms.DependencyService.Get<global::Torravio.Mobile.Services.TorravioService>();
                if ((service != null)) {
                    // Records "Produkt" as the member being searched before the search starts.
                    vm.MemberBeingSearched = "Produkt";
                    await global::Xamarin.Forms.DependencyService.Get<global::Torravio.Mobile.Services.TorravioService>()?.Search<global::Alvilia.Aplikace.Produkt>();
                }
            }
        }
        
        /// <summary>
        /// Overrides DetailPage so the base page knows the record type this page edits.
        /// </summary>
        public override global::System.Type DataType {
            get {
                return typeof(Alvilia.Aplikace.Prevodka);
            }
        }
        
        private async void SwipeItem_Tap(object sender, global::DevExpress.XamarinForms.DataGrid.SwipeItemTapEventArgs e) {
            object item = e.Item;
            if ((item is global::Torravio.Mobile.ViewModels.PohybProduktuWrapper pp)) {
                if ((this.BindingContext is Torravio.Mobile.ViewModels.DetailDataBaseViewModel vm)) {
                    // Outside edit mode the swipe is ignored and nothing is deleted.
                    if (vm.JeEditovan) {
                        // Deletion happens only when the dialog result equals true, so a false or
                        // null answer leaves the row unchanged.
                        if ((await global::Torravio.Mobile.SupervisorMobile.ConfirmAsync($"Přejete si opravdu vymazat produkt {pp.Data.Produkt.ThisString}?", null, null, null, new System.Nullable<System.Threading.CancellationToken>()) == true)) {
                            pp.Data.Delete();
                        }
                    }
                }
            }
        }
    }
}
