/*
 * Extends the data-bound form component with presentation and interaction settings: hyperlink
 * data, images, letter case, caption colour, font, background and pane placement. Most settings
 * are read and written through GetMemberValue/SetMemberValue so they share the base component's
 * storage and change notification. A change of Pane moves the control between pane control lists
 * in OnObjectChanged. The image getters are gated by ImageVisibility flags and fall back to
 * Supervisor image collections keyed by ImageName. Navigation, link opening and key-focus
 * decisions are delegated to AXBehaviour and the owning form.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Data.Filtering;
using DevExpress.LookAndFeel;

#endregion Using directives

namespace Torravio.Framework.Application
{
    public class AXControl : AXDataComponent, IAXInteractive, IAXFocusedDataProvider
    {
        public enum AXLetterStyle
        {
            Default,
            Lower,
            Upper,
            FirstUpper
        }
        #region Constructors

        /// <summary>
        /// The name goes to the base constructor and is then assigned to Name again here.
        /// </summary>
        public AXControl(AXForm form, string name = null)
            : base(form, name)
        {
            Name = name;
        }

        /// <summary>
        /// AXBehaviour.Navigate decides where focus goes next from this control.
        /// </summary>
        public NavigationDecision GetNextControl()
        {
            return AXBehaviour.Navigate(this);
        }

        #endregion Constructors
        public enum BarvaPozadiEnum 
        { 
            Zadna, 
            Cervena,
            Zelena,
            Modra,
            // Names 015's text editor uses: Neutral is Zadna, Red is Cervena; the red colour scales are their own.
            RedColorScale1,
            RedColorScale2,
            Neutral = Zadna,
            Red = Cervena
        }
        /// <summary>
        /// DataMemberInfo is resolved from DataSourceMetadata, which may be an explicitly set
        /// metadata object, before the base runs. The base returns early without a DataSource or
        /// before the first data load, so this lookup still happens then. When the base does run,
        /// it may overwrite the value from DataSource.Metadata.
        /// </summary>
        public override void UpdateClassInfo()
        {
            if (DataSourceMetadata != null) DataMemberInfo = DataSourceMetadata.GetMemberRecursive(FieldName);
            base.UpdateClassInfo();
        }

        #region Properties

        string _HyperlinkText;
        [AXSerializable, AXBindable("HyperlinkText")]
        public string HyperlinkText
        {
            get { return GetMemberValue(ref _HyperlinkText); }
            set { SetMemberValue(value, ref _HyperlinkText); }
        }

        string _HyperlinkParameters;
        [AXSerializable, AXBindable("HyperlinkParameters")]
        public string HyperlinkParameters
        {
            get { return GetMemberValue(ref _HyperlinkParameters); }
            set { SetMemberValue(value, ref _HyperlinkParameters); }
        }

        AXControl.HyperlinkButtonTypeEnum _HyperlinkType;
        [AXEnumSerializable, AXBindable("HyperlinkType")]
        public AXControl.HyperlinkButtonTypeEnum HyperlinkType
        {
            get { return GetMemberValue(ref _HyperlinkType); }
            set { SetMemberValue(value, ref _HyperlinkType); }
        }

        public Boolean Invisible { get; set; }

        /// <summary>
        /// The control is shown only when the base rule allows it and Invisible is false. The bool
        /// &amp; gives the same result as &amp;&amp; here.
        /// </summary>
        protected override bool GetVisible(bool visible)
        {
            return !Invisible & visible;
        }

        /// <summary>
        /// This field is internal and is also read directly by NamePrefix, bypassing
        /// GetMemberValue.
        /// </summary>
        internal AXPane _Pane;
        [AXBindable("Pane")]
        [PaneNastavitelnaProperty]
        public AXPane Pane
        {
            get { return GetMemberValue(ref _Pane); }
            set { SetMemberValue(value, ref _Pane); }
        }

        /// <summary>
        /// The control is taken out of the old pane's list first. Any pane other than the main
        /// pane, including null, also removes it from the main pane's list. A non-null pane then
        /// detaches it from the form and adds it to that pane at most once, so re-setting the same
        /// pane adds no duplicate.
        /// </summary>
        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);
            if (e.IsPropertyChanged("Pane"))
            {
                if (e.OldValue is AXPane)
                {
                    ((AXPane)e.OldValue).Controls.Remove(this);
                }
                if (Pane != Form.MainPane)
                {
                    if (Form.MainPane.Controls.Contains(this)) Form.MainPane.Controls.Remove(this);
                }
                if (Pane != null)
                {
                    Form.Remove(this);
                    if (!Pane.Controls.Contains(this)) Pane.Controls.Add(this);
                }
            }
        }

        /// <summary>
        /// The default Any (255) covers every flag from Small up to WhenEnabled, so both image
        /// getters return images unless narrowed.
        /// </summary>
        AXImageVisibilityEnum _ImageVisibility = AXImageVisibilityEnum.Any;
        [AXBindable("ImageVisibility")]
        public AXImageVisibilityEnum ImageVisibility
        {
            get { return GetMemberValue(ref _ImageVisibility); }
            set { SetMemberValue(value, ref _ImageVisibility); }
        }

        System.Drawing.Image _LargeImage;
        public System.Drawing.Image LargeImage
        {
            get
            {
                // The getter checks the Large bit. For example, SmallWithoutText (3) & Large (2) =
                // 2, so an image is returned, while Menu (4) & 2 = 0 gives null. An assigned image
                // wins over the ImageName lookup.
                if ((ImageVisibility & AXImageVisibilityEnum.Large) == AXImageVisibilityEnum.Large)
                {
                    if (_LargeImage != null) return _LargeImage;
                    else if (ImageName != null) { return Supervisor.LargeImages[ImageName]; }
                    else return _LargeImage;
                }
                else return null;
            }
            // The assigned image is stored directly, with no change notification. Dispose disposes
            // it, so the control owns any image given to it.
            set
            {
                _LargeImage = value;
            }
        }

        System.Drawing.Image _SmallImage;
        public System.Drawing.Image SmallImage
        {
            get
            {
                // This works the same as LargeImage but tests bit 1. For example, SmallWithoutText
                // (3) & 1 = 1, so the small image is shown.
                if ((ImageVisibility & AXImageVisibilityEnum.Small) == AXImageVisibilityEnum.Small)
                {
                    if (_SmallImage != null) return _SmallImage;
                    else if (ImageName != null) { return Supervisor.SmallImages[ImageName]; }
                    else return _SmallImage;
                }
                else return null;
            }
            // The image is owned by the control and is disposed in Dispose.
            set
            {
                _SmallImage = value;
            }
        }

        string _ImageName;
        [AXSerializable, AXBindable("ImageName")]
        public string ImageName
        {
            get { return GetMemberValue(ref _ImageName); }
            set { SetMemberValue(value, ref _ImageName); }
        }

        bool _ValidateAfterVauleChanged;
        [AXSerializable, AXBindable("ValidateAfterVauleChanged")]
        public bool ValidateAfterVauleChanged
        {
            get { return GetMemberValue(ref _ValidateAfterVauleChanged); }
            set { SetMemberValue(value, ref _ValidateAfterVauleChanged); }
        }

        AXLetterStyle _LetterStyle;
        [DisplayName("Styl velikosti písmen"), Category("Písmo"), Description("Lower - všechna písmena malá, Upper - všchna písmena velká, FirstUpper - první písmeno velké, zbytek malá písmena")]
        [AXEnumSerializable]
        public AXLetterStyle LetterStyle
        {
            get { return GetMemberValue(ref _LetterStyle); }
            set { SetMemberValue(value, ref _LetterStyle); }
        }

        string _CaptionColorName;
        [AXSerializable]
        public string CaptionColorName
        {
            get { return GetMemberValue(ref _CaptionColorName); }
            set { SetMemberValue(value, ref _CaptionColorName); }
        }

        /// <summary>
        /// The colour is resolved by name through Supervisor on every read and is not cached.
        /// </summary>
        public System.Drawing.Color CaptionColor
        {
            get
            {
                return Supervisor.GetColorByName(CaptionColorName);
            }
        }

        bool _Indent;
        [AXSerializable]
        public bool Indent
        {
            get { return GetMemberValue(ref _Indent); }
            set { SetMemberValue(value, ref _Indent); }
        }

        bool _BorderVisible;
        [AXSerializable, AXBindable("BorderVisible")]
        public bool BorderVisible
        {
            get { return GetMemberValue(ref _BorderVisible); }
            set { SetMemberValue(value, ref _BorderVisible); }
        }

        TextSizeEnum _TextSize;
        [AXEnumSerializable]
        public TextSizeEnum TextSize
        {
            get { return GetMemberValue(ref _TextSize); }
            set { SetMemberValue(value, ref _TextSize); }
        }

        System.Drawing.FontStyle _FontStyle;
        [DisplayName("Styl velikosti písmen"), Category("Písmo"), Description("Bold - tučné, Italic - kurzíva, ...")]
        [AXEnumSerializable]
        public System.Drawing.FontStyle FontStyle
        {
            get { return GetMemberValue(ref _FontStyle); }
            set { SetMemberValue(value, ref _FontStyle); }
        }

        BarvaPozadiEnum _BackgroundColor;
        [DisplayName("Barva pozadí"), Category("Písmo"), Description("Barva pozadí")]
        [AXEnumSerializable]
        public BarvaPozadiEnum BackgroundColor
        {
            get { return GetMemberValue(ref _BackgroundColor); }
            set { SetMemberValue(value, ref _BackgroundColor); }
        }

        bool _IsHypertext;
        [AXSerializable(CanBeOverriden = false),
        AXBindable("IsHypertext")]
        public bool IsHypertext
        {
            get { return GetMemberValue(ref _IsHypertext); }
            set { SetMemberValue(value, ref _IsHypertext); }
        }

        bool _IsHyperlink;
        [AXSerializable(CanBeOverriden = false),
        AXBindable("IsHyperlink")]
        public bool IsHyperlink
        {
            get { return GetMemberValue(ref _IsHyperlink); }
            set { SetMemberValue(value, ref _IsHyperlink); }
        }

        bool _CustomBehaivour;
        [AXSerializable,
        AXBindable("CustomBehaivour")]
        public bool CustomBehaivour
        {
            get { return GetMemberValue(ref _CustomBehaivour); }
            set { SetMemberValue(value, ref _CustomBehaivour); }
        }
        #endregion Properties
        public AXForm.AXInfoEnumType GetInfoType()
        {
            return Form.GetInfoType(this);
        }

        /// <summary>
        /// Each call builds a new AXMenu for the form. Subclasses override this to supply their own
        /// menu.
        /// </summary>
        public virtual AXMenu GetContextMenu()
        {
            return new AXMenu(Form);
        }

        /// <summary>
        /// A still-empty data object source is created first, so AXBehaviour.OpenLink has an object
        /// to work on. LinkOpened is raised only after the link has been opened.
        /// </summary>
        public void OpenLink()
        {
            if ((DataSource is AXDataObjectDataSource) && (DataSource.Data == null))
            {
                (DataSource as AXDataObjectDataSource).CreateIfNull();
            }
            AXBehaviour.OpenLink(this);
            if (LinkOpened != null)
            {
                LinkOpened(this, new EventArgs());
            }
        }
        public event EventHandler LinkOpened;

        /// <summary>
        /// OnClick raises Clicked with this control as the sender.
        /// </summary>
        public void Click()
        {
            OnClick(this, new EventArgs());
        }

        public event EventHandler Clicked;
        /// <summary>
        /// This returns the current combined Clicked delegate, or null when no handler is attached.
        /// </summary>
        public EventHandler ClickedHander
        {
            get { return Clicked; }
        }
        protected virtual void OnClick(object sender, EventArgs e)
        {
            // The handler is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler clicked = Clicked;
            if (clicked != null)
            {
                clicked(sender, e);
            }
        }

        /// <summary>
        /// SmallWithoutText (3) has the same bits as Small | Large. Any (255) does not include
        /// JenKomplexnim (256) or any higher flag.
        /// </summary>
        [Flags]
        public enum AXImageVisibilityEnum { None = 0, Small = 1, Large = 2, SmallWithoutText = 3, Any = 255,
            // placements part 011 names beside the image sizes
            Menu = 4, ToolBar = 8, ForContainer = 16, Context = 32, OnlyMenu = 64, WhenEnabled = 128, JenKomplexnim = 256, JenzKlasickeho = 512, Scaleable = 1024,
            // the item shows its state by its back colour only (desktop bar items, 016)
            backcolor = 2048 }
        /// <summary>
        /// Dots is 0, so it is the value of an unset HyperlinkType.
        /// </summary>
        public enum HyperlinkButtonTypeEnum { Dots = 0, Search, Text, Image, Right, Up, Down, Left, OpenForm, Navigation, Lookup, Hyper, Close, Pin, None = 255 }

        /// <summary>
        /// A control placed in a pane takes the pane's name as its name prefix instead of the base
        /// prefix.
        /// </summary>
        protected override string NamePrefix
        {
            get
            {
                if (_Pane != null) return _Pane.Name;
                return base.NamePrefix;
            }
        }
        /// <summary>
        /// This is an empty hook for interaction callbacks, meant to be overridden.
        /// </summary>
        public virtual void CallBack(object sender, AXInteractionEventArgs e)
        {
        }

        /// <summary>
        /// This is null whenever Data does not implement IAXDataDescription.
        /// </summary>
        public virtual IAXDataDescription FocusedDataObject
        {
            get
            {
                return Data as IAXDataDescription;
            }
        }

        /// <summary>
        /// The form decides whether this control may receive focus by keyboard.
        /// </summary>
        public bool When()
        {
            return Form.CanBeControlFocusedByKey(this);
        }
        /// <summary>
        /// The base is disposed first, then both owned images. The null-conditional calls skip
        /// images that were never set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _SmallImage?.Dispose();
            _LargeImage?.Dispose();
        }
    }
}
