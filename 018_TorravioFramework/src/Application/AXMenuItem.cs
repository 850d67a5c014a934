using Torravio.Framework.Core;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Položka menu. V této instanci není definován druh zobrazení (menu, záložka, tlačítko...). Druh zobrazení je definován použitým stylem.
    /// </summary>
    public class AXMenuItem : AXLink
    {
        public IAXInteractive ForControl { get; set; }

        public string SourceCode { get; set; }

        /// <summary>
        /// Kdy a kde se má nabídka zobrazovat. Položky v této instanci jsou nekompatibilní s "Menu" v záložkovém menu, protože toto menu
        /// přebírá nastavení komponenty pracující s daty.
        /// </summary>
        [Flags]
        public enum MenuShowModeEnum
        {
            /// <summary>
            /// Položka menu se nikdy nezobrazuje nikde.
            /// </summary>
            None = 0,

            /// <summary>
            /// Grid nabídka
            /// </summary>
            Grid = 1,

            /// <summary>
            /// Záložkové nabídka
            /// </summary>
            Ribbon = 2,

            /// <summary>
            /// Nabídka v liště ("Položky a filtry", "Šablony", "Provést akci"). Nabídky na pravé straně gridu se nepoužívají.
            /// </summary>
            Bar = 4,

            /// <summary>
            /// Tradiční horní menu formuláře
            /// </summary>
            Form = 8,

            /// <summary>
            /// Kontextové menu Gridu
            /// </summary>
            Context = 16,

            /// <summary>
            /// náhradní slot 1
            /// </summary>
            Reserved1 = 32,

            /// <summary>
            /// náhradní slot 2
            /// </summary>
            Reserved2 = 64,

            /// <summary>
            /// náhradní slot 3
            /// </summary>
            Reserved3 = 128,

            /// <summary>
            /// Zobrazovat nabídku kdekoli to lze
            /// </summary>
            All = 255,

            
            /// <summary>
            /// Typicky používaná výchozí hodnota
            /// </summary>
            Default = Ribbon +Context+Grid+Form,

            // further places and conditions part 011 names (flags above 255, outside All)
            ByUser = 1 << 8, ByDataSpace = 1 << 9, ByTask = 1 << 10, ByForm = 1 << 11, DataAvailableOnInteractive = 1 << 12,
            QuickPreview = 1 << 13, KartaMaximalizovana = 1 << 14, ListForm = 1 << 15, OnClick = 1 << 16, Shortcut = 1 << 17,
            AlwaysEnabled = 1 << 18, Ctrl = 1 << 19, Enabled = 1 << 20, Expandable = 1 << 21, Free = 1 << 22, Global = 1 << 23,
            IfSelectedRow = 1 << 24, ListBoxWithMenu = 1 << 25, MWTool = 1 << 26, Minimal = 1 << 27, OnMobile = 1 << 28,
            PopUp = 1 << 29, Quick = 1 << 30, Shift = 1 << 31
        }

     
        public enum PrefferedImageSize
        {
            Large = 0,
            Small = 1
        }

        bool _BeginButtonGroup;
        bool _IsDefault;
        string _ImageName;
        string _Hint;
        string _ShortCut;
        bool _IsQuickToolbarLink;
        Image _SmallImage;
        bool _BeginGroup;
        Image _LargeImage;

        MenuShowModeEnum _ShowMode = MenuShowModeEnum.Default;
        AXControl.AXImageVisibilityEnum _ImageVisibility = AXControl.AXImageVisibilityEnum.Any;

        public AXMenuItem(AXForm form, string name = null) : base(form, name)
        {
        }

        public event EventHandler Focused;

        public void Focus()
        {
            Focused?.Invoke(this, new EventArgs());
        }

        bool _Visible = true;

        [AXBindable("IsDefault")]
        public bool IsDefault
        {
            get
            {
                return GetMemberValue(nameof(IsDefault), ref _IsDefault);
            }
            set
            {
                SetMemberValue(nameof(IsDefault), value, ref _IsDefault);
            }
        }

        [AXBindable("ShowMode")]
        [AXEnumSerializable]
        public MenuShowModeEnum ShowMode

        {
            get
            {
                return GetMemberValue(nameof(ShowMode), ref _ShowMode);
            }
            set
            {
                SetMemberValue(nameof(ShowMode), value, ref _ShowMode);
            }
        }
        public string ShortCut
        {
            get
            {
                return _ShortCut;
            }
            set
            {
                _ShortCut = value;
            }
        }

        /// <summary>Return "Caption" or if null return Control.GetCaption </summary>
        public override string GetCaptionInternal()
        {
            // An empty-string caption is kept as is; only null falls back to the control's
            // caption.
            if (Caption == null && Control != null)
            {
                return Control.GetCaption();
            }
            return Caption;
        }

        [AXBindable("Hint")]
        [AXSerializable]
        public string Hint
        {
            get { return GetMemberValue(nameof(Hint), ref _Hint); }
            set { SetMemberValue(nameof(Hint), value, ref _Hint); }
        }

        public string GetHint()
        {
            // The translation is applied on every call, so the raw Hint stays untranslated.
            return SupervisorCore.Translate(GetHintInternal());
        }

        public virtual string GetHintInternal()
        {
            return Hint;
        }

        public AXMenu Menu { get; set; }

        [AXBindable("IsQuickToolbarLink")]
        [AXSerializable]
        public bool IsQuickToolbarLink
        {
            get { return GetMemberValue(nameof(IsQuickToolbarLink), ref _IsQuickToolbarLink); }
            set { SetMemberValue(nameof(IsQuickToolbarLink), value, ref _IsQuickToolbarLink); }
        }

        [AXBindable(nameof(ImageVisibility))]
        public AXControl.AXImageVisibilityEnum ImageVisibility
        {
            get { return GetMemberValue(nameof(ImageVisibility), ref _ImageVisibility); }
            set { SetMemberValue(nameof(ImageVisibility), value, ref _ImageVisibility); }
        }

        /// <summary>
        /// Method define the large image visibility for images. Visibility lower than "ImageVisibility"
        /// configuration has consequence in: button has image but image won't appear.
        /// </summary>
        public Image LargeImage
        {
            get
            {
                Image result;
                // Priority: an explicit image first, then the named image from the shared large
                // image set, then the attached control's image, which is used only when neither of
                // the others is set. A set ImageName that is missing from the set is not replaced
                // by the control's image.
                if (_LargeImage == null && ImageName == null && Control != null)
                {
                    result = Control.LargeImage;
                }
                else if (_LargeImage != null)
                {
                    result = _LargeImage;
                }
                else
                {
                    if (ImageName != null)
                    {
                        result = Supervisor.LargeImages[ImageName];
                    }
                    else
                    {
                        result = _LargeImage;
                    }
                }
                return result;
            }
            set
            {
                _LargeImage = value;
            }
        }


        /// <summary>
        /// Method define the small image visibility for images. Visibility lower than "ImageVisibility"
        /// configuration has consequence in: button has image but image won't appear.
        /// </summary>
        public Image SmallImage
        {
            get
            {
                Image result;
                // Same priority as LargeImage, except that named small images come through
                // GetSmallImage.
                if (_SmallImage == null && ImageName == null && Control != null)
                {
                    result = Control.SmallImage;
                }
                else if (_SmallImage != null)
                {
                    result = _SmallImage;
                }
                else
                {
                    if (ImageName != null)
                    {
                        result = Supervisor.GetSmallImage(ImageName);
                    }
                    else
                    {
                        result = _SmallImage;
                    }
                }
                return result;
            }
            set
            {
                _SmallImage = value;
            }
        }



        /// <summary>
        /// Represent a Name of image provided by internal search mechanism.
        /// </summary>
        [AXBindable("ImageName")]
        public string ImageName
        {
            get { return GetMemberValue(nameof(ImageName), ref _ImageName); }
            set { SetMemberValue(nameof(ImageName), value, ref _ImageName); }
        }


               
        [AXSerializable]
        public bool Visible
        {
            get { return GetMemberValue(nameof(Visible), ref _Visible); }
            set { SetMemberValue(nameof(Visible), value, ref _Visible); }
        }

        #region BeginGroup

        /// <summary>
        /// This property when true, begin group of menu items with separated visibility.
        /// </summary>
        public bool BeginGroup
        {
            // BeginGroup and BeginButtonGroup are plain fields, so they are neither bindable nor
            // serialized like the members above.
            get { return _BeginGroup; }
            set { _BeginGroup = value; }
        }
        #endregion

        #region BeginButtonGroup

        /// <summary>
        /// This property when true, begin group of menu items with separated visibility.
        /// </summary>
        public bool BeginButtonGroup
        {
            get { return _BeginButtonGroup; }
            set { _BeginButtonGroup = value; }
        }
        #endregion
    }
}
