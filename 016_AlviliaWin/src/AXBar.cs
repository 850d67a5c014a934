/*
 * Fills a DevExpress toolbar bar with the quick-access items of the form shown in its attached
 * container. UpdateToolbar reads the menu tree from FormContainer.Form.ToolBar through the Toolbar
 * property and lets the surrounding UlohaContainerWithBars build each bar item. It rebuilds the
 * bar's links from scratch on every call. When the container is not an UlohaContainerWithBars, the
 * bar does nothing.
 */
using Torravio.Framework.Application;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using Alvilia.Aplikace.Core;

namespace Alvilia.Win
{
    /// <summary>
    /// Předek pro Ribbon v pozici RibbonPage 
    /// </summary>
    public class AXBar : Bar, IAXWinToolbar
    {

        AXFormsContainer _FormContainer;

        public AXBar()
        {

        }

        public AXFormsContainer FormContainer
        {
            get
            {
                return _FormContainer;
            }
            set
            {
                _FormContainer = value;
            }
        }

        /// <summary>
        /// Obsah toolbaru
        /// </summary>
        public AXMenu Toolbar
        {
            get
            {
                if (FormContainer != null && FormContainer.Form != null)
                {
                    return FormContainer.Form.ToolBar;
                }
                return null;
            }
        }
        /// <summary>
        /// Aktualizuje vzhled podle toolbaru.
        /// </summary>
        public virtual void UpdateToolbar()
        {

            // The bar items come from the hosting container, so without an UlohaContainerWithBars
            // the bar keeps its existing links untouched.
            UlohaContainerWithBars container = FormContainer?.FormContainer as UlohaContainerWithBars;
            if (container != null)
            {
                this.ItemLinks.Clear();

                foreach (AXMenu menu in Toolbar.Items)
                {

                    // Each top-level menu overwrites the caption, so the bar ends up titled with
                    // the last one.
                    this.Text = menu.Caption;
                    foreach (AXMenu subMenu in menu.Items)
                    {
                        // Reset per submenu. The first visible item of each submenu always opens a
                        // new group, whatever its BeginGroup says, and all other items use their
                        // own BeginGroup. Example: hidden A, then visible B, then visible C with
                        // BeginGroup false gives A (own flag), B (group start), C (no separator).
                        bool firstVisible = false;

                        foreach (AXMenuItem item in subMenu.Items)
                        {
                            // Only items whose ShowMode includes the Quick flag go on this bar;
                            // other flags may be set alongside it.
                            if ((item.ShowMode & AXMenuItem.MenuShowModeEnum.Quick) == AXMenuItem.MenuShowModeEnum.Quick)
                            {
                                BarItem menuItem = container.GetMenuItem(item);
                                if (item.ImageVisibility == AXControl.AXImageVisibilityEnum.Small)
                                {
                                    menuItem.RibbonStyle = RibbonItemStyles.SmallWithText;
                                }
                                if (item.ImageVisibility == AXControl.AXImageVisibilityEnum.Large)
                                {
                                    menuItem.RibbonStyle = RibbonItemStyles.Large;
                                }
                                menuItem.LargeGlyph = item.LargeImage;
                                menuItem.Glyph = item.SmallImage;
                                menuItem.Enabled = item.Enabled;
                                menuItem. PaintStyle = BarItemPaintStyle.CaptionGlyph;
                                if (!firstVisible && item.Visible)
                                {
                                    firstVisible = true;
                                    this.ItemLinks.Add(menuItem, true);
                                }
                                else
                                {
                                    this.ItemLinks.Add(menuItem, item.BeginGroup);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
