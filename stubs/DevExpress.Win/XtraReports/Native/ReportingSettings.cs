// Stand-in for DevExpress.XtraReports.Native.ReportingSettings (DevExpress isn't served): global report settings.
namespace DevExpress.XtraReports.Native
{
    public static class ReportingSettings
    {
        public static bool TreatLineWidthAsPixels { get; set; } = true;
    }
}
