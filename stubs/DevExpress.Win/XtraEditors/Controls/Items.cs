// Stand-in for the item collections of DevExpress.XtraEditors.Controls (DevExpress isn't served): the items
// of combo boxes, image combo boxes, checked lists and radio groups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    public class ComboBoxItemCollection : Collection<object>
    {
        public event EventHandler CollectionChanged;

        private int updateCount;

        public void AddRange(IEnumerable items)
        {
            BeginUpdate();
            foreach (object item in items)
                Add(item);
            EndUpdate();
        }

        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (--updateCount <= 0) { updateCount = 0; OnChanged(); }
        }

        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }

        private void OnChanged()
        {
            if (updateCount == 0)
                CollectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ImageComboBoxItem
    {
        public ImageComboBoxItem() { }
        public ImageComboBoxItem(object value) { Value = value; Description = Convert.ToString(value); }
        public ImageComboBoxItem(string description, object value) { Description = description; Value = value; }
        public ImageComboBoxItem(string description, object value, int imageIndex) : this(description, value) => ImageIndex = imageIndex;

        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; } = -1;

        public override string ToString() => Description;
    }

    public class ImageComboBoxItemCollection : ComboBoxItemCollection
    {
        public void Add(string description, object value, int imageIndex) => Add(new ImageComboBoxItem(description, value, imageIndex));

        public void AddEnum(Type enumType)
        {
            foreach (object value in Enum.GetValues(enumType))
                Add(new ImageComboBoxItem(value.ToString(), value));
        }

        public ImageComboBoxItem GetItem(object value)
        {
            foreach (object o in this)
                if (o is ImageComboBoxItem i && Equals(i.Value, value))
                    return i;
            return null;
        }
    }

    /// <summary>An item of a list box: its value.</summary>
    public class ListBoxItem
    {
        public object Value { get; set; }

        /// <summary>What a list shows for the item.</summary>
        public override string ToString() => Convert.ToString(Value);
    }

    /// <summary>The items of a CheckedListBoxControl over its list's own items: an added value is kept in a CheckedListBoxItem.</summary>
    public class CheckedListBoxControlItems : IEnumerable
    {
        private readonly System.Windows.Forms.CheckedListBox.ObjectCollection items;

        public CheckedListBoxControlItems(System.Windows.Forms.CheckedListBox.ObjectCollection items) { this.items = items; }

        public int Count => items.Count;

        /// <summary>
        /// An entry that is not a ListBoxItem comes back wrapped in a new ListBoxItem on each read,
        /// so setting Value on the result leaves the list unchanged, unlike DevExpress, whose
        /// indexer returns the stored item.
        /// </summary>
        public ListBoxItem this[int index] => items[index] as ListBoxItem ?? new ListBoxItem { Value = items[index] };

        public int Add(object value) => items.Add(value as ListBoxItem ?? new CheckedListBoxItem(value));

        public int Add(object value, bool isChecked) => items.Add(value as ListBoxItem ?? new CheckedListBoxItem(value), isChecked);

        public void Clear() => items.Clear();

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class CheckedListBoxItem : ListBoxItem
    {
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) { Value = value; }
        public CheckedListBoxItem(object value, bool isChecked) { Value = value; CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked; }
        public CheckedListBoxItem(object value, string description) { Value = value; Description = description; }
        public CheckedListBoxItem(object value, string description, CheckState checkState) : this(value, description) => CheckState = checkState;
        public CheckedListBoxItem(object value, string description, CheckState checkState, bool enabled) : this(value, description, checkState) => Enabled = enabled;

        public string Description { get; set; }
        public CheckState CheckState { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }

        public override string ToString() => Description ?? Convert.ToString(Value);
    }

    public class CheckedListBoxItemCollection : Collection<CheckedListBoxItem>
    {
        public void Add(object value) => Add(new CheckedListBoxItem(value));
        public void Add(object value, bool isChecked) => Add(new CheckedListBoxItem(value, isChecked));
        public void Add(object value, string description) => Add(new CheckedListBoxItem(value, description));
        public void Add(object value, string description, CheckState checkState, bool enabled) => Add(new CheckedListBoxItem(value, description, checkState, enabled));

        public void AddRange(CheckedListBoxItem[] items)
        {
            foreach (CheckedListBoxItem item in items)
                Add(item);
        }

        public CheckedListBoxItem this[object value]
        {
            get
            {
                foreach (CheckedListBoxItem i in this)
                    if (Equals(i.Value, value))
                        return i;
                return null;
            }
        }

        /// <summary>
        /// BeginUpdate and EndUpdate do nothing in this stub, and the collection raises no change
        /// notice at all, while in DevExpress they hold back the list's refresh until the last
        /// EndUpdate.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { }
    }

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public RadioGroupItem(object value, string description, bool enabled) : this(value, description) => Enabled = enabled;

        public object Value { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
    }

    public class RadioGroupItemCollection : Collection<RadioGroupItem>
    {
        public event EventHandler CollectionChanged;

        public void AddRange(RadioGroupItem[] items)
        {
            foreach (RadioGroupItem item in items)
                Add(item);
        }

        public int GetItemIndexByValue(object value)
        {
            for (int i = 0; i < Count; i++)
                if (Equals(this[i].Value, value))
                    return i;
            return -1;
        }

        protected override void InsertItem(int index, RadioGroupItem item) { base.InsertItem(index, item); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); CollectionChanged?.Invoke(this, EventArgs.Empty); }
    }
}
