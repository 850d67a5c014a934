// Stand-in for the views of DevExpress.XtraScheduler (DevExpress isn't served): their settings are kept
// as the code sets them; the control lists the appointments of the active view's interval.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraScheduler
{
    public class SchedulerViewRepository
    {
        private readonly Dictionary<SchedulerViewType, SchedulerViewBase> views = new Dictionary<SchedulerViewType, SchedulerViewBase>();

        internal SchedulerViewRepository(SchedulerControl control)
        {
            DayView = Add(new DayView(control));
            WorkWeekView = Add(new WorkWeekView(control));
            FullWeekView = Add(new FullWeekView(control));
            WeekView = Add(new WeekView(control));
            MonthView = Add(new MonthView(control));
            TimelineView = Add(new TimelineView(control));
            GanttView = Add(new GanttView(control));
            YearView = Add(new YearView(control));
            AgendaView = Add(new AgendaView(control));
        }

        private T Add<T>(T view) where T : SchedulerViewBase
        {
            views[view.Type] = view;
            return view;
        }

        internal SchedulerViewBase Get(SchedulerViewType type) => views[type];

        public DayView DayView { get; }
        public WorkWeekView WorkWeekView { get; }
        public FullWeekView FullWeekView { get; }
        public WeekView WeekView { get; }
        public MonthView MonthView { get; }
        public TimelineView TimelineView { get; }
        public GanttView GanttView { get; }
        public YearView YearView { get; }
        public AgendaView AgendaView { get; }
    }

    public abstract class SchedulerViewBase
    {
        protected SchedulerViewBase(SchedulerControl control) { Control = control; }

        public SchedulerControl Control { get; }
        public abstract SchedulerViewType Type { get; }
        public bool Enabled { get; set; } = true;
        public string DisplayName { get; set; }
        public AppointmentDisplayOptions AppointmentDisplayOptions { get; } = new AppointmentDisplayOptions();
        public Drawing.SchedulerViewInfoBase ViewInfo => new Drawing.SchedulerViewInfoBase(this);
        public int ResourcesPerPage { get; set; }
        public Resource SelectedResource => Control.SelectedResource;
        public TimeIntervalCollection GetVisibleIntervals() => new TimeIntervalCollection { Control.VisibleInterval };
        /// <summary>Selects the interval of the resource's row.</summary>
        public void SetSelection(TimeInterval interval, Resource resource)
        {
            Control.SelectedInterval = interval;
            Control.SelectedResource = resource;
        }
        public void LayoutChanged() => Control.RefreshData();
        /// <summary>
        /// Ignores the point and the flag and gives an empty hit info in this stub, unlike
        /// DevExpress, which finds the view element, such as a cell or an appointment, at that
        /// point.
        /// </summary>
        public Drawing.SchedulerHitInfo CalcHitInfo(Point pt, bool layoutOnly) => new Drawing.SchedulerHitInfo();
    }

    public class DayView : SchedulerViewBase
    {
        public DayView(SchedulerControl control) : base(control) { }
        public override SchedulerViewType Type => SchedulerViewType.Day;
        public int DayCount { get; set; } = 1;
        public bool ShowWorkTimeOnly { get; set; }
        public TimeSpan TimeScale { get; set; } = TimeSpan.FromMinutes(30);
        public TimeOfDayInterval WorkTime { get; set; } = new TimeOfDayInterval(TimeSpan.FromHours(8), TimeSpan.FromHours(17));
        public TimeRulerCollection TimeRulers { get; } = new TimeRulerCollection();
    }

    public class WorkWeekView : DayView
    {
        public WorkWeekView(SchedulerControl control) : base(control) { }
        public override SchedulerViewType Type => SchedulerViewType.WorkWeek;
    }

    public class FullWeekView : DayView
    {
        public FullWeekView(SchedulerControl control) : base(control) { }
        public override SchedulerViewType Type => SchedulerViewType.FullWeek;
    }

    public class WeekView : SchedulerViewBase
    {
        public WeekView(SchedulerControl control) : base(control) { }
        public override SchedulerViewType Type => SchedulerViewType.Week;
    }

    public class MonthView : SchedulerViewBase
    {
        public MonthView(SchedulerControl control) : base(control) { }
        public override SchedulerViewType Type => SchedulerViewType.Month;
    }

    public class YearView : SchedulerViewBase
    {
        public YearView(SchedulerControl control) : base(control) { }
        public override SchedulerViewType Type => SchedulerViewType.Year;
        public bool UseOptimizedScrolling { get; set; } = true;
    }

    public class AgendaView : SchedulerViewBase
    {
        public AgendaView(SchedulerControl control) : base(control) { }
        public override SchedulerViewType Type => SchedulerViewType.Agenda;
    }

    public class TimelineView : SchedulerViewBase
    {
        public TimelineView(SchedulerControl control) : base(control) { }
        public override SchedulerViewType Type => SchedulerViewType.Timeline;
        public int IntervalCount { get; set; } = 10;
        public TimeScaleCollection Scales { get; } = new TimeScaleCollection();
        public bool ShowResourceHeaders { get; set; } = true;
        public bool EnableInfiniteScrolling { get; set; }
        public DeferredScrollingOption DeferredScrolling { get; } = new DeferredScrollingOption();
        public bool TimelineScrollBarVisible { get; set; } = true;
        public bool DateTimeScrollbarVisible { get; set; } = true;
        public int ResourceHeight { get; set; }
        public SchedulerViewStatusDisplayType StatusDisplayType { get; set; }
        public CellsAutoHeightOptions CellsAutoHeightOptions { get; } = new CellsAutoHeightOptions();
        public TimeScale GetBaseTimeScale() => Scales.Count > 0 ? Scales[Scales.Count - 1] : new TimeScaleDay();
    }

    public class GanttView : TimelineView
    {
        public GanttView(SchedulerControl control) : base(control) { }
        public override SchedulerViewType Type => SchedulerViewType.Gantt;
    }

    public enum SchedulerViewStatusDisplayType { None, Time, Bounds }

    public enum SchedulerCellAutoHeightMode { None, Limited, Full }

    public class CellsAutoHeightOptions
    {
        public bool Enabled { get; set; }
        public SchedulerCellAutoHeightMode AutoHeightMode { get; set; }
        public int MinHeight { get; set; }
        public int MaxHeight { get; set; }
    }

    public class TimeOfDayInterval
    {
        public TimeOfDayInterval() { }
        public TimeOfDayInterval(TimeSpan start, TimeSpan end) { Start = start; End = end; }
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }
    }

    public class TimeRuler
    {
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public string TimeZoneId { get; set; }
        public bool UseClientTimeZone { get; set; } = true;
    }

    public class TimeRulerCollection : List<TimeRuler>
    {
    }

    public abstract class TimeScale
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string DisplayFormat { get; set; }
        public int Width { get; set; } = 50;
        public abstract TimeSpan Value { get; }
    }

    public class TimeScaleDay : TimeScale { public override TimeSpan Value => TimeSpan.FromDays(1); }

    public class TimeScaleFixedInterval : TimeScale
    {
        private readonly TimeSpan value;
        public TimeScaleFixedInterval(TimeSpan value) { this.value = value; }
        public override TimeSpan Value => value;
    }

    public class TimeScaleCollection : List<TimeScale>
    {
        public void AddRange(TimeScale[] scales) => base.AddRange(scales);
    }

    public enum AppointmentSnapToCellsMode { Auto, Always, Never, Disabled }
    public enum AppointmentTimeVisibility { Auto, Always, Never }
    public enum AppointmentStatusDisplayType { Never, Time, Bounds }

    public class AppointmentDisplayOptions
    {
        public AppointmentSnapToCellsMode SnapToCellsMode { get; set; }
        public AppointmentTimeVisibility StartTimeVisibility { get; set; }
        public AppointmentTimeVisibility EndTimeVisibility { get; set; }
        public AppointmentStatusDisplayType StatusDisplayType { get; set; }
        public bool ShowReminder { get; set; } = true;
        public int AppointmentInterspacing { get; set; }
        public bool AutoAdjustForeColor { get; set; } = true;
    }

    /// <summary>Whether the timeline redraws only when its scrollbar is released (the stand-in list redraws at once).</summary>
    public class DeferredScrollingOption
    {
        public bool Allow { get; set; }
    }
}
