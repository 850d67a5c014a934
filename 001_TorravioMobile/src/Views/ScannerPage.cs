/*
 * Full-screen barcode scanner with a camera button. The camera preview runs while the page is
 * visible, but decoding starts only when the button is pressed, and an interlocked flag lets
 * through only the first result of each press. That result is handled on the main thread: the page
 * is popped if a user is logged in, otherwise the app goes to login. The text then goes to the
 * optional callback or, when there is none, to TorravioService as a barcode whose type depends on
 * the format.
 */
using System;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Essentials;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using Alvilia.Aplikace;
using static Torravio.Mobile.Components.Barcode;
using Torravio.Mobile.Services;
using Torravio.Framework;

namespace Torravio.Mobile.Views
{
    public class ScannerPage : Xamarin.Forms.ContentPage
    {
        ZXingScannerView zxing;
        ZXingDefaultOverlay overlay;
        /// <summary>
        /// 0 while a result may be accepted and 1 once one has been taken; the button sets it back
        /// to 0.
        /// </summary>
        int scanTaken;
        /// <summary>
        /// When a callback is given, the scanned text goes only to it; otherwise the barcode is
        /// handed to TorravioService by format.
        /// </summary>
        public ScannerPage(Action<string> callback=null)
		{
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            // Analysis stays off until the button is pressed, so the preview shows without
            // decoding.
            zxing = new ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId= "zxingScannerView",
                IsAnalyzing = false
            };
            zxing.Options = new ZXing.Mobile.MobileBarcodeScanningOptions { AutoRotate = false };
            zxing.OnScanResult += (result) => {
                // The scanner can report several results in a row. Exchange returns the old value
                // atomically, so only the first call after a reset sees 0 and goes on.
                if (Interlocked.Exchange(ref scanTaken, 1) == 1)
                    return;
                Device.BeginInvokeOnMainThread(async () => {                                               
                    // Decoding stops before navigation, so no further results arrive while the
                    // page closes.
                    zxing.IsAnalyzing = false;
                    try
                    {
                        if (SupervisorKlasikCore.ProstrediUzivatele.OidPrihlasenehoUzivatele > 0)
                            await Shell.Current.Navigation.PopAsync();
                        else
                            App.GoToLogin();
                        if (callback != null)
                        {                            
                            callback(result.Text);
                        }
                        else
                        {
                            var service = DependencyService.Get<TorravioService>();
                            if (service != null)
                            {
                                switch (result.BarcodeFormat)
                                {
                                    case BarcodeFormat.QR_CODE: await service.BarcodeRead(new Components.Barcode { BarcodeType = BarcodeEnum.QRCode, Code = result.Text });
                                        break;
                                    case BarcodeFormat.UPC_A:
                                        // A 12-digit UPC-A code becomes a 13-digit EAN by adding a
                                        // leading zero; for example, 036000291452 becomes
                                        // 0036000291452.
                                        await service.BarcodeRead(new Components.Barcode { BarcodeType = BarcodeEnum.EAN, Code = "0"+result.Text });
                                        break;
                                    case BarcodeFormat.UPC_E:
                                        break;
                                    default:
                                        // All other formats are passed on as EAN with their text
                                        // unchanged.
                                        await service.BarcodeRead(new Components.Barcode { BarcodeType = BarcodeEnum.EAN, Code = result.Text });
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.ShowException();
                    }
                });
            };


            overlay = new ZXing.Net.Mobile.Forms.ZXingDefaultOverlay
            {
                TopText = "Skener čárových kódů",
                BottomText = "skenováni proběhne automaticky",
                ShowFlashButton = false,
                AutomationId = "zxingDefaultOverlay",
                Opacity = 0.1,
                BackgroundColor = Color.Black,
            };

            var root = new Grid() { VerticalOptions = LayoutOptions.FillAndExpand,HorizontalOptions =  LayoutOptions.FillAndExpand };
            root.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
            root.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });

            // The button text is a glyph from the solid icon font family, not readable text.
            var button = new Button()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = 20,
                Padding =10,
                CornerRadius = 30,
                Visual = VisualMarker.Material,
                Text = "\uf030",               
                FontSize = 32,
                FontFamily = AppShell.AwesomeFontFamilySolid,
                Opacity = 0.8,
            };
            button.Clicked += Button_Clicked;
            root.Children.Add(zxing);
            root.Children.Add(button);
            Content = root;            
		}

        /// <summary>
        /// Each press resets the flag and turns decoding on for one more scan.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            Interlocked.Exchange(ref scanTaken, 0);
            zxing.IsAnalyzing = true;   
        }

        /// <summary>
        /// The camera runs whenever the page is shown; OnDisappearing stops both scanning and
        /// analysis.
        /// </summary>
        protected override void OnAppearing()
		{
			zxing.IsScanning = true;
			base.OnAppearing();
		}


        protected override void OnDisappearing()
        {                        
            zxing.IsScanning = false;
            zxing.IsAnalyzing = false;            
            
            base.OnDisappearing();                        
        }
    }

}
