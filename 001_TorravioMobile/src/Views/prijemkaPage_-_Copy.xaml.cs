/*
 * Shows a Zakazka record on a tabbed page and loads a tab's data only when its header is tapped.
 * The tap handler picks a loader on the bound ZakazkaViewModel by header text. OnAppearing drops
 * the Podzakázky tab unless the session holds a Zakazka whose Parent is the current one. Tapping a
 * grid cell that holds an integer opens another record through TorravioService.
 */
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.ComponentModel;
using Xamarin.Forms.Internals;
using Alvilia.Aplikace;
using Torravio.Mobile.ViewModels;
using ZXing.Net.Mobile.Forms;
using Acr.UserDialogs;
using ZXing;
using DevExpress.Data.Filtering;
using Torravio.Mobile.Services;
using DevExpress.XamarinForms.Navigation;
using DevExpress.Xpo;

namespace Torravio.Mobile.Views
{
	[DesignTimeVisible(false)]
	public partial class zakazkaPage : DetailPage
	{
		public zakazkaPage()
		{
			InitializeComponent();
			Tabs.ItemHeaderTapped += Tabs_ItemHeaderTapped;
		}

		/// <summary>
		/// Matching is by header text, so renaming a tab in XAML stops its loading; unmatched tabs
		/// load nothing. Each loader runs after a 200 ms wait.
		/// </summary>
		private async void Tabs_ItemHeaderTapped(object sender, ItemHeaderTappedEventArgs e)
		{
			if (this.BindingContext is ZakazkaViewModel model)
			{
				switch (Tabs.Items[e.Index].HeaderText)
				{
					case "Materiál":
						await Task.Delay(200);
						await model.LoadMaterial();
						break;
					case "Práce":
						await Task.Delay(200);
						await model.LoadPrace();
						break;
					case "Podzakázky":
						await Task.Delay(200);
						await model.LoadPodzakazky();
						break;
					default:
						break;
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// This returns early only when the item is a Zakazka with at least one child. Any
			// failed check, including a different BindingContext, removes the tab.
			if (this.BindingContext is ZakazkaViewModel m) if (m.Item is Zakazka z) if (z.Session.Query<Zakazka>().Any(x => x.Parent.Oid == z.Oid)) return;
			
			Tabs.Items.Remove(podzakazkytab);
		}

		public override Type DataType => typeof(Zakazka);

		private void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
		{
		}
				
		private async void DataGridView_Tap(object sender, DevExpress.XamarinForms.DataGrid.DataGridGestureEventArgs e)
		{
			// Only a cell holding an int goes on, and its value becomes the target number of a
			// PohybProduktu record.
			if (e.FieldName == null) return;
			if (!(sender is DevExpress.XamarinForms.DataGrid.DataGridView grid)) return;
			if (!(grid.GetCellValue(e.RowHandle, e.FieldName) is int cislo)) return;
			await DependencyService.Get<TorravioService>()?.GoToData(typeof(PohybProduktu), cislo);
		}

		private async void DataGridView_TapConfirmed(object sender, DevExpress.XamarinForms.DataGrid.DataGridGestureEventArgs e)
		{
			if (e.FieldName == null) return;
			if (!(sender is DevExpress.XamarinForms.DataGrid.DataGridView grid)) return;
			if (!(grid.GetCellValue(e.RowHandle, e.FieldName) is int cislo)) return;
			// The flag is set before the pop, and the Zakazka with the tapped number opens 100 ms
			// after the pop finishes.
			zakazkyPage.donotappear = true;
			await Shell.Current.Navigation.PopAsync();
			await Task.Delay(100);
			await DependencyService.Get<TorravioService>()?.GoToData(typeof(Zakazka), cislo);
		}
	}
}
