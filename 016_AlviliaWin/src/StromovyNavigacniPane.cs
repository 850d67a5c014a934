/*
 * A NavBarControl acting as IAXNavigation that turns a menu tree into nav bar groups. Each child
 * of the menu's first item becomes a group that hosts a StromovyNavigacniPaneContainer. Nacti
 * fills the bar, Navigate raises Navigated, and SetWidth resizes the first group's container and
 * forces a new layout.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.XtraNavBar;
using Torravio.Win;

namespace Alvilia.Win
{
    public class StromovyNavigacniPane : NavBarControl, IAXNavigation
    {

        public StromovyNavigacniPane()
            : base()
        {
            this.InitializeComponent();
            VisibleChanged += StromovyNavigacniPane_VisibleChanged;
            NavigationPaneGroupClientHeight = -1;
        }

        private void StromovyNavigacniPane_VisibleChanged(object sender, EventArgs e)
        {
            var x = Visible;
        }

        /// <summary>
        /// A null menu, or one with no items, leaves the existing groups as they are. Otherwise all
        /// groups are rebuilt. The bitmap branch is also taken when SVG mode is on but ImageName is
        /// null.
        /// </summary>
        public void Nacti(AXMenuTree menu)
        {
            if (menu != null)
            {
                if (menu.Items.Any())
                {
                    Groups.Clear();
                    foreach (AXMenuTree item in menu.Items.First().Items)
                    {
                        NavBarGroup g = Groups.Add();

                        g.Visible = true;
                        g.Caption = Torravio.Framework.SupervisorCore.Translate(item.Caption);
                        if (SupervisorWin.UseSVGImages && item.ImageName != null)
                        {
                            var svgId = item.ImageName?.ToSvgUri();
                            if (svgId != null)
                            {
                                var svgImg = DevExpress.Images.ImageResourceCache.Default.GetSvgImageById(svgId);
                                if (svgImg != null)
                                {
                                    g.ImageOptions.SvgImage = svgImg;
                                    g.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
                                }
                            }
                        }
                        else
                        {
                            g.SmallImage = Supervisor.GetSmallImage(item.ImageName);
                        }
                        g.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
                        // MenuTree and StromPane are assigned before CreateTreeList is called on
                        // the container.
                        var ct = new StromovyNavigacniPaneContainer
                                        {
                                            MenuTree = item,
                                            StromPane = this
                                        };
                        g.ControlContainer = ct;
                        g.CalcGroupClientHeight += new NavBarCalcGroupClientHeightEventHandler(g_CalcGroupClientHeight);
                        ct.CreateTreeList();
                    }
                }
            }
        }

        /// <summary>
        /// Caps the group height. For example, with Height 600, four groups and Width 60 (integer
        /// 60/30 = 2), the limit is 600 - 30*2 = 540.
        /// </summary>
        private void g_CalcGroupClientHeight(object sender, NavBarCalcGroupClientHeightEventArgs e)
        {
            if (e.Group.ControlContainer is StromovyNavigacniPaneContainer)
                e.Height = Math.Min(((StromovyNavigacniPaneContainer)e.Group.ControlContainer).GetBestHeight(), Height - 30 * (Groups.Count - (Width / 30)));
        }

        public event IAXNavigationHandler Navigated;

        public void Navigate(IAXTask task, IAXSerialization serialization, string parameters)
        {

            if (Navigated != null)
                Navigated(this, new IAXNavigationEventArgs { SelectedTask = task, SelectedSerialization = serialization, Parameters = parameters });
        }

        /// <summary>
        /// Resizes only the first group's container, which must be a
        /// StromovyNavigacniPaneContainer, and then forces layout and a repaint.
        /// </summary>
        internal void SetWidth()
        {
            if (Groups.Count > 0)
                ((StromovyNavigacniPaneContainer)Groups[0].ControlContainer).SetWidth();
            this.ForceLayoutChanged();
            this.Update();
            this.Refresh();
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.OptionsNavPane.ExpandedWidth = 140;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
