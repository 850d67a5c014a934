using Xamarin.Forms;

namespace Torravio.Mobile.Componennts
{
    /// <summary>
    /// Raised by a hardware reader for each barcode read.
    /// </summary>
    public delegate void BarcodeReaDelegate(Barcode barcode);
    public interface IBarcodeReaderService
    {
        event BarcodeReaDelegate BarcodeRead;
        /// <summary>
        /// Pause and Resume bracket periods when reads should not be delivered.
        /// </summary>
        void Pause();
        void Resume();
    }
}
