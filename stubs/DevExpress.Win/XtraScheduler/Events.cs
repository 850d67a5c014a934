// Stand-in for the event types of DevExpress.XtraScheduler (DevExpress isn't served).
using System;
using System.Drawing;

namespace DevExpress.XtraScheduler
{
    public delegate void AppointmentFormEventHandler(object sender, AppointmentFormEventArgs e);

    public class AppointmentFormEventArgs : EventArgs
    {
        public AppointmentFormEventArgs(Appointment appointment) { Appointment = appointment; }
        public Appointment Appointment { get; }
        public bool Handled { get; set; }
        public bool ReadOnly { get; set; }
    }

    public delegate void AppointmentOperationEventHandler(object sender, AppointmentOperationEventArgs e);

    public class AppointmentOperationEventArgs : EventArgs
    {
        public AppointmentOperationEventArgs(Appointment appointment) { Appointment = appointment; }
        public Appointment Appointment { get; }
        public bool Allow { get; set; } = true;
        public bool Recurring => Appointment?.IsRecurring ?? false;
    }

    public delegate void CustomDrawObjectEventHandler(object sender, CustomDrawObjectEventArgs e);

    public class CustomDrawObjectEventArgs : EventArgs
    {
        public CustomDrawObjectEventArgs(object objectInfo, Rectangle bounds) { ObjectInfo = objectInfo; Bounds = bounds; }
        public object ObjectInfo { get; }
        public Rectangle Bounds { get; }
        public Graphics Graphics { get; internal set; }
        public Utils.Drawing.GraphicsCache Cache { get; internal set; }
        public bool Handled { get; set; }
        /// <summary>
        /// Draws nothing, unlike DevExpress, where it paints the object's default look.
        /// </summary>
        public void DrawDefault() { }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(SchedulerPopupMenu menu) { Menu = menu; }
        public SchedulerPopupMenu Menu { get; set; }
    }

    public class SchedulerPopupMenu : Utils.Menu.DXPopupMenu
    {
        public SchedulerMenuItemId Id { get; set; }
    }

    public enum SchedulerMenuItemId { DefaultMenu, AppointmentMenu, RulerMenu, CustomizeCurrentView }

    public delegate void CustomizeAppointmentFlyoutEventHandler(object sender, CustomizeAppointmentFlyoutEventArgs e);

    public class CustomizeAppointmentFlyoutEventArgs : EventArgs
    {
        public CustomizeAppointmentFlyoutEventArgs(Appointment appointment) { Appointment = appointment; }
        public Appointment Appointment { get; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public bool ShowReminder { get; set; } = true;
        public bool Cancel { get; set; }
    }

    public delegate void AppointmentViewInfoCustomizingEventHandler(object sender, AppointmentViewInfoCustomizingEventArgs e);

    public class AppointmentViewInfoCustomizingEventArgs : EventArgs
    {
        public AppointmentViewInfoCustomizingEventArgs(Drawing.AppointmentViewInfo viewInfo) { ViewInfo = viewInfo; }
        public Drawing.AppointmentViewInfo ViewInfo { get; }
    }

    public delegate void NavigationButtonClickEventHandler(object sender, NavigationButtonClickEventArgs e);

    public class NavigationButtonClickEventArgs : EventArgs
    {
        public NavigationButtonClickEventArgs(TimeInterval interval) { Interval = interval; }
        public TimeInterval Interval { get; }
        public bool Handled { get; set; }
    }

    public delegate void QueryWorkTimeEventHandler(object sender, QueryWorkTimeEventArgs e);

    public class QueryWorkTimeEventArgs : EventArgs
    {
        public QueryWorkTimeEventArgs(TimeInterval interval, Resource resource) { Interval = interval; Resource = resource; }
        public TimeInterval Interval { get; }
        public Resource Resource { get; }
        public WorkTimeIntervalCollection WorkTimes { get; } = new WorkTimeIntervalCollection();
        public TimeOfDayInterval WorkTime { get; set; }
    }

    public class WorkTimeIntervalCollection : System.Collections.Generic.List<TimeOfDayInterval>
    {
    }
}
