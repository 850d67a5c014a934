using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alvilia.Win
{
    /// <summary>
    /// Represents the AXBarButtonItem class.
    /// </summary>
    public class AXBarButtonItem : BarButtonItem, IAXBarItem
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AXBarButtonItem class.
        /// </summary>
        public AXBarButtonItem() { Init(); }

        /// <summary>
        /// Clicking only forwards to the menu item when one is attached and its form is active.
        /// Validation on the form is requested before the menu item's own click runs.
        /// </summary>
        private void AXBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (AXMenuItem != null)
            {
                if (!AXBarItemHelper.JeFormularMenuItemuAktivni(AXMenuItem))
                    return;

                AXMenuItem.Form.RequestValidation();
                AXMenuItem.Click();
            }
        }

        /// <summary>
        /// Initializes a new instance of the AXBarButtonItem class.
        /// </summary>
        /// <param name="manager">The bar manager.</param>
        /// <param name="caption">The caption.</param>
        public AXBarButtonItem(BarManager manager, string caption) : base(manager, caption) { Init(); }

        /// <summary>
        /// Initializes a new instance of the AXBarButtonItem class.
        /// </summary>
        /// <param name="manager">The bar manager.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="imageIndex">The image index.</param>
        public AXBarButtonItem(BarManager manager, string caption, int imageIndex) : base(manager, caption, imageIndex) { Init(); }

        /// <summary>
        /// Initializes a new instance of the AXBarButtonItem class.
        /// </summary>
        /// <param name="manager">The bar manager.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="imageIndex">The image index.</param>
        /// <param name="shortcut">The shortcut.</param>
        public AXBarButtonItem(BarManager manager, string caption, int imageIndex, BarShortcut shortcut) : base(manager, caption, imageIndex, shortcut) { Init(); }

        /// <summary>
        /// Releases the unmanaged resources used by the AXBarButtonItem and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The menu item is cleared through the property setter before base disposal, which
            // unhooks the ObjectChanged and Focused handlers. Without this, the menu item would
            // keep a reference to a disposed button.
            AXMenuItem = null;
            base.Dispose(disposing);
        }

        private void Init()
        {
            // Every constructor calls Init, so each instance subscribes to ItemClick exactly once.
            AllowGlyphSkinning = SupervisorWin.AllowGlyphSkinning.ToDefaultBoolean();
            ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(AXBarButtonItem_ItemClick);

            //pokud je aktivní skin Office 2010 Black, nastavíme barvu foreground na tmavší
            if (UserLookAndFeel.Default.ActiveLookAndFeel.ActiveSkinName == "Office 2010 Black")
                ItemAppearance.Hovered.ForeColor = Color.FromArgb(35, 35, 35);
        }

        #endregion Constructors

        #region Privates

        private AXMenuItem _AXMenuItem;

        #endregion Privates

        #region Properties

        /// <summary>
        /// Gets or sets the AXMenuItem value.
        /// </summary>
        public AXMenuItem AXMenuItem
        {
            get { return _AXMenuItem; }
            set
            {
                // Assigning the same item again is a no-op, which avoids subscribing its handlers
                // twice.
                if (_AXMenuItem == value)
                    return;
                // Handlers on the previous item are removed first, so that item can no longer
                // update this button.
                if (_AXMenuItem != null)
                {
                    _AXMenuItem.ObjectChanged -= new Torravio.Framework.IAXObjectChangedHandler(value_PropertyChanged);
                    _AXMenuItem.Focused -= new EventHandler(value_Focused);
                }

                _AXMenuItem = value;

                if (_AXMenuItem != null)
                {
                    _AXMenuItem.ObjectChanged += new Torravio.Framework.IAXObjectChangedHandler(value_PropertyChanged);
                    _AXMenuItem.Focused += new EventHandler(value_Focused);
                    // The button is synchronised right after attaching. Assigning null leaves the
                    // current caption, state and images in place.
                    UpdateControl();
                }
            }
        }

        private void value_Focused(object sender, EventArgs e)
        {
            // This assumes the item already has at least one link. Without one, indexing Links
            // throws.
            Links[0].Focus();
        }

        private void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            UpdateControl();
        }

        /// <summary>
        /// Updates the control with information from its object.
        /// </summary>
        public void UpdateControl()
        {
            // This method dereferences AXMenuItem without a null check, so it must only be called
            // while a menu item is attached.
            Enabled = AXMenuItem.Enabled;
            this.ItemShortcut = new BarShortcut(AXMenuItem.ShortCut.ToEnum<Shortcut>());
            Caption = AXMenuItem.GetCaption();
            Hint = AXMenuItem.GetHint() ?? string.Empty;
            if (AXMenuItem.Visible)
                Visibility = BarItemVisibility.Always;
            else
                Visibility = BarItemVisibility.Never;

            // The button only switches to check style when the item is checked. Unchecking never
            // sets the style back.
            if (AXMenuItem is AXMenuButton && ((AXMenuButton)AXMenuItem).Checked == true)
                ButtonStyle = BarButtonStyle.Check;
            // TextOnly items leave out the Large ribbon style, so the ribbon cannot show them as
            // large glyph buttons.
            if (AXMenuItem.ImageVisibility == Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.None)
                RibbonStyle = RibbonItemStyles.SmallWithoutText | RibbonItemStyles.SmallWithText;
            else
                RibbonStyle = RibbonItemStyles.Large | RibbonItemStyles.SmallWithText | RibbonItemStyles.SmallWithoutText;

            // When SVG images are on and an image name exists, the method returns here, so the
            // bitmap glyphs below are not assigned.
            if (SupervisorWin.UseSVGImages)
            {
                if (AXMenuItem?.ImageName != null)
                {
                    this.ImageOptions.ImageUri = new DxImageUri(AXMenuItem?.ImageName?.ToSvgUri());
                    return;
                }
            }
            LargeGlyph = AXMenuItem?.LargeImage;
            Glyph = AXMenuItem?.SmallImage;
        }

        #endregion Properties
    }
}
