/*
 * Binds DevExpress bar items to AXMenuItem objects: a check-style button and a sub-menu item.
 * Assigning AXMenuItem subscribes to its ObjectChanged event and runs UpdateControl, which copies
 * Enabled, image, caption and hint onto the bar item. A click is forwarded to the menu item only
 * when AXBarItemHelper.JeFormularMenuItemuAktivni accepts its form, and then RequestValidation on
 * that form runs before the menu item's Click. Later Visible notifications update only Enabled and
 * Visibility, while image changes and resets rerun UpdateControl. Both classes share the same
 * binding code and differ in base class, constructors and button style.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;
using DevExpress.Utils;
using DevExpress.XtraBars;
using System;

namespace Alvilia.Win
{
    /// <summary>
    /// Button variant; Init sets the Check style, so the bar item toggles its pressed state on
    /// click as well as forwarding the click.
    /// </summary>
    public class AXBarButtonMenuItem : BarButtonItem, IAXBarItem
    {
        /// <summary>
        /// Null until AXMenuItem is assigned; while it is null, clicks do nothing.
        /// </summary>
        private AXMenuItem _AXMenuItem = null;
        /// <summary>
        /// Konstruktor
        /// </summary>
        public AXBarButtonMenuItem() : base()
        {
            // Every constructor ends in Init, so the click handler and glyph skinning are set
            // whichever base constructor built the item.
            Init();
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="manager">Ovládací prvek pro barvy</param>
        /// <param name="caption">Titulek</param>
        public AXBarButtonMenuItem(BarManager manager, string caption)
            : base(manager, caption)
        {
            Init();
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="manager">Ovládací prvek pro barvy</param>
        /// <param name="caption">Titulek</param>
        /// <param name="imageIndex">Index ve Stavové listě, kde se nachází ikona položky menu</param>
        public AXBarButtonMenuItem(BarManager manager, string caption, int imageIndex)
            : base(manager, caption, imageIndex)
        {
            Init();
        }
        /// <summary>
        /// Does nothing while no menu item is bound or its form is not considered active; otherwise
        /// validation is requested on the form before the menu item's own Click runs.
        /// </summary>
        private void AXBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (AXMenuItem != null)
            {
                // The helper returns false when the menu item has no form, so Form is non-null on
                // the next line.
                if (!AXBarItemHelper.JeFormularMenuItemuAktivni(AXMenuItem)) return;

                AXMenuItem.Form.RequestValidation();
                AXMenuItem.Click();
            }
        }
        private void Init()
        {
            ButtonStyle = BarButtonStyle.Check;
            // Skinning follows the application-wide SupervisorWin setting, converted to a
            // DevExpress DefaultBoolean.
            AllowGlyphSkinning = SupervisorWin.AllowGlyphSkinning.ToDefaultBoolean();
            // Subscribed once per instance, since Init runs exactly once from whichever
            // constructor is used.
            ItemClick += new ItemClickEventHandler(AXBarButtonItem_ItemClick);
        }

        private void Ribbon_StyleChanged(object sender, EventArgs e)
        {
            UpdateControl();
        }
        /// <summary>
        /// Prvek pro položku menu
        /// </summary>
        public AXMenuItem AXMenuItem
        {
            get { return _AXMenuItem; }
            set
            {
                // Reassigning the same instance returns early, so its ObjectChanged handler is not
                // attached a second time.
                if (_AXMenuItem == value)
                    return;

                _AXMenuItem = value;
                value.ObjectChanged += value_PropertyChanged;

                // Initial sync; after this, only ObjectChanged notifications refresh the bar item.
                UpdateControl();
            }
        }
        private void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            // A Visible notification refreshes Enabled and Visibility only, leaving caption and
            // image as they are.
            if (e.Reason == IAXObjectChangedReasonEnum.Visible)
            {
                Enabled = this.AXMenuItem.Enabled;
                if (AXMenuItem.Visible)
                    Visibility = BarItemVisibility.Always;
                else
                    Visibility = BarItemVisibility.Never;
            };

            // Image changes and resets trigger a full UpdateControl. A notification with reason
            // Visible and IsReset true runs both blocks, and any other reason without a reset is
            // ignored.
            if (e.Reason == IAXObjectChangedReasonEnum.ImageChanged || e.IsReset)
            {
                UpdateControl();
            }

        }
        /// <summary>
        /// Updatuje hodnoty ovládacího prvku
        /// </summary>
        public void UpdateControl()
        {
            Enabled = this.AXMenuItem.Enabled;
            // With SVG images on, a menu item with an ImageName gets an ImageUri built from
            // ToSvgUri, and any other falls back to SmallImage as Glyph. With SVG off, SmallImage
            // is always used.
            if (SupervisorWin.UseSVGImages)
            {
                if (AXMenuItem?.ImageName is not null)
                    ImageOptions.ImageUri = new DxImageUri(AXMenuItem?.ImageName?.ToSvgUri());
                else
                    Glyph = AXMenuItem?.SmallImage;
            }
            else
                Glyph = AXMenuItem?.SmallImage;

            // Null captions and hints are replaced by empty strings.
            Caption = AXMenuItem?.GetCaption() ?? string.Empty;
            Hint = AXMenuItem?.GetHint() ?? string.Empty;
        }
    }
    /// <summary>
    /// Sub-menu variant with the same AXMenuItem binding, click forwarding and UpdateControl logic
    /// as AXBarButtonMenuItem; its Init sets no button style.
    /// </summary>
    public class AXBarSubItem : BarSubItem, IAXBarItem
    {
        private AXMenuItem _AXMenuItem = null;
        /// <summary>
        /// Konstruktor
        /// </summary>
        public AXBarSubItem() : base()
        {
            Init();
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="manager">Ovládací prvek pro barvy</param>
        /// <param name="caption">Titulek</param>
        public AXBarSubItem(BarManager manager, string caption)
            : base(manager, caption)
        {
            Init();
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="manager">Ovládací prvek pro barvy</param>
        /// <param name="caption">Titulek</param>
        /// <param name="items">Podřízené položky</param>
        public AXBarSubItem(BarManager manager, string caption, BarItem[] items)
            : base(manager, caption, items)
        {
            Init();
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="manager">Ovládací prvek pro barvy</param>
        /// <param name="caption">Titulek</param>
        /// <param name="imageIndex">Index ve Stavové listě, kde se nachází ikona položky menu</param>
        public AXBarSubItem(BarManager manager, string caption, int imageIndex)
            : base(manager, caption, imageIndex)
        {
            Init();
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="manager">Ovládací prvek pro barvy</param>
        /// <param name="caption">Titulek</param>
        /// <param name="imageIndex">Index ve Stavové listě, kde se nachází ikona položky menu</param>
        /// <param name="items">Podřízené položky</param>
        public AXBarSubItem(BarManager manager, string caption, int imageIndex, BarItem[] items)
            : base(manager, caption, imageIndex, items)
        {
            Init();
        }

        /// <summary>
        /// Forwards the sub-menu's own click, under the same active-form guard as the button
        /// variant.
        /// </summary>
        private void AXBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (AXMenuItem != null)
            {
                if (!AXBarItemHelper.JeFormularMenuItemuAktivni(AXMenuItem)) return;

                AXMenuItem.Form.RequestValidation();
                AXMenuItem.Click();
            }
        }
        private void Init()
        {
            AllowGlyphSkinning = SupervisorWin.AllowGlyphSkinning.ToDefaultBoolean();
            ItemClick += new ItemClickEventHandler(AXBarButtonItem_ItemClick);
        }

        private void Ribbon_StyleChanged(object sender, EventArgs e)
        {
            UpdateControl();
        }
        /// <summary>
        /// Prvek pro položku menu
        /// </summary>
        public AXMenuItem AXMenuItem
        {
            get { return _AXMenuItem; }
            set
            {
                if (_AXMenuItem == value)
                    return;

                _AXMenuItem = value;
                // The subscription makes later changes of the menu item update this sub-item
                // without another assignment.
                value.ObjectChanged += value_PropertyChanged;

                UpdateControl();
            }
        }
        private void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.Reason == IAXObjectChangedReasonEnum.Visible)
            {
                Enabled = this.AXMenuItem.Enabled;
                if (AXMenuItem.Visible)
                    Visibility = BarItemVisibility.Always;
                else
                    Visibility = BarItemVisibility.Never;
            };

            if (e.Reason == IAXObjectChangedReasonEnum.ImageChanged || e.IsReset)
            {
                UpdateControl();
            }

        }
        /// <summary>
        /// Updatuje hodnoty ovládacího prvku
        /// </summary>
        public void UpdateControl()
        {
            // Same image choice as the button variant: an SVG ImageUri when SVG is enabled and an
            // ImageName exists, otherwise SmallImage as Glyph.
            Enabled = this.AXMenuItem.Enabled;
            if (SupervisorWin.UseSVGImages)
            {
                if (AXMenuItem?.ImageName is not null)
                    ImageOptions.ImageUri = new DxImageUri(AXMenuItem?.ImageName?.ToSvgUri());
                else
                    Glyph = AXMenuItem?.SmallImage;
            }
            else
                Glyph = AXMenuItem?.SmallImage;

            Caption = AXMenuItem?.GetCaption() ?? string.Empty;
            Hint = AXMenuItem?.GetHint() ?? string.Empty;
        }
    }
}
