// Stand-in for ZXing.Net.Mobile (the camera scanner view and its overlay): there is no camera here, so no
// frame arrives and OnScanResult is never raised; the result types come from the served ZXing.Net. Only the
// members the project calls.
using ZXing;
using Xamarin.Forms;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool AutoRotate { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    /// <summary>The scanner view: while scanning and analyzing, a decoded camera frame would raise <see cref="OnScanResult"/>.</summary>
    public class ZXingScannerView : ContentView
    {
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);
        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);

        public bool IsScanning { get => (bool)GetValue(IsScanningProperty); set => SetValue(IsScanningProperty, value); }
        public bool IsAnalyzing { get => (bool)GetValue(IsAnalyzingProperty); set => SetValue(IsAnalyzingProperty, value); }
        public ZXing.Mobile.MobileBarcodeScanningOptions Options { get; set; } = new ZXing.Mobile.MobileBarcodeScanningOptions();

        // No camera here delivers a frame, so OnScanResult is never raised.
#pragma warning disable CS0067
        public event ScanResultDelegate OnScanResult;
#pragma warning restore CS0067
    }

    /// <summary>The texts over the camera picture.</summary>
    public class ZXingDefaultOverlay : Grid
    {
        readonly Label top = new Label { HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.White };
        readonly Label bottom = new Label { HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.White, VerticalOptions = LayoutOptions.End };

        public ZXingDefaultOverlay()
        {
            Children.Add(top);
            Children.Add(bottom);
        }

        public string TopText { get => top.Text; set => top.Text = value; }
        public string BottomText { get => bottom.Text; set => bottom.Text = value; }
        public bool ShowFlashButton { get; set; }
    }
}
