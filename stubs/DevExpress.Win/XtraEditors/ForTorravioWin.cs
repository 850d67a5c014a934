// Stand-in for the parts of DevExpress.XtraEditors that Torravio.Win's editors build on (DevExpress isn't
// served): radio item layout, spin styles, button click info, image location of buttons, the date editor's
// popup form and calendar, the split container's moving and collapsing events.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public enum RadioGroupItemsLayout { Default, Column, Flow }

    public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    public class SplitGroupPanelCollapsedEventArgs : EventArgs
    {
        public SplitGroupPanelCollapsedEventArgs(SplitGroupPanel panel, bool collapsed)
        {
            Panel = panel; Collapsed = collapsed;
        }

        public SplitGroupPanel Panel { get; }
        public bool Collapsed { get; }
    }

    public delegate void SplitGroupPanelCollapsedEventHandler(object sender, SplitGroupPanelCollapsedEventArgs e);

    public class SplitMovingEventArgs : EventArgs
    {
        public SplitMovingEventArgs(int position) => Position = position;

        public int Position { get; }
        public bool Cancel { get; set; }
    }

    public delegate void SplitMovingEventHandler(object sender, SplitMovingEventArgs e);
}

namespace DevExpress.XtraEditors.Controls
{
    public enum SpinStyles { Vertical, Horizontal }

    /// <summary>The month calendar of a date editor's popup.</summary>
    public class CalendarControl : MonthCalendar
    {
        /// <summary>Shows the editor's date, or dateTime when the editor has none.</summary>
        public virtual void ResetState(object editDate, DateTime dateTime)
        {
            DateTime shown = editDate is DateTime d ? d : dateTime == DateTime.MinValue ? GetTodayDateTime() : dateTime;
            if (shown >= MinDate && shown <= MaxDate)
                SetDate(shown);
        }

        protected virtual DateTime GetTodayDateTime() => DateTime.Today;
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>The button of a button editor that was clicked.</summary>
    public class EditorButtonObjectInfoArgs : EventArgs
    {
        public EditorButtonObjectInfoArgs(Controls.EditorButton button) => Button = button;

        public Controls.EditorButton Button { get; }
    }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>The window a popup editor opens.</summary>
    public class PopupBaseForm : Form
    {
        public PopupBaseForm(PopupBaseEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
        }

        public PopupBaseEdit OwnerEdit { get; }
    }

    /// <summary>The popup of a date editor: its calendar, set to the editor's date.</summary>
    public class PopupDateEditForm : PopupBaseForm
    {
        public PopupDateEditForm(DateEdit ownerEdit) : base(ownerEdit)
        {
            Calendar = CreateCalendar();
            Calendar.Dock = DockStyle.Fill;
            Controls.Add(Calendar);
            Calendar.ResetState(ownerEdit.EditValue, ownerEdit.Properties.NullDateCalendarValue);
        }

        public Controls.CalendarControl Calendar { get; }

        protected virtual Controls.CalendarControl CreateCalendar() => new Controls.CalendarControl();
    }
}
