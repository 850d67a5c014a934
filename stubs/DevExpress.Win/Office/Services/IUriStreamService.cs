// Stand-in for DevExpress.Office.Services (DevExpress isn't served): the service that resolves the URIs a
// document refers to (images of an e-mail, for example).
using System.IO;

namespace DevExpress.Office.Services
{
    public interface IUriStreamProvider
    {
        Stream GetStream(string uri);
    }

    public interface IUriStreamService
    {
        Stream GetStream(string uri);
        void RegisterProvider(IUriStreamProvider provider);
        void UnregisterProvider(IUriStreamProvider provider);
    }
}
