/*
 * Defines a tree of program settings objects whose properties are written to XML through
 * serialization attributes, plus an appearance section whose setters push values straight into the
 * global DevExpress look-and-feel. NastaveniProgramu groups sections that are created lazily on
 * first read. Each section property carries NastaveniProgramuAttribute, whose Code method nests
 * that section's own GetXMLSerialization output under the parent element, using the same user type
 * filter. Most appearance setters change global UI state only when
 * PovolitMenitVizualniPodobuProgramu is true and the instance is the one held in
 * AplikaceHelper.NastaveniProgramuObsolote.Vzhled; other instances keep the value in a backing
 * field. Getters on that live instance read the global state back rather than the field.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using static Torravio.Framework.SupervisorCore;
using System;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    #region Komponenty
    /// <summary>
    /// Root settings container. The sections marked Podnikova are tagged as company-level for
    /// serialization filtering. Vzhled carries the attribute without a PropertyType, so it takes
    /// whatever default the attribute defines.
    /// </summary>
    public class NastaveniProgramu : NastaveniBase
    {
        public NastaveniProgramu() : base("Nastavení programu") { }

        NastaveniVzhledu _Vzhled;
        NastaveniDat _Data;
        PodnikoveNastaveni _Podnik;
        NastaveniChovani _Chovani;
        [NastaveniProgramu(PropertyType = UserTypeEnum.Podnikova)]
        public NastaveniDat Data
        {
            // Lazy creation: the first read stores a new section in the field, so later reads and
            // serialization work on the same instance. Assigning null makes the next read create a
            // fresh default section; the other section properties follow the same pattern.
            get{ return _Data = _Data == null ? new NastaveniDat() : _Data;}
            set { _Data = value; }
        }
        [NastaveniProgramu(PropertyType = UserTypeEnum.Podnikova)]
        public NastaveniChovani Chovani
        {
            get { return _Chovani = _Chovani == null ? new NastaveniChovani() : _Chovani; }
            set { _Chovani = value; }
        }
        [NastaveniProgramu]
        public NastaveniVzhledu Vzhled
        {
            get{ return _Vzhled = _Vzhled == null ? new NastaveniVzhledu() : _Vzhled; }
            set { _Vzhled = value; }
        }
        [NastaveniProgramu(PropertyType = UserTypeEnum.Podnikova)]
        public PodnikoveNastaveni Podnik
        {
            get { return _Podnik = _Podnik == null ? new PodnikoveNastaveni() : _Podnik; }
            set { _Podnik = value; }
        }
        NastaveniCest _Cesty;
        [NastaveniProgramu(PropertyType = UserTypeEnum.Podnikova)]
        public NastaveniCest Cesty
        {
            get { return _Cesty = _Cesty == null ? new NastaveniCest() : _Cesty; }
            set { _Cesty = value; }
        }
        /// <summary>
        /// Serializes with UserTypeEnum.Vse; Code passes this value down to every nested section's
        /// own serialization.
        /// </summary>
        public XElement DejPodnikovouSerializaci()
        {
            return GetXMLSerialization(UserTypeEnum.Vse);
        }
        /// <summary>
        /// Serializes with UserTypeEnum.Uzivatelska, and Code hands that value to each nested
        /// section, so the same filter applies at every level of the tree.
        /// </summary>
        public XElement DejUzivatelskouSerializaci(bool prepsatNastaveniVzhledu = true, bool prepsatStartovaciulohu = true)
        {
            return GetXMLSerialization(UserTypeEnum.Uzivatelska);
        }
    }
    public class NastaveniProgramuAttribute : AXSerializableAttribute
    {
        /// <summary>
        /// Returns the element's first child node unchanged, with no conversion to toType, so the
        /// caller receives an XNode, or null when the element has no children.
        /// </summary>
        public override object Decode(AXForm site, XElement root, Type toType)
        {
            return root.FirstNode;
        }
        public override void Code(AXForm site, object value, ref XElement root, UserTypeEnum forUserType)
        {
            // Values that are not NastaveniBase, including null, add nothing, so the parent
            // element gets no child for them.
            if (value is NastaveniBase)
            {
                root.Add(((NastaveniBase)value).GetXMLSerialization(forUserType));
            }
        }
    }
    

    public class NastaveniVzhledu : NastaveniBase
    {
        public NastaveniVzhledu() : base("Vzhled"){ }

        /// <summary>
        /// Names the two skins that are applied together with an SVG palette. The comparison is
        /// exact and case-sensitive, so any other spelling takes the plain SkinName path.
        /// </summary>
        public bool jevektorovyvzhled(string vzhled)
        {
            return vzhled == "The Bezier" || vzhled == "Office 2019 Colorful";
        }
        string _TemaVzhledu;
        /// <summary>
        /// Static switch shared by all instances. When false, the setters for theme, palette,
        /// tablet mode, animations, colours and fonts skip the global update; Barva2, VelikostPisma
        /// and DruhPisma also leave their fields unchanged.
        /// </summary>
        public static bool PovolitMenitVizualniPodobuProgramu { get; set; } = true;
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public string TemaVzhledu
        {
            get
            {
                // On the live instance the getter reports the active DevExpress skin, so the
                // stored field is not what is returned there. Other instances return the stored
                // name.
                return this == AplikaceHelper.NastaveniProgramuObsolote.Vzhled ? DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName : _TemaVzhledu;
            }
            set
            {
                // An unchanged name returns early, so the same skin is not applied twice.
                if (_TemaVzhledu == value) return;
                _TemaVzhledu = value;
                if (PovolitMenitVizualniPodobuProgramu && this == AplikaceHelper.NastaveniProgramuObsolote.Vzhled)
                {
                    // Vector skins are applied together with the palette through SetSkinStyle.
                    // When BarevneSchema is null, the skin is not switched at all, even though the
                    // field already holds the new name.
                    if (!jevektorovyvzhled(value))
                    {
                        DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = value;
                    }
                    else
                    {
                        if (BarevneSchema != null)
                        {
                            DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(value, BarevneSchema);
                        }
                    }
                }
            }

        }
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public string BarevneSchema
        {
            get
            {
                // Always reads the global active palette name on any instance; there is no backing
                // field, so a value assigned to a non-live instance is not kept.
                return DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveSvgPaletteName;
            }
            set
            {
                if (PovolitMenitVizualniPodobuProgramu && value != null)
                {
                    // Only vector skins take a palette, so for a raster theme the assigned value
                    // is dropped.
                    if (jevektorovyvzhled(TemaVzhledu))
                    {
                        DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(TemaVzhledu, value);
                    }
                }
            }
        }
        [AXSerializable]
        public int PocetSekundNaDotaz { get; set; }
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool RezimTabletu
        {
            get
            {
                // Tablet mode is read back only from TouchUIMode; the scroll and pixel-scrolling
                // flags set with it are not checked.
                return DevExpress.XtraEditors.WindowsFormsSettings.TouchUIMode == DevExpress.LookAndFeel.TouchUIMode.True;
            }
            set
            {
                if (PovolitMenitVizualniPodobuProgramu)
                {
                    if (value)
                    {
                        DevExpress.XtraEditors.WindowsFormsSettings.ScrollUIMode = DevExpress.XtraEditors.ScrollUIMode.Touch;
                        DevExpress.XtraEditors.WindowsFormsSettings.TouchUIMode = DevExpress.LookAndFeel.TouchUIMode.True;
                        DevExpress.XtraEditors.WindowsFormsSettings.AllowPixelScrolling = DevExpress.Utils.DefaultBoolean.True;
                    }
                    else
                    {
                        DevExpress.XtraEditors.WindowsFormsSettings.ScrollUIMode = DevExpress.XtraEditors.ScrollUIMode.Desktop;
                        DevExpress.XtraEditors.WindowsFormsSettings.TouchUIMode = DevExpress.LookAndFeel.TouchUIMode.False;
                        // Switching tablet mode off also sets AnimationMode to DemosOnly, which
                        // PouzivatAnimace reads as animations being off. Switching it on leaves
                        // animations as they were.
                        DevExpress.XtraEditors.WindowsFormsSettings.AnimationMode = DevExpress.XtraEditors.AnimationMode.DemosOnly;
                    }
                }
            }
        }
        bool _MaleRozliseni;
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool MaleRozliseni
        {
            get { return _MaleRozliseni; }
            set { _MaleRozliseni = true; }
        }
        bool _ViceZalozekStejneUlohy;
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool ViceZalozekStejneUlohy
        {
            get { return _ViceZalozekStejneUlohy; }
            set { _ViceZalozekStejneUlohy = value; }
        }

        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool FullTextBezCTRL
        {
            get;
            set;
        }
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool AutomatickaSirkaSloupcu
        {
            get;
            set;
        }
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool PouzivatAnimace
        {
            // Any animation mode other than DemosOnly counts as on.
            get { return DevExpress.XtraEditors.WindowsFormsSettings.AnimationMode != DevExpress.XtraEditors.AnimationMode.DemosOnly; }
            set
            {
                if (PovolitMenitVizualniPodobuProgramu)
                {
                    DevExpress.XtraEditors.WindowsFormsSettings.AnimationMode = value ? DevExpress.XtraEditors.AnimationMode.EnableAll : DevExpress.XtraEditors.AnimationMode.DemosOnly;
                    if (value)
                    {
                        // Enabling animations also forces DirectX painting; disabling them does
                        // not undo that.
                        DevExpress.XtraEditors.WindowsFormsSettings.ForceDirectXPaint();
                    }
                }
            }
        }
        [AXEnumSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public Supervisor.ImagesTypeEnum TypIkon
        {
            get
            {
                // Reads and writes a global in Supervisor, so every instance shares the same icon
                // type.
                return Supervisor.ImageType;
            }
            set
            {
                Supervisor.ImageType = value;
            }
        }
        [AXColorSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public Color Barva1
        {
            get { return DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinMaskColor; }
            set
            {
                // There is no backing field: the colour is applied only on the live instance.
                // Empty colours and colours whose Name is "0" are ignored. The getter always
                // returns the global mask colour.
                if (PovolitMenitVizualniPodobuProgramu && !value.IsEmpty && value.Name != "0" && this == AplikaceHelper.NastaveniProgramuObsolote.Vzhled)
                {
                    DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinMaskColor = value;
                }
            }
        }

        Color _Barva2;
        [AXColorSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public Color Barva2
        {
            get
            {
                return this == AplikaceHelper.NastaveniProgramuObsolote.Vzhled ? DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinMaskColor2 : _Barva2;
            }
            set
            {
                // Unlike Barva1, this colour is stored in the field on any instance, so a non-live
                // copy can carry it. The global mask is updated only on the live instance.
                if (PovolitMenitVizualniPodobuProgramu && !value.IsEmpty && value.Name != "0")
                {
                    _Barva2 = value;
                    if (this == AplikaceHelper.NastaveniProgramuObsolote.Vzhled)
                    {
                        DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinMaskColor2 = value;
                    }
                }
            }

        }

        [AXBindable("PracovniDobaKalendareOd")]
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public DateTime PracovniDobaKalendareOd
        {
            get; set;
        }
        [AXBindable("PracovniDobaKalendareDo")]
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public DateTime PracovniDobaKalendareDo
        {
            get; set;
        }        
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool VetsiOdsazeniURadkuTabulek
        {
            get; set;
        }

        bool _BarevneRozliseniRadkuTabulek = true;
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool BarevneRozliseniRadkuTabulek
        {
            get { return _BarevneRozliseniRadkuTabulek; }
            set { _BarevneRozliseniRadkuTabulek = value; }
        }

        bool obarvovatFormularePodleBarvyTypu;
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool ObarvovatFormularePodleBarvyTypu
        {
            get
            {
                // Returns true only when the stored flag is set and the current theme name
                // contains one of the three listed names; a null theme gives false. Example: with
                // the flag set, "Office 2013 Dark Gray" gives true and "The Bezier" gives false.
                return !(new[] { "Office 2016", "Office 2013", "Visual Studio 2013" }.Any(x => TemaVzhledu?.Contains(x) ?? false)) ? false : obarvovatFormularePodleBarvyTypu;
            }
            set { obarvovatFormularePodleBarvyTypu = value; }
        }
        float _VelikostPisma;
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public float VelikostPisma
        {
            get
            {
                return this == AplikaceHelper.NastaveniProgramuObsolote.Vzhled ? DevExpress.Utils.AppearanceObject.DefaultFont.Size : _VelikostPisma;
            }
            set
            {
                // The size must be strictly between 6 and 20. For example, 7 and 19.5 are
                // accepted, while 6 and 20 are ignored and leave the field unchanged.
                if (PovolitMenitVizualniPodobuProgramu && value > 6 && value < 20)
                {
                    _VelikostPisma = value;
                    if (this == AplikaceHelper.NastaveniProgramuObsolote.Vzhled)
                    {
                        // Builds the font from DruhPisma, which on the live instance reads the
                        // current default font family, so only the size changes.
                        DevExpress.Utils.AppearanceObject.DefaultFont = new Font(DruhPisma, value);
                    }
                }
            }
        }
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool DotazNaUzavreniProgramu { get; set; }
        string _DruhPisma;
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public string DruhPisma
        {
            get
            {
                return this == AplikaceHelper.NastaveniProgramuObsolote.Vzhled ? DevExpress.Utils.AppearanceObject.DefaultFont.Name : _DruhPisma;
            }
            set
            {
                if (PovolitMenitVizualniPodobuProgramu)
                {
                    _DruhPisma = value;
                    // On the live instance the font is rebuilt with VelikostPisma, which there is
                    // the current default font size, so the size stays while the family changes.
                    if (this == AplikaceHelper.NastaveniProgramuObsolote.Vzhled) DevExpress.Utils.AppearanceObject.DefaultFont = new Font(value, VelikostPisma);
                }
            }
        }
        public enum StylRibonuEnum
        {
            Torravio,
            OfficeXP,
            Office2007,
            Office2010,
            Office2013,
            TabletOffice,
            TabletOfficeEx,
            UniversalAppsUI,
            MacOS,
            // styly hlavního okna desktopu (016)
            Ribbon, Toolbar, Tabs, Plovouci, Privodni, MaterialDesign, MaterialDesignKlasik, MaterialDesignKlasikSede, WindowsKontextovyRychlyPristup, TouchDevice, Click
        }
        /// <summary>
        /// Stays Office2013 until an assignment replaces it.
        /// </summary>
        StylRibonuEnum _StylProgramu = StylRibonuEnum.Office2013;
        [AXEnumSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public StylRibonuEnum StylProgramu { get { return _StylProgramu; } set { _StylProgramu = value; } }

        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool HamburgerMenu
        {
            get; set;
        }

        [AXEnumSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public Torravio.Framework.EmailKlientEnum EmailovyKlient { get; set; }
        [AXSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public bool OdesilatEmailyNaPozadi { get; set; }
        public enum VychoziZpusobOdeslaniEmailuEnum
        {
            PodleNastaveniFirmy,
            PostovniKlient,
            SMTP
        }
        [AXEnumSerializable(PropertyType = UserTypeEnum.Uzivatelska)]
        public VychoziZpusobOdeslaniEmailuEnum VychoziZpusobOdeslaniEmailu { get; set; }

    }
    #endregion
}
