/*
 * Binds a DevExpress check bar item to an AXMenuCheckBox and keeps the checked state in step both
 * ways. A click toggles the menu item's Checked and then calls its Click, behind the same
 * AXBarItemHelper guard as the button items. The bar's own CheckedChanged pushes Checked to the
 * menu item, while the menu item's CheckedChanged copies its state back through SetValue. SetImage
 * and UpdateControl pick checked or normal images and copy caption, shortcut, group and
 * visibility. The AXMenuItem setter detaches the previous item's handlers, and Dispose clears it
 * so those handlers are removed before the base is disposed.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using System.Windows.Forms;

namespace Alvilia.Win
{
    /// <summary>
    /// Nativní položka hlavního menu
    /// </summary>
    public class AXBarCheckItem : BarCheckItem, IAXBarItem
    {
        /// <summary>
        /// Null when unbound; the setter accepts null and then skips every subscription and
        /// refresh.
        /// </summary>
        private AXMenuCheckBox _AXMenuItem = null;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public AXBarCheckItem() : base()
        {
            Init();
        }
        protected override void Dispose(bool disposing)
        {
            AXMenuItem = null;
            base.Dispose(disposing);
        }

        private void AXBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (AXMenuItem != null)
            {
                if (!AXBarItemHelper.JeFormularMenuItemuAktivni(AXMenuItem)) return;

                AXMenuItem.Form.RequestValidation();
                AXMenuItem.Checked = !AXMenuItem.Checked;
                AXMenuItem.Click();
            }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="manager">Ovládací prvek pro barvy</param>
        public AXBarCheckItem(BarManager manager)
            : base(manager)
        {
            Init();
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="manager">Ovládací prvek pro barvy</param>
        /// <param name="check">stav</param>
        public AXBarCheckItem(BarManager manager, bool check)
            : base(manager, check)
        {
            Init();
        }
        private void Init()
        {
            AllowGlyphSkinning = SupervisorWin.AllowGlyphSkinning.ToDefaultBoolean();
            ItemClick += new ItemClickEventHandler(AXBarButtonItem_ItemClick);
            CheckedChanged += AXBarCheckItem_CheckedChanged;

            // For the "Office 2010 Black" skin, the hovered text colour is always overridden. The
            // normal colour is overridden only when the item starts checked, as with the (manager,
            // true) constructor.
            if (DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel.ActiveSkinName == "Office 2010 Black")
            {
                if (Checked)
                    ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(35, 35, 35);
                ItemAppearance.Hovered.ForeColor = System.Drawing.Color.FromArgb(35, 35, 35);
            }

        }
        /// <summary>
        /// Handler for the bar item's own CheckedChanged; mirrors the state into the menu item and
        /// reloads its images.
        /// </summary>
        private void AXBarCheckItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel.ActiveSkinName == "Office 2010 Black")
            {
                if (this.Checked)
                    this.ItemAppearance.Normal.ForeColor = System.Drawing.Color.FromArgb(35, 35, 35);
                else
                    this.ItemAppearance.Normal.ForeColor = Supervisor.GetColorByName("ControlText");
            }
            if (AXMenuItem is not null)
            {
                AXMenuItem.Checked = Checked;

                SetImage();
            }
        }
        /// <summary>
        /// Metoda pro správné nastevení ikon pro vybranou a odebranou položku
        /// </summary>
        public void SetImage()
        {
            if (AXMenuItem is not null)
            {
                if (SupervisorWin.UseSVGImages)
                {
                    // A menu item without an ImageName leaves the current image untouched in SVG
                    // mode.
                    if (AXMenuItem?.ImageName is not null)
                    {
                        if (Checked)
                            ImageOptions.ImageUri = new DxImageUri(AXMenuItem?.ImageName?.ToSvgUri());
                        else
                            ImageOptions.ImageUri = new DxImageUri(AXMenuItem?.ImageName?.ToSvgUri());
                    }
                }
                else
                {
                    // Checked images are used only when set and the item is checked. For example,
                    // Checked true with LargeCheckedImage null still shows LargeImage.
                    if (AXMenuItem?.LargeCheckedImage is not null && Checked)
                        LargeGlyph = AXMenuItem?.LargeCheckedImage;
                    else
                        LargeGlyph = AXMenuItem?.LargeImage;
                    if (AXMenuItem?.SmallCheckedImage is not null && Checked)
                        Glyph = AXMenuItem?.SmallCheckedImage;
                    else
                        Glyph = AXMenuItem?.SmallImage;
                }
            }
        }
        /// <summary>
        /// Menu item
        /// </summary>
        public AXMenuCheckBox AXMenuItem
        {
            get { return _AXMenuItem; }
            set
            {
                if (_AXMenuItem == value)
                    return;
                // Handlers are removed from the old item before the field changes, so a replaced
                // menu item no longer drives this bar item.
                if (_AXMenuItem is not null)
                {
                    _AXMenuItem.CheckedChanged -= new System.EventHandler(this.value_DataChanged);
                    _AXMenuItem.ObjectChanged -= value_PropertyChanged;
                    _AXMenuItem.Focused -= new System.EventHandler(this.value_Focused);
                }

                _AXMenuItem = value;
                if (_AXMenuItem is not null)
                {
                    _AXMenuItem.CheckedChanged += new System.EventHandler(this.value_DataChanged);
                    value.ObjectChanged += value_PropertyChanged;

                    // SetValue copies the checked state first; UpdateControl then refreshes text,
                    // visibility and images for that state.
                    SetValue();
                    _AXMenuItem.Focused += value_Focused;
                    UpdateControl();
                }
            }
        }

        private void value_Focused(object sender, System.EventArgs e)
        {
            // Focus requests from the menu item move keyboard focus to this item's first link.
            this.Links[0].Focus();
        }
        private void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            // Any ObjectChanged reason triggers a full refresh, unlike the button items, which
            // filter by reason.
            UpdateControl();
        }
        /// <summary>
        /// Updatuje hodnoty ovládacího prvku
        /// </summary>
        public void UpdateControl()
        {
            // Requires a bound menu item; the setter only calls this after a non-null assignment.
            Enabled = this.AXMenuItem.Enabled;
            // The menu item's ShortCut is converted with ToEnum into a WinForms Shortcut for the
            // DevExpress BarShortcut.
            this.ItemShortcut = new BarShortcut(AXMenuItem.ShortCut.ToEnum<Shortcut>());
            this.Caption = AXMenuItem.GetCaption();
            // A negative GroupIndex leaves the bar item's current group unchanged.
            if (AXMenuItem.GroupIndex >= 0)
                this.GroupIndex = AXMenuItem.GroupIndex;
            if (AXMenuItem.Visible)
                Visibility = BarItemVisibility.Always;
            else
                Visibility = BarItemVisibility.Never;

            Caption = AXMenuItem.GetCaption();
            Hint = AXMenuItem.GetHint() ?? string.Empty;

            // Image visibility backcolor limits the ribbon to the small styles, with or without
            // text; every other setting allows all styles.
            if (AXMenuItem.ImageVisibility == AXControl.AXImageVisibilityEnum.backcolor)
                this.RibbonStyle = RibbonItemStyles.SmallWithText | RibbonItemStyles.SmallWithoutText;
            else
                this.RibbonStyle = RibbonItemStyles.All;
            SetImage();


        }
        private void value_DataChanged(object sender, System.EventArgs e)
        {
            SetValue();
            SetImage();
        }
        private void SetValue()
        {
            // Writes the inherited fDown field from the menu item's Checked rather than assigning
            // the Checked property.
            if (AXMenuItem is not null)
                this.fDown = AXMenuItem.Checked;
        }
    }
}
