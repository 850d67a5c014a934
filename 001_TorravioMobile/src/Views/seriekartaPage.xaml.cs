/*
 * Detail page for a Serie record that asks its SerieViewModel for balances each time it appears,
 * loads movements when the "Pohyby" tab header is tapped, and opens a PohybProduktu record from a
 * tapped grid cell.
 */
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class seriekartaPage : DetailPage 
	{
		public seriekartaPage()
		{
			InitializeComponent();

		}

		protected async override void OnAppearing()
		{
			base.OnAppearing();

			// Loading only happens when the binding context is a SerieViewModel; any other context
			// leaves the page unloaded.
			if (BindingContext is SerieViewModel viewModel)
			{
				await viewModel.LoadZustatky();
			}
		}

		public override Type DataType
		{
			get
			{
				return typeof(Serie);
			}
		}

		private async void SkladTabs_ItemHeaderTapped(object sender, DevExpress.XamarinForms.Navigation.ItemHeaderTappedEventArgs e)
		{
			if (BindingContext is SerieViewModel viewModel)
			{
				// The handler always takes at least 500 ms: a load finishing in 120 ms waits a
				// further 380 ms, and other tabs wait the full 500 ms.
				int minDelay = 500;
				DateTime startTime = DateTime.Now;

				// Tabs are matched by header text, so renaming this header in XAML stops the
				// movement load.
				if (Tabs.Items[e.Index].HeaderText == "Pohyby")
				{
					await viewModel.LoadPohyby();
				}

				int elapsedTime = Convert.ToInt32((DateTime.Now - startTime).TotalMilliseconds);
				if (elapsedTime < minDelay)
				{
					await Task.Delay(minDelay - elapsedTime);
				}
			}
		}

		private async void DataGridView_TapConfirmed(object sender, DevExpress.XamarinForms.DataGrid.DataGridGestureEventArgs e)
		{
			if (e.FieldName != null)
			{
				DevExpress.XamarinForms.DataGrid.DataGridView dataGridView = sender as DevExpress.XamarinForms.DataGrid.DataGridView;
				if (dataGridView != null)
				{
					int oid;
					var cellValue = dataGridView.GetCellValue(e.RowHandle, e.FieldName);
					// Only an int cell value is used as the record id; any other type or a null
					// value does nothing.
					if (cellValue is int)
					{
						oid = (int)cellValue;
						await DependencyService.Get<TorravioService>()?.GoToData(typeof(PohybProduktu), oid);
					}
				}
			}
		}
	}
}
