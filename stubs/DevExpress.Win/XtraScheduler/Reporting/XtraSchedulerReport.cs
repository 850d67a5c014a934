// Stand-in for DevExpress.XtraScheduler.Reporting (DevExpress isn't served): a report over a scheduler's
// appointments and its controls, kept as the code sets them (no renderer draws the time cells).
using System;
using System.ComponentModel;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraScheduler.Reporting
{
    public class XtraSchedulerReport : XtraReport
    {
        public SchedulerPrintAdapter SchedulerAdapter { get; set; }

        /// <summary>The colours the report prints in.</summary>
        public PrintColorSchema PrintColorSchema { get; set; }

        /// <summary>The views (day, week...) the report prints.</summary>
        public System.Collections.Generic.List<ReportViewBase> Views { get; } = new System.Collections.Generic.List<ReportViewBase>();
    }

    public abstract class SchedulerPrintAdapter : Component
    {
    }

    public class SchedulerControlPrintAdapter : SchedulerPrintAdapter
    {
        public SchedulerControlPrintAdapter() { }
        public SchedulerControlPrintAdapter(SchedulerControl control) { SchedulerControl = control; }
        public SchedulerControl SchedulerControl { get; set; }
    }

    public enum PrintColorSchema { Default, FullColor, GrayScale, BlackAndWhite }

    public class PrintColorSchemaOptions
    {
        public PrintColorSchema Appointment { get; set; }
        public PrintColorSchema Cell { get; set; }
        public PrintColorSchema Header { get; set; }
    }

    public class ReportViewAppearances
    {
        public Utils.AppearanceObject AllDayArea { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject Appointment { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject Cell { get; } = new Utils.AppearanceObject();
    }

    public class ReportViewBase : Component, ISupportInitialize
    {
        public ReportViewAppearances Appearance { get; } = new ReportViewAppearances();
        public SchedulerGroupType GroupType { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ReportDayView : ReportViewBase
    {
        public int VisibleDayCount { get; set; } = 1;
    }

    public class ReportViewControlBase : XRControl
    {
        public ReportViewBase View { get; set; }
    }

    public class DayViewTimeCells : ReportViewControlBase
    {
        public HorizontalDateHeaders HorizontalHeaders { get; set; }
        public PrintColorSchemaOptions PrintColorSchemas { get; } = new PrintColorSchemaOptions();
        public bool ShowWorkTimeOnly { get; set; }
        public int StatusLineWidth { get; set; }
        public bool VisibleTimeSnapMode { get; set; }
        /// <summary>
        /// Never raised in this stub, which draws no time cells; DevExpress raises it while drawing
        /// each appointment's background in the printed report.
        /// </summary>
        public event CustomDrawObjectEventHandler CustomDrawAppointmentBackground;
    }

    public class HorizontalDateHeaders : ReportViewControlBase
    {
    }

    public class CalendarControl : ReportViewControlBase
    {
        public DayViewTimeCells TimeCells { get; set; }
    }

    public class FormatTimeIntervalInfo : XRControl
    {
        public DayViewTimeCells TimeCells { get; set; }
    }

    public class DayViewTimeRuler : ReportViewControlBase
    {
        public DayViewTimeCells TimeCells { get; set; }
        public CornersOptions Corners { get; } = new CornersOptions();
    }

    public class CornersOptions
    {
        public int Top { get; set; }
        public int Bottom { get; set; }
    }
}
