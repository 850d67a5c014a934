// Stand-in for DevExpress.XtraScheduler.DateNavigator (DevExpress isn't served): a month calendar that
// moves its scheduler to the date picked.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraScheduler
{
    public class DateNavigator : MonthCalendar, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        private SchedulerControl scheduler;

        public DateNavigator()
        {
            MaxSelectionCount = 1;
            DateSelected += (s, e) => scheduler?.GoToDate(e.Start);
        }

        public SchedulerControl SchedulerControl
        {
            get => scheduler;
            set { scheduler = value; if (value != null) SetDate(value.Start); }
        }

        public DateTime DateTime
        {
            get => SelectionStart;
            set => SetDate(value);
        }

        public object EditValue
        {
            get => SelectionStart;
            set { if (value is DateTime d) SetDate(d); }
        }

        /// <summary>The day the weeks start with.</summary>
        public new DayOfWeek FirstDayOfWeek
        {
            get => base.FirstDayOfWeek == Day.Default ? System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek : (DayOfWeek)(((int)base.FirstDayOfWeek + 1) % 7);
            set => base.FirstDayOfWeek = (Day)(((int)value + 6) % 7);
        }

        /// <summary>
        /// Kept for designer code only, since MonthCalendar does the drawing; DevExpress paints the
        /// navigator with these appearances.
        /// </summary>
        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();

        public DateNavigatorCalendarAppearance CalendarAppearance { get; } = new DateNavigatorCalendarAppearance();

        public XtraEditors.Repository.RepositoryItemTimeEdit CalendarTimeProperties { get; } = new XtraEditors.Repository.RepositoryItemTimeEdit();

        public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        public Padding CellPadding { get; set; }
    }

    public class DateNavigatorCalendarAppearance
    {
        public Utils.AppearanceObject CalendarHeader { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject DayCell { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject WeekDay { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject WeekNumber { get; } = new Utils.AppearanceObject();
    }
}
