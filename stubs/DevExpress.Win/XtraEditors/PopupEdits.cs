// Stand-in for DevExpress.XtraEditors popup editors (DevExpress isn't served): PopupBaseEdit shows a popup
// below the editor in a ToolStripDropDown; ComboBoxEdit, ImageComboBoxEdit, MRUEdit and LookUpEdit show a
// WinForms ComboBox over their items or data source; DateEdit/TimeEdit a DateTimePicker; PopupContainerEdit
// its PopupContainerControl; CheckedComboBoxEdit a CheckedListBox.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class PopupBaseEdit : ButtonEdit, Utils.Win.IPopupControl
    {
        private ToolStripDropDown dropDown;

        /// <summary>The open popup's window; null while closed.</summary>
        public Control PopupWindow => dropDown;

        public new RepositoryItemPopupBase Properties => (RepositoryItemPopupBase)base.Properties;

        public override string EditorTypeName => "PopupBaseEdit";

        public bool IsPopupOpen => dropDown != null && dropDown.Visible;

        public event CancelEventHandler QueryPopUp;

        /// <summary>Raised when the popup is about to open.</summary>
        public event EventHandler BeforePopup;

        protected void RaiseBeforePopup()
        {
            BeforePopup?.Invoke(this, EventArgs.Empty);
            Properties.RaiseBeforePopup(this);
        }

        /// <summary>The popup's window when it is a form (the stand-in's popups are drop-downs, not forms).</summary>
        public Form GetPopupEditForm() => PopupWindow as Form;

        /// <summary>The window of the popup; the plain popup editor shows its content in a drop-down instead.</summary>
        protected virtual Popup.PopupBaseForm CreatePopupForm() => null;

        public event EventHandler Popup;

        public event CloseUpEventHandler CloseUp;

        public event ClosedEventHandler Closed;

        /// <summary>The control the popup shows; null shows none.</summary>
        protected virtual Control GetPopupContent() => null;

        public virtual void ShowPopup()
        {
            var e = new CancelEventArgs();
            QueryPopUp?.Invoke(this, e);
            Properties.RaiseQueryPopUp(this, e);
            if (e.Cancel)
                return;
            RaiseBeforePopup();
            Control content = GetPopupContent();
            if (content == null)
                return;
            dropDown = new PopupDropDown { AutoClose = true, Padding = Padding.Empty };
            content.Width = Math.Max(content.Width, Width);
            content.Location = Point.Empty;
            dropDown.Items.Add(new ToolStripControlHost(content) { AutoSize = false, Size = content.Size, Margin = Padding.Empty });
            dropDown.Closing += (s, a) =>
            {
                // Closing by a click or focus elsewhere follows the settings; every closing may be refused.
                if (a.CloseReason == ToolStripDropDownCloseReason.CloseCalled)
                    return;
                if (a.CloseReason == ToolStripDropDownCloseReason.AppClicked && !Properties.CloseOnOuterMouseClick
                    || a.CloseReason == ToolStripDropDownCloseReason.AppFocusChange && !Properties.CloseOnLostFocus
                    || !Properties.RaiseQueryCloseUp(this))
                    a.Cancel = true;
            };
            dropDown.Closed += (s, a) =>
            {
                dropDown = null;
                OnPopupClosed(a.CloseReason == ToolStripDropDownCloseReason.ItemClicked ? PopupCloseMode.Normal : PopupCloseMode.Cancel);
            };
            dropDown.Show(this, new Point(0, Height));
            if (InnerControl != null && InnerControl.Focused)
                ((PopupDropDown)dropDown).LeaveKeyboard();
            Popup?.Invoke(this, EventArgs.Empty);
            Properties.RaisePopup(this);
        }

        /// <summary>
        /// The popup's drop-down. Mono gives an open drop-down the keyboard (for its menu keys), so that no control outside it
        /// takes a key; an editor the user types in keeps it: a click on an item gives it back (ToolStrip.OnItemClicked does).
        /// Such a drop-down then sees no click outside it, so it closes when the editor loses the focus to anything but it.
        /// </summary>
        private sealed class PopupDropDown : ToolStripDropDown
        {
            public void LeaveKeyboard() => OnItemClicked(new ToolStripItemClickedEventArgs(null));
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (dropDown is PopupDropDown d)
                BeginInvoke(new Action(() =>
                {
                    if (dropDown == d && !ContainsFocus && !d.ContainsFocus)
                        d.Close(ToolStripDropDownCloseReason.AppFocusChange);
                }));
        }

        public virtual void ClosePopup() => ClosePopup(PopupCloseMode.Normal);

        public void CancelPopup() => ClosePopup(PopupCloseMode.Cancel);

        protected virtual void ClosePopup(PopupCloseMode closeMode)
        {
            if (dropDown == null || !Properties.RaiseQueryCloseUp(this))
                return;
            ToolStripDropDown d = dropDown;
            dropDown = null;
            d.Close();
            OnPopupClosed(closeMode);
        }

        /// <summary>Raises CloseUp (which may accept a value) and Closed.</summary>
        protected virtual void OnPopupClosed(PopupCloseMode closeMode)
        {
            var e = new CloseUpEventArgs(GetPopupValue(), closeMode != PopupCloseMode.Cancel, closeMode);
            CloseUp?.Invoke(this, e);
            Properties.RaiseCloseUp(this, e);
            if (e.AcceptValue && e.Value != null)
                EditValue = e.Value;
            Closed?.Invoke(this, new ClosedEventArgs(closeMode));
            Properties.RaiseClosed(this, new ClosedEventArgs(closeMode));
        }

        /// <summary>The value the popup holds when it closes.</summary>
        protected virtual object GetPopupValue() => null;

        /// <summary>Escape closes an open popup without taking its value.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && e.KeyCode == Keys.Escape && IsPopupOpen)
            {
                CancelPopup();
                e.Handled = true;
            }
        }

        protected override void OnClickButton(ButtonPressedEventArgs e)
        {
            base.OnClickButton(e);
            if (e.Button.Kind == ButtonPredefines.Combo || e.Button.Kind == ButtonPredefines.DropDown)
            {
                if (IsPopupOpen) ClosePopup(); else ShowPopup();
            }
        }
    }

    public class PopupContainerEdit : PopupBaseEdit
    {
        public new RepositoryItemPopupContainerEdit Properties => (RepositoryItemPopupContainerEdit)base.Properties;

        public override string EditorTypeName => "PopupContainerEdit";

        protected override Control GetPopupContent()
        {
            Properties.PopupControl?.SetOwnerEdit(this);
            return Properties.PopupControl;
        }

        protected override void ClosePopup(PopupCloseMode closeMode) => base.ClosePopup(closeMode);

        /// <summary>Lets a derived editor see messages of its text box first; the stand-in passes them on.</summary>
        protected virtual bool OnMaskBoxPreWndProc(ref Message msg) => false;
    }

    /// <summary>The panel a PopupContainerEdit shows as its popup.</summary>
    public class PopupContainerControl : PanelControl
    {
        public PopupContainerEdit OwnerEdit { get; set; }

        /// <summary>The settings of the editor showing this popup.</summary>
        public virtual RepositoryItemPopupContainerEdit PopupContainerProperties => OwnerEdit?.Properties;

        /// <summary>Called when an editor opens this control as its popup.</summary>
        protected internal virtual void SetOwnerEdit(PopupContainerEdit ownerEdit) => OwnerEdit = ownerEdit;

        /// <summary>Redraws the control at once.</summary>
        public void ForceUpdate() => Refresh();
    }

    public class ComboBoxEdit : PopupBaseEdit
    {
        public ComboBoxEdit()
        {
            Combo.SelectionChangeCommitted += (s, e) => SetValueFromInput(ValueOf(Combo.SelectedItem ?? Combo.Text));
            Combo.SelectedIndexChanged += (s, e) => OnSelectedIndexChanged(EventArgs.Empty);
            // Mono commits no item chosen by the keyboard (Up, Down): the chosen item the value doesn't hold gives it.
            Combo.KeyUp += (s, e) => { if (Combo.SelectedIndex >= 0 && !Equals(ValueOf(Combo.SelectedItem), EditValue)) SetValueFromInput(ValueOf(Combo.SelectedItem)); };
            Properties.Items.CollectionChanged += (s, e) => FillItems();
        }

        protected override Control CreateInner() => new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, FlatStyle = FlatStyle.Flat };

        protected ComboBox Combo => (ComboBox)InnerControl;

        /// <summary>The value that an item of the list gives the editor.</summary>
        protected virtual object ValueOf(object item) => item;

        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

        public override string EditorTypeName => "ComboBoxEdit";

        public event EventHandler SelectedIndexChanged;

        public event EventHandler SelectedValueChanged;

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            SelectedIndexChanged?.Invoke(this, e);
            SelectedValueChanged?.Invoke(this, e);
            Properties.RaiseSelectedIndexChanged(this, e);
        }

        public int SelectedIndex
        {
            get => Combo.SelectedIndex;
            set => EditValue = value >= 0 && value < Combo.Items.Count ? ValueOf(Combo.Items[value]) : null;
        }

        public object SelectedItem
        {
            get => Combo.SelectedItem;
            set => EditValue = value;
        }

        protected override bool ShowsButton(EditorButton button) =>
            button.Kind != ButtonPredefines.Combo && button.Kind != ButtonPredefines.DropDown;

        /// <summary>
        /// Opening sets the inner ComboBox's DroppedDown directly, so QueryPopUp, BeforePopup and
        /// Popup are not raised and the opening can't be cancelled, unlike DevExpress, whose
        /// ComboBoxEdit raises these events around its popup.
        /// </summary>
        public override void ShowPopup() => Combo.DroppedDown = true;

        /// <summary>
        /// Closing only folds the list: closeMode is ignored and CloseUp and Closed are not raised,
        /// unlike DevExpress, where closing a combo box's popup raises both.
        /// </summary>
        protected override void ClosePopup(PopupCloseMode closeMode) => Combo.DroppedDown = false;

        protected virtual void FillItems()
        {
            Combo.BeginUpdate();
            Combo.Items.Clear();
            foreach (object item in Properties.Items)
                Combo.Items.Add(item);
            Combo.EndUpdate();
            UpdateInner();
        }

        protected override void ShowValue(object value)
        {
            int index = value == null ? -1 : Combo.Items.IndexOf(value);
            if (index >= 0)
                Combo.SelectedIndex = index;
            else
            {
                Combo.SelectedIndex = -1;
                Combo.Text = DisplayText;
            }
        }

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Combo.DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            Combo.Enabled = !Properties.ReadOnly;
            if (Combo.Items.Count != Properties.Items.Count)
                FillItems();
        }
    }

    public class MRUEdit : ComboBoxEdit
    {
        public new RepositoryItemMRUEdit Properties => (RepositoryItemMRUEdit)base.Properties;

        public override string EditorTypeName => "MRUEdit";
    }

    public class ImageComboBoxEdit : ComboBoxEdit
    {
        public new RepositoryItemImageComboBox Properties => (RepositoryItemImageComboBox)base.Properties;

        public override string EditorTypeName => "ImageComboBoxEdit";

        protected override Control CreateInner() => new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.Flat };

        public ImageComboBoxItem SelectedItem
        {
            get => Combo.SelectedItem as ImageComboBoxItem;
            set => EditValue = value?.Value;
        }

        /// <summary>
        /// Items are listed through the plain ComboBox as text, without their images, unlike
        /// DevExpress, which draws each item's image next to its caption.
        /// </summary>
        protected override void FillItems()
        {
            base.FillItems();
        }

        protected override void OnInnerTextChanged() => OnTextChanged(EventArgs.Empty);

        protected override object ValueOf(object item) => (item as ImageComboBoxItem)?.Value;

        protected override void ShowValue(object value)
        {
            Combo.SelectedItem = Properties.Items.Cast<object>().OfType<ImageComboBoxItem>().FirstOrDefault(i => Equals(i.Value, value));
        }

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Combo.DropDownStyle = ComboBoxStyle.DropDownList;
        }
    }

    public class LookUpEdit : PopupBaseEdit
    {
        private bool binding;

        public LookUpEdit()
        {
            Combo.SelectionChangeCommitted += (s, e) =>
            {
                if (!binding && Combo.SelectedIndex >= 0)
                    SetValueFromInput(string.IsNullOrEmpty(Properties.ValueMember) ? Combo.SelectedItem : Combo.SelectedValue);
            };
            Combo.BindingContextChanged += (s, e) => UpdateInner();
            Combo.HandleCreated += (s, e) => UpdateInner();
            Combo.VisibleChanged += (s, e) => UpdateInner();
        }

        /// <summary>
        /// ShowPopup is not overridden, so calling it from code raises QueryPopUp and BeforePopup
        /// but opens nothing, because the base gets no popup content; in DevExpress it opens the
        /// lookup's drop-down list.
        /// </summary>
        protected override Control CreateInner() => new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.Flat };

        private ComboBox Combo => (ComboBox)InnerControl;

        public new RepositoryItemLookUpEdit Properties => (RepositoryItemLookUpEdit)base.Properties;

        public override string EditorTypeName => "LookUpEdit";

        public object GetSelectedDataRow() => Combo.SelectedItem;

        protected override bool ShowsButton(EditorButton button) =>
            button.Kind != ButtonPredefines.Combo && button.Kind != ButtonPredefines.DropDown;

        protected override void OnInnerTextChanged() => OnTextChanged(EventArgs.Empty);

        protected override void ShowValue(object value)
        {
            if (Combo.DataSource == null)
                return;
            int index = -1;
            for (int i = 0; value != null && i < Combo.Items.Count; i++)
            {
                object row = Combo.Items[i];
                object rowValue = string.IsNullOrEmpty(Properties.ValueMember) ? row : TypeDescriptor.GetProperties(row)[Properties.ValueMember]?.GetValue(row);
                if (Equals(rowValue, value)) { index = i; break; }
            }
            Combo.SelectedIndex = index;
        }

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            if (Properties == null || ReferenceEquals(Combo.DataSource, Properties.DataSource) && Combo.DisplayMember == (Properties.DisplayMember ?? "")
                && Combo.ValueMember == (Properties.ValueMember ?? ""))
                return;
            binding = true;
            try
            {
                Combo.DataSource = null;
                Combo.DisplayMember = Properties.DisplayMember ?? "";
                Combo.ValueMember = Properties.ValueMember ?? "";
                Combo.DataSource = Properties.DataSource;
            }
            finally { binding = false; }
            UpdateInner();
        }
    }

    public class DateEdit : PopupBaseEdit
    {
        private bool showing;

        public DateEdit()
        {
            EventHandler input = (s, e) => { if (!showing) SetValueFromInput(Picker.Checked ? (object)Picker.Value : null); };
            Picker.ValueChanged += input;
            // Mono's picker raises nothing when its check box is ticked or unticked (a click on it, Space on it): a tick the value doesn't show gives the shown date, an untick none.
            Picker.MouseDown += (s, e) => { if (Picker.Checked != Shows(EditValue)) input(s, e); };
            Picker.KeyPress += (s, e) => { if (Picker.Checked != Shows(EditValue)) input(s, e); };
            // Only BeforePopup is raised here: QueryPopUp, Popup, CloseUp and Closed stay silent
            // and the calendar can't be cancelled, unlike DevExpress's DateEdit, which raises them
            // around its calendar popup.
            Picker.DropDown += (s, e) =>
            {
                // The picker opens its own calendar; the popup form is made (and set up) for the editor's code.
                RaiseBeforePopup();
                CreatePopupForm()?.Dispose();
            };
        }

        /// <summary>
        /// ShowPopup called from code raises QueryPopUp and BeforePopup but opens nothing, since no
        /// popup content is given, whereas in DevExpress it opens the calendar.
        /// </summary>
        protected override Popup.PopupBaseForm CreatePopupForm() => new Popup.PopupDateEditForm(this);

        protected override Control CreateInner() => new DateTimePicker { Format = DateTimePickerFormat.Short, ShowCheckBox = true, Checked = false };

        protected DateTimePicker Picker => (DateTimePicker)InnerControl;

        public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;

        public override string EditorTypeName => "DateEdit";

        public DateTime DateTime
        {
            get => EditValue is DateTime d ? d : DateTime.MinValue;
            set => EditValue = value;
        }

        protected override bool ShowsButton(EditorButton button) =>
            button.Kind != ButtonPredefines.Combo && button.Kind != ButtonPredefines.DropDown;

        protected override void OnInnerTextChanged() => OnTextChanged(EventArgs.Empty);

        protected override void ShowValue(object value)
        {
            showing = true;
            try
            {
                ShowFormat();
                if (Shows(value))
                {
                    Picker.Value = (DateTime)value;
                    Picker.Checked = true;
                }
                else
                    Picker.Checked = false;
            }
            finally { showing = false; }
        }

        /// <summary>Whether the picker shows the value (ticked): a date within its range.</summary>
        private bool Shows(object value) => value is DateTime d && d >= Picker.MinDate && d <= Picker.MaxDate;

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            ShowFormat();
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            ShowFormat();
        }

        /// <summary>The picker shows the value in the display format: the mask when it is the display format too; a standard format ("d", "f", "g") is the culture's pattern.</summary>
        private void ShowFormat()
        {
            string format = Properties.Mask.UseMaskAsDisplayFormat && !string.IsNullOrEmpty(Properties.Mask.EditMask) ? Properties.Mask.EditMask : Properties.DisplayFormat.FormatString;
            if (!string.IsNullOrEmpty(format))
            {
                Picker.Format = DateTimePickerFormat.Custom;
                Picker.CustomFormat = format.Length == 1 ? System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns(format[0])[0] : format;
            }
            else if (Properties.CalendarTimeEditing == Utils.DefaultBoolean.True || Properties.VistaEditTime == Utils.DefaultBoolean.True)
            {
                Picker.Format = DateTimePickerFormat.Custom;
                Picker.CustomFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " HH:mm";
            }
        }
    }

    public class TimeEdit : DateEdit
    {
        public TimeEdit()
        {
            Picker.Format = DateTimePickerFormat.Time;
            Picker.ShowUpDown = true;
        }

        public new RepositoryItemTimeEdit Properties => (RepositoryItemTimeEdit)base.Properties;

        public override string EditorTypeName => "TimeEdit";

        public DateTime Time
        {
            get => DateTime;
            set => DateTime = value;
        }

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Picker.Format = DateTimePickerFormat.Time;
        }
    }

    public class CheckedComboBoxEdit : PopupContainerEdit
    {
        private CheckedListBoxControl list;

        public new RepositoryItemCheckedComboBoxEdit Properties => (RepositoryItemCheckedComboBoxEdit)base.Properties;

        public override string EditorTypeName => "CheckedComboBoxEdit";

        protected override Control GetPopupContent()
        {
            list = new CheckedListBoxControl { CheckOnClick = true, Height = 160, BorderStyle = XtraEditors.Controls.BorderStyles.NoBorder };
            foreach (CheckedListBoxItem item in Properties.GetItems())
                list.Items.Add(item, item.CheckState == CheckState.Checked);
            return list;
        }

        protected override object GetPopupValue()
        {
            if (list == null)
                return null;
            for (int i = 0; i < list.Items.Count; i++)
                ((CheckedListBoxItem)list.Items[i]).CheckState = list.GetItemChecked(i) ? CheckState.Checked : CheckState.Unchecked;
            return Properties.GetCheckedItems();
        }

        /// <summary>Checks the items whose values stand in EditValue.</summary>
        public void RefreshEditValue() => Properties.SetCheckedFromValue(EditValue);

        public void CheckAll() { foreach (CheckedListBoxItem i in Properties.GetItems()) i.CheckState = CheckState.Checked; EditValue = Properties.GetCheckedItems(); }

        public void SetEditValue(object value) => EditValue = value;

        protected override void ShowValue(object value)
        {
            Properties.SetCheckedFromValue(value);
            base.ShowValue(value);
        }

        protected override bool ShowsButton(EditorButton button) => true;
    }
}
