// Stand-in for DevExpress.XtraLayout.LayoutControl and its groups (DevExpress isn't served): a scrolling
// panel that places its items' controls with their captions (see LayoutItems.cs for the rules).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout
{
    public class LayoutGroup : BaseLayoutItem
    {
        public ImageOptions CaptionImageOptions { get; } = new ImageOptions();

        public ImageOptions ContentImageOptions => ImageOptions;

        public DevExpress.XtraLayout.Utils.LayoutType DefaultLayoutType { get; set; } = DevExpress.XtraLayout.Utils.LayoutType.Vertical;

        public GroupStyle GroupStyle { get; set; }

        public bool IsInTabbedGroup => Parent is TabbedGroup;

        public TabbedGroup ParentTabbedGroup => Parent as TabbedGroup;

        private bool groupBordersVisible = true;
        private Label header;

        public LayoutGroup()
        {
            Items = new LayoutGroupItemCollection(this);
        }

        public LayoutGroupItemCollection Items { get; }

        public bool GroupBordersVisible
        {
            get => groupBordersVisible;
            set { groupBordersVisible = value; Invalidate(); }
        }

        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }

        public LayoutMode LayoutMode { get; set; }

        public OptionsTableLayoutGroup OptionsTableLayoutGroup { get; } = new OptionsTableLayoutGroup();

        public OptionsItemText OptionsItemText { get; } = new OptionsItemText();

        public TextAlignModeGroup TextAlignMode { get; set; }

        public AppearanceObject AppearanceGroup { get; } = new AppearanceObject();

        public bool ExpandButtonVisible { get; set; }

        public bool Expanded { get; set; } = true;

        public int ItemCount => Items.Count;

        public void Add(BaseLayoutItem item) => Items.Add(item);

        public void AddRange(BaseLayoutItem[] items) => Items.AddRange(items);

        public void Remove(BaseLayoutItem item) => Items.Remove(item);

        public void Clear() => Items.Clear();

        public void BeginUpdate() { }

        public void EndUpdate() => Owner?.PerformLayout();

        public LayoutControlItem AddItem(string text, Control control)
        {
            var item = new LayoutControlItem { Text = text, Control = control };
            Add(item);
            return item;
        }

        public LayoutControlItem AddItem(string text) => AddItem(text, null);

        public LayoutControlItem AddItem() => AddItem("", null);

        public BaseLayoutItem AddItem(BaseLayoutItem item)
        {
            Add(item);
            return item;
        }

        public LayoutControlGroup AddGroup(string text)
        {
            var group = new LayoutControlGroup { Text = text };
            Add(group);
            return group;
        }

        public LayoutControlGroup AddGroup() => AddGroup("");

        public TabbedControlGroup AddTabbedGroup()
        {
            var group = new TabbedControlGroup();
            Add(group);
            return group;
        }

        private bool ShowsHeader => groupBordersVisible && TextVisible && Parent != null && !(Parent is TabbedGroup);

        private int HeaderHeight => ShowsHeader ? 22 : 0;

        internal override int PreferredHeight(int width)
        {
            var visible = Items.Where(i => i.Visible).ToList();
            if (visible.Any(i => i.Placed))
                return visible.Max(i => i.Location.Y + Math.Max(i.Size.Height, 0)) + HeaderHeight;
            if (LayoutMode == LayoutMode.Table)
                return TableRows(width).Sum() + HeaderHeight;
            return visible.Sum(i => i.PreferredHeight(width)) + HeaderHeight + (groupBordersVisible && Parent != null ? 6 : 0);
        }

        internal override void Arrange(LayoutControl owner, Rectangle bounds, bool shown)
        {
            shown = shown && Visible;
            if (ShowsHeader && shown)
            {
                if (header == null)
                {
                    header = new Label { AutoSize = false, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
                    owner.Controls.Add(header);
                }
                header.Text = Text;
                header.Bounds = new Rectangle(bounds.X + 2, bounds.Y, Math.Max(0, bounds.Width - 4), 20);
                header.Visible = true;
            }
            else if (header != null)
                header.Visible = false;

            Rectangle area = new Rectangle(bounds.X, bounds.Y + HeaderHeight, bounds.Width, Math.Max(0, bounds.Height - HeaderHeight));
            var items = Items.ToList();
            if (items.Any(i => i.Placed))
            {
                // Designer layout: each item where it was put, stretched to the width the group now has.
                int designWidth = Math.Max(1, items.Max(i => i.Location.X + i.Size.Width));
                double scale = area.Width > 0 && designWidth > area.Width ? (double)area.Width / designWidth : 1.0;
                foreach (BaseLayoutItem item in items)
                {
                    var r = new Rectangle(area.X + (int)(item.Location.X * scale), area.Y + item.Location.Y,
                        (int)(item.Size.Width * scale), item.Size.Height);
                    if (item.Location.X + item.Size.Width >= designWidth - 1 && area.Width > designWidth)
                        r.Width = area.Right - r.X;
                    item.Arrange(owner, r, shown);
                }
            }
            else if (LayoutMode == LayoutMode.Table)
                ArrangeTable(owner, area, items, shown);
            else
            {
                // Items added by code: one under another, each the full width.
                int y = area.Y;
                foreach (BaseLayoutItem item in items)
                {
                    int h = item.Visible ? item.PreferredHeight(area.Width) : 0;
                    item.Arrange(owner, new Rectangle(area.X, y, area.Width, h), shown);
                    y += h;
                }
            }
        }

        private List<int> TableRows(int width)
        {
            var rows = new List<int>();
            var defs = OptionsTableLayoutGroup.RowDefinitions;
            for (int r = 0; r < Math.Max(1, defs.Count); r++)
            {
                int row = r;
                int h = defs.Count > r && defs[r].SizeType == SizeType.Absolute ? (int)defs[r].Height : 0;
                foreach (BaseLayoutItem item in Items.Where(i => i.Visible && i.OptionsTableLayoutItem.RowIndex == row))
                    h = Math.Max(h, item.PreferredHeight(width));
                rows.Add(h);
            }
            return rows;
        }

        private void ArrangeTable(LayoutControl owner, Rectangle area, List<BaseLayoutItem> items, bool shown)
        {
            var cols = OptionsTableLayoutGroup.ColumnDefinitions;
            int n = Math.Max(1, cols.Count);
            double fixedWidth = cols.Where(c => c.SizeType == SizeType.Absolute).Sum(c => c.Width);
            double percent = cols.Where(c => c.SizeType != SizeType.Absolute).Sum(c => c.Width);
            var widths = new int[n];
            for (int c = 0; c < n; c++)
                widths[c] = cols.Count == 0 ? area.Width
                    : cols[c].SizeType == SizeType.Absolute ? (int)cols[c].Width
                    : (int)(Math.Max(0, area.Width - fixedWidth) * cols[c].Width / Math.Max(1, percent));
            List<int> rows = TableRows(area.Width);
            foreach (BaseLayoutItem item in items)
            {
                var t = item.OptionsTableLayoutItem;
                int col = Math.Min(t.ColumnIndex, n - 1), row = Math.Min(t.RowIndex, rows.Count - 1);
                int x = area.X + widths.Take(col).Sum(), y = area.Y + rows.Take(row).Sum();
                int w = widths.Skip(col).Take(Math.Max(1, t.ColumnSpan)).Sum();
                int h = rows.Skip(row).Take(Math.Max(1, t.RowSpan)).Sum();
                item.Arrange(owner, new Rectangle(x, y, w, h), shown);
            }
        }
    }

    public class LayoutControlGroup : LayoutGroup
    {
        public LayoutControlGroup() { }

        public LayoutControlGroup(LayoutControl owner) => ownerOfRoot = owner;
    }

    /// <summary>A group of pages of which the selected one shows, under a row of page buttons.</summary>
    public class TabbedGroup : LayoutGroup
    {
        private readonly FlowLayoutPanel headers = new FlowLayoutPanel { AutoSize = false, WrapContents = false };
        private LayoutGroup selected;

        public TabbedGroup()
        {
            TabPages = new TabPageCollection(this);
        }

        public TabPageCollection TabPages { get; }

        public LayoutGroup SelectedTabPage
        {
            get => selected ?? TabPages.FirstOrDefault();
            set
            {
                LayoutGroup old = SelectedTabPage;
                selected = value;
                Owner?.PerformLayout();
                if (old != value)
                    SelectedPageChanged?.Invoke(this, new LayoutTabPageChangedEventArgs(old, value));
            }
        }

        public int SelectedTabPageIndex
        {
            get => TabPages.IndexOf(SelectedTabPage);
            set => SelectedTabPage = value >= 0 && value < TabPages.Count ? TabPages[value] : null;
        }

        public event LayoutTabPageChangedEventHandler SelectedPageChanged;

        public LayoutControlGroup AddTabPage(string text)
        {
            var page = new LayoutControlGroup { Text = text };
            TabPages.Add(page);
            return page;
        }

        public LayoutGroup AddTabPage(LayoutGroup page)
        {
            TabPages.Add(page);
            return page;
        }

        internal override int PreferredHeight(int width) => 28 + (SelectedTabPage?.PreferredHeight(width) ?? 0);

        internal override void Arrange(LayoutControl owner, Rectangle bounds, bool shown)
        {
            shown = shown && Visible;
            if (headers.Parent == null)
                owner.Controls.Add(headers);
            headers.Visible = shown;
            headers.Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, 26);
            if (headers.Controls.Count != TabPages.Count)
            {
                headers.Controls.Clear();
                foreach (LayoutGroup page in TabPages)
                {
                    LayoutGroup p = page;
                    var button = new RadioButton { Text = p.Text, Appearance = Appearance.Button, AutoSize = true };
                    button.Click += (s, e) => SelectedTabPage = p;
                    headers.Controls.Add(button);
                }
            }
            for (int i = 0; i < TabPages.Count; i++)
            {
                ((RadioButton)headers.Controls[i]).Checked = TabPages[i] == SelectedTabPage;
                TabPages[i].Arrange(owner, new Rectangle(bounds.X, bounds.Y + 28, bounds.Width, Math.Max(0, bounds.Height - 28)),
                    shown && TabPages[i] == SelectedTabPage);
            }
        }
    }

    public class TabbedControlGroup : TabbedGroup
    {
        public TabbedControlGroup() { }

        public TabbedControlGroup(LayoutControlGroup parent) => parent?.Add(this);
    }

    public class TabPageCollection : System.Collections.ObjectModel.Collection<LayoutGroup>
    {
        private readonly TabbedGroup owner;

        internal TabPageCollection(TabbedGroup owner) => this.owner = owner;

        public void AddRange(LayoutGroup[] pages)
        {
            foreach (LayoutGroup page in pages)
                Add(page);
        }

        protected override void InsertItem(int index, LayoutGroup item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
            owner.Owner?.PerformLayout();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.Owner?.PerformLayout();
        }
    }

    public class LayoutTabPageChangedEventArgs : EventArgs
    {
        public LayoutTabPageChangedEventArgs(LayoutGroup prevPage, LayoutGroup page) { PrevPage = prevPage; Page = page; }
        public LayoutGroup PrevPage { get; }
        public LayoutGroup Page { get; }
    }

    public delegate void LayoutTabPageChangedEventHandler(object sender, LayoutTabPageChangedEventArgs e);

    public class LayoutControl : Panel, ISupportInitialize, IStyleController
    {
        public OptionsPrintControl OptionsPrint { get; } = new OptionsPrintControl();

        public LayoutControlItem AddItem(string text, Control control) => Root.AddItem(text, control);

        public LayoutControlItem AddItem() => Root.AddItem();

        public void Clear() => Root.Clear();

        public List<BaseLayoutItem> HiddenItems => Items.Where(i => !i.Visible).ToList();

        private int updateCount;

        public LayoutControl()
        {
            AutoScroll = true;
            Root = new LayoutControlGroup(this) { Name = "Root", GroupBordersVisible = false, TextVisible = false };
        }

        public LayoutControlGroup Root { get; set; }

        public OptionsItemText OptionsItemText { get; } = new OptionsItemText();

        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

        public OptionsFocus OptionsFocus { get; } = new OptionsFocus();

        public OptionsView OptionsView { get; } = new OptionsView();

        public AllowCustomizationMenu AllowCustomizationMenu { get; set; }

        public bool AllowCustomization { get; set; }

        public IEnumerable<BaseLayoutItem> Items => All(Root);

        private static IEnumerable<BaseLayoutItem> All(LayoutGroup group)
        {
            foreach (BaseLayoutItem item in group.Items)
            {
                yield return item;
                if (item is LayoutGroup g)
                    foreach (BaseLayoutItem inner in All(g))
                        yield return inner;
                if (item is TabbedGroup t)
                    foreach (LayoutGroup page in t.TabPages)
                    {
                        yield return page;
                        foreach (BaseLayoutItem inner in All(page))
                            yield return inner;
                    }
            }
        }

        public LayoutControlItem GetItemByControl(Control control) =>
            Items.OfType<LayoutControlItem>().FirstOrDefault(i => i.Control == control);

        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (--updateCount <= 0) { updateCount = 0; PerformLayout(); }
        }

        public void BeginInit() => BeginUpdate();

        public void EndInit() => EndUpdate();

        public void BestFit() => PerformLayout();

        public void ShowCustomizationForm() { }

        public void HideCustomizationForm() { }

        /// <summary>Saves which items are hidden, by name, one per line.</summary>
        public void SaveLayoutToStream(Stream stream)
        {
            var writer = new StreamWriter(stream);
            foreach (BaseLayoutItem item in Items.Where(i => !string.IsNullOrEmpty(i.Name)))
                writer.WriteLine(item.Name + "\t" + item.Visibility);
            writer.Flush();
        }

        /// <summary>Restores the hidden state of items saved by SaveLayoutToStream.</summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            var byName = Items.Where(i => !string.IsNullOrEmpty(i.Name)).GroupBy(i => i.Name).ToDictionary(g => g.Key, g => g.First());
            var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 2 && byName.TryGetValue(parts[0], out BaseLayoutItem item) && Enum.TryParse(parts[1], out LayoutVisibility v))
                    item.Visibility = v;
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (updateCount > 0 || Root == null)
                return;
            Rectangle area = DisplayRectangle;
            int height = Math.Max(ClientSize.Height, Root.PreferredHeight(ClientSize.Width));
            Root.Arrange(this, new Rectangle(area.X, area.Y, ClientSize.Width - (height > ClientSize.Height ? SystemInformation.VerticalScrollBarWidth : 0), height), true);
        }
    }

    public enum AllowCustomizationMenu { True, False, Default }

    public class OptionsFocus
    {
        public bool EnableAutoTabOrder { get; set; } = true;
        public bool AllowFocusReadonlyEditors { get; set; } = true;
        public bool AllowFocusGroups { get; set; }
    }

    public class OptionsView
    {
        public bool EnableIndentsInGroupsWithoutBorders { get; set; }
        public bool UseDefaultDragAndDropRendering { get; set; }
        public bool AlwaysScrollActiveControlIntoView { get; set; }
    }
}

namespace DevExpress.XtraLayout
{
    public class OptionsPrintControl
    {
        public AppearanceObject AppearanceGroupCaption { get; } = new AppearanceObject();
        public AppearanceObject AppearanceItemCaption { get; } = new AppearanceObject();
        public bool OldPrinting { get; set; }
    }
}
