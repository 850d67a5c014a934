/*
 * Turns scans from a device scanner SDK and from a keyboard-style scanner event into one app-level
 * BarcodeRead event. The service constructor creates a ZebraTerminal only on matching
 * manufacturers. The terminal then asks asynchronously for an EMDK manager, and OnOpened stores it
 * and calls InitScanner, which enables the default scanner. Each Idle status reapplies decoder
 * settings and issues a Read, so reading keeps going after every scan. Scan data becomes
 * Components.Barcode objects, which the service passes on to subscribers on the UI thread.
 */
using System;
using System.Linq;
using Android.OS;
using Symbol.XamarinEMDK;
using Symbol.XamarinEMDK.Barcode;
using Xamarin.Forms;

namespace Torravio.Mobile.Droid
{
    public class ZebraTerminal
        : Java.Lang.Object,EMDKManager.IEMDKListener
    {
        /// <summary>
        /// Stays null until OnOpened delivers it, and is set back to null by OnClosed or Dispose;
        /// InitScanner does nothing while it is null.
        /// </summary>
        private EMDKManager emdkManager;
        private BarcodeManager barcodeManager;
        private Scanner scanner;
        private string statusView;
        private string dataView;

        /// <summary>
        /// Invoked synchronously on whichever thread raised the scanner or keyboard event, so
        /// subscribers here are not on the UI thread.
        /// </summary>
        protected virtual void OnBarcodeRead(Components.Barcode barcode)
        {
            BarcodeRead?.Invoke(barcode);
        }

        public event Components.BarcodeReadDelegate BarcodeRead;


        /// <summary>
        /// Removing the keyboard handler undoes the constructor's subscription, so a disposed
        /// terminal stops raising BarcodeRead for keyboard scans.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (emdkManager != null)
            {
                emdkManager.Release();
                emdkManager = null;
            }

            KeyboardScanner.OnBarcodeScanned -=this.displaydata2;
            
        }

        public ZebraTerminal()
        {
            // The manager is not returned here; EMDK calls OnOpened on this listener once it is
            // ready.
            EMDKManager.GetEMDKManager(global::Android.App.Application.Context, this);
            KeyboardScanner.OnBarcodeScanned += this.displaydata2;

        }

        /// <summary>
        /// Called when the EMDK service closes; releasing and nulling the manager means a later
        /// InitScanner is skipped until OnOpened runs again.
        /// </summary>
        public void OnClosed()
        {
            if (emdkManager != null)
            {
                emdkManager.Release();
                emdkManager = null;
            }
        }

        /// <summary>
        /// The manager must be stored before InitScanner, because InitScanner's guard checks it.
        /// </summary>
        public void OnOpened(EMDKManager p0)
        {
            emdkManager = p0;
            InitScanner();
        }


        /// <summary>
        /// A null LabelType fails the Qrcode comparison and is reported as OneD with a null type
        /// name; the name is the runtime class name of the LabelType object.
        /// </summary>
        private void displaydata(ScanDataCollection.ScanData data)
        {
            try
            {
                OnBarcodeRead(new Components.Barcode()
                {
                    BarCodeTypeName = data.LabelType?.GetType().Name,
                    BarcodeType = data.LabelType == ScanDataCollection.LabelType.Qrcode ? Components.Barcode.BarcodeEnum.QR : Components.Barcode.BarcodeEnum.OneD,
                    Code = data.Data
                });
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Keyboard scans carry no symbology, so a value that parses as a Guid, such as
        /// "3f2504e0-4f89-11d3-9a0c-0305e82c3301", is classed as QR, and "123456" as OneD.
        /// </summary>
        private void displaydata2(object sender, string data)
        {
            try
            {
                OnBarcodeRead(new Components.Barcode()
                {
                    BarCodeTypeName = "Rucni ctecka",
                    BarcodeType = Guid.TryParse(data, out Guid id) ? Components.Barcode.BarcodeEnum.QR : Components.Barcode.BarcodeEnum.OneD,
                    Code = data
                });
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Each Read serves a single scan, so the Idle branch issues the next one. The
        /// IsReadPending check stops a second Read from being queued while one is outstanding.
        /// </summary>
        void scanner_Status(object sender, Scanner.StatusEventArgs e)
        {
            string status = "";
            StatusData.ScannerStates state = e.P0.State;

            if (state == StatusData.ScannerStates.Idle)
            {
                status = "Scanner is idle and ready to submit read.";
                try
                {
                    if (scanner.IsEnabled && !scanner.IsReadPending)
                    {
                        ScannerConfig config = scanner.GetConfig();


                        // These Interleaved 2 of 5 settings are written before every Read, so they
                        // replace whatever the scanner config held at that moment.
                        config.DecoderParams.I2of5.Enabled = true;
                        config.DecoderParams.I2of5.VerifyCheckDigit = ScannerConfig.CheckDigitType.No;
                        config.DecoderParams.I2of5.Length1 = 6;
                        config.DecoderParams.I2of5.Length2 = 16;
                        config.DecoderParams.I2of5.Redundancy = true;
                        config.DecoderParams.I2of5.ReportCheckDigit = false;
                        config.DecoderParams.I2of5.SecurityLevel = ScannerConfig.SecurityLevel.Level0;
                        config.DecoderParams.I2of5.ConvertToEan13 = false;
                        config.DecoderParams.I2of5.ReducedQuietZone = false;

                        scanner.SetConfig(config);
                        scanner.Read();
                    }
                }
                catch (ScannerException ex)
                {
                    // The exception message replaces the Idle text. Because the state checks below
                    // are exclusive, it is the status that is passed on.
                    status = ex.Message;
                }
            }
            if (state == StatusData.ScannerStates.Waiting)
            {
                status = "Waiting for Trigger Press to scan";
            }
            if (state == StatusData.ScannerStates.Scanning)
            {
                status = "Scanning in progress...";
            }
            if (state == StatusData.ScannerStates.Disabled)
            {
                status = "Scanner disabled";
            }
            if (state == StatusData.ScannerStates.Error)
            {
                status = "Error occurred during scanning";
            }
            displayStatus(status);
        }

        void displayStatus(String status)
        {

        }

        /// <summary>
        /// Only successful collections are used, and each ScanData entry raises its own
        /// BarcodeRead.
        /// </summary>
        void scanner_Data(object sender, Scanner.DataEventArgs e)
        {
            ScanDataCollection scanDataCollection = e.P0;

            if ((scanDataCollection != null) && (scanDataCollection.Result == ScannerResults.Success))
            {
                foreach (ScanDataCollection.ScanData data in scanDataCollection.GetScanData())
                {
                    displaydata(data);
                }
            }
        }

        /// <summary>
        /// The barcodeManager check makes repeat calls do nothing until DeinitScanner clears it.
        /// Enabling the scanner leads to status events, and the first Idle starts reading.
        /// </summary>
        internal void InitScanner()
        {
            if ((emdkManager != null) && (barcodeManager == null))
            {
                try
                {
                    // Acquire the barcode manager resources
                    barcodeManager = (BarcodeManager)emdkManager.GetInstance(EMDKManager.FEATURE_TYPE.Barcode);

                    scanner = barcodeManager.GetDevice(BarcodeManager.DeviceIdentifier.Default);

                    if (scanner != null)
                    {
                        // Add data listener
                        scanner.Data += this.scanner_Data;

                        // Add status listener
                        scanner.Status += this.scanner_Status;

                        // Enable scanner
                        scanner.Enable();

                        ScannerConfig config = scanner.GetConfig();
                        scanner.SetConfig(config);
                    }
                    else
                    {
                        displayStatus("Failed to enable scanner.\n");
                    }
                }
                catch (ScannerException e)
                {
                    displayStatus("Error: " + e.Message);
                }
                catch (Exception e)
                {
                    displayStatus("Error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Handlers are removed before Disable so that no events arrive while it shuts down. Only
        /// the barcode feature is released. Clearing both fields lets InitScanner run again.
        /// </summary>
        internal void DeinitScanner()
        {
            if (emdkManager != null)
            {
                if (scanner != null)
                {
                    try
                    {
                        scanner.Data -= this.scanner_Data;
                        scanner.Status -= this.scanner_Status;
                        scanner.Disable();
                    }
                    catch (ScannerException)
                    {
                    }
                }

                if (barcodeManager != null)
                {
                    emdkManager.Release(EMDKManager.FEATURE_TYPE.Barcode);
                }

                barcodeManager = null;
                scanner = null;
            }
        }

        /// <summary>
        /// The null-conditional calls make Pause and Resume do nothing before OnOpened or after
        /// DeinitScanner. After Enable, the next Idle status issues a new Read.
        /// </summary>
        internal void Pause()
        {
            scanner?.Disable();
        }

        internal void Resume()
        {
            scanner?.Enable();
        }
    }

    /// <summary>
    /// Exposes the terminal through Components.IBarcodeReaderService. On devices without a
    /// terminal, BarcodeRead never fires.
    /// </summary>
    public class BarcodeReaderService : Java.Lang.Object, Components.IBarcodeReaderService
    {
        private ZebraTerminal terminal { get; set; }
        protected virtual void OnBarcodeRead(Components.Barcode barcode)
        {
            BarcodeRead?.Invoke(barcode);
        }

        public event Components.BarcodeReadDelegate BarcodeRead;

        private void terminal_BarcodeRead(Components.Barcode barcode)
        {
            // The event is posted to the Xamarin.Forms main thread and raised later, so
            // subscribers can update the UI directly.
            Device.BeginInvokeOnMainThread(() =>
            {
                OnBarcodeRead(barcode);
            }
       );
        }

        public void Pause()
        {
            terminal?.Pause();
        }

        public void Resume()
        {
            terminal?.Resume();
        }

        public BarcodeReaderService()
        {
            // The Contains checks are ordinal and case-sensitive, so other manufacturer strings
            // leave terminal null.
            if (Build.Manufacturer.Contains("Zebra Technologies")
                || Build.Manufacturer.Contains("Motorola Solutions"))
            {
                terminal = new ZebraTerminal();
                terminal.BarcodeRead += terminal_BarcodeRead;
            }
        }
    }
}
