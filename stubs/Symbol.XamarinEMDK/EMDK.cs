// Stand-in for Zebra's Symbol.XamarinEMDK (EMDK barcode scanner): there is no EMDK service on this machine,
// so GetEMDKManager answers that the feature isn't there and never opens a manager, as on a device without
// EMDK. The scanner types hold their state as plain C#. Only the members part 002 calls.
using System;
using System.Collections.Generic;

namespace Symbol.XamarinEMDK
{
    public class EMDKResults
    {
        public enum STATUS_CODE { Success, Failure, FeatureNotSupported }

        public STATUS_CODE StatusCode { get; set; }
    }

    public class EMDKManager : Java.Lang.Object
    {
        public interface IEMDKListener
        {
            void OnOpened(EMDKManager p0);
            void OnClosed();
        }

        public enum FEATURE_TYPE { Barcode }

        readonly Dictionary<FEATURE_TYPE, object> features = new Dictionary<FEATURE_TYPE, object>();

        /// <summary>Asks the EMDK service for a manager; none runs here, so the listener is never opened.</summary>
        public static EMDKResults GetEMDKManager(Android.Content.Context context, IEMDKListener listener)
        {
            return new EMDKResults { StatusCode = EMDKResults.STATUS_CODE.FeatureNotSupported };
        }

        public object GetInstance(FEATURE_TYPE feature)
        {
            if (!features.TryGetValue(feature, out var instance))
                features[feature] = instance = new Barcode.BarcodeManager();
            return instance;
        }

        public void Release(FEATURE_TYPE feature)
        {
            features.Remove(feature);
        }

        public void Release()
        {
            features.Clear();
        }
    }
}

namespace Symbol.XamarinEMDK.Barcode
{
    public class BarcodeManager : Java.Lang.Object
    {
        public enum DeviceIdentifier { Default }

        readonly Dictionary<DeviceIdentifier, Scanner> devices = new Dictionary<DeviceIdentifier, Scanner>();

        public Scanner GetDevice(DeviceIdentifier id)
        {
            if (!devices.TryGetValue(id, out var scanner))
                devices[id] = scanner = new Scanner();
            return scanner;
        }
    }

    public class ScannerException : Exception
    {
        public ScannerException(string message) : base(message) { }
    }

    /// <summary>A result code of the scanner (a Java enum in the original binding).</summary>
    public sealed class ScannerResults
    {
        /// <summary>
        /// Only the success code exists in this stub; the binding's result enum also has failure
        /// codes.
        /// </summary>
        public static ScannerResults Success { get; } = new ScannerResults("SUCCESS");

        readonly string name;
        ScannerResults(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public class StatusData
    {
        public enum ScannerStates { Idle, Waiting, Scanning, Disabled, Error }

        public StatusData(ScannerStates state) { State = state; }

        public ScannerStates State { get; }
    }

    public class ScanDataCollection
    {
        /// <summary>A symbology (a Java enum in the original binding).</summary>
        public sealed class LabelType
        {
            public static LabelType Qrcode { get; } = new LabelType("QRCODE");

            readonly string name;
            LabelType(string name) { this.name = name; }
            public override string ToString() => name;
        }

        public class ScanData
        {
            public ScanData(ScanDataCollection.LabelType labelType, string data)
            {
                LabelType = labelType;
                Data = data;
            }

            public ScanDataCollection.LabelType LabelType { get; }
            public string Data { get; }
        }

        readonly List<ScanData> data;

        public ScanDataCollection(ScannerResults result, IEnumerable<ScanData> data)
        {
            Result = result;
            this.data = new List<ScanData>(data);
        }

        public ScannerResults Result { get; }

        public IList<ScanData> GetScanData() => data;
    }

    public class ScannerConfig
    {
        public enum CheckDigitType { No, One, Two }
        public enum SecurityLevel { Level0, Level1, Level2, Level3 }

        public class I2of5Params
        {
            public bool Enabled { get; set; }
            public ScannerConfig.CheckDigitType VerifyCheckDigit { get; set; }
            public int Length1 { get; set; }
            public int Length2 { get; set; }
            public bool Redundancy { get; set; }
            public bool ReportCheckDigit { get; set; }
            public ScannerConfig.SecurityLevel SecurityLevel { get; set; }
            public bool ConvertToEan13 { get; set; }
            public bool ReducedQuietZone { get; set; }
        }

        public class DecoderParameters
        {
            public I2of5Params I2of5 { get; } = new I2of5Params();
        }

        public DecoderParameters DecoderParams { get; } = new DecoderParameters();
    }

    /// <summary>The scanner: enable it, ask for a read, and it tells its status and the data read through its events.</summary>
    public class Scanner : Java.Lang.Object
    {
        public class DataEventArgs : EventArgs
        {
            public DataEventArgs(ScanDataCollection p0) { P0 = p0; }
            public ScanDataCollection P0 { get; }
        }

        public class StatusEventArgs : EventArgs
        {
            public StatusEventArgs(StatusData p0) { P0 = p0; }
            public StatusData P0 { get; }
        }

        ScannerConfig config = new ScannerConfig();

        // No reader here delivers data, so Data is never raised.
#pragma warning disable CS0067
        public event EventHandler<DataEventArgs> Data;
#pragma warning restore CS0067
        public event EventHandler<StatusEventArgs> Status;

        public bool IsEnabled { get; private set; }
        public bool IsReadPending { get; private set; }

        public void Enable()
        {
            IsEnabled = true;
            Status?.Invoke(this, new StatusEventArgs(new StatusData(StatusData.ScannerStates.Idle)));
        }

        public void Disable()
        {
            IsEnabled = false;
            IsReadPending = false;
            Status?.Invoke(this, new StatusEventArgs(new StatusData(StatusData.ScannerStates.Disabled)));
        }

        /// <summary>
        /// A read here only marks itself pending and reports Waiting. No Scanning state or data
        /// follows, so IsReadPending stays true until Disable, unlike a real scanner, which goes on
        /// to deliver data.
        /// </summary>
        public void Read()
        {
            if (!IsEnabled) throw new ScannerException("Scanner is not enabled.");
            IsReadPending = true;
            Status?.Invoke(this, new StatusEventArgs(new StatusData(StatusData.ScannerStates.Waiting)));
        }

        public ScannerConfig GetConfig() => config;

        /// <summary>
        /// The settings are only kept and returned by GetConfig; no device is configured by them.
        /// </summary>
        public void SetConfig(ScannerConfig config)
        {
            this.config = config;
        }
    }
}
