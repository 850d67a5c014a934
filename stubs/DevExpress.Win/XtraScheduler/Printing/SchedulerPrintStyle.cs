// Stand-in for DevExpress.XtraScheduler.Printing (DevExpress isn't served): print styles of a scheduler,
// kept as the code sets them.
namespace DevExpress.XtraScheduler.Printing
{
    public abstract class SchedulerPrintStyle
    {
        public bool PrintAllAppointments { get; set; }
        public bool PrintWeekends { get; set; } = true;
        public string DisplayName { get; set; }
    }
}

namespace DevExpress.XtraScheduler
{
    public class DailyPrintStyle : Printing.SchedulerPrintStyle { }
    public class WeeklyPrintStyle : Printing.SchedulerPrintStyle { }
    public class MonthlyPrintStyle : Printing.SchedulerPrintStyle { }
    public class TriFoldPrintStyle : Printing.SchedulerPrintStyle { }
    public class CalendarDetailsPrintStyle : Printing.SchedulerPrintStyle { }
}
