/*
 * Scheduler report that prints a day view, with the layout built in InitializeComponent.
 */
using System.Windows.Forms;
using DevExpress.XtraReports.UI;

namespace Torravio.Win.reports
{
    public partial class AXDayReport : DevExpress.XtraScheduler.Reporting.XtraSchedulerReport
    {
        public AXDayReport()
        {
            InitializeComponent();
        }

        public int DayCount
        {
            // Write-only; replaces the visible day count of the report's day view.
            set { this.reportDayView1.VisibleDayCount = value; }
        }
    }
}
