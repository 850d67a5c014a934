// Stand-in for DevExpress.XtraReports.Extensions.ReportStorageExtension (DevExpress isn't served): the
// report storage registered for the application; it answers layouts by URL.
using System.ComponentModel;
using System.IO;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.Extensions
{
    public class ReportStorageExtension : Native.IReportStorageTool
    {
        public static ReportStorageExtension Global { get; private set; }

        public static void RegisterExtensionGlobal(ReportStorageExtension extension) => Global = extension;

        public virtual bool CanSetData(string url) => false;

        public virtual byte[] GetData(string url) => null;

        public virtual bool IsValidUrl(string url) => false;

        public virtual void SetData(XtraReport report, string url) { }

        public virtual void SetData(XtraReport report, Stream stream) { }

        public virtual string[] GetStandardUrls(ITypeDescriptorContext context) => new string[0];

        public virtual bool GetStandardUrlsSupported(ITypeDescriptorContext context) => false;
    }
}
