// Stand-in for DevExpress.XtraScheduler.Printing (DevExpress isn't served): print styles of a scheduler,
// kept as the code sets them.
namespace DevExpress.XtraScheduler.Printing
{
    public abstract class SchedulerPrintStyle
    {
        public bool PrintAllAppointments { get; set; }
        public bool PrintWeekends { get; set; } = true;
        public string DisplayName { get; set; }
        public System.Drawing.Printing.PageSettings PageSettings { get; } = new System.Drawing.Printing.PageSettings();
        public PrintColorConverter ColorConverter { get; set; }
    }

    public class PrintColorConverter
    {
    }

    /// <summary>
    /// This class is empty here, so it changes no color, unlike the DevExpress converter, which
    /// prints in black and white.
    /// </summary>
    public class BlackAndWhitePrintColorConverter : PrintColorConverter { }
}

namespace DevExpress.XtraScheduler
{
    public class DailyPrintStyle : Printing.SchedulerPrintStyle { }
    public class WeeklyPrintStyle : Printing.SchedulerPrintStyle { }
    public class MonthlyPrintStyle : Printing.SchedulerPrintStyle { }
    public class TriFoldPrintStyle : Printing.SchedulerPrintStyle { }
}
