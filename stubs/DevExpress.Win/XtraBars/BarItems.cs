// Stand-in for DevExpress.XtraBars items (DevExpress isn't served): each item shows as a WinForms ToolStrip
// item (button, check button, drop-down, label, hosted editor) in the bars, menus and ribbon pages that link
// it; a click raises the item's ItemClick and its manager's ItemClick with the item.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public enum BarItemLinkAlignment { Default, Left, Right }

    public enum BarItemPaintStyle { Standard, Caption, CaptionGlyph, CaptionInMenu }

    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }

    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    public class BarShortcut
    {
        public static readonly BarShortcut Empty = new BarShortcut(Keys.None);

        public BarShortcut(Keys key) => Key = key;

        public BarShortcut(Shortcut shortcut) => Key = (Keys)shortcut;

        /// <summary>
        /// The second key of the chord is dropped, while DevExpress supports two-key shortcuts.
        /// </summary>
        public BarShortcut(Keys key1, Keys key2) => Key = key1;

        public Keys Key { get; }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }

        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItem : Component
    {
        private string caption = "";
        private bool enabled = true;
        private BarItemVisibility visibility;
        private readonly List<ToolStripItem> shown = new List<ToolStripItem>();

        public BarManager Manager { get; set; }

        public int Id { get; set; } = -1;

        public string Name { get; set; }

        public object Tag { get; set; }

        public string Caption
        {
            get => caption;
            set { caption = value ?? ""; Refresh(); }
        }

        public bool Enabled
        {
            get => enabled;
            set { enabled = value; Refresh(); }
        }

        public BarItemVisibility Visibility
        {
            get => visibility;
            set { visibility = value; Refresh(); }
        }

        public string Hint { get; set; }

        public string Description { get; set; }

        public SuperToolTip SuperTip { get; set; }

        /// <summary>
        /// Stored only: pressing the shortcut raises nothing here, while DevExpress runs the item's
        /// click for it.
        /// </summary>
        public BarShortcut ItemShortcut { get; set; }

        public BarItemPaintStyle PaintStyle { get; set; }

        public Ribbon.RibbonItemStyles RibbonStyle { get; set; }

        public BarItemLinkAlignment Alignment { get; set; }

        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();

        public Image Glyph { get => ImageOptions.Image; set { ImageOptions.Image = value; Refresh(); } }

        public DevExpress.Utils.DefaultBoolean AllowGlyphSkinning { get => ImageOptions.AllowGlyphSkinning; set => ImageOptions.AllowGlyphSkinning = value; }

        public Image LargeGlyph { get => ImageOptions.LargeImage; set => ImageOptions.LargeImage = value; }

        public int ImageIndex { get => ImageOptions.ImageIndex; set => ImageOptions.ImageIndex = value; }

        public AppearanceObject Appearance => ItemAppearance.Normal;

        /// <summary>
        /// Not applied to the shown items, while DevExpress paints each item with these
        /// appearances.
        /// </summary>
        public BarItemAppearances ItemAppearance { get; } = new BarItemAppearances();

        public BarItemLinkCollection Links { get; } = new BarItemLinkCollection(null);

        public event ItemClickEventHandler ItemClick;

        public event ItemClickEventHandler ItemPress;

        /// <summary>
        /// Never raised here; DevExpress raises it when the item is double-clicked.
        /// </summary>
        public event ItemClickEventHandler ItemDoubleClick;

        /// <summary>Raises ItemPress and ItemClick here and on the manager, as a click does.</summary>
        public virtual void PerformClick() => OnClick(null);

        protected internal virtual void OnClick(BarItemLink link)
        {
            if (!enabled)
                return;
            var e = new ItemClickEventArgs(this, link);
            ItemPress?.Invoke(this, e);
            ItemClick?.Invoke(this, e);
            Manager?.RaiseItemClick(e);
        }

        /// <summary>Makes the WinForms item that shows this item in a tool strip or a menu.</summary>
        internal virtual ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripItem item = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            item.Click += (s, e) => OnClick(link);
            return Track(item);
        }

        protected ToolStripItem Track(ToolStripItem item)
        {
            shown.Add(item);
            item.Disposed += (s, e) => shown.Remove(item);
            Update(item);
            return item;
        }

        protected virtual void Update(ToolStripItem item)
        {
            item.Text = caption;
            item.Enabled = enabled;
            item.Visible = visibility != BarItemVisibility.Never && visibility != BarItemVisibility.OnlyInCustomizing;
            // Only the plain Image shows; an ImageIndex, LargeImage or SVG image gives no picture
            // here, while DevExpress takes them from the image collections.
            item.Image = ImageOptions.Image;
            // The SuperTip is not shown, while DevExpress shows it in place of the hint.
            item.ToolTipText = Hint;
            if (item is ToolStripButton || item is ToolStripDropDownItem && !(item is ToolStripMenuItem))
                item.DisplayStyle = item.Image != null && PaintStyle != BarItemPaintStyle.Caption ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Text;
        }

        /// <summary>Shows the item's current state in every place it is shown.</summary>
        public void Refresh()
        {
            foreach (ToolStripItem item in shown.ToArray())
                Update(item);
        }

        /// <summary>
        /// Empty here; DevExpress resets the item's image settings to their defaults.
        /// </summary>
        public void ResetImageOptions() { }
    }

    public class BarItemAppearances
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
        public AppearanceObject Hovered { get; } = new AppearanceObject();
        public AppearanceObject Pressed { get; } = new AppearanceObject();
        public AppearanceObject Disabled { get; } = new AppearanceObject();
    }

    public class BarItemImageOptions : ImageOptions
    {
        public Image LargeImage { get; set; }
        public int LargeImageIndex { get; set; } = -1;
        public Utils.Svg.SvgImage LargeSvgImage { get; set; }
    }

    public class BarButtonItem : BarItem
    {
        private bool down;

        public BarButtonItem() { }

        public BarButtonItem(BarManager manager, string caption)
        {
            Caption = caption;
            manager?.Items.Add(this);
        }

        public BarButtonItem(BarManager manager, string caption, int imageIndex) : this(manager, caption) => ImageIndex = imageIndex;

        public BarButtonItem(BarManager manager, string caption, int imageIndex, BarShortcut shortcut) : this(manager, caption, imageIndex) => ItemShortcut = shortcut;

        public BarButtonStyle ButtonStyle { get; set; }

        public int GroupIndex { get; set; }

        public bool AllowAllUp { get; set; }

        /// <summary>
        /// No drop-down control opens from the button here, whatever these say, while DevExpress
        /// shows DropDownControl below it.
        /// </summary>
        public bool ActAsDropDown { get; set; }

        public DevExpress.Utils.Menu.IDXDropDownControl DropDownControl { get; set; }

        /// <summary>Whether the button draws the arrow of its drop-down.</summary>
        public bool AllowDrawArrow { get; set; }

        public bool DropDownEnabled { get; set; } = true;

        public bool Down
        {
            get => down;
            set { down = value; Refresh(); DownChanged?.Invoke(this, new ItemClickEventArgs(this, null)); }
        }

        public event ItemClickEventHandler DownChanged;

        protected internal override void OnClick(BarItemLink link)
        {
            // Other buttons with the same GroupIndex stay down here, while DevExpress releases
            // them when one is pressed.
            if (ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown)
                Down = !down || GroupIndex != 0 && !AllowAllUp;
            base.OnClick(link);
        }

        protected override void Update(ToolStripItem item)
        {
            base.Update(item);
            if (item is ToolStripButton b) b.Checked = down;
            if (item is ToolStripMenuItem m) m.Checked = down;
        }
    }

    public class BarCheckItem : BarItem
    {
        private bool isChecked;

        public BarCheckItem() { }

        public BarCheckItem(BarManager manager) : this(manager, false) { }

        /// <summary>The checked state, set without raising CheckedChanged.</summary>
        protected bool fDown { get => isChecked; set { isChecked = value; Refresh(); } }

        public BarCheckItem(BarManager manager, bool isChecked)
        {
            this.isChecked = isChecked;
            manager?.Items.Add(this);
        }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                Refresh();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }

        public int GroupIndex { get; set; }

        public BarCheckStyles CheckStyle { get; set; }

        public event ItemClickEventHandler CheckedChanged;

        protected internal override void OnClick(BarItemLink link)
        {
            Checked = !isChecked;
            base.OnClick(link);
        }

        protected override void Update(ToolStripItem item)
        {
            base.Update(item);
            if (item is ToolStripButton b) b.Checked = isChecked;
            if (item is ToolStripMenuItem m) m.Checked = isChecked;
        }
    }

    public enum BarCheckStyles { Standard, Radio }

    /// <summary>
    /// Shown as an ordinary check item, not as a switch.
    /// </summary>
    public class BarToggleSwitchItem : BarCheckItem
    {
    }

    public class BarStaticItem : BarItem
    {
        public BorderStyles Border { get; set; }

        public StringAlignment TextAlignment { get; set; }

        public bool AutoSize { get; set; } = true;

        public int Width { get; set; }

        /// <summary>
        /// Border, TextAlignment, AutoSize and Width are not applied to the label, while DevExpress
        /// frames and sizes the item with them.
        /// </summary>
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var label = new ToolStripLabel();
            label.Click += (s, e) => OnClick(link);
            return Track(label);
        }
    }

    public class BarHeaderItem : BarStaticItem
    {
    }

    /// <summary>An item with an editor made from its repository item.</summary>
    public class BarEditItem : BarItem
    {
        public bool CausesValidation { get; set; }

        private object editValue;
        private RepositoryItem edit;
        internal readonly List<BaseEdit> editors = new List<BaseEdit>();

        public BarEditItem() { }

        public BarEditItem(BarManager manager, RepositoryItem edit)
        {
            Edit = edit;
            manager?.Items.Add(this);
        }

        public RepositoryItem Edit
        {
            get => edit;
            set { edit = value; }
        }

        public int EditWidth { get; set; } = 100;

        public int EditHeight { get; set; }

        public object EditValue
        {
            get => editValue;
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                foreach (BaseEdit editor in editors)
                    editor.EditValue = value;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler EditValueChanged;

        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            BaseEdit editor = edit?.CreateEditor() ?? new TextEdit();
            editor.EditValue = editValue;
            editor.Width = EditWidth;
            editor.EditValueChanged += (s, e) => EditValue = editor.EditValue;
            editors.Add(editor);
            var host = new ToolStripControlHost(editor) { AutoSize = false, Width = EditWidth };
            host.Disposed += (s, e) => editors.Remove(editor);
            return Track(host);
        }

        /// <summary>
        /// The caption is not shown next to the editor, EditHeight is not applied, and
        /// OnlyInCustomizing still shows the item, unlike DevExpress.
        /// </summary>
        protected override void Update(ToolStripItem item)
        {
            item.Enabled = Enabled;
            item.Visible = Visibility != BarItemVisibility.Never;
        }
    }

    public class BarListItem : BarItem
    {
        public List<string> Strings { get; } = new List<string>();

        public int ItemIndex { get; set; } = -1;

        public bool ShowChecks { get; set; }

        public event ListItemClickEventHandler ListItemClick;

        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var item = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            item.DropDownOpening += (s, e) =>
            {
                item.DropDownItems.Clear();
                for (int i = 0; i < Strings.Count; i++)
                {
                    int index = i;
                    var sub = new ToolStripMenuItem(Strings[i]) { Checked = ShowChecks && i == ItemIndex };
                    sub.Click += (o, a) => { ItemIndex = index; ListItemClick?.Invoke(this, new ListItemClickEventArgs(index)); OnClick(link); };
                    item.DropDownItems.Add(sub);
                }
            };
            item.DropDownItems.Add(new ToolStripMenuItem());
            return Track(item);
        }
    }

    public class ListItemClickEventArgs : EventArgs
    {
        public ListItemClickEventArgs(int index) => Index = index;
        public int Index { get; }
    }

    public delegate void ListItemClickEventHandler(object sender, ListItemClickEventArgs e);

    /// <summary>An item with items of its own, shown as a drop-down.</summary>
    public class BarLinkContainerItem : BarItem
    {
        public void ClearLinks() { ItemLinks.Clear(); LinksPersistInfo.Clear(); }

        public BarLinkContainerItem()
        {
            ItemLinks = new BarItemLinkCollection(this);
        }

        public BarItemLinkCollection ItemLinks { get; }

        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();

        public event EventHandler GetItemData;

        public event EventHandler Popup;

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

        public void AddItems(BarItem[] items)
        {
            foreach (BarItem item in items)
                ItemLinks.Add(item);
        }

        internal IEnumerable<BarItemLink> AllLinks() =>
            ItemLinks.Concat(LinksPersistInfo.Select(p => new BarItemLink(p.Item, p.BeginGroup)));

        /// <summary>
        /// Every container, BarSubItem included, shows as a drop-down here; DevExpress shows only a
        /// sub-item that way and puts the links of a plain link container in place on the parent
        /// bar or menu.
        /// </summary>
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var item = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            item.DropDownOpening += (s, e) =>
            {
                GetItemData?.Invoke(this, EventArgs.Empty);
                Popup?.Invoke(this, EventArgs.Empty);
                item.DropDownItems.Clear();
                BarManager.AddLinks(item.DropDownItems, AllLinks(), true);
            };
            item.DropDownItems.Add(new ToolStripMenuItem());
            return Track(item);
        }
    }

    public class BarSubItem : BarLinkContainerItem
    {
        public BarSubItem() { }

        public BarSubItem(BarManager manager, string caption)
        {
            Caption = caption;
            manager?.Items.Add(this);
        }

        public BarSubItem(BarManager manager, string caption, BarItem[] items) : this(manager, caption) => ItemLinks.AddRange(items);

        public BarSubItem(BarManager manager, string caption, int imageIndex) : this(manager, caption) => ImageIndex = imageIndex;

        public BarSubItem(BarManager manager, string caption, int imageIndex, BarItem[] items) : this(manager, caption, items) => ImageIndex = imageIndex;
    }

    public class BarButtonGroup : BarLinkContainerItem
    {
        public BarButtonGroup() { }

        public BarButtonGroup(BarManager manager) => manager?.Items.Add(this);

        public BorderStyles Border { get; set; }

    }

    public class BarItemLink
    {
        public BarItemLink(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        public BarItem Item { get; }

        public bool BeginGroup { get; set; }

        /// <summary>The style of this link in a ribbon (kept; the stand-in's bars show items one way).</summary>
        public Ribbon.RibbonItemStyles UserRibbonStyle { get; set; }

        public bool Visible { get; set; } = true;

        /// <summary>The bar the link is on (null for a link elsewhere).</summary>
        public Bar Bar { get; internal set; }

        /// <summary>The WinForms item showing the link, once shown.</summary>
        internal ToolStripItem Shown { get; set; }

        /// <summary>Puts the focus on the link's editor or button.</summary>
        public void Focus()
        {
            if (Shown is ToolStripControlHost host)
                host.Control.Focus();
            else
                Shown?.Select();
        }

        public string Caption { get => Item.Caption; set => Item.Caption = value; }

        public BarItemLinkAlignment Alignment { get; set; }

        public object Data { get; set; }
    }

    /// <summary>The link of a button item.</summary>
    public class BarButtonItemLink : BarItemLink
    {
        public BarButtonItemLink(BarItem item, bool beginGroup) : base(item, beginGroup) { }

        public new BarButtonItem Item => (BarButtonItem)base.Item;
    }

    public class BarItemLinkCollection : Collection<BarItemLink>
    {
        internal BarItemLinkCollection(object owner) => Owner = owner;

        internal object Owner { get; }

        internal event EventHandler Changed;

        public BarItemLink Add(BarItem item) => Add(item, false);

        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = item is BarButtonItem ? new BarButtonItemLink(item, beginGroup) : new BarItemLink(item, beginGroup);
            Add(link);
            return link;
        }

        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items)
                Add(item);
        }

        /// <summary>Puts a link to the item at the index.</summary>
        public BarItemLink Insert(int index, BarItem item)
        {
            var link = item is BarButtonItem ? new BarButtonItemLink(item, false) : new BarItemLink(item, false);
            Insert(index, link);
            return link;
        }

        public void Remove(BarItem item)
        {
            BarItemLink link = this.FirstOrDefault(l => l.Item == item);
            if (link != null) Remove(link);
        }

        protected override void InsertItem(int index, BarItemLink item)
        {
            if (Owner is Bar bar)
                item.Bar = bar;
            base.InsertItem(index, item);
            item.Item.Links.AddLink(item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }

        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }

        private void AddLink(BarItemLink link) => Items.Add(link);
    }

    /// <summary>Links given by designer code: an item and whether a group begins before it.</summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }

        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }

        /// <summary>
        /// Only the item and BeginGroup are kept; the caption, visibility, width, glyph and paint
        /// style given for the link are dropped, while DevExpress applies those that the user
        /// defines flag.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool mostRecentlyUsed, int width, Image glyph, BarItemPaintStyle paintStyle)
            : this(item, beginGroup) { }

        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    [Flags]
    public enum BarLinkUserDefines { None = 0, Caption = 1, PaintStyle = 2, Width = 4, Glyph = 8 }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        public void AddRange(LinkPersistInfo[] items)
        {
            foreach (LinkPersistInfo item in items)
                Add(item);
        }
    }
}
