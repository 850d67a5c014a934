/*
 * A login page that binds to the shared settings, can fill the API address from a scanned QR code,
 * and signs in with a four-digit PIN. ValidatorFunc stores the entered digits in the pin field,
 * and Connect later sends that field with the saved user name to TorravioService. After a
 * successful connect, the main page becomes AppShell. If a user is already signed in, the connect
 * step is skipped and the page navigates straight to the catalogue.
 */
using Acr.UserDialogs;
using Torravio.Mobile.ViewModels;
using Torravio.Mobile.Views;
using DevExpress.XamarinForms.DataGrid;
using FormsPinView.Core;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System;
using System.Threading.Tasks;
using Torravio.Mobile.Services;
using Microsoft.AppCenter;
using System.Collections.Generic;
using System.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;


namespace Torravio.Mobile.Views
{


	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : ContentPage
	{
		public LoginPage()
		{


			BindingContext = this;
			this.Nastaveni = SupervisorMobile.Nastaveni;
			InitializeComponent();
			Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
			Shell.SetNavBarIsVisible(this, false);
			AppCenter.SetUserId((Nastaveni.API?.Split(new string[] { ".", "https://" }, StringSplitOptions.None).FirstOrDefault()??"bez API") +" "+  Nastaveni.Firma);
		}

		public NastaveniViewModel Nastaveni { get; set; }


		protected override async void OnAppearing()
		{
			
			base.OnAppearing();
			if (string.IsNullOrWhiteSpace(SupervisorMobile.Nastaveni.API))
			{
				Tabs.SelectedItemIndex = 1;
			}

			var cameraPermissionStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
			if (cameraPermissionStatus != PermissionStatus.Granted)
			{
				await Task.Delay(500);
				await Permissions.RequestAsync<Permissions.Camera>();
			}

		}



		private void Button_Clicked(object sender, EventArgs e)
		{
			// Saving first and then building a new LoginPage makes the constructor re-read the
			// settings and reset the user id.
			SupervisorMobile.Nastaveni.Ulozit();

			Application.Current.MainPage = new LoginPage();
		}


		private void nactiqr(string qr)
		{
			// Scanner callback: the scanned text only changes the in-memory setting until the save
			// button runs Ulozit.
			SupervisorMobile.Nastaveni.API = qr;
		}

		private async void Button_Clicked_1(object sender, EventArgs e)
        {
			await this.Navigation.PushAsync(new NavigationPage(new ScannerPage(nactiqr)));
		}


		public Func<IList<char>, bool> ValidatorFunc => p =>
		{
			// Concatenates the digits with a null seed, so ['1','2','3','4'] gives "1234"; pin is
			// overwritten on every check, even before four digits are entered.
			pin = p.Aggregate((string)null, (x, y) => x + y);
			
			return p.Count == 4;
		};
		string pin;
		private async Task<bool> Connect()
		{

			var torravio = DependencyService.Get<TorravioService>();
			// Sets the shared API address before connecting, so the service uses the current
			// setting.
			Alvilia.Komunikace.API.APIUrl = Nastaveni.API;
			if (torravio != null)
			{
				if (await torravio.Connect(SupervisorMobile.Nastaveni.Uzivatel, pin))
				{
					await torravio.LoadSettings();
					ListPage.isloggedin = true;
					return true;
				}

			}


			return false;
		}
		private async Task<bool> GoToApp()
		{

			// Any exception while building the shell or navigating gives false instead of being
			// thrown.
			try { Application.Current.MainPage = new AppShell(); 
				await Shell.Current.GoToAsync("//home");
				return true; 
			}
			catch { return false; }

		}

		private async void PinView_Success(object sender, EventArgs e)
		{

			var pinView = sender as PinView;
			if (pinView is null)
				return;
			try
			{
				// Disabled while working; only the catch enables it again, because on success the
				// page is replaced.
				pinView.IsEnabled = false;

				if (Uzivatel.PrihlasenehyUzivatel == null)
				{
					SupervisorMobile.ShowLoading("připojuji se k serveru ...");


					if (await Connect())
					{

						AppCenter.SetUserId((Nastaveni.API?.Split(new string[] { ".", "https://" }, StringSplitOptions.None).FirstOrDefault() ?? "bez API") + " " + Uzivatel.PrihlasenehyUzivatel?.Name + " " + Nastaveni.Firma);
						await GoToApp();
						SupervisorMobile.HideLoading();
						Shell.Current.FlyoutIsPresented = true;
						return;
					}
					else
                    {
						// Thrown so the catch below hides the loader and shows this message.
						throw new Exception("Nepodařilo se spojit s databázi");
                    }
				}
				else
				{
					Application.Current.MainPage = new AppShell();
					var app = DependencyService.Get<TorravioService>();
					if (app != null)
					{
						// With a current model, the page opens the catalogue and then that model's
						// data.
						if (app.CurrentModel != null)
						{
							await Shell.Current.GoToAsync($"//katalog");
							await app.GoToData(app.CurrentModel.DataType);

						}					
						else { 
							
							await Shell.Current.GoToAsync($"//katalog");
							Shell.Current.FlyoutIsPresented = true;


						}


					}




				}
			}
			catch (Exception err)
			{
				SupervisorMobile.HideLoading();
				await SupervisorMobile.AlertAsync(err.Message);
				pinView.IsEnabled = true;
			}
		}

	}

}
