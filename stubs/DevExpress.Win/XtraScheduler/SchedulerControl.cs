// Stand-in for DevExpress.XtraScheduler.SchedulerControl (DevExpress isn't served): a control listing the
// storage's appointments of the visible interval (start, end, subject, resource); views, options and
// selection are kept as the code sets them and the events the code handles are raised from the list.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraScheduler
{
    public enum SchedulerViewType { Day, Week, Month, Timeline, WorkWeek, FullWeek, Gantt, Agenda, Year }

    public enum SchedulerGroupType { None, Date, Resource }

    public class SchedulerControl : UserControl, IServiceProvider, ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        private readonly ServiceContainer services = new ServiceContainer();

        public new XtraEditors.Controls.BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? XtraEditors.Controls.BorderStyles.NoBorder : XtraEditors.Controls.BorderStyles.Default;
            set => base.BorderStyle = value == XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }
        private SchedulerDataStorage storage;
        private SchedulerViewType activeViewType = SchedulerViewType.Day;
        private DateTime start = DateTime.Today;

        public SchedulerControl()
        {
            list.Columns.Add("Start", 130);
            list.Columns.Add("End", 130);
            list.Columns.Add("Subject", 260);
            list.Columns.Add("Resource", 140);
            Controls.Add(list);
            Views = new SchedulerViewRepository(this);
            list.SelectedIndexChanged += (s, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
            list.DoubleClick += (s, e) => OnDoubleClick(e);
            list.ContextMenuStrip = new ContextMenuStrip();
            list.ContextMenuStrip.Opening += (s, e) => e.Cancel = !FillMenu(list.ContextMenuStrip);
            AddService(typeof(DevExpress.Services.IMouseHandlerService), new SchedulerMouseHandlerService(this));
            list.MouseWheel += (s, e) => (GetService(typeof(DevExpress.Services.IMouseHandlerService)) as DevExpress.Services.IMouseHandlerService)
                ?.OnMouseWheel(new DevExpress.Portable.Input.PortableMouseEventArgs(e.X, e.Y, e.Delta));
        }

        /// <summary>A right click: the menu the code builds in PopupMenuShowing (none while it leaves the menu empty).</summary>
        private bool FillMenu(ContextMenuStrip strip)
        {
            var menu = new SchedulerPopupMenu { Id = SchedulerMenuItemId.DefaultMenu };
            PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs(menu));
            strip.Items.Clear();
            foreach (Utils.Menu.DXMenuItem item in menu.Items)
                Utils.Menu.DXSubMenuItem.AddTo(strip.Items, item);
            return strip.Items.Count > 0;
        }

        /// <summary>The scheduler's own wheel handling: the visible interval moves a day back (wheel away) or on.</summary>
        private sealed class SchedulerMouseHandlerService : DevExpress.Services.IMouseHandlerService
        {
            private readonly SchedulerControl control;

            public SchedulerMouseHandlerService(SchedulerControl control) { this.control = control; }

            public void OnMouseWheel(DevExpress.Portable.Input.PortableMouseEventArgs e) => control.Start = control.Start.AddDays(e.Delta > 0 ? -1 : 1);
        }

        public SchedulerDataStorage DataStorage
        {
            get => storage;
            set
            {
                if (storage != null) storage.Changed -= OnStorageChanged;
                storage = value;
                if (storage != null) storage.Changed += OnStorageChanged;
                RefreshData();
            }
        }

        public SchedulerDataStorage Storage { get => DataStorage; set => DataStorage = value; }

        private void OnStorageChanged(object sender, EventArgs e) => RefreshData();

        public SchedulerViewRepository Views { get; }

        public DayView DayView => Views.DayView;
        public WorkWeekView WorkWeekView => Views.WorkWeekView;
        public FullWeekView FullWeekView => Views.FullWeekView;
        public WeekView WeekView => Views.WeekView;
        public MonthView MonthView => Views.MonthView;
        public TimelineView TimelineView => Views.TimelineView;
        public GanttView GanttView => Views.GanttView;

        public SchedulerViewBase ActiveView => Views.Get(activeViewType);

        public SchedulerViewType ActiveViewType
        {
            get => activeViewType;
            set
            {
                if (activeViewType == value) return;
                activeViewType = value;
                RefreshData();
                ActiveViewChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public SchedulerGroupType GroupType { get; set; }

        public DateTime Start
        {
            get => start;
            set { start = value; RefreshData(); if (IsHandleCreated) VisibleIntervalChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>The interval becomes visible when the control is created on the screen (moves before that raise nothing).</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            VisibleIntervalChanged?.Invoke(this, EventArgs.Empty);
        }

        public TimeInterval LimitInterval { get; set; } = new TimeInterval(DateTime.MinValue, DateTime.MaxValue);

        public TimeInterval SelectedInterval { get; internal set; } = new TimeInterval(DateTime.Today, DateTime.Today.AddHours(1));

        public Resource SelectedResource { get; set; } = Resource.Empty;

        public AppointmentBaseCollection SelectedAppointments
        {
            get
            {
                var c = new AppointmentBaseCollection();
                c.AddRange(list.SelectedItems.Cast<ListViewItem>().Select(i => (Appointment)i.Tag));
                return c;
            }
        }

        public SchedulerOptionsCustomization OptionsCustomization { get; } = new SchedulerOptionsCustomization();

        public SchedulerOptionsView OptionsView { get; } = new SchedulerOptionsView();

        public SchedulerOptionsBehavior OptionsBehavior { get; } = new SchedulerOptionsBehavior();

        public Utils.ToolTipController ToolTipController { get; set; }

        public SchedulerOptionsFlyout OptionsFlyout { get; } = new SchedulerOptionsFlyout();

        public Utils.Menu.IDXMenuManager MenuManager { get; set; }

        /// <summary>Writes the active view, group type and start date as lines of text.</summary>
        public void SaveLayoutToStream(System.IO.Stream stream)
        {
            var w = new System.IO.StreamWriter(stream);
            w.WriteLine((int)activeViewType);
            w.WriteLine((int)GroupType);
            w.Flush();
        }

        public void RestoreLayoutFromStream(System.IO.Stream stream)
        {
            var r = new System.IO.StreamReader(stream);
            if (int.TryParse(r.ReadLine(), out int view)) activeViewType = (SchedulerViewType)view;
            if (int.TryParse(r.ReadLine(), out int group)) GroupType = (SchedulerGroupType)group;
            RefreshData();
        }

        public DateNavigationBar DateNavigationBar { get; } = new DateNavigationBar();

        public TimeInterval VisibleInterval
        {
            get
            {
                switch (activeViewType)
                {
                    case SchedulerViewType.Day: return new TimeInterval(start.Date, TimeSpan.FromDays(Math.Max(1, DayView.DayCount)));
                    case SchedulerViewType.WorkWeek: return new TimeInterval(start.Date, TimeSpan.FromDays(5));
                    case SchedulerViewType.Week:
                    case SchedulerViewType.FullWeek: return new TimeInterval(start.Date, TimeSpan.FromDays(7));
                    case SchedulerViewType.Month: return new TimeInterval(new DateTime(start.Year, start.Month, 1), new DateTime(start.Year, start.Month, 1).AddMonths(1));
                    case SchedulerViewType.Year: return new TimeInterval(new DateTime(start.Year, 1, 1), new DateTime(start.Year + 1, 1, 1));
                    default: return new TimeInterval(start.Date, TimeSpan.FromDays(Math.Max(1, TimelineView.IntervalCount)));
                }
            }
        }

        public event EventHandler ActiveViewChanged;
        public event EventHandler VisibleIntervalChanged;
        public event EventHandler SelectionChanged;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event AppointmentFormEventHandler EditAppointmentFormShowing;
        /// <summary>
        /// This and the other custom draw, flyout, navigation button, work time and appointment
        /// permission events below are never raised in this stub, unlike DevExpress, which raises
        /// them as it draws, navigates and edits; only the view, interval, selection and popup menu
        /// events fire here.
        /// </summary>
        public event CustomDrawObjectEventHandler CustomDrawTimeCell;
        public event CustomDrawObjectEventHandler CustomDrawAppointment;
        public event CustomDrawObjectEventHandler CustomDrawAppointmentBackground;
        public event CustomizeAppointmentFlyoutEventHandler CustomizeAppointmentFlyout;
        public event AppointmentViewInfoCustomizingEventHandler AppointmentViewInfoCustomizing;
        public event NavigationButtonClickEventHandler NavigationButtonClick;
        public event QueryWorkTimeEventHandler QueryWorkTime;
        public event AppointmentOperationEventHandler AllowAppointmentEdit;
        public event AppointmentOperationEventHandler AllowAppointmentDelete;
        public event AppointmentOperationEventHandler AllowAppointmentCreate;

        public void GoToDate(DateTime date) => Start = date;

        public void GoToDate(DateTime date, SchedulerViewType viewType)
        {
            activeViewType = viewType;
            Start = date;
        }

        public void GoToToday() => Start = DateTime.Today;

        public void SelectNextAppointment() => MoveSelection(1);

        public void SelectPrevAppointment() => MoveSelection(-1);

        private void MoveSelection(int delta)
        {
            if (list.Items.Count == 0) return;
            int i = list.SelectedIndices.Count > 0 ? list.SelectedIndices[0] + delta : 0;
            i = Math.Max(0, Math.Min(list.Items.Count - 1, i));
            list.SelectedIndices.Clear();
            list.SelectedIndices.Add(i);
        }

        /// <summary>Lists the appointments that fall into the visible interval.</summary>
        public void RefreshData()
        {
            list.BeginUpdate();
            try
            {
                list.Items.Clear();
                if (storage == null) return;
                var interval = VisibleInterval;
                foreach (var a in storage.Appointments.Items.Where(a => !storage.IsFiltered(a)).Where(a => a.End > interval.Start && a.Start < interval.End || a.End <= a.Start && interval.Contains(a.Start)).OrderBy(a => a.Start))
                {
                    var res = storage.Resources.GetResourceById(a.ResourceId);
                    list.Items.Add(new ListViewItem(new[] { a.Start.ToString("g"), a.End.ToString("g"), a.Subject, res?.Caption ?? "" }) { Tag = a });
                }
            }
            finally { list.EndUpdate(); }
        }

        /// <summary>
        /// Defers nothing in this stub, unlike DevExpress, where changes wait until EndUpdate; here
        /// every change still refreshes the list at once, and EndUpdate refreshes it once more.
        /// </summary>
        public void BeginUpdate() { }

        public void EndUpdate() => RefreshData();

        public new void Refresh()
        {
            RefreshData();
            base.Refresh();
        }

        /// <summary>The print style the print preview uses.</summary>
        public Printing.SchedulerPrintStyle ActivePrintStyle { get; set; }

        /// <summary>
        /// Does nothing in this stub, unlike DevExpress, which opens a print preview of the
        /// scheduler; no preview window ever appears.
        /// </summary>
        public void ShowPrintPreview() { }

        public void AddService(Type serviceType, object serviceInstance) => services.AddService(serviceType, serviceInstance);

        public void RemoveService(Type serviceType) => services.RemoveService(serviceType);

        public new object GetService(Type serviceType) => services.GetService(serviceType) ?? base.GetService(serviceType);

        public SchedulerServices Services { get; } = new SchedulerServices();
    }

    public class SchedulerServices
    {
        public ResourceNavigationService ResourceNavigation { get; } = new ResourceNavigationService();
    }

    public class ResourceNavigationService
    {
        /// <summary>
        /// Both navigation calls do nothing in this stub, unlike DevExpress, where they scroll the
        /// shown resources forward or back.
        /// </summary>
        public void NavigateForward() { }
        public void NavigateBackward() { }
    }

    public class DateNavigationBar
    {
        public DateNavigationBarCalendarButton CalendarButton { get; } = new DateNavigationBarCalendarButton();
        public bool Visible { get; set; } = true;
    }

    public class DateNavigationBarCalendarButton
    {
        public bool Visible { get; set; } = true;
        public bool Show { get; set; } = true;
    }

    public class SchedulerOptionsCustomization
    {
        public UsedAppointmentType AllowAppointmentCreate { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentEdit { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentDelete { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentDrag { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentDragBetweenResources { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentResize { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowInplaceEditor { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentCopy { get; set; } = UsedAppointmentType.All;
        public AllowDisplayAppointmentForm AllowDisplayAppointmentForm { get; set; }
    }

    public enum AllowDisplayAppointmentForm { Auto, Always, Never, AllowEditOnly }

    public class SchedulerOptionsFlyout
    {
        public bool SubjectAutoHeight { get; set; }
        public bool ShowReminder { get; set; } = true;
    }

    public enum UsedAppointmentType { None, Recurring, NonRecurring, All, Custom }

    public class SchedulerOptionsView
    {
        public ResourceHeaderOptions ResourceHeaders { get; } = new ResourceHeaderOptions();
        public NavigationButtonOptions NavigationButtons { get; } = new NavigationButtonOptions();
    }

    public class SchedulerOptionsBehavior
    {
    }

    public class ResourceHeaderOptions
    {
        public int Height { get; set; }
        public bool RotateCaption { get; set; } = true;
    }

    public enum NavigationButtonVisibility { Auto, Always, Never }

    public class NavigationButtonOptions
    {
        public NavigationButtonVisibility Visibility { get; set; }
    }
}
