// Stand-in for DevExpress.XtraBars.Ribbon (DevExpress isn't served): the ribbon shows as a WinForms
// TabControl with a page per ribbon page, each holding a ToolStrip of its groups' items (a separator between
// groups); the status bar is a StatusStrip. Clicks raise the items' ItemClick. A page header shows the button its view
// info places there (GetPageButtonBounds).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars.Ribbon
{
    [Flags]
    public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }

    public enum RibbonControlStyle { Default, Office2007, Office2010, Office2013, MacOffice, TabletOffice, OfficeUniversal, Office2019, Office365 }

    public enum ShowPageHeadersMode { Default, Show, ShowOnMultiplePages, Hide }

    public enum RibbonVisibility { Auto, Visible, Hidden }

    public enum RibbonQuickAccessToolbarLocation { Default, Above, Below, Hidden }

    public enum RibbonCaptionAlignment { Default, Left, Center, Right }

    public class RibbonBarManager : BarManager
    {
        public RibbonBarManager(RibbonControl ribbon) => Ribbon = ribbon;

        public RibbonControl Ribbon { get; }

        /// <summary>Whether F10 / Alt would move the focus to the menu (the stand-in's ribbon has no key navigation).</summary>
        public bool UseF10KeyForMenu { get; set; } = true;

        public bool UseAltKeyForMenu { get; set; } = true;
    }

    public delegate void RibbonPageChangingEventHandler(object sender, RibbonPageChangingEventArgs e);

    /// <summary>A page is about to be selected; Cancel keeps the previous one.</summary>
    public class RibbonPageChangingEventArgs : CancelEventArgs
    {
        public RibbonPageChangingEventArgs(RibbonPage page, RibbonPage prevPage) { Page = page; PrevPage = prevPage; }
        public RibbonPage Page { get; }
        public RibbonPage PrevPage { get; }
    }

    public delegate void RibbonCustomizationMenuEventHandler(object sender, RibbonCustomizationMenuEventArgs e);

    /// <summary>The ribbon's right-click menu is about to show: its items may be changed; Link is the clicked item's link (null on a page header).</summary>
    public class RibbonCustomizationMenuEventArgs : EventArgs
    {
        public RibbonCustomizationMenuEventArgs(PopupMenu menu, BarItemLink link) { CustomizationMenu = menu; Link = link; }
        public PopupMenu CustomizationMenu { get; }
        public BarItemLink Link { get; }
        public bool ShowCustomizationMenu { get; set; } = true;
    }

    public class RibbonControl : Control, ISupportInitialize, Utils.Menu.IDXMenuManager
    {
        public BarEditItem SearchEditItem { get; } = new BarEditItem();

        public new int DeviceDpi => XtraEditors.ScreenDpi.Value;

        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private int updateCount;
        private bool minimized;

        public RibbonControl()
        {
            Manager = new RibbonBarManager(this);
            Pages = new RibbonPageCollection(this);
            Dock = DockStyle.Top;
            Height = 96;
            Controls.Add(tabs);
            Controls.Add(header);
            Toolbar.ItemLinks.Changed += (s, e) => RebuildHeader();
            PageHeaderItemLinks.Changed += (s, e) => RebuildHeader();
            tabs.SelectedIndexChanged += (s, e) => { if (!rebuilding) SelectedPageChanged?.Invoke(this, EventArgs.Empty); };
            tabs.Selecting += (s, e) =>
            {
                if (rebuilding || SelectedPageChanging == null) return;
                var args = new RibbonPageChangingEventArgs(e.TabPage?.Tag as RibbonPage, SelectedPage);
                SelectedPageChanging(this, args);
                e.Cancel = args.Cancel;
            };
            // The page headers are the tab control's: their mouse input is the ribbon's, in the ribbon's coordinates.
            tabs.MouseDown += (s, e) => OnMouseDown(VRibbonu(e));
            tabs.MouseMove += (s, e) => OnMouseMove(VRibbonu(e));
            tabs.MouseUp += (s, e) => OnMouseUp(VRibbonu(e));
            // A page header shows its text and, where the view info places one, its button (×).
            tabs.DrawMode = TabDrawMode.OwnerDrawFixed;
            tabs.Padding = new Point(14, 3);
            tabs.DrawItem += (s, e) =>
            {
                var page = (RibbonPage)tabs.TabPages[e.Index].Tag;
                Rectangle button = ViewInfo.GetPageButtonBounds(page);
                button.Offset(-tabs.Left, -tabs.Top);
                TextRenderer.DrawText(e.Graphics, page.Text, tabs.Font, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - button.Width, e.Bounds.Height), tabs.ForeColor);
                if (!button.IsEmpty)
                    TextRenderer.DrawText(e.Graphics, "×", tabs.Font, button, tabs.ForeColor);
            };
            ExpandCollapseItem = new BarButtonItem();
        }

        private ViewInfo.RibbonViewInfo viewInfo;
        private Handler.BaseHandler handler;

        /// <summary>Where the ribbon shows its parts; made by CreateViewInfo when first asked for.</summary>
        public ViewInfo.RibbonViewInfo ViewInfo => viewInfo ?? (viewInfo = CreateViewInfo());

        protected virtual ViewInfo.RibbonViewInfo CreateViewInfo() => new ViewInfo.RibbonViewInfo(this);

        /// <summary>Handles the mouse on the ribbon; made by CreateHandler when first needed.</summary>
        internal Handler.BaseHandler Handler => handler ?? (handler = CreateHandler());

        protected virtual Handler.BaseHandler CreateHandler() => new Handler.RibbonHandler(this);

        /// <summary>What is at a point of the ribbon.</summary>
        public ViewInfo.RibbonHitInfo CalcHitInfo(Point point) => ViewInfo.CalcHitInfo(point);

        /// <summary>The header of the page (its tab), in the ribbon's coordinates; empty for a page not shown.</summary>
        internal Rectangle PageHeaderBounds(RibbonPage page)
        {
            for (int i = 0; i < tabs.TabPages.Count; i++)
                if (tabs.TabPages[i].Tag == page)
                {
                    Rectangle r = tabs.GetTabRect(i);
                    r.Offset(tabs.Left, tabs.Top);
                    return r;
                }
            return Rectangle.Empty;
        }

        private MouseEventArgs VRibbonu(MouseEventArgs e) => new MouseEventArgs(e.Button, e.Clicks, e.X + tabs.Left, e.Y + tabs.Top, e.Delta);

        /// <summary>The page whose header is at the point, or null.</summary>
        internal RibbonPage PageAt(Point point) => Pages.FirstOrDefault(p => PageHeaderBounds(p).Contains(point));

        /// <summary>Holds rebuilding the pages until EndUpdate.</summary>
        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (--updateCount <= 0) { updateCount = 0; Rebuild(); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Handler.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Handler.OnMouseUp(e);
            if (e.Button == MouseButtons.Right && ShowCustomizationMenu != null)
            {
                // The right-click menu of the ribbon (here: of its page headers): the handlers fill it, then it shows.
                var menu = new PopupMenu(Manager) { Ribbon = this };
                var args = new RibbonCustomizationMenuEventArgs(menu, null);
                ShowCustomizationMenu(this, args);
                if (args.ShowCustomizationMenu && menu.ItemLinks.Count > 0)
                    menu.ShowPopup(Control.MousePosition);
            }
        }

        public event RibbonPageChangingEventHandler SelectedPageChanging;

        public event RibbonCustomizationMenuEventHandler ShowCustomizationMenu;

        /// <summary>Whether the program's own shortcuts (Ctrl+F1 and the like) reach the ribbon; kept, the stand-in has none.</summary>
        public static bool AllowSystemShortcuts { get; set; } = true;

        public bool AllowKeyTips { get; set; } = true;

        public RibbonCaptionAlignment RibbonCaptionAlignment { get; set; }

        /// <summary>Items shown in the form's caption bar (the stand-in shows them in no place of their own).</summary>
        public BarItemLinkCollection CaptionBarItemLinks { get; } = new BarItemLinkCollection(null);

        public Utils.DefaultBoolean AllowContentChangeAnimation { get; set; }

        /// <summary>Lays the ribbon out again from its pages.</summary>
        public void UpdateViewInfo() => Rebuild();

        /// <summary>The current pages and groups become the layout a reset returns to (the stand-in keeps no other layout).</summary>
        public void SetCurrentLayoutAsDefault() { }

        public RibbonBarManager Manager { get; }

        public BarManagerItems Items => Manager.Items;

        public RibbonPageCollection Pages { get; }

        public RibbonPage SelectedPage
        {
            get => tabs.SelectedTab?.Tag as RibbonPage;
            set
            {
                TabPage page = tabs.TabPages.Cast<TabPage>().FirstOrDefault(t => t.Tag == value);
                if (page != null) tabs.SelectedTab = page;
            }
        }

        public event EventHandler SelectedPageChanged;

        public event ItemClickEventHandler ItemClick
        {
            add => Manager.ItemClick += value;
            remove => Manager.ItemClick -= value;
        }

        public int MaxItemId { get => Manager.MaxItemId; set => Manager.MaxItemId = value; }

        public BarItem ExpandCollapseItem { get; }

        public RibbonControlStyle RibbonStyle { get; set; }

        public ShowPageHeadersMode ShowPageHeadersMode { get; set; }

        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }

        public RibbonStatusBar StatusBar { get; set; }

        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();

        public BarItemLinkCollection PageHeaderItemLinks { get; } = new BarItemLinkCollection(null);

        public bool ShowToolbarCustomizeItem { get; set; }

        public bool AllowCustomization { get; set; }

        public Utils.DefaultBoolean ShowApplicationButton { get; set; }

        public Utils.DefaultBoolean ShowExpandCollapseButton { get; set; }

        public Utils.DefaultBoolean ShowSearchItem { get; set; }

        public RibbonOptionsTouch OptionsTouch { get; } = new RibbonOptionsTouch();

        public object Images { get; set; }

        public object LargeImages { get; set; }

        public object ApplicationButtonDropDownControl { get; set; }

        public event EventHandler ApplicationButtonClick;

        public System.Drawing.Image ApplicationIcon { get; set; }

        /// <summary>The program's name in the form's title ("document - application").</summary>
        public string ApplicationCaption { get => applicationCaption; set { applicationCaption = value; ShowCaption(); } }

        /// <summary>The open document's name in the form's title.</summary>
        public string ApplicationDocumentCaption { get => applicationDocumentCaption; set { applicationDocumentCaption = value; ShowCaption(); } }

        private string applicationCaption, applicationDocumentCaption;

        private void ShowCaption()
        {
            var form = FindForm();
            if (form == null) return;
            var document = applicationDocumentCaption?.Trim();
            form.Text = string.IsNullOrEmpty(document) ? applicationCaption : string.IsNullOrWhiteSpace(applicationCaption) ? document : document + " - " + applicationCaption;
        }

        public PersistentRepository RepositoryItems => Manager.RepositoryItems;

        /// <summary>Shows a popup menu as the ribbon's bar manager does.</summary>
        public void ShowPopupMenu(Utils.Menu.DXPopupMenu menu, Control control, System.Drawing.Point pos) => Manager.ShowPopupMenu(menu, control, pos);

        public bool Minimized
        {
            get => minimized;
            set { minimized = value; Height = value ? 26 : 96; }
        }

        public void BeginInit() => updateCount++;

        public void EndInit()
        {
            if (--updateCount <= 0) { updateCount = 0; Rebuild(); }
        }

        public void ForceInitialize() => Rebuild();

        public override void Refresh()
        {
            Rebuild();
            base.Refresh();
        }

        /// <summary>
        /// The strip above the pages: the application button unless hidden (its drop-down menu, or ApplicationButtonClick without one),
        /// the quick access toolbar's items, and the page header items and the form's close button on the right.
        /// </summary>
        private readonly ToolStrip header = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };

        private void RebuildHeader()
        {
            if (updateCount > 0)
                return;
            header.Items.Clear();
            var button = new ToolStripButton("\u2630") { Name = "ApplicationButton" };
            button.Click += (s, e) =>
            {
                if (ApplicationButtonDropDownControl is PopupMenu menu)
                    menu.ShowPopup(header.PointToScreen(new Point(button.Bounds.Left, button.Bounds.Bottom)));
                else
                    ApplicationButtonClick?.Invoke(this, EventArgs.Empty);
            };
            if (ShowApplicationButton != Utils.DefaultBoolean.False)
                header.Items.Add(button);
            BarManager.AddLinks(header.Items, Toolbar.ItemLinks, false);
            int first = header.Items.Count;
            // The form's own close button (its control box), which a ribbon form shows at the right end of its caption.
            if (FindForm() is RibbonForm form && form.Ribbon == this && form.ControlBox)
                header.Items.Add("×", null, (s, e) => form.Close());
            BarManager.AddLinks(header.Items, PageHeaderItemLinks.Reverse(), false);
            for (int i = first; i < header.Items.Count; i++)
                header.Items[i].Alignment = ToolStripItemAlignment.Right;
            header.PerformLayout();
        }

        /// <summary>Makes a tab page with a tool strip for every visible ribbon page.</summary>
        internal void Rebuild()
        {
            if (updateCount > 0)
                return;
            RebuildHeader();
            RibbonPage selected = SelectedPage;
            rebuilding = true;
            tabs.TabPages.Clear();
            foreach (RibbonPage page in Pages.Where(p => p.Visible))
            {
                var tab = new TabPage(page.Text) { Tag = page };
                var strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden, ImageScalingSize = new Size(24, 24) };
                foreach (RibbonPageGroup group in page.Groups.Where(g => g.Visible))
                {
                    if (strip.Items.Count > 0)
                        strip.Items.Add(new ToolStripSeparator());
                    BarManager.AddLinks(strip.Items, group.AllLinks(), false);
                }
                tab.Controls.Add(strip);
                tabs.TabPages.Add(tab);
            }
            if (selected != null)
                SelectedPage = selected;
            rebuilding = false;
            // Laying the pages out again changes the selection only when the selected page went (or the first came).
            if (SelectedPage != selected)
                SelectedPageChanged?.Invoke(this, EventArgs.Empty);
        }

        private bool rebuilding;
    }

    public class RibbonOptionsTouch
    {
        public bool TouchUI { get; set; }
        public bool ShowTouchUISelectorInQAT { get; set; }
    }

    public class RibbonQuickAccessToolbar
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection(null);
    }

    public class RibbonPageCollection : Collection<RibbonPage>
    {
        private readonly RibbonControl ribbon;

        internal RibbonPageCollection(RibbonControl ribbon) => this.ribbon = ribbon;

        public void AddRange(RibbonPage[] pages)
        {
            foreach (RibbonPage page in pages)
                Add(page);
        }

        public RibbonPage this[string text] => this.FirstOrDefault(p => p.Text == text);

        protected override void InsertItem(int index, RibbonPage item)
        {
            item.Ribbon = ribbon;
            base.InsertItem(index, item);
            ribbon.Rebuild();
        }

        protected override void RemoveItem(int index) { base.RemoveItem(index); ribbon.Rebuild(); }

        protected override void ClearItems() { base.ClearItems(); ribbon.Rebuild(); }
    }

    public class RibbonPage : Component
    {
        private string text = "";
        private bool visible = true;

        public RibbonPage()
        {
            Groups = new RibbonPageGroupCollection(this);
        }

        public RibbonPage(string text) : this() => this.text = text;

        public RibbonControl Ribbon { get; internal set; }

        /// <summary>The pages the page belongs to (its ribbon's), null while it is in none.</summary>
        public RibbonPageCollection Collection => Ribbon?.Pages;

        public string Name { get; set; }

        public string Text { get => text; set { text = value; Ribbon?.Rebuild(); } }

        public bool Visible { get => visible; set { visible = value; Ribbon?.Rebuild(); } }

        public object Tag { get; set; }

        public Utils.ImageOptions ImageOptions { get; } = new Utils.ImageOptions();

        public RibbonPageGroupCollection Groups { get; }
    }

    public class RibbonPageGroupCollection : Collection<RibbonPageGroup>
    {
        private readonly RibbonPage page;

        internal RibbonPageGroupCollection(RibbonPage page) => this.page = page;

        public void AddRange(RibbonPageGroup[] groups)
        {
            foreach (RibbonPageGroup group in groups)
                Add(group);
        }

        protected override void InsertItem(int index, RibbonPageGroup item)
        {
            item.Page = page;
            base.InsertItem(index, item);
            page.Ribbon?.Rebuild();
        }
    }

    public class RibbonPageGroup : Component
    {
        private bool visible = true;

        public RibbonPageGroup()
        {
            ItemLinks = new BarItemLinkCollection(this);
            ItemLinks.Changed += (s, e) => Page?.Ribbon?.Rebuild();
        }

        public RibbonPageGroup(string text) : this() => Text = text;

        public RibbonPage Page { get; internal set; }

        public string Name { get; set; }

        public string Text { get; set; }

        public bool Visible { get => visible; set { visible = value; Page?.Ribbon?.Rebuild(); } }

        public bool AllowTextClipping { get; set; }

        public bool ShowCaptionButton { get; set; }

        /// <summary>The group's image (shown when the group is collapsed).</summary>
        public System.Drawing.Image Glyph { get => ImageOptions.Image; set => ImageOptions.Image = value; }

        public bool AllowMinimize { get; set; } = true;

        public BarItemLinkCollection ItemLinks { get; }

        public Utils.ImageOptions ImageOptions { get; } = new Utils.ImageOptions();

        public event EventHandler CaptionButtonClick;

        internal IEnumerable<BarItemLink> AllLinks() => ItemLinks;
    }

    /// <summary>The status bar under a ribbon form: a StatusStrip of its item links.</summary>
    public class RibbonStatusBar : Control
    {
        private readonly StatusStrip strip = new StatusStrip { Dock = DockStyle.Fill, SizingGrip = false };

        public RibbonStatusBar()
        {
            Dock = DockStyle.Bottom;
            Height = 24;
            Controls.Add(strip);
            ItemLinks = new BarItemLinkCollection(this);
            ItemLinks.Changed += (s, e) => Rebuild();
        }

        public RibbonControl Ribbon { get; set; }

        public BarItemLinkCollection ItemLinks { get; }

        private void Rebuild()
        {
            strip.Items.Clear();
            BarManager.AddLinks(strip.Items, ItemLinks, false);
        }
    }

    public class RibbonForm : XtraForm
    {
        public RibbonControl Ribbon { get; set; }

        /// <summary>Whether the ribbon is drawn into the window's glass frame (kept; the window system draws the frame).</summary>
        public Utils.DefaultBoolean AllowFormGlass { get; set; }

        public RibbonStatusBar StatusBar { get; set; }

        public RibbonVisibility RibbonVisibility { get; set; }
    }
}

namespace DevExpress.XtraBars.Ribbon.ViewInfo
{
    public enum RibbonHitTest { None, Page, PageGroup, Item, ApplicationButton, Toolbar }

    /// <summary>What is at a point of a ribbon: a page header, or nothing.</summary>
    public class RibbonHitInfo
    {
        public RibbonHitTest HitTest { get; set; }
        public RibbonPage Page { get; set; }
    }

    public class RibbonCaptionViewInfo
    {
        /// <summary>The caption area (the stand-in ribbon shows no caption of its own).</summary>
        public System.Drawing.Rectangle Bounds { get; set; }
    }

    /// <summary>Where a ribbon shows its parts.</summary>
    public class RibbonViewInfo
    {
        public RibbonViewInfo(RibbonControl ribbon) => Ribbon = ribbon;

        public RibbonControl Ribbon { get; }

        /// <summary>The ribbon's area, in its own coordinates.</summary>
        public System.Drawing.Rectangle Bounds => Ribbon.ClientRectangle;

        public RibbonBarManager Manager => Ribbon.Manager;

        public RibbonCaptionViewInfo Caption { get; } = new RibbonCaptionViewInfo();

        private RibbonPanelViewInfo panel;

        /// <summary>The panel of the selected page's groups.</summary>
        public RibbonPanelViewInfo Panel => panel ?? (panel = CreatePanelInfo());

        protected virtual RibbonPanelViewInfo CreatePanelInfo() => new RibbonPanelViewInfo(this);

        /// <summary>The header (tab) of a page, in the ribbon's coordinates; empty for a page not shown.</summary>
        public System.Drawing.Rectangle GetPageHeaderBounds(RibbonPage page) => Ribbon.PageHeaderBounds(page);

        /// <summary>The button on a page's header, in the ribbon's coordinates; the plain ribbon's headers have none.</summary>
        public virtual System.Drawing.Rectangle GetPageButtonBounds(RibbonPage page) => System.Drawing.Rectangle.Empty;

        /// <summary>What is at the point: the page whose header is there.</summary>
        public virtual RibbonHitInfo CalcHitInfo(System.Drawing.Point point)
        {
            RibbonPage page = Ribbon.PageAt(point);
            return new RibbonHitInfo { Page = page, HitTest = page != null ? RibbonHitTest.Page : RibbonHitTest.None };
        }
    }

    /// <summary>The panel of a ribbon page's groups.</summary>
    public class RibbonPanelViewInfo
    {
        public RibbonPanelViewInfo(RibbonViewInfo viewInfo) => ViewInfo = viewInfo;

        public RibbonViewInfo ViewInfo { get; }

        protected virtual RibbonPageGroupViewInfo CreateGroupViewInfo(RibbonPageGroup group) => new RibbonPageGroupViewInfo(ViewInfo, group);

        protected virtual System.Drawing.Rectangle CalcContentBounds() => ViewInfo.Ribbon.ClientRectangle;
    }

    /// <summary>A group of a ribbon page as it is drawn.</summary>
    public class RibbonPageGroupViewInfo
    {
        public RibbonPageGroupViewInfo(RibbonViewInfo viewInfo, RibbonPageGroup group)
        {
            ViewInfo = viewInfo; PageGroup = group;
        }

        public RibbonViewInfo ViewInfo { get; }

        public RibbonPageGroup PageGroup { get; }

        protected RibbonControl Ribbon => ViewInfo?.Ribbon;

        protected virtual Utils.Drawing.GroupObjectInfoArgs SetupDrawArgs() => new Utils.Drawing.GroupObjectInfoArgs { Caption = PageGroup?.Text, Tag = this };
    }
}

namespace DevExpress.XtraBars.Ribbon.Handler
{
    /// <summary>Handles the mouse on a ribbon.</summary>
    public abstract class BaseHandler
    {
        protected BaseHandler(RibbonControl ribbon) => Ribbon = ribbon;

        public RibbonControl Ribbon { get; }

        public virtual void OnMouseDown(System.Windows.Forms.MouseEventArgs e) { }

        public virtual void OnMouseUp(System.Windows.Forms.MouseEventArgs e) { }
    }

    /// <summary>The ribbon's own handler: the tab control selects pages itself.</summary>
    public class RibbonHandler : BaseHandler
    {
        public RibbonHandler(RibbonControl ribbon) : base(ribbon) { }
    }
}
