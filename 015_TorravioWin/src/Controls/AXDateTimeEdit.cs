/*
 * A DevExpress date editor that plugs into the framework's data components. It turns a parsed
 * DateTime.MinValue into null. It can hold back EditValue writes between BeginDataUpdate and
 * EndDataUpdate. It sets its edit mask and calendar style from the bound component's mask, and
 * applies it again when that component reports a change. The popup form and calendar subclasses at
 * the end only pass their calls on to DevExpress.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Torravio.Win.Interfaces;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    public class AXDateTimeEdit : DateEdit, IAXControl, IAXReadOnly
    {
        public AXDateTimeEdit()
        {
            this.Properties.ShowToday = true;
            Properties.ShowClear = true;
            this.BeforePopup += new EventHandler(AXDateTimeEdit_BeforePopup);
            this.ParseEditValue += AXDateTimeEdit_ParseEditValue;
        }

        /// <summary>
        /// When parsing yields DateTime.MinValue, the editor stores null rather than that date.
        /// Setting Handled keeps DevExpress from applying its own conversion. For example, a parse
        /// result of 01/01/0001 leaves the editor empty, so nothing writes year 1 back to the bound
        /// data.
        /// </summary>
        private void AXDateTimeEdit_ParseEditValue(object sender, ConvertEditValueEventArgs e)
        {
            var parsedValue = e.Value;
            if (parsedValue is DateTime)
            {
                var dateTimeValue = (DateTime)parsedValue;
                if (dateTimeValue == DateTime.MinValue)
                {
                    e.Value = null;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Holds the last value written while an update was in progress. Each write overwrites it,
        /// so writes of A and then B during one update leave only B to apply.
        /// </summary>
        public object ValueToBeSetAfterUpdated
        {
            get; private set;
        }

        /// <summary>
        /// While the flag is set, every assignment to EditValue goes through seteditvalue and is
        /// stored, not shown. The editor keeps its current value until EndDataUpdate.
        /// </summary>
        public void BeginDataUpdate()
        {
            isupdating = true;
        }

        /// <summary>
        /// The flag is cleared before the assignment. Otherwise the setter would hold the value
        /// again instead of applying it. If nothing was written during the update, nothing is applied.
        /// </summary>
        public void EndDataUpdate()
        {
            isupdating = false;
            if (haspendingvalue)
            {
                haspendingvalue = false;
                this.EditValue = this.ValueToBeSetAfterUpdated;
            }
        }

        public override object EditValue
        {
            get
            {

                return base.EditValue;
            }
            set
            {
                seteditvalue(value);
            }
        }

        /// <summary>
        /// Every EditValue assignment, including the one made by EndDataUpdate, passes through
        /// here. isupdating decides whether the value is stored or handed to the DevExpress base.
        /// </summary>
        private void seteditvalue(object value)
        {
            if (isupdating)
            { ValueToBeSetAfterUpdated = value; haspendingvalue = true; return; }
            base.EditValue = value;
        }
        public AXLayoutItemControl LayoutItem { get; set; }


        private AXDataComponent _AXComponent;
        private AXBinder _Binder;
        private bool isupdating;
        private bool haspendingvalue;

        public AXBinder Binder
        {
            get { return _Binder; }
            set { _Binder = value; }
        }

        public virtual void AfterShown()
        {
            IsShown = true;
        }

        public bool IsShown { get; set; }

        /// <summary>
        /// Assigning the same instance again does nothing. Assigning null drops the binder. A new
        /// component gets a fresh AXBaseEditBinder. If the component has already loaded, a
        /// synthetic Reset runs so the mask is applied at once instead of waiting for the
        /// component's next change event.
        /// </summary>
        public AXDataComponent AXComponent
        {
            get
            {
                return _AXComponent;
            }
            set
            {
                if (_AXComponent == value)
                    return;
                _AXComponent = value;
                if (value == null)
                {
                    Binder = null;
                    return;
                }

                Binder = new AXBaseEditBinder(this, value);


                if (value.IsLoaded)
                    value_PropertyChanged(value, new IAXObjectChangedEventArgs(value, IAXObjectChangedReasonEnum.Reset));
                value.ObjectChanged += new IAXObjectChangedHandler(value_PropertyChanged);
            }
        }
        /// <summary>
        /// Sets NullDateCalendarValue each time the popup form is created. That way an empty editor
        /// opens its calendar on the current date and time, not on a fixed default.
        /// </summary>
        protected override PopupBaseForm CreatePopupForm()
        {
            this.Properties.NullDateCalendarValue = DateTime.Now;
            return base.CreatePopupForm();
        }

        private void AXDateTimeEdit_BeforePopup(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Applies the mask again on a Reset, or when the component's Mask or DataMemberInfo
        /// property changes. Other property changes leave the editor as it is.
        /// </summary>
        private void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (this.AXComponent != null)
            {
                if (e.IsResetOrPropertyName(new string[] { "Mask", "DataMemberInfo" }))
                {
                    this.ApplyMask();
                }
            }
        }

        #region IAXReadOnly Members
        /// <summary>
        /// Works on Properties.ReadOnly and skips the assignment when the value already matches.
        /// </summary>
        public bool AXReadOnly
        {
            get
            {
                return this.Properties.ReadOnly;
            }
            set
            {
                if (this.Properties.ReadOnly == value)
                    return;
                this.Properties.ReadOnly = value;
            }
        }


        /// <summary>
        /// The exact mask "MMMM yyyy" selects a month-and-year mode. It hides Today, limits the
        /// Vista calendar to year and century views, and returns early. Any other mask containing
        /// 'h' or 'H' turns on time editing in the Vista calendar. For example, "dd.MM.yyyy HH:mm"
        /// enables time editing and becomes the edit mask. A null, empty or whitespace mask falls
        /// back to the standard short-date format "d".
        /// </summary>
        private void ApplyMask()
        {
            if (AXComponent != null)
            {
                var Mask = this.AXComponent.GetMask();

                if (Mask == "MMMM yyyy")
                {
                    this.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
                    this.Properties.Mask.EditMask = "MMMM yyyy";
                    this.Properties.Mask.UseMaskAsDisplayFormat = true;
                    this.Properties.ShowToday = false;
                    this.Properties.VistaDisplayMode = DefaultBoolean.True;
                    this.Properties.VistaCalendarViewStyle = VistaCalendarViewStyle.YearView | VistaCalendarViewStyle.CenturyView;
                    return;
                }

                if (Mask?.ToLower().Contains("h") == true)
                    this.Properties.VistaEditTime = DefaultBoolean.True;
                this.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
                this.Properties.Mask.EditMask = string.IsNullOrWhiteSpace(Mask) ? "d" : Mask;
                this.Properties.Mask.UseMaskAsDisplayFormat = true;
            }
        }

        #endregion

        #region IAXReadOnly Members


        /// <summary>
        /// The explicit interface member forwards to the control's own ReadOnly member, not to
        /// Properties.ReadOnly, which AXReadOnly uses.
        /// </summary>
        bool IAXReadOnly.ReadOnly
        {
            get
            {
                return ReadOnly;
            }
            set
            {
                ReadOnly = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// A date popup form that puts an AXCalendarWinControl in place of the default calendar.
    /// </summary>
    public class AXPopupDateEditForm : PopupDateEditForm
    {
        public AXPopupDateEditForm(DateEdit ownerEdit) : base(ownerEdit) { }
        protected override CalendarControl CreateCalendar()
        {
            return new AXCalendarWinControl();
        }
    }

    public class AXCalendarWinControl : CalendarControl
    {
        public AXCalendarWinControl()
        {

        }
        /// <summary>
        /// Both overrides call straight through to CalendarControl, so the calendar behaves like
        /// the base one.
        /// </summary>
        public override void ResetState(object editDate, DateTime dateTime)
        {
            base.ResetState(editDate, dateTime);
        }
        protected override DateTime GetTodayDateTime()
        {
            return base.GetTodayDateTime();
        }
    }
}
