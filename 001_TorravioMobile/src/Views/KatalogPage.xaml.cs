/*
 * Lists Produkt records as KatalogItem rows in a data grid and narrows the list with two stock
 * toggles. CreateViewmodel projects each product into a row keyed by Oid. The stock filter is
 * applied on the first appearance and again on every toggle change. A context menu item opens the
 * product's preview image, and a long press on the grid switches multi-select on the view model.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DevExpress.XamarinForms.DataGrid;
using Alvilia.Aplikace;
using Plugin.Media.Abstractions;
using ZXing.Net.Mobile.Forms;
using Torravio.Mobile.ViewModels;
using DevExpress.Xpo;
using static DevExpress.Xpo.XpoDefault;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class katalogPage : ListPage
    {
        /// <summary>
        /// Lets OnAppearing apply the filter only the first time the page appears; after that, only
        /// a toggle change reapplies it.
        /// </summary>
        bool firstload = true;
        public bool JePrijem { get; set; }
        public katalogPage()
        {
            InitializeComponent();
        }
        public katalogPage(string filtertext) : base(filtertext)
        {
            InitializeComponent();
        }
        protected override void CreateViewmodel(string filtertext)
        {
            // A null centre stock value shows as 0 in KDispoziciStr, and Holder gives each row a
            // reference back to this page.
            CreateViewmodel<Produkt>(filtertext).CreateItems(x => new KatalogItem() { Oid = x.Oid,
                EAN = x.EAN,
                Kod = x.Kod,
                Nazev = x.Nazev,
                Obrazek = x.GUID.Obrazek.Nahled,
                KodDodavatele = x.KodDodavatele,
                KDispoziciStr = x.KDispoziciNaStredisku ?? 0,
                KDispozici = x.KDispozici,
                CenabezDPH = x.CenabezDPH,
                CenaSDPH =x.CenaSDPH,
                Holder = this
            }, x => x.Oid);
        }
        protected override void OnAppearing()
        {
            ontoogle();
            base.OnAppearing();
        }

		private void Switch_Toggled(object sender, ToggledEventArgs e)
		{
            ontoogle(true);
		}
        /// <summary>
        /// Without force, only the first call does anything, so coming back to the page keeps the
        /// current filter.
        /// </summary>
        private void ontoogle(bool force = false)
        {
            if (!firstload && !force) return;
            firstload = false;
            Device.BeginInvokeOnMainThread(async () =>
            {
                // With both toggles on, a product needs stock overall and at the centre; with one
                // on, only that quantity is checked; with neither on, every valid product is
                // shown.
                if (sklademtoggle.IsToggled && sklademstrediskotoggle.IsToggled)
                    await SetWhereExpression((Expression<Func<Produkt, bool>>)(x => x.JePlatny && x.KDispozici > 0 && x.KDispoziciNaStredisku > 0.0), true);
                else if (sklademtoggle.IsToggled)
                    await SetWhereExpression((Expression<Func<Produkt, bool>>)(x => x.JePlatny && x.KDispozici > 0.0), true);
                else if (sklademstrediskotoggle.IsToggled)
                    await SetWhereExpression((Expression<Func<Produkt, bool>>)(x => x.JePlatny && x.KDispoziciNaStredisku > 0.0 == true), true);
                else await SetWhereExpression((Expression<Func<Produkt, bool>>)(x => x.JePlatny), true);
            });
        }
		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
		}
    /// <summary>
    /// Any exception is caught and ignored, so a failed query or navigation leaves the page as it
    /// was.
    /// </summary>
    async void MenuItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                var item = sender as MenuItem;
                if (item == null) return;
                var o = item.CommandParameter;
                if (o is int oid)
                {
                    // Fetches only the GUID, preview and file name of the tapped product, through
                    // the default XPO session.
                    var prod = DevExpress.Xpo.Session.DefaultSession.Query<Produkt>().Where(x => x.Oid == oid)
                        .Select(x=>new { guid  = x.GUID.GUID,obrazek = x.GUID.Obrazek.Nahled,filename = x.GUID.Obrazek.CelyNazev } ).FirstOrDefault();

                    // The image page opens only when the product has a preview image.
                    if (prod.obrazek != null)
                        await Shell.Current.Navigation.PushAsync(new ImageDetailPage(new ImageMetadata(prod.obrazek, prod.guid, prod.filename, null)));
                }
                
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Each long press flips multi-select, so a second long press turns it off again; it does
        /// nothing unless the binding context is an ItemsViewModel of Produkt.
        /// </summary>
        private void ListPageGridView_LongPress(object sender, DataGridGestureEventArgs e)
        {
            if (BindingContext is ItemsViewModel<Produkt> itemsViewModel)
            {
                itemsViewModel.MultiSelect = !itemsViewModel.MultiSelect;
            }
        }
    }

}
