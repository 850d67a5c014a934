/*
 * Builds a ribbon page from the menu tree of the form shown in its FormContainer. UpdateToolbar
 * walks the top-level menus and turns every non-empty submenu into a RibbonPageGroup. Each item
 * marked for the ribbon becomes a bar item from GetMenuItem, which recurses through button groups,
 * submenus and checkboxes and creates every item on the container's BarManager. Clickable submenus
 * get a popup whose BeforePopup handler empties it when the stored year Oid no longer matches the
 * user's current year. Dispose flags the page as disposed before base disposal and drops the
 * container reference afterwards.
 */
using Torravio.Framework.Application;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Core;
using System.Windows.Forms;
using Torravio.Framework;
namespace Alvilia.Win
{
    /// <summary>
    /// Předek pro Ribbon v pozici RibbonPage 
    /// </summary>
    public class AXRibbonToolbarPage: RibbonPage, IAXWinToolbar
    {

        /// <summary>
        /// Vrací true pokud je záložka uvolněna z paměti
        /// </summary>
        public bool IsPageDisposed { get; private set; }

        /// <summary>
        /// Konstruktor instance
        /// </summary>
        public AXRibbonToolbarPage()
        {
        }
        
        /// <summary>
        /// Uvolnění z paměti
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Set before base.Dispose, so anything that checks IsPageDisposed while the page
                // is being disposed already sees true.
                IsPageDisposed = true;
            }
            base.Dispose(disposing);
            if (disposing)
            {
                // Cleared only after base disposal, so Toolbar and BarManager still resolve during
                // it and return null afterwards.
                FormContainer = null;
            }
        }

        /// <summary>
        /// Úloha
        /// </summary>
        public Uloha Uloha { get; set; }

        private string _Args;
        /// <summary>
        /// Argumenty
        /// </summary>
        public string Args
        {
            get
            {
                return _Args;
            }
            set
            {
                _Args = value;
            }
        }

        /// <summary>
        /// Read by UpdateToolbar; when true, the page keeps its current Text instead of taking the
        /// menu caption.
        /// </summary>
        private bool _PreserveSavedCaption;
        /// <summary>
        /// Nastavuje zda se přeberou nová nastavení captionu z toolbaru
        /// </summary>
        public bool PreserveSavedCaption
        {
            get
            {
                return _PreserveSavedCaption;
            }
            set
            {
                _PreserveSavedCaption = value;
            }
        }

        /// <summary>
        /// Docking container
        /// </summary>
        public AXFormsContainer FormContainer { get; set; }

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
        /// Null when FormContainer is not set or its hosting container is null; GetMenuItem passes
        /// this manager to every bar item it creates.
        /// </summary>
        public BarManager BarManager
        {
            get
            {
                if (FormContainer!=null)
                {
                    return FormContainer?.FormContainer?.BarManager;
                }
                return null;
            }
        }

        /// <summary>
        /// Aktualizuje vzhled podle toolbaru.
        /// </summary>
        public virtual void UpdateToolbar()
        {
            // Becomes true once any submenu has at least one item; if none does, the page is
            // hidden at the end.
            bool visible = false;
            foreach (AXMenu menu in Toolbar.Items)
            {
                if (!this.PreserveSavedCaption)
                {
                    // With several top-level menus the last caption wins.
                    this.Text = menu.Caption;
                }
                
                foreach (AXMenu sMenu in menu.Items)
                {
                    
                    // Empty submenus produce no group at all. A hidden submenu still gets a group,
                    // added with Visible false.
                    if (sMenu.Items.Count > 0)
                    {
                        visible = true;
                        RibbonPageGroup group = new RibbonPageGroup()
                        { ShowCaptionButton = false, Text = sMenu.Caption, Glyph = sMenu.LargeImage
                            , AllowMinimize = sMenu.AllowMinimize };
                        group.Visible = sMenu.Visible;
                        this.Groups.Add(group);
                        // Reset per group. The first visible item starts a new separator group
                        // regardless of BeginGroup, and all other items follow their own
                        // BeginGroup.
                        bool firstVisible = false;

                        foreach (AXMenuItem item in sMenu.Items)
                        {
                            // Only items whose ShowMode includes the Ribbon flag are placed on the
                            // page.
                            if ((item.ShowMode & AXMenuItem.MenuShowModeEnum.Ribbon) == AXMenuItem.MenuShowModeEnum.Ribbon)
                            {
                                BarItem menuItem = GetMenuItem(item);
                                // In the Click style every item is small: Large images become
                                // small with text, and anything else becomes small without text.
                                // Otherwise the style follows ImageVisibility, where None lets the
                                // ribbon use any style; values not listed keep the item's default
                                // style.
                                if (AplikaceHelper.NastaveniProgramuObsolote.Vzhled.StylProgramu == NastaveniVzhledu.StylRibonuEnum.Click)
                                {
                                    if (item.ImageVisibility == AXControl.AXImageVisibilityEnum.Large)
                                    {
                                        menuItem.RibbonStyle = RibbonItemStyles.SmallWithText;
                                    }
                                    else
                                    {
                                        menuItem.RibbonStyle = RibbonItemStyles.SmallWithoutText;
                                    }
                                }
                                else
                                {
                                    if (item.ImageVisibility == AXControl.AXImageVisibilityEnum.Small)
                                    {
                                        menuItem.RibbonStyle = RibbonItemStyles.SmallWithText;
                                    }
                                    if (item.ImageVisibility == AXControl.AXImageVisibilityEnum.Large)
                                    {
                                        menuItem.RibbonStyle = RibbonItemStyles.Large;
                                    }
                                    if (item.ImageVisibility == AXControl.AXImageVisibilityEnum.SmallWithoutText)
                                    {
                                        menuItem.RibbonStyle = RibbonItemStyles.SmallWithoutText;
                                    }
                                    if (item.ImageVisibility == AXControl.AXImageVisibilityEnum.None)
                                    {
                                        menuItem.RibbonStyle = RibbonItemStyles.All;
                                    }
                                }
                                menuItem.Enabled = item.Enabled;
                                // The same bar item gets a second link on the ribbon's quick
                                // access toolbar, always shown small with text. This is skipped
                                // while the page is not attached to a ribbon.
                                if (item.IsQuickToolbarLink)
                                {
                                    if (this.Ribbon != null)
                                    {
                                        this.Ribbon.Toolbar.ItemLinks.Add(menuItem).UserRibbonStyle = RibbonItemStyles.SmallWithText;
                                    }
                                }
                                if (!firstVisible && item.Visible)
                                {
                                    firstVisible = true;
                                    group.ItemLinks.Add(menuItem,true);
                                }
                                else
                                {
                                    group.ItemLinks.Add(menuItem,item.BeginGroup);
                                }
                            }
                        }
                    }
                }
            }
            if (!visible)
            {
                Visible=false;
            }
        }

        /// <summary>
        /// Vrací ribbon menu položku
        /// </summary>
        protected BarItem GetMenuItem(AXMenuItem item)
        {
            // Type tests run in this order and the first match wins, so an item matching several
            // of them is built as the earliest.
            if (item is AXMenuButtonGroup)
            {
                AXMenuButtonGroup button = (AXMenuButtonGroup)item;
                BarButtonGroup btngroup = new BarButtonGroup(this.BarManager);
                btngroup.Enabled = item.Enabled;
                foreach (AXMenuItem menuitem in button.Items)
                {
                    BarItem barit = GetMenuItem(menuitem);
                    // Children of a button group are forced to icon only, overriding any style the
                    // recursive call gave them.
                    barit.RibbonStyle = RibbonItemStyles.SmallWithoutText;
                    btngroup.AddItem(barit);
                }
                return btngroup;
            }

            if (item is AXMenu)
            {
                AXMenu smenu = (AXMenu)item;
                // A clickable submenu is a button that runs its own item and also drops down a
                // popup with the children. A non-clickable one is a plain submenu that only opens.
                if (smenu.IsClickable)
                {
                    //Obvykle málo používané menu které má jít klikat
                    //prostě opatříme vrchní položku pop upmenu funkcí
                    AXBarButtonMenuItem subMenu = new AXBarButtonMenuItem(this.BarManager, item.Caption)
                    {
                        AXMenuItem = item,
                        LargeGlyph = item.LargeImage,
                        Glyph = item.SmallImage,
                    };
                    subMenu.Enabled = item.Enabled;
                    subMenu.Visibility = item.Visible ? BarItemVisibility.Always : BarItemVisibility.Never;
                    PopupMenu popupMenu = new PopupMenu();
                    popupMenu.BeforePopup += Smenu_BeforePopup;
                    // The submenu's Tag is copied to the popup so Smenu_BeforePopup can compare it
                    // with the current year.
                    popupMenu.Tag = smenu.Tag;
                    subMenu.DropDownControl = popupMenu;
                    foreach (AXMenuItem subMenuIt in smenu.Items)
                    {
                        popupMenu.AddItem(item: this.GetMenuItem(subMenuIt));
                    }
                    return subMenu;
                }
                else
                {
                    AXBarSubItem subMenu = new AXBarSubItem(this.BarManager, item.Caption)
                    {
                        AXMenuItem = item,
                        LargeGlyph = item.LargeImage,
                        Glyph = item.SmallImage,
                    };
                    subMenu.Enabled = item.Enabled;
                    subMenu.Visibility = item.Visible ? BarItemVisibility.Always : BarItemVisibility.Never;
                    foreach (AXMenuItem subMenuIt in smenu.Items)
                    {
                        subMenu.AddItem(item: this.GetMenuItem(subMenuIt));
                    }
                    return subMenu;
                }
            }
            if (item is AXMenuCheckBox)
            {
                // The caption comes from GetCaption rather than Caption.
                return new AXBarCheckItem(this.BarManager) { AXMenuItem = (AXMenuCheckBox)item, Caption = item.GetCaption() };
            }
            // Anything else becomes a plain button carrying the source item.
            return new AXBarButtonItem(BarManager, item.Caption) { AXMenuItem = item };
        }

        private void Smenu_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            PopupMenu popupmenu = sender as PopupMenu;
            if (popupmenu != null)
            {

                var tag = popupmenu.Tag;
                // Only integer tags are checked; any other tag lets the popup open unchanged.
                if (tag is int)
                {
                    int yearOid = (int)tag;
                    var oid = SupervisorKlasikCore.ProstrediUzivatele.AktualniRok?.Oid;
                    // This is a lifted comparison, so a missing current year gives a null Oid and
                    // the test is true. Example: tag 5 with current year Oid 7 clears the popup,
                    // while tag 7 leaves it alone.
                    if (yearOid != oid)
                    {
                        // The links are removed but the popup is not cancelled, so it opens empty.
                        // Later openings repeat the message unless the current Oid is 0.
                        popupmenu.Tag = 0;
                        popupmenu.ClearLinks();
                        SupervisorCore.ShowDialogMessage("Změnil se aktuální rok. Zavři a otevři záložku");
                    }
                }
            }
        }
    }
}
