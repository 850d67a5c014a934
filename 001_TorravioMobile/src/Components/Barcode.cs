namespace Torravio.Mobile.Components
{
    /// <summary>
    /// One barcode read by a hardware reader or the camera: its text and its kind.
    /// </summary>
    public class Barcode
    {
        /// <summary>
        /// The kind of code. The readers name the same two kinds differently: the hardware reader
        /// says QR or OneD, the camera page QRCode or EAN (every non-QR code).
        /// </summary>
        public enum BarcodeEnum
        {
            OneD,
            QR,
            EAN = OneD,
            QRCode = QR
        }

        public BarcodeEnum BarcodeType { get; set; }
        public string BarCodeTypeName { get; set; }
        public string Code { get; set; }
    }
}
