// Stand-in for DevExpress.XtraNavBar (DevExpress isn't served): the navigation bar stacks its visible
// groups, each a caption over its control container.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraNavBar
{
    public enum NavBarGroupStyle { Default, LargeIconsText, SmallIconsText, LargeIconsList, SmallIconsList, ControlContainer }

    public enum NavPaneState { Expanded, Collapsed }

    public enum NavBarViewKind { Default, ExplorerBar, SideBar, NavigationPane }

    public class OptionsNavPane
    {
        public int ExpandedWidth { get; set; } = 200;
        /// <summary>
        /// Setting this only raises NavPaneStateChanged; the stub keeps its width and layout,
        /// whereas DevExpress narrows a collapsed navigation pane.
        /// </summary>
        public NavPaneState ActualNavPaneState { get => state; set { if (state == value) return; state = value; StateChanged?.Invoke(); } }
        private NavPaneState state;
        internal Action StateChanged;
    }

    public class NavBarGroupControlContainer : Panel
    {
        public NavBarControl NavBar => Parent as NavBarControl ?? Parent?.Parent as NavBarControl;

        public global::DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel => lookAndFeel ?? (lookAndFeel = new global::DevExpress.LookAndFeel.UserLookAndFeel(this));
        private global::DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel;
    }

    public class NavBarCalcGroupClientHeightEventArgs : EventArgs
    {
        public NavBarCalcGroupClientHeightEventArgs(NavBarGroup group, int height) { Group = group; Height = height; }
        public NavBarGroup Group { get; }
        public int Height { get; set; }
    }

    public delegate void NavBarCalcGroupClientHeightEventHandler(object sender, NavBarCalcGroupClientHeightEventArgs e);

    public class NavBarGroup
    {
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public bool Expanded { get; set; } = true;
        public Image SmallImage { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public NavBarGroupStyle GroupStyle { get; set; }
        public NavBarGroupControlContainer ControlContainer { get; set; }
        public object Tag { get; set; }

        public event NavBarCalcGroupClientHeightEventHandler CalcGroupClientHeight;

        internal int ClientHeight(int proposed)
        {
            var e = new NavBarCalcGroupClientHeightEventArgs(this, proposed);
            CalcGroupClientHeight?.Invoke(this, e);
            return e.Height;
        }
    }

    public class NavBarGroupCollection : Collection<NavBarGroup>
    {
        private readonly NavBarControl owner;

        internal NavBarGroupCollection(NavBarControl owner) => this.owner = owner;

        public NavBarGroup Add()
        {
            var group = new NavBarGroup();
            Add(group);
            return group;
        }

        protected override void InsertItem(int index, NavBarGroup item) { base.InsertItem(index, item); owner.ForceLayoutChanged(); }

        protected override void ClearItems() { base.ClearItems(); owner.ForceLayoutChanged(); }
    }

    public class NavBarControl : Panel
    {
        private int updateCount;

        public NavBarControl()
        {
            Groups = new NavBarGroupCollection(this);
            AutoScroll = true;
            OptionsNavPane.StateChanged = OnNavPaneStateChanged;
        }

        public NavBarGroupCollection Groups { get; }

        public OptionsNavPane OptionsNavPane { get; } = new OptionsNavPane();

        /// <summary>The group shown open in a navigation pane (null = none chosen).</summary>
        public NavBarGroup ActiveGroup { get; set; }

        /// <summary>Height of a group's client area in a navigation pane; -1 = what the group asks for.</summary>
        public int NavigationPaneGroupClientHeight { get; set; } = -1;

        public NavBarViewKind PaintStyleKind { get; set; }

        /// <summary>Raised when the pane is expanded or collapsed (OptionsNavPane.ActualNavPaneState).</summary>
        public event EventHandler NavPaneStateChanged;

        protected virtual void OnNavPaneStateChanged() => NavPaneStateChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>Closes the popup a collapsed pane shows its group in; this pane shows its groups in place, so there is none open.</summary>
        public void HideNavPaneForm() { }

        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (--updateCount <= 0) { updateCount = 0; ForceLayoutChanged(); }
        }

        /// <summary>Places the visible groups one under another: a caption, then the group's container.</summary>
        public void ForceLayoutChanged()
        {
            if (updateCount > 0)
                return;
            SuspendLayout();
            foreach (Control c in new System.Collections.ArrayList(Controls))
                if (c is Label) { Controls.Remove((Control)c); ((Control)c).Dispose(); }
            int y = 0;
            foreach (NavBarGroup group in Groups)
            {
                if (!group.Visible) continue;
                var label = new Label { Text = group.Caption, Bounds = new Rectangle(0, y, ClientSize.Width, 24), Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold), Image = group.SmallImage, ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleCenter };
                Controls.Add(label);
                y += 24;
                if (group.ControlContainer != null)
                {
                    if (group.ControlContainer.Parent != this) Controls.Add(group.ControlContainer);
                    int h = group.ClientHeight(Math.Max(100, ClientSize.Height - y - 24 * (Groups.Count - 1)));
                    group.ControlContainer.Bounds = new Rectangle(0, y, ClientSize.Width, Math.Max(0, h));
                    y += h;
                }
            }
            ResumeLayout();
        }
    }
}

namespace DevExpress.XtraNavBar.Forms
{
    /// <summary>The popup form a collapsed navigation pane shows its group in (the stand-in's pane does not collapse into one).</summary>
    public class SkinNavPaneForm : System.Windows.Forms.Form
    {
    }
}
