/*
 * Defines a persistent SablonaDokladu subclass that holds the settings of one template. Each
 * property stores a named value through the base accessors GetMemberValue and SetMemberValue,
 * which receive the key from nameof and a private field by ref. Most settings come in pairs: a
 * VariantaDoplneniZSablonyEnum "Varianta" next to a "Hodnota" of the matching type.
 * ZpusobPorizeniHodnota, UcetHodnota and the bool flags stand alone. No property here reads
 * another or validates its input, so any link between a Varianta and its Hodnota is kept by code
 * that consumes the template. Template lines belong to the object through the Radky association.
 */
using System;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
namespace Alvilia.Aplikace
{
    /// <summary>
    /// The attribute gives the type a descriptive Czech text, as each AXBindable text below does
    /// for one property.
    /// </summary>
    [DataInfoAttribute("Šablona faktura došlá")]
    public class SablonaFakturaDosla : SablonaDokladu
    {
        /// <summary>
        /// This is the standard XPO constructor that binds the object to a Session. Unlike
        /// SablonaMzdovyDoklad and SablonaNabidka, this class offers no AXSpace constructor.
        /// </summary>
        public SablonaFakturaDosla(Session session) : base(session) { }

        #region Method Members
        #endregion
        #region Properties

        #region Become Obsolete

        #endregion
        #region Properties ZpusobPorizeniDokladu

        /// <summary>
        /// This backing field is handed by ref to the base accessors. On a new instance it holds
        /// the enum's zero value until a value is set.
        /// </summary>
        private ZpusobPorizeniFDEnum _ZpusobPorizeniHodnota;
        [AXBindable("Způsob pořízení dokladu")]
        public ZpusobPorizeniFDEnum ZpusobPorizeniHodnota
        {
            get
            {
                // Because of nameof, the key string always matches the property name, so renaming
                // the property also changes the key the base class receives.
                return GetMemberValue(nameof(ZpusobPorizeniHodnota), ref _ZpusobPorizeniHodnota);
            }
            set
            {
                // The key, the new value and the field all go to the base class, which decides how
                // the value is stored. No range or null check happens here.
                SetMemberValue(nameof(ZpusobPorizeniHodnota), value, ref _ZpusobPorizeniHodnota);
            }
        }

        #endregion

        #region Properties SchvalenoHodnota

        /// <summary>
        /// On a new instance the bool fields start false, so each flag stays off until it is set.
        /// </summary>
        private bool _SchvalenoHodnota;
        [AXBindable("Schváleno hodnota")]
        public bool SchvalenoHodnota
        {
            get
            {
                return GetMemberValue(nameof(SchvalenoHodnota), ref _SchvalenoHodnota);
            }
            set
            {
                SetMemberValue(nameof(SchvalenoHodnota), value, ref _SchvalenoHodnota);
            }
        }

        #endregion
        #region Properties DoparovatProdukty

        /// <summary>
        /// This flag is a plain bool with no Varianta partner, so the template can only switch it
        /// on or off.
        /// </summary>
        private bool _DoparovatProdukty;
        [AXBindable("Dopárovat produkty")]
        public bool DoparovatProdukty
        {
            get
            {
                return GetMemberValue(nameof(DoparovatProdukty), ref _DoparovatProdukty);
            }
            set
            {
                SetMemberValue(nameof(DoparovatProdukty), value, ref _DoparovatProdukty);
            }
        }

        #endregion
        #region Properties SloucitDoJednohoRadku

        /// <summary>
        /// This is an independent flag with no dependency on DoparovatProdukty or any other
        /// property of the class.
        /// </summary>
        private bool _SloucitDoJednohoRadku;
        [AXBindable("Sloučit do jednoho řádku")]
        public bool SloucitDoJednohoRadku
        {
            get
            {
                return GetMemberValue(nameof(SloucitDoJednohoRadku), ref _SloucitDoJednohoRadku);
            }
            set
            {
                SetMemberValue(nameof(SloucitDoJednohoRadku), value, ref _SloucitDoJednohoRadku);
            }
        }

        #endregion

        #region Properties NeprepisovatFiremniUdaje

        /// <summary>
        /// This is another stand-alone flag, stored in the same way as the other bool settings.
        /// </summary>
        private bool _NeprepisovatFiremniUdaje;
        [AXBindable("Nepřepisovat firemní údaje")]
        public bool NeprepisovatFiremniUdaje
        {
            get
            {
                return GetMemberValue(nameof(NeprepisovatFiremniUdaje), ref _NeprepisovatFiremniUdaje);
            }
            set
            {
                SetMemberValue(nameof(NeprepisovatFiremniUdaje), value, ref _NeprepisovatFiremniUdaje);
            }
        }

        #endregion

        #region Properties  KodRadyPR

        /// <summary>
        /// A string field starts null, and nothing here replaces a null or empty code with a
        /// default. Readers of KodRadyPRHodnota must handle both.
        /// </summary>
        private string _KodRadyPRHodnota;
        [AXBindable("Kód řady PR")]
        public string KodRadyPRHodnota
        {
            get
            {
                return GetMemberValue<string>(nameof(KodRadyPRHodnota), ref _KodRadyPRHodnota);
            }
            set
            {
                SetMemberValue<string>(nameof(KodRadyPRHodnota), value, ref _KodRadyPRHodnota);
            }

        }

        #endregion


        #region Properties BankovniUcetHodnota

        /// <summary>
        /// This field refers to a BankovniUcet object, and null means none is chosen. It pairs by
        /// name with BankovniUcetVarianta below, but the two are stored separately and nothing here
        /// keeps them consistent.
        /// </summary>
        private BankovniUcet _BankovniUcetHodnota;
        [AXBindable("BankovniUcetHodnota")]
        public BankovniUcet BankovniUcetHodnota
        {
            get
            {
                return GetMemberValue<BankovniUcet>(nameof(BankovniUcetHodnota), ref _BankovniUcetHodnota);
            }
            set
            {
                SetMemberValue<BankovniUcet>(nameof(BankovniUcetHodnota), value, ref _BankovniUcetHodnota);
            }
        }

        #endregion
        #region Properties BankovniUcetVarianta

        /// <summary>
        /// This is the Varianta half of the bank-account pair. The class only stores it; how it is
        /// combined with BankovniUcetHodnota is decided elsewhere.
        /// </summary>
        private VariantaDoplneniZSablonyEnum _BankovniUcetVarianta;
        [AXBindable("BankovniUcetVarianta")]
        public VariantaDoplneniZSablonyEnum BankovniUcetVarianta
        {
            get
            {
                return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(BankovniUcetVarianta), ref _BankovniUcetVarianta);
            }
            set
            {
                SetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(BankovniUcetVarianta), value, ref _BankovniUcetVarianta);
            }
        }

        #endregion

        #region Properties PopisHodnota

        /// <summary>
        /// This is free text that may be null. It pairs with PopisVarianta below in the same way as
        /// the bank-account pair.
        /// </summary>
        private string _PopisHodnota;
        [AXBindable("PopisHodnota")]
        public string PopisHodnota
        {
            get
            {
                return GetMemberValue<string>(nameof(PopisHodnota), ref _PopisHodnota);
            }
            set
            {
                SetMemberValue<string>(nameof(PopisHodnota), value, ref _PopisHodnota);
            }
        }

        #endregion

        #region Properties PopisVarianta

        /// <summary>
        /// The enum-typed partner of PopisHodnota is declared after it. Declaration order has no
        /// effect on how either is stored.
        /// </summary>
        private VariantaDoplneniZSablonyEnum _PopisVarianta;

        [AXBindable("PopisVarianta")]
        public VariantaDoplneniZSablonyEnum PopisVarianta
        {
            get
            {
                return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(PopisVarianta), ref _PopisVarianta);
            }
            set
            {
                SetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(PopisVarianta), value, ref _PopisVarianta);
            }
        }

        #endregion

        #region Properties UcetHodnota

        /// <summary>
        /// UcetHodnota has no Varianta partner, unlike NakladovyUcetHodnota below, although both
        /// hold an Ucet.
        /// </summary>
        private Ucet _UcetHodnota;
        [AXBindable("Účet závazku")]
        public Ucet UcetHodnota
        {
            get
            {
                return GetMemberValue<Ucet>(nameof(UcetHodnota), ref _UcetHodnota);
            }
            set
            {
                SetMemberValue<Ucet>(nameof(UcetHodnota), value, ref _UcetHodnota);
            }
        }
        #endregion

        #region Properties  KSVarianta

        /// <summary>
        /// In the KS pair the Varianta is declared before the Hodnota, the reverse of the Popis
        /// pair. Each is still read and written on its own.
        /// </summary>
        private VariantaDoplneniZSablonyEnum _KSVarianta;
        [AXBindable("KS varianta")]
        public VariantaDoplneniZSablonyEnum KSVarianta
        {
            get
            {
                return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(KSVarianta), ref _KSVarianta);
            }
            set
            {
                SetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(KSVarianta), value, ref _KSVarianta);
            }

        }
        #endregion
        #region Properties KSHodnota


        /// <summary>
        /// KSHodnota is a string and not a reference, so any code it carries is not checked against
        /// other objects here.
        /// </summary>
        private string _KSHodnota;
        [AXBindable("KS hodnota")]
        public string KSHodnota
        {
            get
            {
                return GetMemberValue<string>(nameof(KSHodnota), ref _KSHodnota);
            }
            set
            {
                SetMemberValue<string>(nameof(KSHodnota), value, ref _KSHodnota);
            }
        }

        #endregion

        #region Properties  Řádky

        /// <summary>
        /// Radky is read-only. XPO fills it from SablonaRadekFakturyDosle objects whose reference
        /// carries the same association name, so the string "SablonaFD-RadkySablonyFD" must match
        /// on both sides. Lines are added or removed through the returned collection.
        /// </summary>
        [PevnaVazba]
        [AXBindable("Řádky")]
        [Association("SablonaFD-RadkySablonyFD")]
        public XPCollection<SablonaRadekFakturyDosle> Radky
        {
            get
            {
                // The name passed must be this property's own name, and nameof guarantees that.
                return GetCollection<SablonaRadekFakturyDosle>(nameof(Radky));
            }
        }

        #endregion

        #region Properties  Nákladový účet

        /// <summary>
        /// This Varianta is paired with NakladovyUcetHodnota below. Its AXBindable text omits the
        /// word "varianta", unlike the KS pair.
        /// </summary>
        private VariantaDoplneniZSablonyEnum _NakladovyUcetVarianta;
        [AXBindable("Nákladový účet")]
        public VariantaDoplneniZSablonyEnum NakladovyUcetVarianta
        {
            get
            {
                return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(NakladovyUcetVarianta), ref _NakladovyUcetVarianta);
            }
            set
            {
                SetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(NakladovyUcetVarianta), value, ref _NakladovyUcetVarianta);
            }

        }
        #endregion
        #region Properties NakladovyUcetHodnota

        /// <summary>
        /// This field refers to an Ucet object, and null means none is set. It is a second Ucet
        /// setting alongside UcetHodnota, and the two are kept in separate fields under separate
        /// keys.
        /// </summary>
        private Ucet _NakladovyUcetHodnota;
        [AXBindable("Nákladový účet hodnota")]
        public Ucet NakladovyUcetHodnota
        {
            get
            {
                return GetMemberValue<Ucet>(nameof(NakladovyUcetHodnota), ref _NakladovyUcetHodnota);
            }
            set
            {
                SetMemberValue<Ucet>(nameof(NakladovyUcetHodnota), value, ref _NakladovyUcetHodnota);
            }
        }




        #endregion
        #endregion
    }
}
