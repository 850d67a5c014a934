// Stand-in for DevExpress.XtraBars.Navigation (DevExpress isn't served): NavigationFrame shows its selected
// page (a panel) and hides the others; AccordionControl is a TreeView of its elements whose clicks and
// expanding raise ElementClick and ExpandStateChanged.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Navigation
{
    public class NavigationPageBase : Panel
    {
        public string Caption { get; set; }

        public ImageOptions ImageOptions { get; } = new ImageOptions();
    }

    public class NavigationPage : NavigationPageBase
    {
        public NavigationPage()
        {
            Dock = DockStyle.Fill;
        }

        public string PageText { get => Caption; set => Caption = value; }
    }

    public class NavigationPageCollection : Collection<NavigationPageBase>
    {
        private readonly NavigationFrame frame;

        internal NavigationPageCollection(NavigationFrame frame) => this.frame = frame;

        public void AddRange(NavigationPageBase[] pages) { foreach (var p in pages) Add(p); }

        protected override void InsertItem(int index, NavigationPageBase item)
        {
            base.InsertItem(index, item);
            item.Dock = DockStyle.Fill;
            item.Visible = false;
            frame.Controls.Add(item);
            if (frame.SelectedPage == null)
                frame.SelectedPage = item;
        }

        protected override void RemoveItem(int index)
        {
            NavigationPageBase page = this[index];
            base.RemoveItem(index);
            frame.Controls.Remove(page);
            if (frame.SelectedPage == page)
                frame.SelectedPage = Count > 0 ? this[Math.Min(index, Count - 1)] : null;
        }
    }

    public class NavigationPageEventArgs : EventArgs
    {
        public NavigationPageEventArgs(NavigationPageBase page) { Page = page; }
        public NavigationPageBase Page { get; }
    }

    public class SelectedPageChangedEventArgs : NavigationPageEventArgs
    {
        public SelectedPageChangedEventArgs(NavigationPageBase oldPage, NavigationPageBase page) : base(page) { OldPage = oldPage; }
        public NavigationPageBase OldPage { get; }
    }

    public delegate void SelectedPageChangedEventHandler(object sender, SelectedPageChangedEventArgs e);

    public class NavigationFrame : Panel, ISupportInitialize
    {
        private NavigationPageBase selected;

        public void BeginInit() { }
        public void EndInit() { }

        public NavigationFrame()
        {
            Pages = new NavigationPageCollection(this);
        }

        public NavigationPageCollection Pages { get; }

        /// <summary>
        /// Stored only: SelectedPage swaps pages at once in this stub, while the library's frame
        /// can animate the change.
        /// </summary>
        public DefaultBoolean AllowTransitionAnimation { get; set; }

        public NavigationPageBase SelectedPage
        {
            get => selected;
            set
            {
                if (selected == value) return;
                NavigationPageBase old = selected;
                if (old != null) old.Visible = false;
                selected = value;
                if (selected != null)
                {
                    selected.Visible = true;
                    selected.BringToFront();
                }
                SelectedPageChanged?.Invoke(this, new SelectedPageChangedEventArgs(old, value));
            }
        }

        public int SelectedPageIndex
        {
            get => selected == null ? -1 : Pages.IndexOf(selected);
            set => SelectedPage = value >= 0 && value < Pages.Count ? Pages[value] : null;
        }

        public event SelectedPageChangedEventHandler SelectedPageChanged;
    }

    public enum ElementStyle { Group, Item }

    public enum ExpandElementMode { Single, Multiple }

    public enum ScrollBarMode { Default, Auto, Hidden, Fluent, Touch }

    public enum ShowFilterControl { Auto, Always, Never }

    public class AccordionControlElement
    {
        public AccordionControlElement() => Elements = new AccordionControlElementCollection(this);

        public AccordionControlElement(ElementStyle style) : this() => Style = style;

        private string text;

        // An element's text is often set after it was added (and shown): its node follows.
        public string Text { get => text; set { text = value; if (Node != null) Node.Text = value; } }
        internal TreeNode Node { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public ElementStyle Style { get; set; }
        public bool Expanded { get; set; }
        public bool Visible { get; set; } = true;
        public string Hint { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public AccordionControlElementCollection Elements { get; }
        public AccordionControlElement OwnerElement { get; internal set; }
    }

    public class AccordionControlElementCollection : Collection<AccordionControlElement>
    {
        private readonly AccordionControlElement owner;

        internal event EventHandler Changed;

        internal AccordionControlElementCollection(AccordionControlElement owner) => this.owner = owner;

        public AccordionControlElement Add()
        {
            var element = new AccordionControlElement();
            Add(element);
            return element;
        }

        public void AddRange(AccordionControlElement[] elements) { foreach (var e in elements) Add(e); }

        protected override void InsertItem(int index, AccordionControlElement item)
        {
            item.OwnerElement = owner;
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class ElementClickEventArgs : EventArgs
    {
        public ElementClickEventArgs(AccordionControlElement element) => Element = element;
        public AccordionControlElement Element { get; }
        public bool Handled { get; set; }
    }

    public delegate void ElementClickEventHandler(object sender, ElementClickEventArgs e);

    public class ExpandStateChangedEventArgs : EventArgs
    {
        public ExpandStateChangedEventArgs(AccordionControlElement element) => Element = element;
        public AccordionControlElement Element { get; }
    }

    public delegate void ExpandStateChangedEventHandler(object sender, ExpandStateChangedEventArgs e);

    public class AccordionControl : Panel
    {
        /// <summary>
        /// Elements show as plain tree nodes without their images or hints, unlike the library's
        /// accordion, which draws both.
        /// </summary>
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, BorderStyle = BorderStyle.None };
        private bool filling;

        public AccordionControl()
        {
            Elements = new AccordionControlElementCollection(null);
            Elements.Changed += (s, e) => Fill();
            Controls.Add(tree);
            tree.NodeMouseClick += (s, e) =>
            {
                if (e.Node.Tag is AccordionControlElement element && element.Style == ElementStyle.Item)
                    ElementClick?.Invoke(this, new ElementClickEventArgs(element));
            };
            tree.AfterExpand += (s, e) => OnExpand(e.Node, true);
            tree.AfterCollapse += (s, e) => OnExpand(e.Node, false);
        }

        public AccordionControlElementCollection Elements { get; }

        /// <summary>
        /// ScrollBarMode and ShowFilterControl are only stored: the tree keeps its own scroll bars
        /// and no filter box is ever shown.
        /// </summary>
        public ScrollBarMode ScrollBarMode { get; set; }

        public ShowFilterControl ShowFilterControl { get; set; }

        /// <summary>
        /// Only stored: expanding a group here never collapses the others, whereas the library's
        /// Single mode keeps just one group open.
        /// </summary>
        public ExpandElementMode ExpandElementMode { get; set; }

        public event ElementClickEventHandler ElementClick;

        public event ExpandStateChangedEventHandler ExpandStateChanged;

        private void OnExpand(TreeNode node, bool expanded)
        {
            if (filling || !(node.Tag is AccordionControlElement element))
                return;
            element.Expanded = expanded;
            ExpandStateChanged?.Invoke(this, new ExpandStateChangedEventArgs(element));
        }

        /// <summary>Shows the elements as nodes; Refresh shows them again after the code changed them.</summary>
        private void Fill()
        {
            filling = true;
            tree.BeginUpdate();
            tree.Nodes.Clear();
            foreach (AccordionControlElement element in Elements)
                tree.Nodes.Add(Node(element));
            tree.EndUpdate();
            filling = false;
        }

        private TreeNode Node(AccordionControlElement element)
        {
            element.Elements.Changed -= ElementsChanged;
            element.Elements.Changed += ElementsChanged;
            var node = element.Node = new TreeNode(element.Text) { Tag = element };
            foreach (AccordionControlElement child in element.Elements.Where(e => e.Visible))
                node.Nodes.Add(Node(child));
            if (element.Expanded) node.Expand();
            return node;
        }

        private void ElementsChanged(object sender, EventArgs e) => Fill();

        public override void Refresh()
        {
            Fill();
            base.Refresh();
        }
    }

    /// <summary>
    /// An empty control in this stub that draws no items, unlike the library's navigation pane.
    /// </summary>
    public class TileNavPane : Control
    {
    }

    /// <summary>
    /// Also empty here: no navigation items are drawn and none raise events.
    /// </summary>
    public class OfficeNavigationBar : Control
    {
    }
}

namespace DevExpress.Images
{
    /// <summary>Stand-in for the built-in image library: it has no images, so every look-up gives null.</summary>
    public class ImageResourceCache
    {
        public static ImageResourceCache Default { get; } = new ImageResourceCache();

        public DevExpress.Utils.Svg.SvgImage GetSvgImageById(string id) => null;

        public DevExpress.Utils.Svg.SvgImage GetSvgImage(string uri) => null;

        public System.Drawing.Image GetImage(string uri) => null;
    }
}
