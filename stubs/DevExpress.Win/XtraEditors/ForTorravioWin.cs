// Stand-in for the parts of DevExpress.XtraEditors that Torravio.Win's editors build on (DevExpress isn't
// served): radio item layout, spin styles, button click info, image location of buttons, the date editor's
// popup form and calendar, the split container's moving and collapsing events.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public enum RadioGroupItemsLayout { Default, Column, Flow }

    /// <summary>A list box of items with check boxes; ItemCheck tells which item got which state.</summary>
    public class CheckedListBoxControl : CheckedListBox
    {
        public int ItemCount => Items.Count;

        private XtraEditors.Controls.CheckedListBoxControlItems items;

        /// <summary>The items, each a ListBoxItem whose Value is what was added.</summary>
        public new XtraEditors.Controls.CheckedListBoxControlItems Items => items ?? (items = new XtraEditors.Controls.CheckedListBoxControlItems(base.Items));

        /// <summary>NoBorder shows none; any other style a single line.</summary>
        public new XtraEditors.Controls.BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? XtraEditors.Controls.BorderStyles.NoBorder : XtraEditors.Controls.BorderStyles.Default;
            set => base.BorderStyle = value == XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public new event Controls.ItemCheckEventHandler ItemCheck;

        protected override void OnItemCheck(System.Windows.Forms.ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            ItemCheck?.Invoke(this, new Controls.ItemCheckEventArgs(ice.Index, ice.NewValue));
        }
    }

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

    public enum EditValueChangedFiringMode { Default, Buffered }

    public class ItemCheckEventArgs : EventArgs
    {
        public ItemCheckEventArgs(int index, CheckState state)
        {
            Index = index; State = state;
        }

        public int Index { get; }
        public CheckState State { get; }
    }

    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

    public class BeforeShowMenuEventArgs : EventArgs
    {
        public BeforeShowMenuEventArgs(Utils.Menu.DXPopupMenu menu, System.Drawing.Point location)
        {
            Menu = menu; Location = location;
        }

        public Utils.Menu.DXPopupMenu Menu { get; }
        public System.Drawing.Point Location { get; }
    }

    public delegate void BeforeShowMenuEventHandler(object sender, BeforeShowMenuEventArgs e);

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

namespace DevExpress.Utils.Win
{
    /// <summary>A control that opens a popup window.</summary>
    public interface IPopupControl
    {
        Control PopupWindow { get; }
    }
}
