// Stand-in for DevExpress.XtraReports.Services (DevExpress isn't served): gives reports by id.
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.Services
{
    public interface IReportProvider
    {
        XtraReport GetReport(string id, ReportProviderContext context);
    }

    public class ReportProviderContext
    {
    }
}
