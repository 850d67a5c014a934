// Stand-in for DevExpress.XtraLayout.LayoutControl and its groups (DevExpress isn't served): a scrolling
// panel that places its items' controls with their captions (see LayoutItems.cs for the rules).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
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

        public OptionsItemTextGroup OptionsItemText { get; } = new OptionsItemTextGroup();

        public TextAlignModeGroup TextAlignMode { get; set; }

        public AppearanceObject AppearanceGroup { get; } = new AppearanceObject();

        public bool ExpandButtonVisible { get; set; }

        /// <summary>
        /// Arrange and PreferredHeight here never read this, so a group that is not expanded still
        /// shows all its items; DevExpress shrinks such a group to its caption.
        /// </summary>
        public bool Expanded { get; set; } = true;

        public int ItemCount => Items.Count;

        public void Add(BaseLayoutItem item) => Items.Add(item);

        public void AddRange(BaseLayoutItem[] items) => Items.AddRange(items);

        public void Remove(BaseLayoutItem item) => Items.Remove(item);

        public void Clear() => Items.Clear();

        /// <summary>
        /// Nothing is held back here, so changes made before EndUpdate are not batched; DevExpress
        /// suspends the group's layout until EndUpdate.
        /// </summary>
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

        /// <summary>Adds an item next to <paramref name="baseItem"/>: before it (Left, Top) or after it (Right, Bottom).</summary>
        public LayoutControlItem AddItem(string text, Control control, BaseLayoutItem baseItem, InsertType insertType)
            => (LayoutControlItem)AddItem(new LayoutControlItem { Text = text, Control = control }, baseItem, insertType);

        /// <summary>Adds an item next to <paramref name="baseItem"/>: before it (Left, Top) or after it (Right, Bottom).</summary>
        public BaseLayoutItem AddItem(BaseLayoutItem item, BaseLayoutItem baseItem, InsertType insertType)
        {
            Add(item);
            int i = baseItem == null ? -1 : Items.IndexOf(baseItem);
            if (i >= 0)
            {
                Items.Remove(item);
                Items.Insert(insertType == InsertType.Left || insertType == InsertType.Top ? i : i + 1, item);
            }
            return item;
        }

        public BaseLayoutItem AddItem(BaseLayoutItem item)
        {
            Add(item);
            return item;
        }

        public LayoutControlGroup AddGroup(string text)
        {
            var group = (Owner?.CreateLayoutGroup(this) as LayoutControlGroup) ?? new LayoutControlGroup();
            group.Text = text;
            if (group.Parent != this) Add(group);
            return group;
        }

        public LayoutControlGroup AddGroup() => AddGroup("");

        public TabbedControlGroup AddTabbedGroup()
        {
            var group = (Owner?.CreateTabbedGroup(this) as TabbedControlGroup) ?? new TabbedControlGroup();
            if (group.Parent != this) Add(group);
            return group;
        }

        private bool ShowsHeader => groupBordersVisible && TextVisible && Parent != null && !(Parent is TabbedGroup);

        /// <summary>
        /// The header is a fixed 22 pixels holding a plain bold label; GroupStyle,
        /// CaptionImageOptions and AppearanceGroup are not applied to it, whereas DevExpress draws
        /// a skinned caption.
        /// </summary>
        private int HeaderHeight => ShowsHeader ? 22 : 0;

        internal override int PreferredHeight(int width)
        {
            var visible = Items.Where(i => i.Visible).ToList();
            if (visible.Any(i => i.Placed))
                return visible.Max(i => i.Location.Y + Math.Max(i.Size.Height, 0)) + HeaderHeight;
            if (LayoutMode == LayoutMode.Table)
                return TableRows(width).Sum() + HeaderHeight;
            ShowItems(visible);
            return visible.Sum(i => i.PreferredHeight(width)) + HeaderHeight + (groupBordersVisible && Parent != null ? 6 : 0);
        }

        /// <summary>
        /// Items about to be shown make their controls as they show (Showing): made before the items are measured, a
        /// control's own height counts, and a grid made so takes the height left over.
        /// </summary>
        private static void ShowItems(IEnumerable<BaseLayoutItem> items)
        {
            foreach (BaseLayoutItem item in items.Where(i => i.Visible).ToList())
                item.RaiseShowing(true);
        }

        internal override void Arrange(LayoutControl owner, Rectangle bounds, bool shown)
        {
            shown = shown && Visible;
            ViewBounds = shown ? bounds : Rectangle.Empty;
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
                // Items added by code: one under another, each the full width, their captions equally wide.
                if (shown)
                    ShowItems(items);
                int textWidth = items.OfType<LayoutControlItem>().Select(i => i.LeftCaptionWidth(owner.Font)).DefaultIfEmpty(0).Max();
                foreach (LayoutControlItem item in items.OfType<LayoutControlItem>())
                    item.AlignedTextWidth = textWidth;
                // Height left over goes to the items whose control takes any size (grids, viewers; not editors), as DevExpress sizes them.
                var growing = items.OfType<LayoutControlItem>().Where(i => i.Visible && i.Control != null && !(i.Control is XtraEditors.BaseEdit)).ToList();
                int extra = Math.Max(0, area.Height - items.Sum(i => i.Visible ? i.PreferredHeight(area.Width) : 0));
                int y = area.Y;
                foreach (BaseLayoutItem item in items)
                {
                    int h = item.Visible ? item.PreferredHeight(area.Width) + (growing.Contains(item) ? extra / growing.Count : 0) : 0;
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

        /// <summary>A group made for the parent group (the caller adds it).</summary>
        public LayoutControlGroup(LayoutGroup parent) { }
    }

    public class OptionsItemTextGroup
    {
        public TextAlignModeGroup TextAlignMode { get; set; }
        public bool AlignControlsWithHiddenText { get; set; }
        public int TextToControlDistance { get; set; } = 5;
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
            var page = (Owner?.CreateLayoutGroup(this) as LayoutControlGroup) ?? new LayoutControlGroup();
            page.Text = text;
            TabPages.Add(page);
            return page;
        }

        public LayoutControlGroup AddTabPage() => AddTabPage("");

        /// <summary>Whether the row of page buttons shows (hidden only when False).</summary>
        public DefaultBoolean ShowTabHeader { get; set; }

        /// <summary>
        /// Only stored: the page buttons here are always laid out in one horizontal row along the
        /// top, whatever the orientation; DevExpress turns the header text by this setting.
        /// </summary>
        public DevExpress.XtraTab.TabOrientation HeaderOrientation { get; set; }

        public LayoutGroup AddTabPage(LayoutGroup page)
        {
            TabPages.Add(page);
            return page;
        }

        /// <summary>
        /// A fixed 28 pixels, holding 26-pixel-high buttons, where DevExpress measures the header
        /// from its skin.
        /// </summary>
        private int HeaderHeight => ShowTabHeader == DefaultBoolean.False ? 0 : 28;

        internal override int PreferredHeight(int width) => HeaderHeight + (SelectedTabPage?.PreferredHeight(width) ?? 0);

        /// <summary>The page whose button is at the point, or -1.</summary>
        internal int PageAt(Point p)
        {
            for (int i = 0; i < headers.Controls.Count; i++)
                if (headers.Visible && headers.Controls[i].Bounds.Contains(new Point(p.X - headers.Left, p.Y - headers.Top)))
                    return i;
            return -1;
        }

        internal override void Arrange(LayoutControl owner, Rectangle bounds, bool shown)
        {
            shown = shown && Visible;
            ViewBounds = shown ? bounds : Rectangle.Empty;
            if (headers.Parent == null)
                owner.Controls.Add(headers);
            headers.Visible = shown && HeaderHeight > 0;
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
                TabPages[i].Arrange(owner, new Rectangle(bounds.X, bounds.Y + HeaderHeight, bounds.Width, Math.Max(0, bounds.Height - HeaderHeight)),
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

        /// <summary>Designer code hands the pages over as layout items; each is a group.</summary>
        public void AddRange(BaseLayoutItem[] pages) => AddRange(pages.Cast<LayoutGroup>().ToArray());

        protected override void InsertItem(int index, LayoutGroup item)
        {
            item.SetParent(owner);
            base.InsertItem(index, item);
            owner.Owner?.OnItemAdded(item);
            owner.Owner?.PerformLayout();
        }

        protected override void RemoveItem(int index)
        {
            this[index].SetParent(null);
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

    public class LayoutControl : Panel, ISupportInitialize, IStyleController, ILayoutControlOwner
    {
        private LayoutControlImplementor implementor;

        /// <summary>Makes the items, groups and tabbed groups of this control (a derived control may supply its own).</summary>
        protected virtual LayoutControlImplementor CreateILayoutControlImplementorCore() => new LayoutControlImplementor(this);

        internal LayoutControlImplementor Implementor => implementor ?? (implementor = CreateILayoutControlImplementorCore());

        public virtual BaseLayoutItem CreateLayoutItem(LayoutGroup parent) => Implementor.CreateLayoutItem(parent);

        public virtual LayoutGroup CreateLayoutGroup(LayoutGroup parent) => Implementor.CreateLayoutGroup(parent);

        public virtual TabbedGroup CreateTabbedGroup(LayoutGroup parent) => Implementor.CreateTabbedGroup(parent);

        /// <summary>Moves the focus between the items' controls.</summary>
        public DevExpress.XtraLayout.Helpers.FocusHelperBase FocusHelper
        {
            get => Implementor.FocusHelper;
            set => Implementor.FocusHelper = value;
        }

        public OptionsSerialization OptionsSerialization { get; } = new OptionsSerialization();

        public SizeF AutoScaleDimensions { get; set; }

        public AutoScaleMode AutoScaleMode { get; set; }

        /// <summary>Whether the user is rearranging the layout (the menu of PopupMenuShowing offers the layout commands).</summary>
        public bool EnableCustomizationMode { get; set; }

        /// <summary>The customization window while it is open; this stand-in opens none.</summary>
        [Browsable(false)]
        public Form CustomizationForm { get; private set; }

        private int itemNumber;

        /// <summary>Raised for each item that joins the layout; the sender is the item.</summary>
        public event EventHandler ItemAdded;

        internal void OnItemAdded(BaseLayoutItem item)
        {
            var added = new List<BaseLayoutItem> { item };
            if (item is LayoutGroup group)
                added.AddRange(All(group));
            foreach (BaseLayoutItem each in added)
            {
                // An item joins the layout under a name of its own ("item1", "item2"...) unless it has one.
                if (string.IsNullOrEmpty(each.Name))
                    each.Name = "item" + (++itemNumber);
                ItemAdded?.Invoke(each, EventArgs.Empty);
            }
        }

        /// <summary>Raised on a right click, with the menu to show (shown when it has items).</summary>
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        /// <summary>Raised before a saved layout is restored, with the version it was saved under.</summary>
        public event LayoutAllowEventHandler BeforeLoadLayout;

        /// <summary>The version written with a saved layout.</summary>
        public string LayoutVersion { get; set; } = "";

        /// <summary>The item under a point of the control (the innermost), with the tab page whose button is there.</summary>
        public DevExpress.XtraLayout.HitInfo.BaseLayoutHitInfo CalcHitInfo(Point point)
        {
            BaseLayoutItem hit = Items.Where(i => i.ViewBounds.Contains(point)).LastOrDefault();
            if (hit is TabbedGroup tabbed)
                return new DevExpress.XtraLayout.HitInfo.TabbedGroupHitInfo(tabbed, tabbed.PageAt(point));
            return new DevExpress.XtraLayout.HitInfo.BaseLayoutHitInfo(hit);
        }

        /// <summary>The innermost group shown at the point (the root when no other).</summary>
        public LayoutGroup GetGroupAtPoint(Point point) =>
            Items.OfType<LayoutGroup>().Where(g => !(g is TabbedGroup) && g.ViewBounds.Contains(point)).LastOrDefault() ?? Root;

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
                return;
            // The menu starts empty and the event is raised even outside customization mode, so
            // nothing shows unless a handler adds items; DevExpress may already offer its layout
            // customization commands in the menu.
            var args = new PopupMenuShowingEventArgs(new DXPopupMenu(), CalcHitInfo(e.Location), e.Location);
            PopupMenuShowing?.Invoke(this, args);
            if (args.Allow && args.Menu.Items.Count > 0)
            {
                var strip = new ContextMenuStrip();
                foreach (DXMenuItem item in args.Menu.Items)
                    DXSubMenuItem.AddTo(strip.Items, item);
                strip.Closed += (s, a) => BeginInvoke(new Action(strip.Dispose));
                strip.Show(this, e.Location);
            }
        }
        public OptionsPrintControl OptionsPrint { get; } = new OptionsPrintControl();

        public LayoutControlItem AddItem(string text, Control control) => Root.AddItem(text, control);

        public LayoutControlItem AddItem() => Root.AddItem();

        public LayoutControlItem AddItem(string text, Control control, BaseLayoutItem baseItem, InsertType insertType) => Root.AddItem(text, control, baseItem, insertType);

        public LayoutControlGroup AddGroup() => Root.AddGroup();

        public virtual void Clear() => Root.Clear();

        /// <summary>Empties the layout; the hidden items go too when clearHiddenItems, their controls are disposed when disposeControls.</summary>
        public virtual void Clear(bool clearHiddenItems, bool disposeControls)
        {
            List<BaseLayoutItem> all = Items.ToList();
            List<BaseLayoutItem> hidden = clearHiddenItems ? new List<BaseLayoutItem>() : HiddenItems;
            Root.Clear();
            foreach (BaseLayoutItem item in hidden.Where(i => i.Parent == null))
                Root.Add(item);
            if (disposeControls)
                foreach (LayoutControlItem item in all.OfType<LayoutControlItem>().Where(i => !hidden.Contains(i) && i.Control != null))
                    item.Control.Dispose();
        }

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

        public ReadOnlyItemCollection Items => new ReadOnlyItemCollection(All(Root));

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

        /// <summary>
        /// Only lays the control out again; DevExpress also resizes the items to their best sizes.
        /// </summary>
        public void BestFit() => PerformLayout();

        /// <summary>
        /// Opens nothing, and CustomizationForm stays null because nothing assigns it; DevExpress
        /// shows its customization window here.
        /// </summary>
        public void ShowCustomizationForm() { }

        /// <summary>The form type a user customization shows (kept; the stand-in's ShowCustomizationForm shows none).</summary>
        public void RegisterUserCustomizationForm(Type formType) => UserCustomizationFormType = formType;

        public Type UserCustomizationFormType { get; private set; }

        /// <summary>Puts the item among the layout's hidden items: in the layout, not shown.</summary>
        public void AddToHiddenItems(BaseLayoutItem item)
        {
            if (item.Parent == null)
                Root.Add(item);
            item.Visibility = Utils.LayoutVisibility.OnlyInCustomization;
        }

        /// <summary>
        /// Does nothing, since the stub never opens a customization window.
        /// </summary>
        public void HideCustomizationForm() { }

        /// <summary>Saves which items are hidden, by name, as the layout's XML (one property element per item).</summary>
        public void SaveLayoutToStream(Stream stream)
        {
            // Only item names and visibility are written, so hiding and showing are all that
            // survive a save and restore here; DevExpress also writes each item's size, position,
            // grouping and appearance.
            new XElement("XtraSerializer", new XAttribute("version", LayoutVersion ?? ""),
                Items.Where(i => !string.IsNullOrEmpty(i.Name)).Select(i => new XElement("property", new XAttribute("name", i.Name), i.Visibility))).Save(stream);
        }

        /// <summary>Restores the hidden state of items saved by SaveLayoutToStream.</summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            // OptionsSerialization is not consulted: DiscardOldItems drops nothing, so items
            // missing from the file keep their current state, and names in the file that match no
            // item are skipped.
            var byName = Items.Where(i => !string.IsNullOrEmpty(i.Name)).GroupBy(i => i.Name).ToDictionary(g => g.Key, g => g.First());
            var layout = XElement.Load(stream);
            var allow = new LayoutAllowEventArgs((string)layout.Attribute("version") ?? "");
            BeforeLoadLayout?.Invoke(this, allow);
            if (!allow.Allow)
                return;
            foreach (var property in layout.Elements("property"))
                if (byName.TryGetValue((string)property.Attribute("name") ?? "", out BaseLayoutItem item) && Enum.TryParse(property.Value, out LayoutVisibility v))
                    item.Visibility = v;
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
        public bool AllowFocusTabbedGroups { get; set; } = true;
        public bool AllowFocusControlOnLabelClick { get; set; } = true;
        public bool AllowFocusControlOnActivatedTabPage { get; set; }
        public bool EnableAutoTabOrder { get; set; } = true;
        public bool AllowFocusReadonlyEditors { get; set; } = true;
        public bool AllowFocusGroups { get; set; }
    }

    public class OptionsView
    {
        public bool EnableIndentsInGroupsWithoutBorders { get; set; }
        public bool UseParentAutoScaleFactor { get; set; } = true;
        public bool HighlightDisabledItem { get; set; } = true;
        public bool UseDefaultDragAndDropRendering { get; set; }
        public bool AlwaysScrollActiveControlIntoView { get; set; }
        public bool UseSkinIndents { get; set; } = true;
        public bool EnableTransparentBackColor { get; set; } = true;
        /// <summary>Whether the layout's editors are read-only (Default: as each editor says).</summary>
        public DevExpress.Utils.DefaultBoolean IsReadOnly { get; set; }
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
