/*
 * Defines a persistent SablonaDokladu subclass that holds the settings of one template. It has
 * three kinds of storage. Most properties pass a nameof key and a private field by ref to the base
 * accessors. The four Fakturoid properties call a name-only overload with no field declared here.
 * Radky exposes template lines through an XPO association. Like the other templates,
 * Varianta/Hodnota pairs sit next to plain flags and numbers. Nothing in the class links or
 * validates values, so keeping pairs such as RadaPokladnyHodnota and KodRadyPokladnyHodnota in
 * agreement falls to calling code.
 */
using System;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The attribute gives the type a descriptive Czech text, as each AXBindable text does for one
    /// property.
    /// </summary>
    [DataInfoAttribute("Šablona faktura vystavená")]
    public class SablonaFakturaVystavena : SablonaDokladu
    {
        /// <summary>
        /// This is the only constructor, the standard XPO one that takes a Session. No AXSpace
        /// overload is offered here.
        /// </summary>
        public SablonaFakturaVystavena(Session session) : base(session) { }

        #region Method Members
        #endregion

        #region Properties SkupinaDPHVarianta

        /// <summary>
        /// This is the Varianta half of the SkupinaDPH pair. The enum value is only stored here and
        /// is not applied to SkupinaDPHHodnota.
        /// </summary>
        private VariantaDoplneniZSablonyEnum _SkupinaDPHVarianta;
        [AXBindable("SkupinaDPHVarianta")]
        public VariantaDoplneniZSablonyEnum SkupinaDPHVarianta
        {
            get
            {
                return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(SkupinaDPHVarianta), ref _SkupinaDPHVarianta);
            }
            set
            {
                SetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(SkupinaDPHVarianta), value, ref _SkupinaDPHVarianta);
            }

        }
        #endregion


        #region Properties SkupinaDPHHodnota

        /// <summary>
        /// This field refers to a SkupinaDPH object, and null means none is set. Both halves of the
        /// pair are keyed separately.
        /// </summary>
        private SkupinaDPH _SkupinaDPHHodnota;
        [AXBindable("SkupinaDPHHodnota")]
        public SkupinaDPH SkupinaDPHHodnota
        {
            get
            {
                return GetMemberValue<SkupinaDPH>(nameof(SkupinaDPHHodnota), ref _SkupinaDPHHodnota);
            }
            set
            {
                SetMemberValue<SkupinaDPH>(nameof(SkupinaDPHHodnota), value, ref _SkupinaDPHHodnota);
            }
        }

        #endregion

        #region Properties PredmetPlneniDPHVarianta

        /// <summary>
        /// This is the Varianta half of the PredmetPlneniDPH pair, stored independently of its
        /// Hodnota.
        /// </summary>
        private VariantaDoplneniZSablonyEnum _PredmetPlneniDPHVarianta;
        [AXBindable("Předmet plnění DPH Varianta")]
        public VariantaDoplneniZSablonyEnum PredmetPlneniDPHVarianta
        {
            get
            {
                return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(PredmetPlneniDPHVarianta), ref _PredmetPlneniDPHVarianta);
            }
            set
            {
                SetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(PredmetPlneniDPHVarianta), value, ref _PredmetPlneniDPHVarianta);
            }

        }
        #endregion


        #region Properties PredmetPlneniDPHHodnota

        /// <summary>
        /// The field name lacks the "Hodnota" suffix of its property. The key sent to the base
        /// class comes from nameof of the property, so the field name has no effect on the key.
        /// </summary>
        private PredmetPlneniDPH _PredmetPlneniDPH;
        [AXBindable("Předmet plnění DPH")]
        public PredmetPlneniDPH PredmetPlneniDPHHodnota
        {
            get
            {
                return GetMemberValue<PredmetPlneniDPH>(nameof(PredmetPlneniDPHHodnota), ref _PredmetPlneniDPH);
            }
            set
            {
                SetMemberValue<PredmetPlneniDPH>(nameof(PredmetPlneniDPHHodnota), value, ref _PredmetPlneniDPH);
            }
        }

        #endregion


        #region Properties BankovniUcetHodnota

        /// <summary>
        /// This bank-account pair is stored in the same way as in SablonaFakturaDosla but is
        /// declared separately in this class. A change to one class does not carry over to the
        /// other.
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
        /// This is the enum half of the bank-account pair, with no check against
        /// BankovniUcetHodnota.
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
        /// This is description text that may be null, paired with PopisVarianta.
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
        /// This is the enum partner of PopisHodnota, stored under its own key.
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
        /// This Ucet setting has no Varianta partner, unlike VynosovyUcetHodnota further down.
        /// </summary>
        private Ucet _UcetHodnota;
        [AXBindable("Účet pohledávky")]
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

        #region Properties SplatnostDnu

        /// <summary>
        /// On a new instance this int starts at 0. Nothing here rejects negative values or caps
        /// large ones, so any int range reaches the base class unchanged.
        /// </summary>
        private int _SplatnostDnu;
        [AXBindable("Splatnost dnů")]
        public int SplatnostDnu
        {
            get
            {
                return GetMemberValue<int>(nameof(SplatnostDnu), ref _SplatnostDnu);
            }
            set
            {
                SetMemberValue<int>(nameof(SplatnostDnu), value, ref _SplatnostDnu);
            }
        }

        #endregion

        #region Properties AutomatickeVystaveniPokladnihoDokladu

        /// <summary>
        /// This bool flag starts false, so the option is off until it is set.
        /// </summary>
        private bool _AutomatickeVystaveniPokladnihoDokladu;
        [AXBindable("Automaticky vystavit pokladní doklad?")]
        public bool AutomatickeVystaveniPokladnihoDokladu
        {
            get
            {
                return GetMemberValue<bool>(nameof(AutomatickeVystaveniPokladnihoDokladu), ref _AutomatickeVystaveniPokladnihoDokladu);
            }
            set
            {
                SetMemberValue<bool>(nameof(AutomatickeVystaveniPokladnihoDokladu), value, ref _AutomatickeVystaveniPokladnihoDokladu);
            }
        }
        #endregion

        #region Properties PrilozitDLkEmailu 

        /// <summary>
        /// This is a separate flag from PrilozitZakazkyKEmailu, and both can be on at once.
        /// </summary>
        private bool _PrilozitDLkEmailu;
        [AXBindable("Přiložit DL k emailu s fakturou vydanou?")]
        public bool PrilozitDLkEmailu
        {
            get
            {
                return GetMemberValue<bool>(nameof(PrilozitDLkEmailu), ref _PrilozitDLkEmailu);
            }
            set
            {
                SetMemberValue<bool>(nameof(PrilozitDLkEmailu), value, ref _PrilozitDLkEmailu);
            }
        }

        #endregion

        #region Properties PrilozitZakazkyKEmailu

        /// <summary>
        /// This flag is independent of PrilozitDLkEmailu, and neither setter touches the other.
        /// </summary>
        private bool _PrilozitZakazkyKEmailu;
        [AXBindable("Přiložit zakázky k emailu s fakturou vydanou?")]
        public bool PrilozitZakazkyKEmailu
        {
            get
            {
                return GetMemberValue<bool>(nameof(PrilozitZakazkyKEmailu), ref _PrilozitZakazkyKEmailu);
            }
            set
            {
                SetMemberValue<bool>(nameof(PrilozitZakazkyKEmailu), value, ref _PrilozitZakazkyKEmailu);
            }
        }

        #endregion

        #region Properties AutomatickeVystaveniOdCisla

        /// <summary>
        /// This int starts at 0 like SplatnostDnu. It has no bounds or link to
        /// AutomatickeVystaveniPokladnihoDokladu, so it can be set while that flag is false.
        /// </summary>
        private int _AutomatickeVystaveniOdCisla;
        [AXBindable("Automaticky vystavovat PO od čísla")]
        public int AutomatickeVystaveniOdCisla
        {
            get
            {
                return GetMemberValue<int>(nameof(AutomatickeVystaveniOdCisla), ref _AutomatickeVystaveniOdCisla);
            }
            set
            {
                SetMemberValue<int>(nameof(AutomatickeVystaveniOdCisla), value, ref _AutomatickeVystaveniOdCisla);
            }
        }

        #endregion


        #region Properties PrebiratZahlaviZDL

        /// <summary>
        /// This is a header flag. It is separate from PrebiratZapatiZDL, so either one can be
        /// enabled without the other.
        /// </summary>
        private bool _PrebiratZahlaviZDL;
        [AXBindable("PrebiratZahlaviZDL")]
        public bool PrebiratZahlaviZDL
        {
            get
            {
                return GetMemberValue<bool>(nameof(PrebiratZahlaviZDL), ref _PrebiratZahlaviZDL);
            }
            set
            {
                SetMemberValue<bool>(nameof(PrebiratZahlaviZDL), value, ref _PrebiratZahlaviZDL);
            }
        }

        #endregion
        #region Properties PrebiratZapatiZDL

        /// <summary>
        /// This is the footer counterpart of PrebiratZahlaviZDL, stored under its own key.
        /// </summary>
        private bool _PrebiratZapatiZDL;
        [AXBindable("PrebiratZapatiZDL")]
        public bool PrebiratZapatiZDL
        {
            get
            {
                return GetMemberValue<bool>(nameof(PrebiratZapatiZDL), ref _PrebiratZapatiZDL);
            }
            set
            {
                SetMemberValue<bool>(nameof(PrebiratZapatiZDL), value, ref _PrebiratZapatiZDL);
            }
        }

        #endregion

        #region Properties RadaPokladnyHodnota

        /// <summary>
        /// This field refers to a RadaDokladu object. KodRadyPokladnyHodnota below holds a code as
        /// a string, and nothing here derives one from the other or checks that they agree.
        /// </summary>
        private RadaDokladu _RadaPokladnyHodnota;
        [AXBindable("Řada pokladních dokladů hodnota")]
        public RadaDokladu RadaPokladnyHodnota
        {
            get
            {
                return GetMemberValue<RadaDokladu>(nameof(RadaPokladnyHodnota), ref _RadaPokladnyHodnota);
            }
            set
            {
                SetMemberValue<RadaDokladu>(nameof(RadaPokladnyHodnota), value, ref _RadaPokladnyHodnota);
            }
        }

        #endregion
        #region Properties KodRadyPokladnyHodnota

        /// <summary>
        /// This string starts null and is kept apart from RadaPokladnyHodnota. Setting one leaves
        /// the other as it was.
        /// </summary>
        private string _KodRadyPokladnyHodnota;
        [AXBindable("Kód řady pokladních dokladů")]

        public string KodRadyPokladnyHodnota
        {
            get
            {
                return GetMemberValue<string>(nameof(KodRadyPokladnyHodnota), ref _KodRadyPokladnyHodnota);
            }

            set
            {
                SetMemberValue<string>(nameof(KodRadyPokladnyHodnota), value, ref _KodRadyPokladnyHodnota);
            }
        }
        #endregion
        #region Properties DPPokladnyHodnota

        /// <summary>
        /// This field refers to a DruhPohybuPokladny object, and null means none is set. It has no
        /// Varianta partner.
        /// </summary>
        private DruhPohybuPokladny _DPPokladnyHodnota;
        [AXBindable("DP pokladního dokladu")]
        public DruhPohybuPokladny DPPokladnyHodnota
        {
            get
            {
                return GetMemberValue<DruhPohybuPokladny>(nameof(DPPokladnyHodnota), ref _DPPokladnyHodnota);
            }

            set
            {
                SetMemberValue<DruhPohybuPokladny>(nameof(DPPokladnyHodnota), value, ref _DPPokladnyHodnota);
            }
        }

        #endregion

        #region Properties  Řádky

        /// <summary>
        /// Radky is read-only. XPO links it to SablonaRadekFaktury objects whose reference uses the
        /// association name "SablonaFV-RadkySablonyFV", which differs from the SablonaFD one. Lines
        /// are changed through the returned collection.
        /// </summary>
        [PevnaVazba]
        [AXBindable("Řádky")]
        [Association("SablonaFV-RadkySablonyFV")]
        public XPCollection<SablonaRadekFaktury> Radky
        {
            get
            {
                // nameof supplies this property's own name, which is what GetCollection needs to
                // resolve the association.
                return GetCollection<SablonaRadekFaktury>(nameof(Radky));
            }
        }

        #endregion

        #region Properties  Výnosový účet

        /// <summary>
        /// This is the Varianta half of the VynosovyUcet pair. Its AXBindable text omits
        /// "varianta".
        /// </summary>
        private VariantaDoplneniZSablonyEnum _VynosovyUcetVarianta;
        [AXBindable("Výnosový účet")]
        public VariantaDoplneniZSablonyEnum VynosovyUcetVarianta
        {
            get
            {
                return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(VynosovyUcetVarianta), ref _VynosovyUcetVarianta);
            }
            set
            {
                SetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(VynosovyUcetVarianta), value, ref _VynosovyUcetVarianta);
            }

        }
        #endregion
        #region Properties  Výnosový účet hodnota

        /// <summary>
        /// The field name is spelled differently from its property. Only the nameof key of the
        /// property reaches the base class, so the key still reads VynosovyUcetHodnota.
        /// </summary>
        private Ucet _VynosvyUcetHodnota;
        [AXBindable("Výnosový účet hodnota")]
        public Ucet VynosovyUcetHodnota
        {
            get
            {
                // The ref field and the key name come from different spellings. Renaming the field
                // alone leaves the key unchanged.
                return GetMemberValue<Ucet>(nameof(VynosovyUcetHodnota), ref _VynosvyUcetHodnota);
            }
            set
            {
                SetMemberValue<Ucet>(nameof(VynosovyUcetHodnota), value, ref _VynosvyUcetHodnota);
            }
        }
        #endregion

        #region Properties KumulovatRadkyFV
        /// <summary>
        /// This is a bool flag, false on a new instance. It is independent of the Radky collection
        /// itself.
        /// </summary>
        private bool _KumulovatRadkyFV;
        [AXBindable("Kumulovat řádky FV")]
        public bool KumulovatRadkyFV
        {
            get
            {
                return GetMemberValue<bool>(nameof(KumulovatRadkyFV), ref _KumulovatRadkyFV);
            }
            set
            {
                SetMemberValue<bool>(nameof(KumulovatRadkyFV), value, ref _KumulovatRadkyFV);
            }
        }

        #endregion

        #region Properties FakturoidAccountName

        /// <summary>
        /// Unlike the properties above, this one declares no backing field. The value goes only
        /// through the name-keyed base overload.
        /// </summary>
        [AXBindable("Fakturoid AccountName")]
        public string FakturoidAccountName
        {
            // The getter passes only the key, with no ref field.
            get { return GetMemberValue<string>(nameof(FakturoidAccountName)); }
            // In this overload the argument order is reversed, with the value first and the name
            // second, the opposite of the ref-field form used above.
            set { SetMemberValue<string>(value, nameof(FakturoidAccountName)); }
        }
        #endregion
        #region Properties FakturoidDatumPoslImportu

        /// <summary>
        /// The type is nullable, so null stands for "no date stored" rather than a default
        /// DateTime.
        /// </summary>
        [AXBindable("Fakturoid datum posl. importu")]
        public Nullable<System.DateTime> FakturoidDatumPoslImportu
        {
            // The nullable type must be the same in the getter and the setter.
            get { return GetMemberValue<Nullable<System.DateTime>>(nameof(FakturoidDatumPoslImportu)); }
            set { SetMemberValue<Nullable<System.DateTime>>(value, nameof(FakturoidDatumPoslImportu)); }
        }
        #endregion
        #region Properties FakturoidEmail

        /// <summary>
        /// This uses the same name-only storage as FakturoidAccountName, with value first in the
        /// setter.
        /// </summary>
        [AXBindable("Fakturoid Email")]
        public string FakturoidEmail
        {
            get { return GetMemberValue<string>(nameof(FakturoidEmail)); }
            set { SetMemberValue<string>(value, nameof(FakturoidEmail)); }
        }

        #endregion
        #region Properties FakturoidToken

        /// <summary>
        /// This uses the same name-only overload, with no backing field and no validation of the
        /// string.
        /// </summary>
        [AXBindable("Fakturoid Token")]
        public string FakturoidToken
        {
            get { return GetMemberValue<string>(nameof(FakturoidToken)); }
            set { SetMemberValue<string>(value, nameof(FakturoidToken)); }
        }
        #endregion
    }
}
