// Stand-in for the ribbon and bar items of DevExpress.XtraScheduler.UI (DevExpress isn't served): bar
// items bound to a scheduler by its bar controller; the code handles their clicks like any bar item.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using DevExpress.XtraBars;

namespace DevExpress.XtraScheduler.UI
{
    /// <summary>
    /// These items run no scheduler command on a click here, so no view switches and no appointment
    /// is added or deleted, unlike DevExpress, where each item runs its scheduler command.
    /// </summary>
    public class ViewZoomOutItem : BarButtonItem
    {
    }

    public class ViewZoomInItem : BarButtonItem
    {
    }

    public class ToggleRecurrenceItem : BarCheckItem
    {
    }

    public class SwitchToWorkWeekViewItem : BarCheckItem
    {
    }

    public class SwitchToWeekViewItem : BarCheckItem
    {
    }

    public class SwitchToTimelineViewItem : BarCheckItem
    {
    }

    public class SwitchToMonthViewItem : BarCheckItem
    {
    }

    public class SwitchToGanttViewItem : BarCheckItem
    {
    }

    public class SwitchToFullWeekViewItem : BarCheckItem
    {
    }

    public class SwitchToDayViewItem : BarCheckItem
    {
    }

    public class SwitchTimeScalesCaptionItem : BarCheckItem
    {
    }

    public class SwitchShowWorkTimeOnlyItem : BarCheckItem
    {
    }

    public class SplitAppointmentItem : BarButtonItem
    {
    }

    public class SaveScheduleItem : BarButtonItem
    {
    }

    public class PrintPreviewItem : BarButtonItem
    {
    }

    public class PrintPageSetupItem : BarButtonItem
    {
    }

    public class PrintItem : BarButtonItem
    {
    }

    public class OpenScheduleItem : BarButtonItem
    {
    }

    public class NewRecurringAppointmentItem : BarButtonItem
    {
    }

    public class NewAppointmentItem : BarButtonItem
    {
    }

    public class NavigateViewForwardItem : BarButtonItem
    {
    }

    public class NavigateViewBackwardItem : BarButtonItem
    {
    }

    public class GroupByResourceItem : BarCheckItem
    {
    }

    public class GroupByNoneItem : BarCheckItem
    {
    }

    public class GroupByDateItem : BarCheckItem
    {
    }

    public class EditSeriesUICommandItem : BarButtonItem
    {
    }

    public class EditOccurrenceUICommandItem : BarButtonItem
    {
    }

    public class EditAppointmentQueryItem : BarSubItem
    {
    }

    public class DeleteSeriesItem : BarButtonItem
    {
    }

    public class DeleteOccurrenceItem : BarButtonItem
    {
    }

    public class DeleteAppointmentsItem : BarSubItem
    {
    }

    public class ChangeScaleWidthItem : BarEditItem
    {
        public bool UseCommandCaption { get; set; }
    }

    public class ChangeAppointmentStatusItem : BarSubItem
    {
    }

    public class ChangeAppointmentReminderItem : BarEditItem
    {
    }

    public class ChangeAppointmentLabelItem : BarSubItem
    {
    }

    public class SwitchTimeScalesItem : BarSubItem
    {
    }

    /// <summary>
    /// Setting Control only stores it in this stub; unlike DevExpress, the controller does not link
    /// the items in BarItems to the scheduler's commands or keep their checked and enabled state up
    /// to date.
    /// </summary>
    public class SchedulerBarController : Component, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public SchedulerBarController() { }

        public SchedulerBarController(IContainer container) => container?.Add(this);

        public SchedulerControl Control { get; set; }

        public List<BarItem> BarItems { get; } = new List<BarItem>();
    }

    public class SchedulerBar : Bar, System.IDisposable
    {
        public void Dispose() { }

        public SchedulerControl Control { get; set; }
    }

    public class ArrangeBar : SchedulerBar { }

    public class LayoutBar : SchedulerBar { }

    public class RepositoryItemDuration : XtraEditors.Repository.RepositoryItemComboBox
    {
        public string DisabledStateText { get; set; }
        public bool ShowEmptyItem { get; set; }
        public bool ValidateOnEnterKey { get; set; }
    }

    /// <summary>A tree of the scheduler's resources: one ResourceTreeData row for each resource of its storage, under its parent.</summary>
    public class ResourcesTree : XtraTreeList.TreeList
    {
        private SchedulerControl schedulerControl;
        private SchedulerDataStorage storage;
        private List<Resource> bound = new List<Resource>();

        public SchedulerControl SchedulerControl
        {
            get => schedulerControl;
            set
            {
                schedulerControl = value;
                Bind();
            }
        }

        /// <summary>Rebuilds the rows from the storage of the scheduler (after the storage or its resources change).</summary>
        private void Bind()
        {
            if (storage != null)
                storage.Changed -= Storage_Changed;
            storage = schedulerControl?.DataStorage;
            if (storage != null)
                storage.Changed += Storage_Changed;
            KeyFieldName = nameof(Native.ResourceTreeData.Id);
            ParentFieldName = nameof(Native.ResourceTreeData.ParentId);
            bound = storage?.Resources.Items.ToList() ?? new List<Resource>();
            DataSource = bound.Select(r => new Native.ResourceTreeData(r)).ToList();
        }

        private void Storage_Changed(object sender, EventArgs e)
        {
            if (!storage.Resources.Items.SequenceEqual(bound))
                Bind();
        }
    }
}
