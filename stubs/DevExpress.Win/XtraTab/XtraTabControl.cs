// Stand-in for DevExpress.XtraTab (DevExpress isn't served): XtraTabControl is a WinForms TabControl and
// its pages TabPages; SelectedPageChanged follows the TabControl's selection.
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public enum TabOrientation { Default, Horizontal, Vertical }

    public class XtraTabPage : TabPage
    {
        public XtraTabPage() { }

        public XtraTabPage(string text) : base(text) { }

        /// <summary>
        /// Only stored: the page keeps its tab, unlike DevExpress, where false hides it.
        /// </summary>
        public bool PageVisible { get; set; } = true;

        public bool PageEnabled { get => Enabled; set => Enabled = value; }

        public ImageOptions ImageOptions { get; } = new ImageOptions();

        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class XtraTabControl : TabControl
    {
        public DefaultBoolean ShowHeaderFocus { get; set; }

        private XtraTabPage previous;

        public XtraTabPage SelectedTabPage
        {
            get => SelectedTab as XtraTabPage;
            set => SelectedTab = value;
        }

        public int SelectedTabPageIndex
        {
            get => SelectedIndex;
            set => SelectedIndex = value;
        }

        public new TabPageCollection TabPages => base.TabPages;

        public event TabPageChangedEventHandler SelectedPageChanged;

        /// <summary>False hides the tab headers (the pages show without them).</summary>
        public DefaultBoolean ShowTabHeader
        {
            get => showTabHeader;
            set
            {
                showTabHeader = value;
                // Setting it back to True or Default leaves the headers hidden, unlike DevExpress,
                // which shows them again.
                if (value == DefaultBoolean.False) { base.Appearance = TabAppearance.FlatButtons; SizeMode = TabSizeMode.Fixed; ItemSize = new System.Drawing.Size(0, 1); }
            }
        }

        private DefaultBoolean showTabHeader;

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            XtraTabPage page = SelectedTabPage;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(previous, page));
            previous = page;
        }
    }
}
