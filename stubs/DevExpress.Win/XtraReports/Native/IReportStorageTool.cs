// Stand-in for DevExpress.XtraReports.Native.IReportStorageTool (DevExpress isn't served): where report
// layouts are read from and written to by URL.
using System.IO;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.Native
{
    public interface IReportStorageTool
    {
        bool CanSetData(string url);
        byte[] GetData(string url);
        bool IsValidUrl(string url);
        void SetData(XtraReport report, string url);
        void SetData(XtraReport report, Stream stream);
    }
}
