// Stand-in for DevExpress.XtraReports.UI (DevExpress isn't served): the unit a report's sizes and
// margins are given in; the stand-in keeps the setting for the report's code.
namespace DevExpress.XtraReports.UI
{
    public enum ReportUnit
    {
        /// <summary>The default: margins and sizes in hundredths of an inch.</summary>
        HundredthsOfAnInch,
        TenthsOfAMillimeter
    }

    public partial class XtraReport
    {
        public ReportUnit ReportUnit { get; set; } = ReportUnit.HundredthsOfAnInch;
    }
}
