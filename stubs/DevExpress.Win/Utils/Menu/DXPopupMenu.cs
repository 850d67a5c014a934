// Stand-in for DevExpress.Utils.Menu (DevExpress isn't served): menus built by the code are shown as a
// WinForms ContextMenuStrip whose clicks run the items' Click handlers.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    /// <summary>Something that can show a DXPopupMenu (a BarManager).</summary>
    public interface IDXMenuManager
    {
        void ShowPopupMenu(DXPopupMenu menu, Control control, Point pos);
    }

    /// <summary>A control that drops down under a button.</summary>
    public interface IDXDropDownControl
    {
        void Show(IDXMenuManager manager, Control control, Point pos);
        void Hide();
        bool Visible { get; }
    }

    public class DXMenuItem
    {
        public DXMenuItem() { }

        public DXMenuItem(string caption) => Caption = caption;

        public DXMenuItem(string caption, EventHandler click) : this(caption) => Click += click;

        public DXMenuItem(string caption, EventHandler click, Image image) : this(caption, click) => Image = image;

        public string Caption { get; set; }
        public Image Image { get; set; }
        public Svg.SvgImage SvgImage { get; set; }
        /// <summary>The tooltip of the item; its text items show as the menu item's tooltip.</summary>
        public SuperToolTip SuperTip { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// Not shown in the menu here, while DevExpress displays the shortcut next to the caption.
        /// </summary>
        public Shortcut Shortcut { get; set; }

        public event EventHandler Click;

        public void GenerateClickEvent() => Click?.Invoke(this, EventArgs.Empty);

        internal virtual ToolStripItem ToToolStrip()
        {
            var item = new ToolStripMenuItem(Caption, Image ?? ImageOptions.Image) { Enabled = Enabled, Visible = Visible, Tag = this };
            if (SuperTip != null)
                item.ToolTipText = string.Join(System.Environment.NewLine, SuperTip.Items.Select(i => i?.ToString()).Where(t => !string.IsNullOrEmpty(t)));
            item.Click += (s, e) => GenerateClickEvent();
            return item;
        }
    }

    public class DXMenuCheckItem : DXMenuItem
    {
        public DXMenuCheckItem() { }
        public DXMenuCheckItem(string caption, bool check) : base(caption) => Checked = check;
        public DXMenuCheckItem(string caption, bool check, Image image, EventHandler click) : base(caption, click, image) => Checked = check;

        /// <summary>
        /// Setting Checked in code raises no CheckedChanged here, and only a click raises it,
        /// unlike DevExpress, which raises it on every change of the value.
        /// </summary>
        public bool Checked { get; set; }

        public event EventHandler CheckedChanged;

        internal override ToolStripItem ToToolStrip()
        {
            var item = (ToolStripMenuItem)base.ToToolStrip();
            item.Checked = Checked;
            item.Click += (s, e) => { Checked = !Checked; CheckedChanged?.Invoke(this, EventArgs.Empty); };
            return item;
        }
    }

    public class DXMenuItemCollection : Collection<DXMenuItem>
    {
        public void AddRange(DXMenuItem[] items) { foreach (DXMenuItem item in items) Add(item); }

    }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem() { }
        public DXSubMenuItem(string caption) : base(caption) { }

        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

        /// <summary>Raised when the sub-menu is about to open.</summary>
        public event EventHandler BeforePopup;

        /// <summary>The sub-menu's items as they are when it opens (BeforePopup may fill them); until then an empty sub-menu shows as one that opens.</summary>
        internal override ToolStripItem ToToolStrip()
        {
            var item = (ToolStripMenuItem)base.ToToolStrip();
            item.DropDownOpening += (s, e) =>
            {
                BeforePopup?.Invoke(this, EventArgs.Empty);
                item.DropDownItems.Clear();
                foreach (DXMenuItem child in Items)
                    AddTo(item.DropDownItems, child);
            };
            foreach (DXMenuItem child in Items)
                AddTo(item.DropDownItems, child);
            if (item.DropDownItems.Count == 0)
                item.DropDownItems.Add(new ToolStripMenuItem());
            return item;
        }

        internal static void AddTo(ToolStripItemCollection items, DXMenuItem item)
        {
            if (item.BeginGroup && items.Count > 0)
                items.Add(new ToolStripSeparator());
            items.Add(item.ToToolStrip());
        }
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        public DXPopupMenu() { }
        public DXPopupMenu(EventHandler beforePopup) { if (beforePopup != null) BeforePopup += beforePopup; }

        /// <summary>
        /// Not read when showing: every popup here is a plain context menu, while DevExpress lays
        /// the items out as a toolbar or a ribbon mini toolbar for those values.
        /// </summary>
        public MenuViewType MenuViewType { get; set; }

        public event EventHandler BeforePopup;
        public event EventHandler CloseUp;

        /// <summary>Shows the items as a ContextMenuStrip at the point of the control.</summary>
        public void ShowPopup(Control control, Point pos)
        {
            BeforePopup?.Invoke(this, EventArgs.Empty);
            var strip = new ContextMenuStrip();
            foreach (DXMenuItem child in Items)
                AddTo(strip.Items, child);
            strip.Closed += (s, e) => CloseUp?.Invoke(this, EventArgs.Empty);
            strip.Show(control, pos);
        }
    }

    public enum MenuViewType { Toolbar, Menu, RibbonMiniToolbar }
}
