/*
 * A barcode reader that can be paused and resumed and reports each read Barcode through the
 * BarcodeRead event.
 */
using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    public delegate void BarcodeReadDelegate(Barcode barcode);
    public interface IBarcodeReaderService
    {
        event BarcodeReadDelegate BarcodeRead;
        void Pause();
        void Resume();
    }
}
