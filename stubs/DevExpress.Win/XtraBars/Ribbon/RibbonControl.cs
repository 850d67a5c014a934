// Stand-in for DevExpress.XtraBars.Ribbon (DevExpress isn't served): the ribbon shows as a WinForms
// TabControl with a page per ribbon page, each holding a ToolStrip of its groups' items (a separator between
// groups); the status bar is a StatusStrip. Clicks raise the items' ItemClick.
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

    public class RibbonBarManager : BarManager
    {
        public RibbonBarManager(RibbonControl ribbon) => Ribbon = ribbon;

        public RibbonControl Ribbon { get; }
    }

    public class RibbonControl : Control, ISupportInitialize
    {
        public BarEditItem SearchEditItem { get; } = new BarEditItem();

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
            tabs.SelectedIndexChanged += (s, e) => SelectedPageChanged?.Invoke(this, EventArgs.Empty);
            ExpandCollapseItem = new BarButtonItem();
        }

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

        public bool ShowApplicationButton { get; set; }

        public Utils.DefaultBoolean ShowExpandCollapseButton { get; set; }

        public Utils.DefaultBoolean ShowSearchItem { get; set; }

        public RibbonOptionsTouch OptionsTouch { get; } = new RibbonOptionsTouch();

        public object Images { get; set; }

        public object LargeImages { get; set; }

        public object ApplicationButtonDropDownControl { get; set; }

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

        /// <summary>Makes a tab page with a tool strip for every visible ribbon page.</summary>
        internal void Rebuild()
        {
            if (updateCount > 0)
                return;
            RibbonPage selected = SelectedPage;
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
        }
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

        public RibbonStatusBar StatusBar { get; set; }

        public RibbonVisibility RibbonVisibility { get; set; }
    }
}
