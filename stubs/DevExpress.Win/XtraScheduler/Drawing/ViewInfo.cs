// Stand-in for DevExpress.XtraScheduler.Drawing (DevExpress isn't served): view information and hit
// testing of a scheduler view; the listing control has no cells to report.
using System;
using System.Drawing;

namespace DevExpress.XtraScheduler.Drawing
{
    public class SchedulerViewInfoBase
    {
        internal SchedulerViewInfoBase(SchedulerViewBase view) { View = view; }
        public SchedulerViewBase View { get; }
        public Rectangle Bounds => View.Control.ClientRectangle;
        public TimeIntervalCollection VisibleIntervals => View.GetVisibleIntervals();
        /// <summary>
        /// The point and layoutOnly are ignored, HitTest stays None, and ViewInfo holds the
        /// control's selected interval and resource, where DevExpress reports what lies under the
        /// point.
        /// </summary>
        public SchedulerHitInfo CalcHitInfo(Point pt, bool layoutOnly) => new SchedulerHitInfo { ViewInfo = new SelectableIntervalViewInfo { Interval = View.Control.SelectedInterval, Resource = View.Control.SelectedResource } };
    }

    public class SchedulerViewCellBase
    {
        public TimeInterval Interval { get; internal set; } = new TimeInterval();
        public Resource Resource { get; internal set; } = Resource.Empty;
        public Rectangle Bounds { get; internal set; }
    }

    public class SelectableIntervalViewInfo : SchedulerViewCellBase
    {
        public bool Selected { get; internal set; }
    }

    public class AppointmentViewInfo
    {
        public Appointment Appointment { get; internal set; }
        public Rectangle Bounds { get; internal set; }
        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();
        public string DisplayText { get; set; }
        public Rectangle InnerBounds => Bounds;
    }

    public class VerticalAppointmentViewInfo : AppointmentViewInfo
    {
    }

    public class TimeLineAppointmentViewInfo : AppointmentViewInfo
    {
    }

    public enum SchedulerHitTest { None, Cell, AllDayArea, AppointmentContent, AppointmentResizingTopEdge, AppointmentResizingBottomEdge, ResourceHeader, DayHeader, TimeScaleHeader, Undefined }

    public class SchedulerHitInfo
    {
        public SchedulerHitTest HitTest { get; internal set; }
        public SelectableIntervalViewInfo ViewInfo { get; internal set; }
        public bool Contains(SchedulerHitTest types) => HitTest == types;
    }
}
