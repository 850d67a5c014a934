// Stand-in for the numeric, date and combo box editors of DevExpress.XamarinForms.Editors: plain Xamarin.Forms
// views (an Entry, a DatePicker, a Picker inside the editor frame), only the members the project calls.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    /// <summary>A number typed as text and shown through <see cref="DisplayFormat"/> with <see cref="Suffix"/> while not focused.</summary>
    public class NumericEdit : EditBase
    {
        public static readonly BindableProperty ValueProperty = Bind.Create<NumericEdit, decimal?>(nameof(Value), null, BindingMode.TwoWay, (b, o, n) => ((NumericEdit)b).ShowValue());
        public static readonly BindableProperty DisplayFormatProperty = Bind.Create<NumericEdit, string>(nameof(DisplayFormat), changed: (b, o, n) => ((NumericEdit)b).ShowValue());
        public static readonly BindableProperty SuffixProperty = Bind.Create<NumericEdit, string>(nameof(Suffix), changed: (b, o, n) => ((NumericEdit)b).ShowValue());
        public static readonly BindableProperty MaxDecimalDigitCountProperty = Bind.Create<NumericEdit, int>(nameof(MaxDecimalDigitCount), -1);
        /// <summary>
        /// Stored only: this stub draws no up/down icons, unlike DevExpress, which shows them to
        /// step the value.
        /// </summary>
        public static readonly BindableProperty IsUpDownIconVisibleProperty = Bind.Create<NumericEdit, bool>(nameof(IsUpDownIconVisible));
        /// <summary>
        /// Stored only: focusing the entry does not select its text here, unlike DevExpress.
        /// </summary>
        public static readonly BindableProperty SelectValueOnFocusProperty = Bind.Create<NumericEdit, bool>(nameof(SelectValueOnFocus));

        public decimal? Value { get => (decimal?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public string DisplayFormat { get => (string)GetValue(DisplayFormatProperty); set => SetValue(DisplayFormatProperty, value); }
        public string Suffix { get => (string)GetValue(SuffixProperty); set => SetValue(SuffixProperty, value); }
        public int MaxDecimalDigitCount { get => (int)GetValue(MaxDecimalDigitCountProperty); set => SetValue(MaxDecimalDigitCountProperty, value); }
        public bool IsUpDownIconVisible { get => (bool)GetValue(IsUpDownIconVisibleProperty); set => SetValue(IsUpDownIconVisibleProperty, value); }
        public bool SelectValueOnFocus { get => (bool)GetValue(SelectValueOnFocusProperty); set => SetValue(SelectValueOnFocusProperty, value); }

        public event EventHandler Completed;

        readonly Entry entry = new Entry { Keyboard = Keyboard.Numeric };
        bool editing;

        public NumericEdit()
        {
            entry.SetBinding(InputView.IsReadOnlyProperty, new Binding(nameof(IsReadOnly), source: this));
            entry.SetBinding(Entry.FontSizeProperty, new Binding(nameof(TextFontSize), source: this));
            entry.SetBinding(Entry.HorizontalTextAlignmentProperty, new Binding(nameof(TextHorizontalAlignment), source: this));
            entry.Focused += (s, e) => { editing = true; entry.Text = Value?.ToString(CultureInfo.CurrentCulture); };
            entry.Unfocused += (s, e) => { editing = false; TakeText(); ShowValue(); };
            entry.Completed += (s, e) => { TakeText(); Completed?.Invoke(this, EventArgs.Empty); };
            SetInput(entry);
        }

        void TakeText()
        {
            if (string.IsNullOrWhiteSpace(entry.Text)) { Value = null; return; }
            if (decimal.TryParse(entry.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var number))
                Value = MaxDecimalDigitCount >= 0 ? Math.Round(number, MaxDecimalDigitCount) : number;
        }

        void ShowValue()
        {
            if (editing) return;
            UpdateFrame();
            if (Value == null) { entry.Text = null; return; }
            var text = string.IsNullOrEmpty(DisplayFormat) ? Value.Value.ToString(CultureInfo.CurrentCulture)
                : DisplayFormat.IndexOf('{') >= 0 ? string.Format(CultureInfo.CurrentCulture, DisplayFormat, Value.Value)
                : Value.Value.ToString(DisplayFormat, CultureInfo.CurrentCulture);
            entry.Text = string.IsNullOrEmpty(Suffix) ? text : text + " " + Suffix;
        }

        protected override void ClearValue() => Value = null;
        protected override bool HasValue => Value != null;
    }

    public class DateEdit : EditBase
    {
        public static readonly BindableProperty DateProperty = Bind.Create<DateEdit, DateTime?>(nameof(Date), null, BindingMode.TwoWay, (b, o, n) => ((DateEdit)b).ShowDate());
        /// <summary>
        /// Stored only: this stub draws no date icon, unlike DevExpress.
        /// </summary>
        public static readonly BindableProperty IsDateIconVisibleProperty = Bind.Create<DateEdit, bool>(nameof(IsDateIconVisible), true);

        public DateTime? Date { get => (DateTime?)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public bool IsDateIconVisible { get => (bool)GetValue(IsDateIconVisibleProperty); set => SetValue(IsDateIconVisibleProperty, value); }

        readonly DatePicker picker = new DatePicker();

        public DateEdit()
        {
            picker.DateSelected += (s, e) => Date = e.NewDate;
            picker.SetBinding(DatePicker.FontSizeProperty, new Binding(nameof(TextFontSize), source: this));
            SetInput(picker);
        }

        void ShowDate()
        {
            UpdateFrame();
            // A null Date leaves the picker on its last date, whereas DevExpress shows an empty
            // editor.
            if (Date.HasValue && picker.Date != Date.Value) picker.Date = Date.Value;
        }

        protected override void ClearValue() => Date = null;
        protected override bool HasValue => Date != null;
    }

    public class ComboBoxEdit : EditBase
    {
        public static readonly BindableProperty ItemsSourceProperty = Bind.Create<ComboBoxEdit, IEnumerable>(nameof(ItemsSource), changed: (b, o, n) => ((ComboBoxEdit)b).FillItems());
        public static readonly BindableProperty DisplayMemberProperty = Bind.Create<ComboBoxEdit, string>(nameof(DisplayMember), changed: (b, o, n) => ((ComboBoxEdit)b).FillItems());
        public static readonly BindableProperty SelectedItemProperty = Bind.Create<ComboBoxEdit, object>(nameof(SelectedItem), null, BindingMode.TwoWay, (b, o, n) => ((ComboBoxEdit)b).SelectItem(n));
        /// <summary>
        /// Setting SelectedIndex here moves neither the picker nor SelectedItem, unlike DevExpress,
        /// where it selects the item at that index.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = Bind.Create<ComboBoxEdit, int>(nameof(SelectedIndex), -1, BindingMode.TwoWay);
        /// <summary>
        /// Stored only: this stub draws no drop-down icon, unlike DevExpress.
        /// </summary>
        public static readonly BindableProperty IsDropDownIconVisibleProperty = Bind.Create<ComboBoxEdit, bool>(nameof(IsDropDownIconVisible), true);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string DisplayMember { get => (string)GetValue(DisplayMemberProperty); set => SetValue(DisplayMemberProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public bool IsDropDownIconVisible { get => (bool)GetValue(IsDropDownIconVisibleProperty); set => SetValue(IsDropDownIconVisibleProperty, value); }

        public event EventHandler SelectionChanged;

        readonly Picker picker = new Picker();
        object[] items = new object[0];

        public ComboBoxEdit()
        {
            picker.SelectedIndexChanged += (s, e) =>
            {
                if (picker.SelectedIndex == SelectedIndex) return;
                SelectedIndex = picker.SelectedIndex;
                SelectedItem = SelectedIndex >= 0 ? items[SelectedIndex] : null;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            };
            SetInput(picker);
        }

        void FillItems()
        {
            items = ItemsSource?.Cast<object>().ToArray() ?? new object[0];
            picker.ItemsSource = items.Select(Display).ToList();
            SelectItem(SelectedItem);
        }

        string Display(object item)
        {
            if (item == null || string.IsNullOrEmpty(DisplayMember)) return item?.ToString();
            return item.GetType().GetProperty(DisplayMember)?.GetValue(item)?.ToString();
        }

        void SelectItem(object item)
        {
            UpdateFrame();
            int index = Array.IndexOf(items, item);
            if (index == SelectedIndex) return;
            SelectedIndex = index;
            picker.SelectedIndex = index;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearValue() => SelectedItem = null;
        protected override bool HasValue => SelectedItem != null;
    }
}
