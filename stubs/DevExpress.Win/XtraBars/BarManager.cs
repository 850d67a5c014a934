// Stand-in for DevExpress.XtraBars.BarManager, Bar, BarDockControl and PopupMenu (DevExpress isn't served):
// bars show as WinForms ToolStrips (the main menu as a MenuStrip) in the dock controls at the form's edges;
// popup menus show as a ContextMenuStrip.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public class BarManager : Component, ISupportInitialize, IDXMenuManager
    {
        public bool AllowMoveBarOnToolbar { get; set; }

        public bool TransparentEditors { get; set; }

        /// <summary>
        /// Never raised in this stub, unlike DevExpress, which raises it for a key pressed in an
        /// in-place editor on a bar; EditorKeyPress below is likewise never raised.
        /// </summary>
        public event KeyEventHandler EditorKeyDown;

        public event KeyPressEventHandler EditorKeyPress;

        private Control form;
        private int updateCount;

        public BarManager()
        {
            Items = new BarManagerItems(this);
            Bars = new Bars(this);
        }

        public BarManager(IContainer container) : this() => container?.Add(this);

        /// <summary>The form or control whose edges hold the bars.</summary>
        public Control Form
        {
            get => form;
            set { form = value; Rebuild(); }
        }

        public BarManagerItems Items { get; }

        public Bars Bars { get; }

        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();

        public int MaxItemId { get; set; }

        public BarAndDockingController Controller { get; set; }

        public PersistentRepository RepositoryItems { get; } = new PersistentRepository();

        public object Images { get; set; }

        public object LargeImages { get; set; }

        public Bar MainMenu { get; set; }

        public Bar StatusBar { get; set; }

        public bool AllowCustomization { get; set; }

        public bool AllowQuickCustomization { get; set; }

        public bool AllowShowToolbarsPopup { get; set; }

        public bool ShowFullMenus { get; set; }

        public bool ShowScreenTipsInToolbars { get; set; } = true;

        /// <summary>The editor of a bar edit item that has the focus or its popup open.</summary>
        public BaseEdit ActiveEditor => Items.OfType<BarEditItem>().SelectMany(i => i.editors).FirstOrDefault(e => e.ContainsFocus || (e as PopupBaseEdit)?.IsPopupOpen == true);

        public event ItemClickEventHandler ItemClick;

        public event ItemClickEventHandler ItemPress;

        internal void RaiseItemClick(ItemClickEventArgs e)
        {
            // Both events fire together for one click here, whereas DevExpress raises ItemPress
            // when the mouse button goes down and ItemClick when it is released.
            ItemPress?.Invoke(this, e);
            ItemClick?.Invoke(this, e);
        }

        public void BeginInit() => updateCount++;

        public void EndInit()
        {
            if (--updateCount <= 0) { updateCount = 0; Rebuild(); }
        }

        public void BeginUpdate() => BeginInit();

        public void EndUpdate() => EndInit();

        public void ForceInitialize() => Rebuild();

        public void ForceLinkCreate() => Rebuild();

        public int GetNewItemId() => MaxItemId++;

        public void ShowPopupMenu(DXPopupMenu menu, Control control, Point pos) => menu.ShowPopup(control, pos);

        /// <summary>Whether item images take the skin's colours (the stand-in draws them as they are).</summary>
        public bool AllowGlyphSkinning { get; set; }

        /// <summary>The links the user has selected (pressed or highlighted).</summary>
        internal BarSelectionInfo SelectionInfo { get; } = new BarSelectionInfo();

        /// <summary>Puts each bar into the dock control on its side.</summary>
        internal void Rebuild()
        {
            if (updateCount > 0)
                return;
            foreach (BarDockControl dock in DockControls)
                dock.Clear();
            foreach (Bar bar in Bars)
                DockOf(bar)?.Show(bar);
        }

        /// <summary>
        /// A bar with no matching dock control, such as a floating one, is not shown at all in this
        /// stub, unlike DevExpress, which shows a floating bar in its own window.
        /// </summary>
        internal BarDockControl DockOf(Bar bar) => bar.StandaloneBarDockControl ?? DockControls.FirstOrDefault(d => d.DockStyle == bar.DockStyle);

        /// <summary>Adds WinForms items for the links, with a separator before each group.</summary>
        internal static void AddLinks(ToolStripItemCollection target, IEnumerable<BarItemLink> links, bool inMenu)
        {
            foreach (BarItemLink link in links)
            {
                if (!link.Visible || link.Item == null)
                    continue;
                if (link.BeginGroup && target.Count > 0)
                    target.Add(new ToolStripSeparator());
                ToolStripItem item = link.Item.CreateToolStripItem(link, inMenu);
                link.Shown = item;
                if (link.Item.Alignment == BarItemLinkAlignment.Right || link.Alignment == BarItemLinkAlignment.Right)
                    item.Alignment = ToolStripItemAlignment.Right;
                target.Add(item);
            }
        }
    }

    public class BarManagerItems : Collection<BarItem>
    {
        private readonly BarManager manager;

        internal BarManagerItems(BarManager manager) => this.manager = manager;

        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items)
                Add(item);
        }

        public BarItem FindById(int id) => this.FirstOrDefault(i => i.Id == id);

        protected override void InsertItem(int index, BarItem item)
        {
            item.Manager = manager;
            if (item.Id < 0)
                item.Id = manager.MaxItemId++;
            base.InsertItem(index, item);
        }
    }

    public class PersistentRepository : Component
    {
        public Collection<RepositoryItem> Items { get; } = new Collection<RepositoryItem>();

        public void Add(RepositoryItem item) => Items.Add(item);

        public void AddRange(RepositoryItem[] items)
        {
            foreach (RepositoryItem item in items)
                Items.Add(item);
        }
    }

    public class Bars : Collection<Bar>
    {
        private readonly BarManager manager;

        internal Bars(BarManager manager) => this.manager = manager;

        public void AddRange(Bar[] bars)
        {
            foreach (Bar bar in bars)
                Add(bar);
        }

        public Bar this[string name] => this.FirstOrDefault(b => b.BarName == name);

        protected override void InsertItem(int index, Bar item)
        {
            item.Manager = manager;
            base.InsertItem(index, item);
            manager.Rebuild();
        }
    }

    public class Bar
    {
        public int BarItemVertIndent { get; set; }

        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;

        public Bar()
        {
            ItemLinks = new BarItemLinkCollection(this);
            ItemLinks.Changed += (s, e) => { if (!Updating) Manager?.Rebuild(); };
        }

        public Bar(BarManager manager) : this() => manager?.Bars.Add(this);

        public Bar(BarManager manager, string name) : this(manager) => BarName = name;

        private int updateCount;

        /// <summary>Holds the bar's rebuilding until EndUpdate.</summary>
        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
                Manager?.Rebuild();
        }

        internal bool Updating => updateCount > 0;

        public void ClearLinks() { ItemLinks.Clear(); LinksPersistInfo.Clear(); }

        /// <summary>Puts a link to the item before the given link (at the end when that link isn't on the bar).</summary>
        public BarItemLink InsertItem(BarItemLink before, BarItem item)
        {
            int index = before == null ? -1 : ItemLinks.IndexOf(before);
            return index < 0 ? ItemLinks.Add(item) : ItemLinks.Insert(index, item);
        }

        public void Dispose()
        {
            ClearLinks();
            Manager?.Bars.Remove(this);
        }

        public BarManager Manager { get; internal set; }

        public string BarName { get; set; }

        public string Text { get; set; }

        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;

        /// <summary>
        /// DockRow and DockCol are stored but unused: bars are placed by their order in Bars,
        /// unlike DevExpress, which places them by row and column.
        /// </summary>
        public int DockRow { get; set; }

        public int DockCol { get; set; }

        public Point FloatLocation { get; set; }

        public bool Visible { get; set; } = true;

        public OptionsBar OptionsBar { get; } = new OptionsBar();

        public BarItemLinkCollection ItemLinks { get; }

        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();

        public StandaloneBarDockControl StandaloneBarDockControl { get; set; }

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

        public void AddItems(BarItem[] items) => ItemLinks.AddRange(items);

        internal IEnumerable<BarItemLink> AllLinks() =>
            ItemLinks.Concat(LinksPersistInfo.Select(p => new BarItemLink(p.Item, p.BeginGroup)));

        internal bool IsMainMenu => Manager?.MainMenu == this;
    }

    public class OptionsBar
    {
        public bool DrawBorder { get; set; } = true;

        public bool DrawDragBorder { get; set; } = true;
        public bool UseWholeRow { get; set; }
        public bool MultiLine { get; set; }
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawSizeGrip { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DisableClose { get; set; }
    }

    /// <summary>The strip along one edge of the form that holds that edge's bars.</summary>
    public class BarDockControl : Panel
    {
        private BarManager manager;

        public BarDockControl()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        public BarManager Manager
        {
            get => manager;
            set
            {
                manager?.DockControls.Remove(this);
                manager = value;
                if (manager != null && !manager.DockControls.Contains(this))
                    manager.DockControls.Add(this);
                manager?.Rebuild();
            }
        }

        public virtual BarDockStyle DockStyle =>
            Dock == System.Windows.Forms.DockStyle.Top ? BarDockStyle.Top : Dock == System.Windows.Forms.DockStyle.Bottom ? BarDockStyle.Bottom
            : Dock == System.Windows.Forms.DockStyle.Left ? BarDockStyle.Left : Dock == System.Windows.Forms.DockStyle.Right ? BarDockStyle.Right : BarDockStyle.Standalone;

        internal void Clear()
        {
            // A bar shown here again keeps its strip, emptied: a key typed while the pointer rests on the strip is reported
            // on its window, and Mono drops the key when that window is gone.
            foreach (Control c in Controls.Cast<Control>().ToArray())
                if (c is Controls.CustomBarControl s && s.Bar.Visible && manager.Bars.Contains(s.Bar) && manager.DockOf(s.Bar) == this)
                    foreach (ToolStripItem item in s.Items.Cast<ToolStripItem>().ToArray()) item.Dispose();
                else
                    c.Dispose();
        }

        internal void Show(Bar bar)
        {
            if (!bar.Visible)
                return;
            ToolStrip strip = bar.IsMainMenu ? new MenuStrip() : bar.Manager?.StatusBar == bar ? new StatusStrip()
                : Controls.OfType<Controls.CustomBarControl>().FirstOrDefault(s => s.Bar == bar) ?? new Controls.CustomBarControl(bar);
            strip.Dock = DockStyle == BarDockStyle.Left || DockStyle == BarDockStyle.Right ? System.Windows.Forms.DockStyle.Fill : System.Windows.Forms.DockStyle.Top;
            strip.GripStyle = ToolStripGripStyle.Hidden;
            strip.Text = bar.Text;
            BarManager.AddLinks(strip.Items, bar.AllLinks(), false);
            Controls.Add(strip);
            strip.BringToFront();
        }
    }

    public class StandaloneBarDockControl : BarDockControl
    {
        public override BarDockStyle DockStyle => BarDockStyle.Standalone;
    }

    public class BarAndDockingController : Component, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public BarAndDockingController() { }

        public BarAndDockingController(IContainer container) => container?.Add(this);

        public LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new LookAndFeel.UserLookAndFeel(null);

        public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();

        public BarAppearances AppearancesBar { get; } = new BarAppearances();

        public RibbonAppearances AppearancesRibbon { get; } = new RibbonAppearances();
    }

    /// <summary>The look of bars: the dock area, the bars' items and their font.</summary>
    /// <summary>Appearances of a ribbon form (kept; the form's title is drawn by the window system).</summary>
    public class RibbonAppearances
    {
        public Utils.AppearanceObject FormCaption { get; } = new Utils.AppearanceObject();
    }

    public class BarAppearances
    {
        public Utils.AppearanceObject Dock { get; } = new Utils.AppearanceObject();

        public Utils.AppearanceObject Bar { get; } = new Utils.AppearanceObject();

        public BarStateAppearances BarAppearance { get; } = new BarStateAppearances();

        public System.Drawing.Font ItemsFont { get; set; }
    }

    public class BarStateAppearances
    {
        public Utils.AppearanceObject Normal { get; } = new Utils.AppearanceObject();
    }

    public class BarManagerProperties
    {
        public Size DefaultGlyphSize { get; set; } = new Size(16, 16);

        public Size DefaultLargeGlyphSize { get; set; } = new Size(32, 32);

        public bool AllowLinkLighting { get; set; }
        public Utils.DefaultBoolean ScaleIcons { get; set; }
        public Utils.DefaultBoolean ShowLinkKeyTips { get; set; }
    }

    /// <summary>A menu of bar items shown where the code asks, as a ContextMenuStrip.</summary>
    public class PopupMenu : Component, IDXDropDownControl, System.ComponentModel.ISupportInitialize
    {
        public object Tag { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        public void ClearLinks() { ItemLinks.Clear(); LinksPersistInfo.Clear(); }

        private ContextMenuStrip strip;

        public PopupMenu()
        {
            ItemLinks = new BarItemLinkCollection(this);
        }

        public PopupMenu(IContainer container) : this() => container?.Add(this);

        public PopupMenu(BarManager manager) : this() => Manager = manager;

        public BarManager Manager { get; set; }

        public Ribbon.RibbonControl Ribbon { get; set; }

        public string Name { get; set; }

        public BarItemLinkCollection ItemLinks { get; }

        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();

        public bool Visible => strip != null && strip.Visible;

        public event CancelEventHandler BeforePopup;

        public event EventHandler Popup;

        public event EventHandler CloseUp;

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

        public void AddItems(BarItem[] items) => ItemLinks.AddRange(items);

        public void ShowPopup(Point screenPoint)
        {
            var e = new CancelEventArgs();
            BeforePopup?.Invoke(this, e);
            if (e.Cancel)
                return;
            strip?.Dispose();
            strip = new ContextMenuStrip();
            BarManager.AddLinks(strip.Items, ItemLinks.Concat(LinksPersistInfo.Select(p => new BarItemLink(p.Item, p.BeginGroup))), true);
            strip.Closed += (s, a) => CloseUp?.Invoke(this, EventArgs.Empty);
            strip.Show(screenPoint);
            Popup?.Invoke(this, EventArgs.Empty);
        }

        public void ShowPopup(BarManager manager, Point screenPoint) => ShowPopup(screenPoint);

        public void HidePopup() => strip?.Close();

        void IDXDropDownControl.Show(IDXMenuManager manager, Control control, Point pos) => ShowPopup(control.PointToScreen(pos));

        void IDXDropDownControl.Hide() => HidePopup();
    }

    /// <summary>A panel shown as a drop-down of a bar button.</summary>
    public class PopupControlContainer : Panel, IDXDropDownControl, ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        private ToolStripDropDown dropDown;

        public PopupControlContainer() { }

        public PopupControlContainer(IContainer container) => container?.Add(this);

        public new XtraEditors.Controls.BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? XtraEditors.Controls.BorderStyles.NoBorder : XtraEditors.Controls.BorderStyles.Default;
            set => base.BorderStyle = value == XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        /// <summary>The bar item link that opened the popup (null when opened otherwise).</summary>
        public object Activator { get; set; }

        /// <summary>The open popup (null while closed).</summary>
        public IPopup IPopup => dropDown == null ? null : new OpenPopup(dropDown);

        private sealed class OpenPopup : IPopup
        {
            public OpenPopup(Control form) => PopupForm = form;

            public Control PopupForm { get; }
        }

        public BarManager Manager { get; set; }

        public Ribbon.RibbonControl Ribbon { get; set; }

        /// <summary>
        /// ShowCloseButton and ShowSizeGrip are only stored: the drop-down here draws neither a
        /// close button nor a size grip, unlike DevExpress.
        /// </summary>
        public bool ShowCloseButton { get; set; }

        public bool ShowSizeGrip { get; set; }

        public event EventHandler CloseUp;

        public event EventHandler Popup;

        public void ShowPopup(Point screenPoint)
        {
            dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            dropDown.Items.Add(new ToolStripControlHost(this) { AutoSize = false, Size = Size });
            dropDown.Closed += (s, e) => CloseUp?.Invoke(this, EventArgs.Empty);
            dropDown.Show(screenPoint);
            Popup?.Invoke(this, EventArgs.Empty);
        }

        public void ShowPopup(BarManager manager, Point screenPoint) => ShowPopup(screenPoint);

        public void HidePopup() => dropDown?.Close();

        void IDXDropDownControl.Show(IDXMenuManager manager, Control control, Point pos) => ShowPopup(control.PointToScreen(pos));

        void IDXDropDownControl.Hide() => HidePopup();
    }
}

namespace DevExpress.XtraBars
{
    /// <summary>The bar links the user has selected; the stand-in's bars keep no selection, so Clear has none to drop.</summary>
    public class BarSelectionInfo
    {
        public void Clear() { }
    }

    /// <summary>An open popup: the window it shows in.</summary>
    public interface IPopup
    {
        Control PopupForm { get; }
    }

    [Flags]
    public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
}

namespace DevExpress.XtraBars.Controls
{
    /// <summary>The strip showing a bar's links.</summary>
    public class CustomBarControl : ToolStrip
    {
        public CustomBarControl(Bar bar) => Bar = bar;

        public Bar Bar { get; }

        /// <summary>The link shown at a screen point, or null.</summary>
        public BarItemLink GetLinkByPoint(Point screenPoint)
        {
            ToolStripItem item = GetItemAt(PointToClient(screenPoint));
            return item == null ? null : Bar.ItemLinks.FirstOrDefault(l => l.Shown == item);
        }
    }
}
