// Stand-in for the DevExpress.XtraEditors.Repository items of the popup and list editors (DevExpress isn't
// served): items, data source and members, calendar and popup settings that their editors apply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public RepositoryItemPopupBase()
        {
            Buttons.Clear();
            Buttons.Add(new EditorButton(ButtonPredefines.Combo));
        }

        public AppearanceObject AppearanceDropDown { get; } = new AppearanceObject();

        public bool ShowPopupCloseButton { get; set; } = true;

        public bool PopupSizeable { get; set; } = true;

        public System.Drawing.Size PopupFormSize { get; set; }

        public System.Drawing.Size PopupFormMinSize { get; set; }

        public bool CloseOnOuterMouseClick { get; set; } = true;

        /// <summary>Whether the popup closes when the focus leaves it.</summary>
        public bool CloseOnLostFocus { get; set; } = true;

        /// <summary>Whether the popup takes the focus when it opens.</summary>
        public bool FocusPopupControl { get; set; } = true;

        /// <summary>Whether typing goes on while the popup is open.</summary>
        public bool AllowInputOnOpenPopup { get; set; } = true;

        public PopupBorderStyles PopupBorderStyle { get; set; }

        /// <summary>Raised before the popup opens.</summary>
        public event EventHandler BeforePopup;

        internal void RaiseBeforePopup(BaseEdit editor) => BeforePopup?.Invoke(editor, EventArgs.Empty);

        public ShowDropDown ShowDropDown { get; set; }

        public event CancelEventHandler QueryPopUp;

        /// <summary>Raised before the popup closes; cancelling keeps it open.</summary>
        public event CancelEventHandler QueryCloseUp;

        internal bool RaiseQueryCloseUp(BaseEdit editor)
        {
            var e = new CancelEventArgs();
            QueryCloseUp?.Invoke(editor, e);
            return !e.Cancel;
        }
        public event EventHandler Popup;
        public event CloseUpEventHandler CloseUp;
        public event ClosedEventHandler Closed;

        internal void RaiseQueryPopUp(BaseEdit editor, CancelEventArgs e) => QueryPopUp?.Invoke(editor, e);
        internal void RaisePopup(BaseEdit editor) => Popup?.Invoke(editor, EventArgs.Empty);
        internal void RaiseCloseUp(BaseEdit editor, CloseUpEventArgs e) => CloseUp?.Invoke(editor, e);
        internal void RaiseClosed(BaseEdit editor, ClosedEventArgs e) => Closed?.Invoke(editor, e);

        /// <summary>
        /// Takes over the source's popup event handlers, but settings such as PopupSizeable,
        /// ShowPopupCloseButton, PopupFormSize and ShowDropDown keep their own values, unlike
        /// DevExpress, which copies them in Assign as well.
        /// </summary>
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemPopupBase source)
                (BeforePopup, QueryPopUp, QueryCloseUp, Popup, CloseUp, Closed) = (source.BeforePopup, source.QueryPopUp, source.QueryCloseUp, source.Popup, source.CloseUp, source.Closed);
        }
    }

    public enum ShowDropDown { SingleClick, DoubleClick, Never }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public PopupContainerControl PopupControl { get; set; }

        public bool UsePopupControlMinSize { get; set; }

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo() => new DevExpress.XtraEditors.ViewInfo.PopupContainerEditViewInfo(OwnerEdit, OwnerEdit?.InnerTextControl);

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemPopupContainerEdit source)
                PopupControl = source.PopupControl;
        }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox()
        {
            Items.CollectionChanged += (s, e) => Changed();
        }

        public ComboBoxItemCollection Items { get; } = CreateItems();

        private static ComboBoxItemCollection CreateItems() => new ComboBoxItemCollection();

        public int DropDownRows { get; set; } = 7;

        public bool Sorted { get; set; }

        public event EventHandler SelectedIndexChanged;

        internal void RaiseSelectedIndexChanged(BaseEdit editor, EventArgs e) => SelectedIndexChanged?.Invoke(editor, e);

        /// <summary>
        /// Copies the items and adds the source's SelectedIndexChanged handlers, but DropDownRows
        /// and Sorted keep their own values, unlike DevExpress, which copies them too.
        /// </summary>
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemComboBox source)
            {
                Items.BeginUpdate();
                Items.Clear();
                foreach (object o in source.Items)
                    Items.Add(o);
                Items.EndUpdate();
                SelectedIndexChanged += source.SelectedIndexChanged;
            }
        }
    }

    /// <summary>
    /// Adds nothing to the combo box, so entered text is not kept as a recent item, unlike the
    /// DevExpress MRU editor, which adds new values to its list.
    /// </summary>
    public class RepositoryItemMRUEdit : RepositoryItemComboBox
    {
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        public new ImageComboBoxItemCollection Items { get; }

        public RepositoryItemImageComboBox()
        {
            Items = new ImageComboBoxItemCollection();
            Items.CollectionChanged += (s, e) => { base.Items.BeginUpdate(); base.Items.Clear(); base.Items.AddRange(Items); base.Items.EndUpdate(); };
        }

        public object SmallImages { get; set; }

        public object LargeImages { get; set; }

        public override string GetDisplayText(object editValue)
        {
            ImageComboBoxItem item = Items.GetItem(editValue);
            return item != null ? item.Description : base.GetDisplayText(editValue);
        }
    }

    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        private object dataSource;
        private string displayMember, valueMember;

        public object DataSource { get => dataSource; set { dataSource = value; Changed(); } }

        public string DisplayMember { get => displayMember; set { displayMember = value; Changed(); } }

        public string ValueMember { get => valueMember; set { valueMember = value; Changed(); } }

        /// <summary>The display member of the row whose value member equals the value.</summary>
        public override string GetDisplayText(object editValue)
        {
            if (editValue != null && dataSource is IEnumerable rows && !string.IsNullOrEmpty(displayMember))
                foreach (object row in rows)
                {
                    object value = string.IsNullOrEmpty(valueMember) ? row : TypeDescriptor.GetProperties(row)[valueMember]?.GetValue(row);
                    if (Equals(value, editValue))
                        return Convert.ToString(TypeDescriptor.GetProperties(row)[displayMember]?.GetValue(row));
                }
            return base.GetDisplayText(editValue);
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemLookUpEditBase source)
            {
                dataSource = source.dataSource; displayMember = source.displayMember; valueMember = source.valueMember;
                Changed();
            }
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();

        public bool ImmediatePopup { get; set; }

        public DevExpress.XtraEditors.Controls.SearchMode SearchMode { get; set; }

        public int PopupWidth { get; set; }

        public int AutoSearchColumnIndex { get; set; }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        /// <summary>The settings of the time part of the calendar, made when first asked for.</summary>
        public RepositoryItemTimeEdit CalendarTimeProperties => calendarTimeProperties ?? (calendarTimeProperties = new RepositoryItemTimeEdit());
        private RepositoryItemTimeEdit calendarTimeProperties;

        public DefaultBoolean CalendarTimeEditing { get; set; }

        public DefaultBoolean VistaEditTime { get; set; }

        public DefaultBoolean VistaDisplayMode { get; set; }

        public VistaCalendarViewStyle VistaCalendarViewStyle { get; set; }

        public CalendarView CalendarView { get; set; }

        public bool ShowToday { get; set; } = true;

        public bool ShowClear { get; set; }

        public DateTime MinValue { get; set; }

        public DateTime MaxValue { get; set; }

        public DateTime NullDateCalendarValue { get; set; }
    }

    public enum CalendarView { Default, Classic, Vista, Fluent, TouchUI, ClassicNew }

    /// <summary>
    /// Derives from the date editor item here, so it carries the calendar and popup settings and
    /// the combo button, while in DevExpress the time editor item derives from the spin editor item
    /// instead.
    /// </summary>
    public class RepositoryItemTimeEdit : RepositoryItemDateEdit
    {
        public TimeEditStyle TimeEditStyle { get; set; }

        public string EditMask { get => Mask.EditMask; set => Mask.EditMask = value; }
    }

    public enum TimeEditStyle { SpinButtons, TouchUI }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupContainerEdit
    {
        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();

        /// <summary>How many items the drop-down list shows without scrolling.</summary>
        public int DropDownRows { get; set; } = 7;

        public object DataSource { get; set; }

        public string DisplayMember { get; set; }

        public string ValueMember { get; set; }

        public char SeparatorChar { get; set; } = ',';

        public bool SelectAllItemVisible { get; set; } = true;

        public EditValueTypeCollection EditValueType { get; set; }

        /// <summary>The items from Items, or one per row of DataSource.</summary>
        public IList<CheckedListBoxItem> GetItems()
        {
            if (DataSource is IEnumerable rows && Items.Count == 0)
                foreach (object row in rows)
                {
                    object value = string.IsNullOrEmpty(ValueMember) ? row : TypeDescriptor.GetProperties(row)[ValueMember]?.GetValue(row);
                    string text = string.IsNullOrEmpty(DisplayMember) ? Convert.ToString(row) : Convert.ToString(TypeDescriptor.GetProperties(row)[DisplayMember]?.GetValue(row));
                    Items.Add(new CheckedListBoxItem(value, text));
                }
            return Items;
        }

        /// <summary>The checked items' values joined by the separator, or a list of them.</summary>
        public object GetCheckedItems()
        {
            var values = GetItems().Where(i => i.CheckState == CheckState.Checked).Select(i => i.Value).ToList();
            if (EditValueType == EditValueTypeCollection.List)
                return values;
            return string.Join(SeparatorChar + " ", values);
        }

        /// <summary>The checked items as the given edit value checks them.</summary>
        public object GetCheckedItems(object editValue)
        {
            SetCheckedFromValue(editValue);
            return GetCheckedItems();
        }

        internal void SetCheckedFromValue(object value)
        {
            var wanted = new HashSet<string>();
            if (value is string s)
                foreach (string part in s.Split(SeparatorChar))
                    wanted.Add(part.Trim());
            else if (value is IEnumerable list)
                foreach (object o in list)
                    wanted.Add(Convert.ToString(o));
            foreach (CheckedListBoxItem item in GetItems())
                item.CheckState = wanted.Contains(Convert.ToString(item.Value)) ? CheckState.Checked : CheckState.Unchecked;
        }

        public override string GetDisplayText(object editValue)
        {
            if (editValue is string || editValue == null)
                return base.GetDisplayText(editValue);
            return string.Join(SeparatorChar + " ", ((IEnumerable)editValue).Cast<object>());
        }
    }

    public enum EditValueTypeCollection { CSV, List }
}

namespace DevExpress.XtraEditors
{
    /// <summary>The views of the calendar a date editor opens; they combine (a month picker: YearView | YearsGroupView).</summary>
    [Flags]
    public enum VistaCalendarViewStyle { Default = 0, MonthView = 1, YearView = 2, YearsGroupView = 4, CenturyView = 8, QuarterView = 16, All = MonthView | YearView | YearsGroupView | CenturyView | QuarterView }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum SearchMode { OnlyInPopup, AutoComplete, AutoFilter, AutoSearch }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo() { }
        public LookUpColumnInfo(string fieldName) => FieldName = fieldName;
        public LookUpColumnInfo(string fieldName, string caption) : this(fieldName) => Caption = caption;
        public LookUpColumnInfo(string fieldName, string caption, int width) : this(fieldName, caption) => Width = width;

        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class LookUpColumnInfoCollection : System.Collections.ObjectModel.Collection<LookUpColumnInfo>
    {
        public void Add(string fieldName, string caption) => Add(new LookUpColumnInfo(fieldName, caption));

        public void AddRange(LookUpColumnInfo[] columns) { foreach (var c in columns) Add(c); }
    }
}

namespace DevExpress.XtraEditors.Repository
{

    public enum PopupBorderStyles { Default, Simple, Flat, Style3D, NoBorder }
}
