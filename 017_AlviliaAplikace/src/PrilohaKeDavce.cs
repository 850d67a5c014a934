/*
 * Declares one persistent DevExpress XPO record that stores the fields of a multi-section form as
 * flat columns. It also links to a ZamestnanecNemocenska object through a uniquely indexed
 * reference and owns two child collections. The class has no behaviour of its own: each property
 * reads and writes a backing field. Persistence, change tracking and loading come from XPO through
 * the Session given to the constructor. Two accessor patterns coexist. Members from
 * AkcePodaniVznik through the postal-order address carry AXBindable names and go through
 * GetMemberValue and SetMemberValue. The OPP, PPM, DLO and OSE members call XPO's SetPropertyValue
 * directly. No member here relates one field to another, so date pairs, flags and codes are stored
 * independently of each other.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;
using System.ServiceModel;
using System.Linq.Expressions;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Alvilia.Komunikace;
using Torravio.WMS;



namespace Alvilia.Aplikace
{
    /// <summary>
    /// XPO maps each public property that has a backing field to a column named after the property,
    /// and DataInfo attaches its label string to the class. The class declares only storage
    /// members, with no methods that combine, derive or check values. Any logic beyond plain
    /// storage sits in the DatovyObjekt base or in the callers.
    /// </summary>
    [DataInfo("Příloha k dávce"), Mzdy]
    public class PrilohaKeDavce : DatovyObjekt
    {
        /// <summary>
        /// XPO needs this Session constructor for two cases: when code creates a new record, and
        /// when XPO materializes a row it loads. The object then belongs to that session, and any
        /// object assigned to Nemocenska or added to the collections must come from the same
        /// session, or XPO refuses the mix.
        /// </summary>
        public PrilohaKeDavce(Session session) : base(session)
        {
        }

        /// <summary>
        /// This is the one-to-many end of the association named Priloha-RozhodneObdobi, and XPO
        /// pairs it with the member on RozhodneObdobiPolozka that carries the same association
        /// name. Aggregated makes those items part of this object, so deleting this object deletes
        /// them as well.
        /// </summary>
        [Association("Priloha-RozhodneObdobi"), Aggregated]
        public XPCollection<RozhodneObdobiPolozka> RozhodneObdobi
        {
            // GetCollection creates the collection on its first read and returns the same instance
            // afterwards. Adding an item sets that item's reference back to this object, and
            // removing one clears it. nameof keeps the member-name argument in step if the
            // property is renamed.
            get { return GetCollection<RozhodneObdobiPolozka>(nameof(RozhodneObdobi)); }
        }

        /// <summary>
        /// AXBindable here uses a label with diacritics rather than the property name, so the bound
        /// name and the C# name differ. The association has no Aggregated flag, so deleting this
        /// object does not delete the NemocenskeHlaseni objects themselves.
        /// </summary>
        [AXBindable("Hlášení"), Association("PrilohaKeDavce-Hlaseni")]
        public XPCollection<NemocenskeHlaseni> Hlaseni
        {
            // This getter uses the same lazily created collection as RozhodneObdobi. Items added
            // through it get this object on their end of the PrilohaKeDavce-Hlaseni association.
            get { return GetCollection<NemocenskeHlaseni>(nameof(Hlaseni)); }
        }

        /// <summary>
        /// Backing field for the single ZamestnanecNemocenska reference. Write it only through the
        /// property, because assigning the field directly skips change tracking and leaves the
        /// other end of the association unaware of the change.
        /// </summary>
        ZamestnanecNemocenska _Nemocenska;
        /// <summary>
        /// This is the reference end of the Nemocenska-Prilohy association. The unique index that
        /// XPO creates in the schema lets the database hold at most one row of this class per
        /// referenced ZamestnanecNemocenska. A second object pointing at an already-linked one
        /// therefore fails when the data is committed, not when the property is set.
        /// </summary>
        [Association("Nemocenska-Prilohy"), Indexed(Unique = true)]
        public ZamestnanecNemocenska Nemocenska
        {
            get { return _Nemocenska; }
            // SetPropertyValue compares the old and new values and stores the new one. Only when
            // they differ does it raise the change notification and mark the object modified. For
            // an association reference, XPO also updates the collection on the other end to match.
            set { SetPropertyValue(nameof(Nemocenska), ref _Nemocenska, value); }
        }



        /// <summary>
        /// From here through PlatebniPSCPoukazky, each property is tagged AXBindable with a string
        /// name and routes through GetMemberValue and SetMemberValue. The getter passes the field
        /// by reference together with a lambda that assigns through the property's own setter, so
        /// any value written back through that lambda also passes through SetMemberValue. The
        /// setter passes the new value, the field, and a lambda naming the property.
        /// </summary>
        [AXBindable("AkcePodaniVznik")]
        public bool AkcePodaniVznik { get { return GetMemberValue(ref _AkcePodaniVznik, value => AkcePodaniVznik = value); } set { SetMemberValue(value, ref _AkcePodaniVznik, () => AkcePodaniVznik); } }
        #region Members
        /// <summary>
        /// Backing field for AkcePodaniVznik. The #region blocks around this and every other field
        /// only fold code in the editor and have no effect on mapping or behaviour.
        /// </summary>
        bool _AkcePodaniVznik;
        #endregion

        /// <summary>
        /// This is the second of three Akce flags, stored in its own column. Setting one Akce flag
        /// does not change the others in this class, so all three may be true at once.
        /// </summary>
        [AXBindable("AkcePodaniTrvani")]
        public bool AkcePodaniTrvani { get { return GetMemberValue(ref _AkcePodaniTrvani, value => AkcePodaniTrvani = value); } set { SetMemberValue(value, ref _AkcePodaniTrvani, () => AkcePodaniTrvani); } }
        #region Members
        bool _AkcePodaniTrvani;
        #endregion

        /// <summary>
        /// Third Akce flag. A plain bool defaults to false in a new object, so false means either
        /// explicitly not chosen or never set; this field cannot tell the two apart.
        /// </summary>
        [AXBindable("AkcePodaniUkonceni")]
        public bool AkcePodaniUkonceni { get { return GetMemberValue(ref _AkcePodaniUkonceni, value => AkcePodaniUkonceni = value); } set { SetMemberValue(value, ref _AkcePodaniUkonceni, () => AkcePodaniUkonceni); } }
        #region Members
        bool _AkcePodaniUkonceni;

        #endregion
        /// <summary>
        /// This string has no Size attribute, so XPO gives its column the default string length of
        /// 100 characters. KontaktniPracovnik and the other text members that need more room
        /// declare an explicit Size.
        /// </summary>
        [AXBindable("CisloRozhodnuti")]
        public string CisloRozhodnuti { get { return GetMemberValue(ref _CisloRozhodnuti, value => CisloRozhodnuti = value); } set { SetMemberValue(value, ref _CisloRozhodnuti, () => CisloRozhodnuti); } }
        #region Members

        string _CisloRozhodnuti;
        #endregion

        /// <summary>
        /// The A_ group starts here. This flag and the two decimals after it are stored
        /// independently, and nothing in this class derives one from another or requires the hours
        /// to be zero when the flag is false.
        /// </summary>
        [AXBindable("A_VDenVznikuPracoval")]
        public bool A_VDenVznikuPracoval { get { return GetMemberValue(ref _A_VDenVznikuPracoval, value => A_VDenVznikuPracoval = value); } set { SetMemberValue(value, ref _A_VDenVznikuPracoval, () => A_VDenVznikuPracoval); } }
        #region Members

        bool _A_VDenVznikuPracoval;
        #endregion

        /// <summary>
        /// This decimal is not nullable, so an unfilled value reads 0 and cannot be told apart from
        /// an explicit zero. A freshly constructed object and one assigned 0m both return 0 here.
        /// </summary>
        [AXBindable("A_Hodin")]
        public decimal A_Hodin { get { return GetMemberValue(ref _A_Hodin, value => A_Hodin = value); } set { SetMemberValue(value, ref _A_Hodin, () => A_Hodin); } }
        #region Members

        decimal _A_Hodin;
        #endregion
        /// <summary>
        /// Stored separately from A_Hodin. These accessors compute no ratio or comparison between
        /// the two, so A_Hodin may hold a larger value than A_Smena_Hodin, or either may be 0 while
        /// the other is not.
        /// </summary>
        [AXBindable("A_Smena_Hodin")]
        public decimal A_Smena_Hodin { get { return GetMemberValue(ref _A_Smena_Hodin, value => A_Smena_Hodin = value); } set { SetMemberValue(value, ref _A_Smena_Hodin, () => A_Smena_Hodin); } }
        #region Members

        decimal _A_Smena_Hodin;
        #endregion
        /// <summary>
        /// B_Prijem is the only B_ member. Like the other non-nullable decimals it reads 0 until
        /// assigned, and no rounding is applied by this class.
        /// </summary>
        [AXBindable("B_Prijem")]
        public decimal B_Prijem { get { return GetMemberValue(ref _B_Prijem, value => B_Prijem = value); } set { SetMemberValue(value, ref _B_Prijem, () => B_Prijem); } }
        #region Members

        decimal _B_Prijem;
        #endregion

        /// <summary>
        /// Flag for the C_ group. C_DruhDuchodu and C_DruhDuchoduIndex are stored regardless of
        /// this flag, so a false flag can sit next to a set kind value.
        /// </summary>
        [AXBindable("C_PobiraDuchod")]
        public bool C_PobiraDuchod { get { return GetMemberValue(ref _C_PobiraDuchod, value => C_PobiraDuchod = value); } set { SetMemberValue(value, ref _C_PobiraDuchod, () => C_PobiraDuchod); } }
        #region Members

        bool _C_PobiraDuchod;
        #endregion
        /// <summary>
        /// This enum member is stored by its numeric value. It is not nullable, so a new object
        /// starts at the enum's zero value. C_DruhDuchoduIndex further down is a separate int
        /// field, and nothing here keeps the two in step.
        /// </summary>
        [AXBindable("C_DruhDuchodu")]
        public DruhDuchodu C_DruhDuchodu { get { return GetMemberValue(ref _C_DruhDuchodu, value => C_DruhDuchodu = value); } set { SetMemberValue(value, ref _C_DruhDuchodu, () => C_DruhDuchodu); } }
        #region Members

        DruhDuchodu _C_DruhDuchodu;
        #endregion

        /// <summary>
        /// D_ group flag. Like every bool in the AXBindable block it is non-nullable, unlike the
        /// bool? members of the later sections, which can also hold null for an unanswered
        /// question.
        /// </summary>
        [AXBindable("D_Je_Studentem")]
        public bool D_Je_Studentem { get { return GetMemberValue(ref _D_Je_Studentem, value => D_Je_Studentem = value); } set { SetMemberValue(value, ref _D_Je_Studentem, () => D_Je_Studentem); } }
        #region Members

        bool _D_Je_Studentem;
        #endregion
        /// <summary>
        /// The bound name here is a literal with diacritics, the property name uses underscores
        /// without them, and the backing field is spelled differently again. Renaming the property
        /// leaves the bound string unchanged, and code that finds the member by that string must
        /// use the literal exactly.
        /// </summary>
        [AXBindable("D_ZamestnanOPrázdninách")]
        public bool D_ZamestnanO_Prazdninach { get { return GetMemberValue(ref _D_Zamestnan_O_Prazdninach, value => D_ZamestnanO_Prazdninach = value); } set { SetMemberValue(value, ref _D_Zamestnan_O_Prazdninach, () => D_ZamestnanO_Prazdninach); } }
        #region Members

        /// <summary>
        /// This backing field carries an extra underscore compared with the property name. It is
        /// reached only through the property above, so its spelling has no effect outside this
        /// class.
        /// </summary>
        bool _D_Zamestnan_O_Prazdninach;
        #endregion

        /// <summary>
        /// The bound name has no underscores while the property name has them. Changing either one
        /// does not change the other, because the binding uses the string and C# code uses the
        /// property.
        /// </summary>
        [AXBindable("E_ZamestnanNaDobuPracVolna")]
        public bool E_Zamestnan_Na_Dobu_Prac_Volna { get { return GetMemberValue(ref _E_Zamestnan_Na_Dobu_Prac_Volna, value => E_Zamestnan_Na_Dobu_Prac_Volna = value); } set { SetMemberValue(value, ref _E_Zamestnan_Na_Dobu_Prac_Volna, () => E_Zamestnan_Na_Dobu_Prac_Volna); } }
        #region Members

        bool _E_Zamestnan_Na_Dobu_Prac_Volna;
        #endregion
        /// <summary>
        /// F_ flag whose bound name contains diacritics. The FOd and FDo dates that follow are
        /// stored whatever value this flag holds.
        /// </summary>
        [AXBindable("F_PracovníVolnoBezNahrady")]
        public bool F_Pracovni_Volno_Bez_Nahrady { get { return GetMemberValue(ref _F_Pracovni_Volno_Bez_Nahrady, value => F_Pracovni_Volno_Bez_Nahrady = value); } set { SetMemberValue(value, ref _F_Pracovni_Volno_Bez_Nahrady, () => F_Pracovni_Volno_Bez_Nahrady); } }
        #region Members

        bool _F_Pracovni_Volno_Bez_Nahrady;
        #endregion

        /// <summary>
        /// Nullable date, so null stands for "no date entered" without needing a sentinel such as
        /// DateTime.MinValue. XPO stores the null as a database NULL.
        /// </summary>
        [AXBindable("FOd")]
        public DateTime? FOd { get { return GetMemberValue(ref _FOd, value => FOd = value); } set { SetMemberValue(value, ref _FOd, () => FOd); } }
        #region Members
        DateTime? _FOd;
        #endregion

        /// <summary>
        /// End date paired with FOd. The two are stored independently, so an FDo earlier than FOd,
        /// or only one of the two being set, is accepted by these accessors.
        /// </summary>
        [AXBindable("FDo")]
        public DateTime? FDo { get { return GetMemberValue(ref _FDo, value => FDo = value); } set { SetMemberValue(value, ref _FDo, () => FDo); } }
        #region Members
        DateTime? _FDo;
        #endregion


        /// <summary>
        /// Nullable G_ date. G_NastupujePPM, declared later after the I_ flags, is a separate flag
        /// and is not derived from whether this date is set.
        /// </summary>
        [AXBindable("G_PPM")]
        public DateTime? G_PPM { get { return GetMemberValue(ref _G_PPM, value => G_PPM = value); } set { SetMemberValue(value, ref _G_PPM, () => G_PPM); } }
        #region Members

        DateTime? _G_PPM;
        #endregion

        /// <summary>
        /// The bound name has no underscores while the property has them. The same split applies to
        /// G_Nereduk_Denni_Zaklad and H_Datum_Na_Jinou_Praci below, so look these up by their
        /// literal strings.
        /// </summary>
        [AXBindable("G_DatumNarozeni")]
        public DateTime? G_Datum_Narozeni { get { return GetMemberValue(ref _G_Datum_Narozeni, value => G_Datum_Narozeni = value); } set { SetMemberValue(value, ref _G_Datum_Narozeni, () => G_Datum_Narozeni); } }
        #region Members

        DateTime? _G_Datum_Narozeni;
        #endregion
        /// <summary>
        /// Non-nullable decimal that reads 0 until assigned. This class applies no rounding to it
        /// on set or get.
        /// </summary>
        [AXBindable("G_NeredukDenniZaklad")]
        public decimal G_Nereduk_Denni_Zaklad { get { return GetMemberValue(ref _G_Nereduk_Denni_Zaklad, value => G_Nereduk_Denni_Zaklad = value); } set { SetMemberValue(value, ref _G_Nereduk_Denni_Zaklad, () => G_Nereduk_Denni_Zaklad); } }
        #region Members

        decimal _G_Nereduk_Denni_Zaklad;
        #endregion

        /// <summary>
        /// H_ group flag. It is independent of the nullable date that follows and does not decide
        /// whether that date may be set.
        /// </summary>
        [AXBindable("H_Tehotenstvi")]
        public bool H_Tehotenstvi { get { return GetMemberValue(ref _H_Tehotenstvi, value => H_Tehotenstvi = value); } set { SetMemberValue(value, ref _H_Tehotenstvi, () => H_Tehotenstvi); } }
        #region Members

        bool _H_Tehotenstvi;
        #endregion
        /// <summary>
        /// Nullable date that stays null until assigned, whatever H_Tehotenstvi holds.
        /// </summary>
        [AXBindable("H_DatumNaJinouPraci")]
        public DateTime? H_Datum_Na_Jinou_Praci { get { return GetMemberValue(ref _H_Datum_Na_Jinou_Praci, value => H_Datum_Na_Jinou_Praci = value); } set { SetMemberValue(value, ref _H_Datum_Na_Jinou_Praci, () => H_Datum_Na_Jinou_Praci); } }
        #region Members

        DateTime? _H_Datum_Na_Jinou_Praci;
        #endregion
        /// <summary>
        /// The I_ group holds two independent flags in separate columns. Both may be true at the
        /// same time, because nothing here makes them exclusive.
        /// </summary>
        [AXBindable("I_Exekuce")]
        public bool I_Exekuce { get { return GetMemberValue(ref _I_Exekuce, value => I_Exekuce = value); } set { SetMemberValue(value, ref _I_Exekuce, () => I_Exekuce); } }
        #region Members

        bool _I_Exekuce;
        #endregion

        /// <summary>
        /// Second I_ flag. It defaults to false and is not linked to I_Exekuce.
        /// </summary>
        [AXBindable("I_Insolvence")]
        public bool I_Insolvence { get { return GetMemberValue(ref _I_Insolvence, value => I_Insolvence = value); } set { SetMemberValue(value, ref _I_Insolvence, () => I_Insolvence); } }
        #region Members

        bool _I_Insolvence;
        #endregion

        /// <summary>
        /// Declared after the I_ flags although its prefix puts it in the G_ group. XPO maps
        /// columns by member name, so declaration order changes nothing in the schema or the
        /// bindings.
        /// </summary>
        [AXBindable("G_NastupujePPM")]
        public bool G_NastupujePPM { get { return GetMemberValue(ref _G_NastupujePPM, value => G_NastupujePPM = value); } set { SetMemberValue(value, ref _G_NastupujePPM, () => G_NastupujePPM); } }
        #region Members

        bool _G_NastupujePPM;
        #endregion

        /// <summary>
        /// Int counterpart of C_DruhDuchodu. It starts at 0 and changes only when assigned
        /// directly, so code that sets one of the two must also set the other if both are meant to
        /// agree.
        /// </summary>
        [AXBindable("C_DruhDuchoduIndex")]
        public int C_DruhDuchoduIndex { get { return GetMemberValue(ref _C_DruhDuchoduIndex, value => C_DruhDuchoduIndex = value); } set { SetMemberValue(value, ref _C_DruhDuchoduIndex, () => C_DruhDuchoduIndex); } }
        #region Members

        int _C_DruhDuchoduIndex;
        #endregion

        /// <summary>
        /// Contact block. Size sets the column width, here 255 characters, which is wider than the
        /// default 100 used by CisloRozhodnuti.
        /// </summary>
        [AXBindable("KontaktniPracovnik"), Size(255)]
        public string KontaktniPracovnik { get { return GetMemberValue(ref _KontaktniPracovnik, value => KontaktniPracovnik = value); } set { SetMemberValue(value, ref _KontaktniPracovnik, () => KontaktniPracovnik); } }
        #region Members

        string _KontaktniPracovnik;

        #endregion

        /// <summary>
        /// Telephone text in a column of 100 characters. It is stored as plain text, so no digit or
        /// format check is applied here.
        /// </summary>
        [AXBindable("KontaktniTelefon"), Size(100)]
        public string KontaktniTelefon { get { return GetMemberValue(ref _KontaktniTelefon, value => KontaktniTelefon = value); } set { SetMemberValue(value, ref _KontaktniTelefon, () => KontaktniTelefon); } }
        #region Members

        string _KontaktniTelefon;
        #endregion

        /// <summary>
        /// Email text in a 255-character column, with no format check in this class.
        /// </summary>
        [AXBindable("KontaktniEmail"), Size(255)]
        public string KontaktniEmail { get { return GetMemberValue(ref _KontaktniEmail, value => KontaktniEmail = value); } set { SetMemberValue(value, ref _KontaktniEmail, () => KontaktniEmail); } }
        #region Members

        string _KontaktniEmail;
        #endregion

        /// <summary>
        /// Free text in a 255-character column. VyplnenoDne below is a separate nullable date with
        /// no dependency on this field.
        /// </summary>
        [AXBindable("VyplnenoKde"), Size(255)]
        public string VyplnenoKde { get { return GetMemberValue(ref _VyplnenoKde, value => VyplnenoKde = value); } set { SetMemberValue(value, ref _VyplnenoKde, () => VyplnenoKde); } }
        #region Members
        string _VyplnenoKde;
        #endregion

        /// <summary>
        /// Stays null until a date is assigned. The constructor sets no default such as the current
        /// date.
        /// </summary>
        [AXBindable("VyplnenoDne")]
        public DateTime? VyplnenoDne { get { return GetMemberValue(ref _VyplnenoDne, value => VyplnenoDne = value); } set { SetMemberValue(value, ref _VyplnenoDne, () => VyplnenoDne); } }
        #region Members
        DateTime? _VyplnenoDne;

        #endregion

        /// <summary>
        /// Payment-route flags: four independent booleans, each in its own column. Nothing here
        /// makes them mutually exclusive, so setting PlatebniNaUcetCR to true leaves
        /// PlatebniPoukazkou exactly as it was.
        /// </summary>
        [AXBindable("PlatebniNaUcetCR")]
        public bool PlatebniNaUcetCR { get { return GetMemberValue(ref _PlatebniNaUcetCR, value => PlatebniNaUcetCR = value); } set { SetMemberValue(value, ref _PlatebniNaUcetCR, () => PlatebniNaUcetCR); } }
        #region Members

        bool _PlatebniNaUcetCR;
        #endregion
        /// <summary>
        /// Second route flag. The fields from PlatebniIBAN onward are stored whatever its value.
        /// </summary>
        [AXBindable("PlatebniNaUcetZahranici")]
        public bool PlatebniNaUcetZahranici { get { return GetMemberValue(ref _PlatebniNaUcetZahranici, value => PlatebniNaUcetZahranici = value); } set { SetMemberValue(value, ref _PlatebniNaUcetZahranici, () => PlatebniNaUcetZahranici); } }
        #region Members

        bool _PlatebniNaUcetZahranici;
        #endregion
        /// <summary>
        /// Third route flag. The PlatebniUlicePoukazky address group at the end of this block is
        /// stored regardless of it.
        /// </summary>
        [AXBindable("PlatebniPoukazkou")]
        public bool PlatebniPoukazkou { get { return GetMemberValue(ref _PlatebniPoukazkou, value => PlatebniPoukazkou = value); } set { SetMemberValue(value, ref _PlatebniPoukazkou, () => PlatebniPoukazkou); } }
        #region Members

        bool _PlatebniPoukazkou;
        #endregion
        /// <summary>
        /// Fourth route flag. Setting any flag clears no other field, so when only this flag is
        /// true the account and address fields may still hold values assigned earlier.
        /// </summary>
        [AXBindable("PlatebniHotovost")]
        public bool PlatebniHotovost { get { return GetMemberValue(ref _PlatebniHotovost, value => PlatebniHotovost = value); } set { SetMemberValue(value, ref _PlatebniHotovost, () => PlatebniHotovost); } }
        #region Members

        bool _PlatebniHotovost;
        #endregion

        /// <summary>
        /// Account parts are strings rather than numbers, so leading zeros survive exactly as
        /// entered. Column width is 50.
        /// </summary>
        [AXBindable("PlatebniPredcisli"), Size(50)]
        public string PlatebniPredcisli { get { return GetMemberValue(ref _PlatebniPredcisli, value => PlatebniPredcisli = value); } set { SetMemberValue(value, ref _PlatebniPredcisli, () => PlatebniPredcisli); } }
        #region Members

        string _PlatebniPredcisli;
        #endregion

        /// <summary>
        /// Width 100, twice the width of PlatebniPredcisli and PlatebniKodBanky, which surround it.
        /// </summary>
        [AXBindable("PlatebniCisloUctu"), Size(100)]
        public string PlatebniCisloUctu { get { return GetMemberValue(ref _PlatebniCisloUctu, value => PlatebniCisloUctu = value); } set { SetMemberValue(value, ref _PlatebniCisloUctu, () => PlatebniCisloUctu); } }
        #region Members

        string _PlatebniCisloUctu;
        #endregion
        /// <summary>
        /// Text of width 50, stored next to the account number. This class does no lookup against
        /// any code list.
        /// </summary>
        [AXBindable("PlatebniKodBanky"), Size(50)]
        public string PlatebniKodBanky { get { return GetMemberValue(ref _PlatebniKodBanky, value => PlatebniKodBanky = value); } set { SetMemberValue(value, ref _PlatebniKodBanky, () => PlatebniKodBanky); } }
        #region Members

        string _PlatebniKodBanky;
        #endregion

        /// <summary>
        /// Text of width 50. Because it is stored as a string, a value such as 0012 keeps its
        /// leading zeros instead of becoming 12.
        /// </summary>
        [AXBindable("PlatebniSpecifickySymbol"), Size(50)]
        public string PlatebniSpecifickySymbol { get { return GetMemberValue(ref _PlatebniSpecifickySymbol, value => PlatebniSpecifickySymbol = value); } set { SetMemberValue(value, ref _PlatebniSpecifickySymbol, () => PlatebniSpecifickySymbol); } }
        #region Members

        string _PlatebniSpecifickySymbol;
        #endregion

        /// <summary>
        /// Text of width 100. This class applies no checksum or format validation on set.
        /// </summary>
        [AXBindable("PlatebniIBAN"), Size(100)]
        public string PlatebniIBAN { get { return GetMemberValue(ref _PlatebniIBAN, value => PlatebniIBAN = value); } set { SetMemberValue(value, ref _PlatebniIBAN, () => PlatebniIBAN); } }
        #region Members

        string _PlatebniIBAN;
        #endregion
        /// <summary>
        /// Width 50. It is paired by name with PlatebniKodIDBanky, but the two are independent
        /// strings.
        /// </summary>
        [AXBindable("PlatebniTypIDBanky"), Size(50)]
        public string PlatebniTypIDBanky { get { return GetMemberValue(ref _PlatebniTypIDBanky, value => PlatebniTypIDBanky = value); } set { SetMemberValue(value, ref _PlatebniTypIDBanky, () => PlatebniTypIDBanky); } }
        #region Members

        string _PlatebniTypIDBanky;
        #endregion
        /// <summary>
        /// Width 100, twice that of PlatebniTypIDBanky.
        /// </summary>
        [AXBindable("PlatebniKodIDBanky"), Size(100)]
        public string PlatebniKodIDBanky { get { return GetMemberValue(ref _PlatebniKodIDBanky, value => PlatebniKodIDBanky = value); } set { SetMemberValue(value, ref _PlatebniKodIDBanky, () => PlatebniKodIDBanky); } }
        #region Members

        string _PlatebniKodIDBanky;

        #endregion

        /// <summary>
        /// Name text of width 255.
        /// </summary>
        [AXBindable("PlatebniNazevUctuPrijemce"), Size(255)]
        public string PlatebniNazevUctuPrijemce { get { return GetMemberValue(ref _PlatebniNazevUctuPrijemce, value => PlatebniNazevUctuPrijemce = value); } set { SetMemberValue(value, ref _PlatebniNazevUctuPrijemce, () => PlatebniNazevUctuPrijemce); } }
        #region Members

        string _PlatebniNazevUctuPrijemce;
        #endregion

        /// <summary>
        /// Name text of width 255, held in its own column separate from PlatebniNazevUctuPrijemce.
        /// </summary>
        [AXBindable("PlatebniNazevPeneznihoUstavu"), Size(255)]
        public string PlatebniNazevPeneznihoUstavu { get { return GetMemberValue(ref _PlatebniNazevPeneznihoUstavu, value => PlatebniNazevPeneznihoUstavu = value); } set { SetMemberValue(value, ref _PlatebniNazevPeneznihoUstavu, () => PlatebniNazevPeneznihoUstavu); } }
        #region Members

        string _PlatebniNazevPeneznihoUstavu;
        #endregion

        /// <summary>
        /// Width 100. This second account-number string is stored apart from PlatebniCisloUctu, so
        /// both can be filled at once without overwriting each other.
        /// </summary>
        [AXBindable("PlatebniCisloUctuZahranicniBanky"), Size(100)]
        public string PlatebniCisloUctuZahranicniBanky { get { return GetMemberValue(ref _PlatebniCisloUctuZahranicniBanky, value => PlatebniCisloUctuZahranicniBanky = value); } set { SetMemberValue(value, ref _PlatebniCisloUctuZahranicniBanky, () => PlatebniCisloUctuZahranicniBanky); } }
        #region Members

        string _PlatebniCisloUctuZahranicniBanky;
        #endregion
        /// <summary>
        /// The bank address group starts here, with these widths: street 255, the two number fields
        /// 50 each, town 255, PSC 50 and state 100.
        /// </summary>
        [AXBindable("PlatebniUliceBanky"), Size(255)]
        public string PlatebniUliceBanky { get { return GetMemberValue(ref _PlatebniUliceBanky, value => PlatebniUliceBanky = value); } set { SetMemberValue(value, ref _PlatebniUliceBanky, () => PlatebniUliceBanky); } }
        #region Members

        string _PlatebniUliceBanky;
        #endregion
        /// <summary>
        /// The house number is text of width 50, so values containing letters or slashes fit
        /// without conversion.
        /// </summary>
        [AXBindable("PlatebniCisloDomuBanky"), Size(50)]
        public string PlatebniCisloDomuBanky { get { return GetMemberValue(ref _PlatebniCisloDomuBanky, value => PlatebniCisloDomuBanky = value); } set { SetMemberValue(value, ref _PlatebniCisloDomuBanky, () => PlatebniCisloDomuBanky); } }
        #region Members

        string _PlatebniCisloDomuBanky;
        #endregion
        /// <summary>
        /// Second number field of the bank address, also text of width 50, independent of
        /// PlatebniCisloDomuBanky.
        /// </summary>
        [AXBindable("PlatebniCisloOrientacniBanky"), Size(50)]
        public string PlatebniCisloOrientacniBanky { get { return GetMemberValue(ref _PlatebniCisloOrientacniBanky, value => PlatebniCisloOrientacniBanky = value); } set { SetMemberValue(value, ref _PlatebniCisloOrientacniBanky, () => PlatebniCisloOrientacniBanky); } }
        #region Members

        string _PlatebniCisloOrientacniBanky;
        #endregion
        /// <summary>
        /// Town of the bank address, in a 255-character column.
        /// </summary>
        [AXBindable("PlatebniObecBanky"), Size(255)]
        public string PlatebniObecBanky { get { return GetMemberValue(ref _PlatebniObecBanky, value => PlatebniObecBanky = value); } set { SetMemberValue(value, ref _PlatebniObecBanky, () => PlatebniObecBanky); } }
        #region Members

        string _PlatebniObecBanky;
        #endregion

        /// <summary>
        /// PSC is held as text of width 50, so its spacing and leading zeros are preserved.
        /// </summary>
        [AXBindable("PlatebniPSCBanky"), Size(50)]
        public string PlatebniPSCBanky { get { return GetMemberValue(ref _PlatebniPSCBanky, value => PlatebniPSCBanky = value); } set { SetMemberValue(value, ref _PlatebniPSCBanky, () => PlatebniPSCBanky); } }
        #region Members

        string _PlatebniPSCBanky;
        #endregion
        /// <summary>
        /// The state is free text of width 100, not a reference to another persistent object.
        /// </summary>
        [AXBindable("PlatebniStatBanky"), Size(100)]
        public string PlatebniStatBanky { get { return GetMemberValue(ref _PlatebniStatBanky, value => PlatebniStatBanky = value); } set { SetMemberValue(value, ref _PlatebniStatBanky, () => PlatebniStatBanky); } }
        #region Members

        string _PlatebniStatBanky;
        #endregion
        /// <summary>
        /// The postal-order address group uses the same widths as the bank address group. It sits
        /// in separate columns, so filling one address never overwrites the other.
        /// </summary>
        [AXBindable("PlatebniUlicePoukazky"), Size(255)]
        public string PlatebniUlicePoukazky { get { return GetMemberValue(ref _PlatebniUlicePoukazky, value => PlatebniUlicePoukazky = value); } set { SetMemberValue(value, ref _PlatebniUlicePoukazky, () => PlatebniUlicePoukazky); } }
        #region Members

        string _PlatebniUlicePoukazky;
        #endregion
        /// <summary>
        /// House number of the postal-order address, text of width 50.
        /// </summary>
        [AXBindable("PlatebniCisloDomuPoukazky"), Size(50)]
        public string PlatebniCisloDomuPoukazky { get { return GetMemberValue(ref _PlatebniCisloDomuPoukazky, value => PlatebniCisloDomuPoukazky = value); } set { SetMemberValue(value, ref _PlatebniCisloDomuPoukazky, () => PlatebniCisloDomuPoukazky); } }
        #region Members

        string _PlatebniCisloDomuPoukazky;
        #endregion
        /// <summary>
        /// Second number field of the postal-order address, width 50.
        /// </summary>
        [AXBindable("PlatebniCisloOrientacniPoukazky"), Size(50)]
        public string PlatebniCisloOrientacniPoukazky { get { return GetMemberValue(ref _PlatebniCisloOrientacniPoukazky, value => PlatebniCisloOrientacniPoukazky = value); } set { SetMemberValue(value, ref _PlatebniCisloOrientacniPoukazky, () => PlatebniCisloOrientacniPoukazky); } }
        #region Members

        string _PlatebniCisloOrientacniPoukazky;
        #endregion
        /// <summary>
        /// Town of the postal-order address, width 255.
        /// </summary>
        [AXBindable("PlatebniObecPoukazky"), Size(255)]
        public string PlatebniObecPoukazky { get { return GetMemberValue(ref _PlatebniObecPoukazky, value => PlatebniObecPoukazky = value); } set { SetMemberValue(value, ref _PlatebniObecPoukazky, () => PlatebniObecPoukazky); } }
        #region Members

        string _PlatebniObecPoukazky;
        #endregion

        /// <summary>
        /// Last member of the AXBindable block. After it, the accessors switch to direct
        /// SetPropertyValue calls.
        /// </summary>
        [AXBindable("PlatebniPSCPoukazky"), Size(50)]
        public string PlatebniPSCPoukazky { get { return GetMemberValue(ref _PlatebniPSCPoukazky, value => PlatebniPSCPoukazky = value); } set { SetMemberValue(value, ref _PlatebniPSCPoukazky, () => PlatebniPSCPoukazky); } }
        #region Members

        string _PlatebniPSCPoukazky;
        #endregion

        #region OPP

        /// <summary>
        /// From here to the end, every property drops AXBindable and calls XPO's SetPropertyValue
        /// directly, with a getter that simply returns the field. These members therefore have no
        /// bound string name, and changes made through their setters mark the object modified for
        /// the next commit.
        /// </summary>
        public DateTime? OPP_D_DatumNastupuNaOtcovskouDne { get { return _OPP_D_DatumNastupuNaOtcovskouDne; } set { SetPropertyValue(nameof(OPP_D_DatumNastupuNaOtcovskouDne), ref _OPP_D_DatumNastupuNaOtcovskouDne, value); } }
        #region Members

        DateTime? _OPP_D_DatumNastupuNaOtcovskouDne;
        #endregion

        /// <summary>
        /// The OPP_D person data uses width 100 for name text. This member and the surname,
        /// RodneCislo and birth-date members that follow are separate columns, and no check makes
        /// them agree.
        /// </summary>
        [Size(100)]
        public string OPP_D_JmenoDitete { get { return _OPP_D_JmenoDitete; } set { SetPropertyValue(nameof(OPP_D_JmenoDitete), ref _OPP_D_JmenoDitete, value); } }
        #region Members

        string _OPP_D_JmenoDitete;
        #endregion

        /// <summary>
        /// Width 100, stored separately from OPP_D_JmenoDitete.
        /// </summary>
        [Size(100)]
        public string OPP_D_PrijmeniDitete { get { return _OPP_D_PrijmeniDitete; } set { SetPropertyValue(nameof(OPP_D_PrijmeniDitete), ref _OPP_D_PrijmeniDitete, value); } }
        #region Members

        string _OPP_D_PrijmeniDitete;
        #endregion

        /// <summary>
        /// Column width 11. The setter does not shorten longer input, so whether an over-long value
        /// is accepted is decided at commit time.
        /// </summary>
        [Size(11)]
        public string OPP_D_RodneCisloDitete { get { return _OPP_D_RodneCisloDitete; } set { SetPropertyValue(nameof(OPP_D_RodneCisloDitete), ref _OPP_D_RodneCisloDitete, value); } }
        #region Members

        string _OPP_D_RodneCisloDitete;
        #endregion

        /// <summary>
        /// Stored independently of OPP_D_RodneCisloDitete. Nothing here derives this date from the
        /// other field or compares the two.
        /// </summary>
        public DateTime? OPP_D_DatumNarozeniDitete { get { return _OPP_D_DatumNarozeniDitete; } set { SetPropertyValue(nameof(OPP_D_DatumNarozeniDitete), ref _OPP_D_DatumNarozeniDitete, value); } }
        #region Members

        DateTime? _OPP_D_DatumNarozeniDitete;
        #endregion

        /// <summary>
        /// An int code rather than an enum, so the setter accepts any int, and a new object starts
        /// at 0.
        /// </summary>
        public int OPP_D_DuvodOPP { get { return _OPP_D_DuvodOPP; } set { SetPropertyValue(nameof(OPP_D_DuvodOPP), ref _OPP_D_DuvodOPP, value); } }
        #region Members
        int _OPP_D_DuvodOPP;
        #endregion

        /// <summary>
        /// bool? gives three states: null for not answered, plus true and false. A new object
        /// starts at null, which is stored as a database NULL.
        /// </summary>
        public bool? OPP_E_MelNaplanovaneSmeny { get { return _OPP_E_MelNaplanovaneSmeny; } set { SetPropertyValue(nameof(OPP_E_MelNaplanovaneSmeny), ref _OPP_E_MelNaplanovaneSmeny, value); } }
        #region Members

        bool? _OPP_E_MelNaplanovaneSmeny;
        #endregion

        /// <summary>
        /// Three-state answer like OPP_E_MelNaplanovaneSmeny. Nothing ties its value to that
        /// member, so it can be true while the other is null or false.
        /// </summary>
        public bool? OPP_E_OdpracovalVsechnyNaplanovaneSmeny { get { return _OPP_E_OdpracovalVsechnyNaplanovaneSmeny; } set { SetPropertyValue(nameof(OPP_E_OdpracovalVsechnyNaplanovaneSmeny), ref _OPP_E_OdpracovalVsechnyNaplanovaneSmeny, value); } }
        #region Members

        bool? _OPP_E_OdpracovalVsechnyNaplanovaneSmeny;
        #endregion

        /// <summary>
        /// First of eight numbered date slots, OPP_E_PracovalVeDnech1 to 8, each a separate
        /// nullable column. A caller with three dates fills slots 1 to 3 and leaves 4 to 8 null;
        /// nothing here sorts the dates or requires the slots to be filled in order.
        /// </summary>
        public DateTime? OPP_E_PracovalVeDnech1 { get { return _OPP_E_PracovalVeDnech1; } set { SetPropertyValue(nameof(OPP_E_PracovalVeDnech1), ref _OPP_E_PracovalVeDnech1, value); } }
        #region Members

        DateTime? _OPP_E_PracovalVeDnech1;
        #endregion

        /// <summary>
        /// Second slot. It may be set even when the first is null.
        /// </summary>
        public DateTime? OPP_E_PracovalVeDnech2 { get { return _OPP_E_PracovalVeDnech2; } set { SetPropertyValue(nameof(OPP_E_PracovalVeDnech2), ref _OPP_E_PracovalVeDnech2, value); } }
        #region Members

        DateTime? _OPP_E_PracovalVeDnech2;
        #endregion

        /// <summary>
        /// Third slot, independent of the others.
        /// </summary>
        public DateTime? OPP_E_PracovalVeDnech3 { get { return _OPP_E_PracovalVeDnech3; } set { SetPropertyValue(nameof(OPP_E_PracovalVeDnech3), ref _OPP_E_PracovalVeDnech3, value); } }
        #region Members

        DateTime? _OPP_E_PracovalVeDnech3;
        #endregion

        /// <summary>
        /// Fourth slot.
        /// </summary>
        public DateTime? OPP_E_PracovalVeDnech4 { get { return _OPP_E_PracovalVeDnech4; } set { SetPropertyValue(nameof(OPP_E_PracovalVeDnech4), ref _OPP_E_PracovalVeDnech4, value); } }
        #region Members

        DateTime? _OPP_E_PracovalVeDnech4;
        #endregion

        /// <summary>
        /// Fifth slot.
        /// </summary>
        public DateTime? OPP_E_PracovalVeDnech5 { get { return _OPP_E_PracovalVeDnech5; } set { SetPropertyValue(nameof(OPP_E_PracovalVeDnech5), ref _OPP_E_PracovalVeDnech5, value); } }
        #region Members

        DateTime? _OPP_E_PracovalVeDnech5;
        #endregion

        /// <summary>
        /// Sixth slot.
        /// </summary>
        public DateTime? OPP_E_PracovalVeDnech6 { get { return _OPP_E_PracovalVeDnech6; } set { SetPropertyValue(nameof(OPP_E_PracovalVeDnech6), ref _OPP_E_PracovalVeDnech6, value); } }
        #region Members

        DateTime? _OPP_E_PracovalVeDnech6;
        #endregion

        /// <summary>
        /// Seventh slot.
        /// </summary>
        public DateTime? OPP_E_PracovalVeDnech7 { get { return _OPP_E_PracovalVeDnech7; } set { SetPropertyValue(nameof(OPP_E_PracovalVeDnech7), ref _OPP_E_PracovalVeDnech7, value); } }
        #region Members

        DateTime? _OPP_E_PracovalVeDnech7;
        #endregion

        /// <summary>
        /// Eighth and last slot. A ninth date has no column in this class.
        /// </summary>
        public DateTime? OPP_E_PracovalVeDnech8 { get { return _OPP_E_PracovalVeDnech8; } set { SetPropertyValue(nameof(OPP_E_PracovalVeDnech8), ref _OPP_E_PracovalVeDnech8, value); } }
        #region Members

        DateTime? _OPP_E_PracovalVeDnech8;
        #endregion
        /// <summary>
        /// Nullable date stored after the eight slots, with no comparison against them.
        /// </summary>
        public DateTime? OPP_E_OpetovneZahajilPraci { get { return _OPP_E_OpetovneZahajilPraci; } set { SetPropertyValue(nameof(OPP_E_OpetovneZahajilPraci), ref _OPP_E_OpetovneZahajilPraci, value); } }
        #region Members

        DateTime? _OPP_E_OpetovneZahajilPraci;
        #endregion

        /// <summary>
        /// A decimal, not a date, although it sits beside date fields. It reads 0 until assigned.
        /// </summary>
        public decimal OPP_E_PosledniDenOdpracoval { get { return _OPP_E_PosledniDenOdpracoval; } set { SetPropertyValue(nameof(OPP_E_PosledniDenOdpracoval), ref _OPP_E_PosledniDenOdpracoval, value); } }
        #region Members

        decimal _OPP_E_PosledniDenOdpracoval;
        #endregion

        /// <summary>
        /// Decimal that reads 0 until assigned, stored independently of
        /// OPP_E_PosledniDenOdpracoval.
        /// </summary>
        public decimal OPP_E_PracovniDobaPosledniDen { get { return _OPP_E_PracovniDobaPosledniDen; } set { SetPropertyValue(nameof(OPP_E_PracovniDobaPosledniDen), ref _OPP_E_PracovniDobaPosledniDen, value); } }
        #region Members

        decimal _OPP_E_PracovniDobaPosledniDen;
        #endregion

        /// <summary>
        /// SizeAttribute.Unlimited maps this to an unbounded text column, unlike the fixed widths
        /// used above.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string OPP_E_DalsiSdeleni { get { return _OPP_E_DalsiSdeleni; } set { SetPropertyValue(nameof(OPP_E_DalsiSdeleni), ref _OPP_E_DalsiSdeleni, value); } }
        #region Members

        string _OPP_E_DalsiSdeleni;
        #endregion

        #endregion

        #region PPM

        /// <summary>
        /// The PPM section starts here with the same direct SetPropertyValue pattern. This nullable
        /// date starts as null.
        /// </summary>
        public DateTime? PPM_D_DatumNastupuNaPPMDne { get { return _PPM_D_DatumNastupuNaPPMDne; } set { SetPropertyValue(nameof(PPM_D_DatumNastupuNaPPMDne), ref _PPM_D_DatumNastupuNaPPMDne, value); } }
        #region Members

        DateTime? _PPM_D_DatumNastupuNaPPMDne;
        #endregion

        /// <summary>
        /// Int code: default 0, and the setter accepts any int.
        /// </summary>
        public int PPM_D_DuvodyPPM { get { return _PPM_D_DuvodyPPM; } set { SetPropertyValue(nameof(PPM_D_DuvodyPPM), ref _PPM_D_DuvodyPPM, value); } }
        #region Members

        int _PPM_D_DuvodyPPM;
        #endregion

        /// <summary>
        /// Two children are held as two fixed sets of four members with suffixes 1 and 2. There is
        /// no collection, so a third child has no place in this class.
        /// </summary>
        [Size(100)]
        public string PPM_D_JmenoDitete1 { get { return _PPM_D_JmenoDitete1; } set { SetPropertyValue(nameof(PPM_D_JmenoDitete1), ref _PPM_D_JmenoDitete1, value); } }
        #region Members

        string _PPM_D_JmenoDitete1;
        #endregion

        /// <summary>
        /// Width 100.
        /// </summary>
        [Size(100)]
        public string PPM_D_PrijmeniDitete1 { get { return _PPM_D_PrijmeniDitete1; } set { SetPropertyValue(nameof(PPM_D_PrijmeniDitete1), ref _PPM_D_PrijmeniDitete1, value); } }
        #region Members

        string _PPM_D_PrijmeniDitete1;
        #endregion

        /// <summary>
        /// Column width 11, the same as the RodneCislo members in the other sections.
        /// </summary>
        [Size(11)]
        public string PPM_D_RodneCisloDitete1 { get { return _PPM_D_RodneCisloDitete1; } set { SetPropertyValue(nameof(PPM_D_RodneCisloDitete1), ref _PPM_D_RodneCisloDitete1, value); } }
        #region Members

        string _PPM_D_RodneCisloDitete1;
        #endregion

        /// <summary>
        /// Birth date for the first child set, null until assigned.
        /// </summary>
        public DateTime? PPM_D_DatumNarozeniDitete1 { get { return _PPM_D_DatumNarozeniDitete1; } set { SetPropertyValue(nameof(PPM_D_DatumNarozeniDitete1), ref _PPM_D_DatumNarozeniDitete1, value); } }
        #region Members

        DateTime? _PPM_D_DatumNarozeniDitete1;
        #endregion

        /// <summary>
        /// The second child set mirrors the first. Filling it does not require the first set to be
        /// filled.
        /// </summary>
        [Size(100)]
        public string PPM_D_JmenoDitete2 { get { return _PPM_D_JmenoDitete2; } set { SetPropertyValue(nameof(PPM_D_JmenoDitete2), ref _PPM_D_JmenoDitete2, value); } }
        #region Members

        string _PPM_D_JmenoDitete2;
        #endregion

        /// <summary>
        /// Width 100.
        /// </summary>
        [Size(100)]
        public string PPM_D_PrijmeniDitete2 { get { return _PPM_D_PrijmeniDitete2; } set { SetPropertyValue(nameof(PPM_D_PrijmeniDitete2), ref _PPM_D_PrijmeniDitete2, value); } }
        #region Members

        string _PPM_D_PrijmeniDitete2;
        #endregion

        /// <summary>
        /// Width 11.
        /// </summary>
        [Size(11)]
        public string PPM_D_RodneCisloDitete2 { get { return _PPM_D_RodneCisloDitete2; } set { SetPropertyValue(nameof(PPM_D_RodneCisloDitete2), ref _PPM_D_RodneCisloDitete2, value); } }
        #region Members

        string _PPM_D_RodneCisloDitete2;
        #endregion

        /// <summary>
        /// Nullable date for the second child set.
        /// </summary>
        public DateTime? PPM_D_DatumNarozeniDitete2 { get { return _PPM_D_DatumNarozeniDitete2; } set { SetPropertyValue(nameof(PPM_D_DatumNarozeniDitete2), ref _PPM_D_DatumNarozeniDitete2, value); } }
        #region Members

        DateTime? _PPM_D_DatumNarozeniDitete2;
        #endregion

        /// <summary>
        /// Unbounded text column.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string PPM_D_DalsiSdeleni { get { return _PPM_D_DalsiSdeleni; } set { SetPropertyValue(nameof(PPM_D_DalsiSdeleni), ref _PPM_D_DalsiSdeleni, value); } }
        #region Members

        string _PPM_D_DalsiSdeleni;
        #endregion

        #endregion
        #region DLO

        #region Sekce D
        /// <summary>
        /// DLO section, Sekce D. The person data repeats the width pattern of OPP and PPM: 100 for
        /// name text and 11 for the RodneCislo member.
        /// </summary>
        [Size(100)]
        public string DLO_D_PrijmeniOsetrovaneOsoby { get { return _DLO_D_PrijmeniOsetrovaneOsoby; } set { SetPropertyValue(nameof(DLO_D_PrijmeniOsetrovaneOsoby), ref _DLO_D_PrijmeniOsetrovaneOsoby, value); } }
        #region Members

        string _DLO_D_PrijmeniOsetrovaneOsoby;
        #endregion

        /// <summary>
        /// Width 100.
        /// </summary>
        [Size(100)]
        public string DLO_D_JmenoOsetrovaneOsoby { get { return _DLO_D_JmenoOsetrovaneOsoby; } set { SetPropertyValue(nameof(DLO_D_JmenoOsetrovaneOsoby), ref _DLO_D_JmenoOsetrovaneOsoby, value); } }
        #region Members

        string _DLO_D_JmenoOsetrovaneOsoby;
        #endregion

        /// <summary>
        /// Width 11, not shortened by the setter.
        /// </summary>
        [Size(11)]
        public string DLO_D_RodneCisloOsetrovaneOsoby { get { return _DLO_D_RodneCisloOsetrovaneOsoby; } set { SetPropertyValue(nameof(DLO_D_RodneCisloOsetrovaneOsoby), ref _DLO_D_RodneCisloOsetrovaneOsoby, value); } }
        #region Members

        string _DLO_D_RodneCisloOsetrovaneOsoby;
        #endregion

        /// <summary>
        /// Nullable date, independent of the RodneCislo text above.
        /// </summary>
        public DateTime? DLO_D_DatumNarozeniOsetrovaneOsoby { get { return _DLO_D_DatumNarozeniOsetrovaneOsoby; } set { SetPropertyValue(nameof(DLO_D_DatumNarozeniOsetrovaneOsoby), ref _DLO_D_DatumNarozeniOsetrovaneOsoby, value); } }
        #region Members

        DateTime? _DLO_D_DatumNarozeniOsetrovaneOsoby;
        #endregion

        /// <summary>
        /// Int code, default 0, with no enum restricting its range.
        /// </summary>
        public int DLO_D_VztahOsetrovaneOsobyKZamestnanci { get { return _DLO_D_VztahOsetrovaneOsobyKZamestnanci; } set { SetPropertyValue(nameof(DLO_D_VztahOsetrovaneOsobyKZamestnanci), ref _DLO_D_VztahOsetrovaneOsobyKZamestnanci, value); } }
        #region Members

        int _DLO_D_VztahOsetrovaneOsobyKZamestnanci;
        #endregion

        /// <summary>
        /// Three-state answer that is null until set.
        /// </summary>
        public bool? DLO_D_MaSpolecnouDomacnost { get { return _DLO_D_MaSpolecnouDomacnost; } set { SetPropertyValue(nameof(DLO_D_MaSpolecnouDomacnost), ref _DLO_D_MaSpolecnouDomacnost, value); } }
        #region Members

        bool? _DLO_D_MaSpolecnouDomacnost;
        #endregion

        /// <summary>
        /// Nullable period start. It is paired by name with DLO_D_VyplataDo, but neither is checked
        /// against the other.
        /// </summary>
        public DateTime? DLO_D_VyplataOd { get { return _DLO_D_VyplataOd; } set { SetPropertyValue(nameof(DLO_D_VyplataOd), ref _DLO_D_VyplataOd, value); } }
        #region Members

        DateTime? _DLO_D_VyplataOd;
        #endregion

        /// <summary>
        /// Nullable period end, independent of DLO_D_VyplataOd.
        /// </summary>
        public DateTime? DLO_D_VyplataDo { get { return _DLO_D_VyplataDo; } set { SetPropertyValue(nameof(DLO_D_VyplataDo), ref _DLO_D_VyplataDo, value); } }
        #region Members

        DateTime? _DLO_D_VyplataDo;
        #endregion

        /// <summary>
        /// Three-state flag. The ten Od/Do pairs below are stored whatever it holds.
        /// </summary>
        public bool? DLO_D_VykonavalPeciPoCelouDobu { get { return _DLO_D_VykonavalPeciPoCelouDobu; } set { SetPropertyValue(nameof(DLO_D_VykonavalPeciPoCelouDobu), ref _DLO_D_VykonavalPeciPoCelouDobu, value); } }
        #region Members

        bool? _DLO_D_VykonavalPeciPoCelouDobu;
        #endregion

        /// <summary>
        /// First of ten Od/Do pairs with suffixes 1 to 10, each date in its own nullable column.
        /// For two periods, a caller sets Od1, Do1, Od2 and Do2 and leaves the rest null; an
        /// eleventh period has no slot.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalOd1 { get { return _DLO_D_PeciVykonavalOd1; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalOd1), ref _DLO_D_PeciVykonavalOd1, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalOd1;
        #endregion

        /// <summary>
        /// Closes pair 1. It is not compared with DLO_D_PeciVykonavalOd1.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalDo1 { get { return _DLO_D_PeciVykonavalDo1; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalDo1), ref _DLO_D_PeciVykonavalDo1, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalDo1;
        #endregion

        /// <summary>
        /// Pair 2 start.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalOd2 { get { return _DLO_D_PeciVykonavalOd2; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalOd2), ref _DLO_D_PeciVykonavalOd2, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalOd2;
        #endregion

        /// <summary>
        /// Pair 2 end.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalDo2 { get { return _DLO_D_PeciVykonavalDo2; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalDo2), ref _DLO_D_PeciVykonavalDo2, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalDo2;
        #endregion

        /// <summary>
        /// Pair 3 start.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalOd3 { get { return _DLO_D_PeciVykonavalOd3; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalOd3), ref _DLO_D_PeciVykonavalOd3, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalOd3;
        #endregion

        /// <summary>
        /// Pair 3 end.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalDo3 { get { return _DLO_D_PeciVykonavalDo3; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalDo3), ref _DLO_D_PeciVykonavalDo3, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalDo3;
        #endregion

        /// <summary>
        /// Pair 4 start.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalOd4 { get { return _DLO_D_PeciVykonavalOd4; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalOd4), ref _DLO_D_PeciVykonavalOd4, value); } }

        #region Members

        DateTime? _DLO_D_PeciVykonavalOd4;
        #endregion

        /// <summary>
        /// Pair 4 end.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalDo4 { get { return _DLO_D_PeciVykonavalDo4; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalDo4), ref _DLO_D_PeciVykonavalDo4, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalDo4;
        #endregion

        /// <summary>
        /// Pair 5 start.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalOd5 { get { return _DLO_D_PeciVykonavalOd5; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalOd5), ref _DLO_D_PeciVykonavalOd5, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalOd5;
        #endregion

        /// <summary>
        /// Pair 5 end.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalDo5 { get { return _DLO_D_PeciVykonavalDo5; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalDo5), ref _DLO_D_PeciVykonavalDo5, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalDo5;
        #endregion

        /// <summary>
        /// Pair 6 start.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalOd6 { get { return _DLO_D_PeciVykonavalOd6; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalOd6), ref _DLO_D_PeciVykonavalOd6, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalOd6;
        #endregion

        /// <summary>
        /// Pair 6 end.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalDo6 { get { return _DLO_D_PeciVykonavalDo6; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalDo6), ref _DLO_D_PeciVykonavalDo6, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalDo6;
        #endregion

        /// <summary>
        /// Pair 7 start.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalOd7 { get { return _DLO_D_PeciVykonavalOd7; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalOd7), ref _DLO_D_PeciVykonavalOd7, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalOd7;
        #endregion

        /// <summary>
        /// Pair 7 end.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalDo7 { get { return _DLO_D_PeciVykonavalDo7; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalDo7), ref _DLO_D_PeciVykonavalDo7, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalDo7;
        #endregion

        /// <summary>
        /// Pair 8 start.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalOd8 { get { return _DLO_D_PeciVykonavalOd8; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalOd8), ref _DLO_D_PeciVykonavalOd8, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalOd8;
        #endregion

        /// <summary>
        /// Pair 8 end.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalDo8 { get { return _DLO_D_PeciVykonavalDo8; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalDo8), ref _DLO_D_PeciVykonavalDo8, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalDo8;
        #endregion

        /// <summary>
        /// Pair 9 start.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalOd9 { get { return _DLO_D_PeciVykonavalOd9; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalOd9), ref _DLO_D_PeciVykonavalOd9, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalOd9;
        #endregion

        /// <summary>
        /// Pair 9 end.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalDo9 { get { return _DLO_D_PeciVykonavalDo9; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalDo9), ref _DLO_D_PeciVykonavalDo9, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalDo9;
        #endregion

        /// <summary>
        /// Pair 10 start.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalOd10 { get { return _DLO_D_PeciVykonavalOd10; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalOd10), ref _DLO_D_PeciVykonavalOd10, value); } }
        #region Members

        DateTime? _DLO_D_PeciVykonavalOd10;
        #endregion

        /// <summary>
        /// Pair 10 end, which closes the fixed set of ten.
        /// </summary>
        public DateTime? DLO_D_PeciVykonavalDo10 { get { return _DLO_D_PeciVykonavalDo10; } set { SetPropertyValue(nameof(DLO_D_PeciVykonavalDo10), ref _DLO_D_PeciVykonavalDo10, value); } }
        #region Members
        DateTime? _DLO_D_PeciVykonavalDo10;
        #endregion

        #endregion

        #region Sekce D
        /// <summary>
        /// A second region also titled Sekce D. Region titles do not affect mapping, and its
        /// members keep the DLO_D_ prefix.
        /// </summary>
        public bool? DLO_D_JinaOsobaMaNarokNaPrispevek { get { return _DLO_D_JinaOsobaMaNarokNaPrispevek; } set { SetPropertyValue(nameof(DLO_D_JinaOsobaMaNarokNaPrispevek), ref _DLO_D_JinaOsobaMaNarokNaPrispevek, value); } }
        #region Members

        bool? _DLO_D_JinaOsobaMaNarokNaPrispevek;
        #endregion

        /// <summary>
        /// Three-state answer, independent of DLO_D_JinaOsobaMaNarokNaPrispevek.
        /// </summary>
        public bool? DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela { get { return _DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela; } set { SetPropertyValue(nameof(DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela), ref _DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela, value); } }
        #region Members

        bool? _DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela;
        #endregion

        /// <summary>
        /// Three-state answer that is null until set.
        /// </summary>
        public bool? DLO_D_BudeSeVPeciStridat { get { return _DLO_D_BudeSeVPeciStridat; } set { SetPropertyValue(nameof(DLO_D_BudeSeVPeciStridat), ref _DLO_D_BudeSeVPeciStridat, value); } }
        #region Members

        bool? _DLO_D_BudeSeVPeciStridat;
        #endregion
        #endregion

        #region Sekce E
        /// <summary>
        /// DLO Sekce E begins with a three-state flag. Its column name follows the property name
        /// exactly as spelled, so renaming the property renames the column that XPO expects.
        /// </summary>
        public bool? DLO_E_VPrupehuPbdobiVykonavalPraci { get { return _DLO_E_VPrupehuPbdobiVykonavalPraci; } set { SetPropertyValue(nameof(DLO_E_VPrupehuPbdobiVykonavalPraci), ref _DLO_E_VPrupehuPbdobiVykonavalPraci, value); } }
        #region Members

        bool? _DLO_E_VPrupehuPbdobiVykonavalPraci;
        #endregion

        /// <summary>
        /// First of six Od/Do pairs for DLO_E_RozvrhDobyVykonu. They are separate from the four
        /// DLO_E_VykonavalPraci pairs that follow, and each date is its own nullable column.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuOd1 { get { return _DLO_E_RozvrhDobyVykonuOd1; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuOd1), ref _DLO_E_RozvrhDobyVykonuOd1, value); } }
        #region Members

        DateTime? _DLO_E_RozvrhDobyVykonuOd1;
        #endregion

        /// <summary>
        /// Pair 1 end.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuDo1 { get { return _DLO_E_RozvrhDobyVykonuDo1; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuDo1), ref _DLO_E_RozvrhDobyVykonuDo1, value); } }
        #region Members

        DateTime? _DLO_E_RozvrhDobyVykonuDo1;
        #endregion

        /// <summary>
        /// Pair 2 start.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuOd2 { get { return _DLO_E_RozvrhDobyVykonuOd2; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuOd2), ref _DLO_E_RozvrhDobyVykonuOd2, value); } }
        #region Members

        DateTime? _DLO_E_RozvrhDobyVykonuOd2;

        #endregion

        /// <summary>
        /// Pair 2 end.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuDo2 { get { return _DLO_E_RozvrhDobyVykonuDo2; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuDo2), ref _DLO_E_RozvrhDobyVykonuDo2, value); } }

        #region Members

        DateTime? _DLO_E_RozvrhDobyVykonuDo2;

        #endregion

        /// <summary>
        /// Pair 3 start.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuOd3 { get { return _DLO_E_RozvrhDobyVykonuOd3; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuOd3), ref _DLO_E_RozvrhDobyVykonuOd3, value); } }
        #region Members
        DateTime? _DLO_E_RozvrhDobyVykonuOd3;
        #endregion

        /// <summary>
        /// Pair 3 end.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuDo3 { get { return _DLO_E_RozvrhDobyVykonuDo3; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuDo3), ref _DLO_E_RozvrhDobyVykonuDo3, value); } }
        #region Members
        DateTime? _DLO_E_RozvrhDobyVykonuDo3;
        #endregion

        /// <summary>
        /// Pair 4 start.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuOd4 { get { return _DLO_E_RozvrhDobyVykonuOd4; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuOd4), ref _DLO_E_RozvrhDobyVykonuOd4, value); } }
        #region Members
        DateTime? _DLO_E_RozvrhDobyVykonuOd4;
        #endregion

        /// <summary>
        /// Pair 4 end.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuDo4 { get { return _DLO_E_RozvrhDobyVykonuDo4; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuDo4), ref _DLO_E_RozvrhDobyVykonuDo4, value); } }
        #region Members

        DateTime? _DLO_E_RozvrhDobyVykonuDo4;
        #endregion

        /// <summary>
        /// Pair 5 start.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuOd5 { get { return _DLO_E_RozvrhDobyVykonuOd5; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuOd5), ref _DLO_E_RozvrhDobyVykonuOd5, value); } }
        #region Members

        DateTime? _DLO_E_RozvrhDobyVykonuOd5;
        #endregion

        /// <summary>
        /// Pair 5 end.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuDo5 { get { return _DLO_E_RozvrhDobyVykonuDo5; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuDo5), ref _DLO_E_RozvrhDobyVykonuDo5, value); } }
        #region Members
        DateTime? _DLO_E_RozvrhDobyVykonuDo5;
        #endregion

        /// <summary>
        /// Pair 6 start.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuOd6 { get { return _DLO_E_RozvrhDobyVykonuOd6; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuOd6), ref _DLO_E_RozvrhDobyVykonuOd6, value); } }
        #region Members

        DateTime? _DLO_E_RozvrhDobyVykonuOd6;
        #endregion

        /// <summary>
        /// Pair 6 end, which closes this set of six.
        /// </summary>
        public DateTime? DLO_E_RozvrhDobyVykonuDo6 { get { return _DLO_E_RozvrhDobyVykonuDo6; } set { SetPropertyValue(nameof(DLO_E_RozvrhDobyVykonuDo6), ref _DLO_E_RozvrhDobyVykonuDo6, value); } }
        #region Members

        DateTime? _DLO_E_RozvrhDobyVykonuDo6;
        #endregion

        /// <summary>
        /// First of four DLO_E_VykonavalPraci Od/Do pairs. A fifth period has no slot.
        /// </summary>
        public DateTime? DLO_E_VykonavalPraciOd1 { get { return _DLO_E_VykonavalPraciOd1; } set { SetPropertyValue(nameof(DLO_E_VykonavalPraciOd1), ref _DLO_E_VykonavalPraciOd1, value); } }
        #region Members
        DateTime? _DLO_E_VykonavalPraciOd1;
        #endregion

        /// <summary>
        /// Pair 1 end.
        /// </summary>
        public DateTime? DLO_E_VykonavalPraciDo1 { get { return _DLO_E_VykonavalPraciDo1; } set { SetPropertyValue(nameof(DLO_E_VykonavalPraciDo1), ref _DLO_E_VykonavalPraciDo1, value); } }
        #region Members

        DateTime? _DLO_E_VykonavalPraciDo1;
        #endregion

        /// <summary>
        /// Pair 2 start.
        /// </summary>
        public DateTime? DLO_E_VykonavalPraciOd2 { get { return _DLO_E_VykonavalPraciOd2; } set { SetPropertyValue(nameof(DLO_E_VykonavalPraciOd2), ref _DLO_E_VykonavalPraciOd2, value); } }
        #region Members
        DateTime? _DLO_E_VykonavalPraciOd2;

        #endregion

        /// <summary>
        /// Pair 2 end.
        /// </summary>
        public DateTime? DLO_E_VykonavalPraciDo2 { get { return _DLO_E_VykonavalPraciDo2; } set { SetPropertyValue(nameof(DLO_E_VykonavalPraciDo2), ref _DLO_E_VykonavalPraciDo2, value); } }

        #region Members

        DateTime? _DLO_E_VykonavalPraciDo2;

        #endregion

        /// <summary>
        /// Pair 3 start.
        /// </summary>
        public DateTime? DLO_E_VykonavalPraciOd3 { get { return _DLO_E_VykonavalPraciOd3; } set { SetPropertyValue(nameof(DLO_E_VykonavalPraciOd3), ref _DLO_E_VykonavalPraciOd3, value); } }
        #region Members

        DateTime? _DLO_E_VykonavalPraciOd3;
        #endregion

        /// <summary>
        /// Pair 3 end.
        /// </summary>
        public DateTime? DLO_E_VykonavalPraciDo3 { get { return _DLO_E_VykonavalPraciDo3; } set { SetPropertyValue(nameof(DLO_E_VykonavalPraciDo3), ref _DLO_E_VykonavalPraciDo3, value); } }
        #region Members
        DateTime? _DLO_E_VykonavalPraciDo3;
        #endregion

        /// <summary>
        /// Pair 4 start.
        /// </summary>
        public DateTime? DLO_E_VykonavalPraciOd4 { get { return _DLO_E_VykonavalPraciOd4; } set { SetPropertyValue(nameof(DLO_E_VykonavalPraciOd4), ref _DLO_E_VykonavalPraciOd4, value); } }
        #region Members
        DateTime? _DLO_E_VykonavalPraciOd4;
        #endregion

        /// <summary>
        /// Pair 4 end.
        /// </summary>
        public DateTime? DLO_E_VykonavalPraciDo4 { get { return _DLO_E_VykonavalPraciDo4; } set { SetPropertyValue(nameof(DLO_E_VykonavalPraciDo4), ref _DLO_E_VykonavalPraciDo4, value); } }
        #region Members
        DateTime? _DLO_E_VykonavalPraciDo4;
        #endregion

        /// <summary>
        /// Three-state flag. The two Od/Do pairs after it are stored regardless of its value.
        /// </summary>
        public bool? DLO_E_CerpalPracovniVolno { get { return _DLO_E_CerpalPracovniVolno; } set { SetPropertyValue(nameof(DLO_E_CerpalPracovniVolno), ref _DLO_E_CerpalPracovniVolno, value); } }
        #region Members

        bool? _DLO_E_CerpalPracovniVolno;
        #endregion

        /// <summary>
        /// First of only two DLO_E_CerpalPracovniVolno pairs.
        /// </summary>
        public DateTime? DLO_E_CerpalPracovniVolnoOd1 { get { return _DLO_E_CerpalPracovniVolnoOd1; } set { SetPropertyValue(nameof(DLO_E_CerpalPracovniVolnoOd1), ref _DLO_E_CerpalPracovniVolnoOd1, value); } }
        #region Members

        DateTime? _DLO_E_CerpalPracovniVolnoOd1;
        #endregion

        /// <summary>
        /// Pair 1 end.
        /// </summary>
        public DateTime? DLO_E_CerpalPracovniVolnoDo1 { get { return _DLO_E_CerpalPracovniVolnoDo1; } set { SetPropertyValue(nameof(DLO_E_CerpalPracovniVolnoDo1), ref _DLO_E_CerpalPracovniVolnoDo1, value); } }
        #region Members

        DateTime? _DLO_E_CerpalPracovniVolnoDo1;
        #endregion

        /// <summary>
        /// Pair 2 start.
        /// </summary>
        public DateTime? DLO_E_CerpalPracovniVolnoOd2 { get { return _DLO_E_CerpalPracovniVolnoOd2; } set { SetPropertyValue(nameof(DLO_E_CerpalPracovniVolnoOd2), ref _DLO_E_CerpalPracovniVolnoOd2, value); } }
        #region Members

        DateTime? _DLO_E_CerpalPracovniVolnoOd2;
        #endregion

        /// <summary>
        /// Pair 2 end.
        /// </summary>
        public DateTime? DLO_E_CerpalPracovniVolnoDo2 { get { return _DLO_E_CerpalPracovniVolnoDo2; } set { SetPropertyValue(nameof(DLO_E_CerpalPracovniVolnoDo2), ref _DLO_E_CerpalPracovniVolnoDo2, value); } }
        #region Members

        DateTime? _DLO_E_CerpalPracovniVolnoDo2;
        #endregion

        /// <summary>
        /// Nullable date, null until assigned.
        /// </summary>
        public DateTime? DLO_E_ZahajilVykonZamestnaniDne { get { return _DLO_E_ZahajilVykonZamestnaniDne; } set { SetPropertyValue(nameof(DLO_E_ZahajilVykonZamestnaniDne), ref _DLO_E_ZahajilVykonZamestnaniDne, value); } }
        #region Members

        DateTime? _DLO_E_ZahajilVykonZamestnaniDne;
        #endregion

        /// <summary>
        /// Decimal that reads 0 until assigned.
        /// </summary>
        public decimal DLO_E_PosledniDenOdpracovalHodin { get { return _DLO_E_PosledniDenOdpracovalHodin; } set { SetPropertyValue(nameof(DLO_E_PosledniDenOdpracovalHodin), ref _DLO_E_PosledniDenOdpracovalHodin, value); } }
        #region Members

        decimal _DLO_E_PosledniDenOdpracovalHodin;
        #endregion

        /// <summary>
        /// Decimal stored independently of DLO_E_PosledniDenOdpracovalHodin.
        /// </summary>
        public decimal DLO_E_DelkaSmenyPosledniDen { get { return _DLO_E_DelkaSmenyPosledniDen; } set { SetPropertyValue(nameof(DLO_E_DelkaSmenyPosledniDen), ref _DLO_E_DelkaSmenyPosledniDen, value); } }
        #region Members
        decimal _DLO_E_DelkaSmenyPosledniDen;
        #endregion

        /// <summary>
        /// Unbounded text column.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string DLO_E_DalsiSdeleni { get { return _DLO_E_DalsiSdeleni; } set { SetPropertyValue(nameof(DLO_E_DalsiSdeleni), ref _DLO_E_DalsiSdeleni, value); } }
        #region Members
        string _DLO_E_DalsiSdeleni;
        #endregion
        #endregion

        #endregion
        #region OSE

        #region Sekce D
        /// <summary>
        /// The OSE section starts with the only nullable enum member in the class. Unlike
        /// C_DruhDuchodu, it can be null before a value is chosen, and it is stored by numeric
        /// value with NULL allowed.
        /// </summary>
        public DuvodOSE? OSE_D_DuvodOSE { get { return _OSE_D_DuvodOSE; } set { SetPropertyValue(nameof(OSE_D_DuvodOSE), ref _OSE_D_DuvodOSE, value); } }
        #region Members

        DuvodOSE? _OSE_D_DuvodOSE;
        #endregion

        /// <summary>
        /// Width 150, a width no other member in the class uses.
        /// </summary>
        [Size(150)]
        public string OSE_D_NazevZarizeni { get { return _OSE_D_NazevZarizeni; } set { SetPropertyValue(nameof(OSE_D_NazevZarizeni), ref _OSE_D_NazevZarizeni, value); } }
        #region Members

        string _OSE_D_NazevZarizeni;
        #endregion

        /// <summary>
        /// Text of width 20.
        /// </summary>
        [Size(20)]
        public string OSE_D_ICZarizeni { get { return _OSE_D_ICZarizeni; } set { SetPropertyValue(nameof(OSE_D_ICZarizeni), ref _OSE_D_ICZarizeni, value); } }
        #region Members

        string _OSE_D_ICZarizeni;
        #endregion

        /// <summary>
        /// Width 100.
        /// </summary>
        [Size(100)]
        public string OSE_D_PrijmeniOsetrovaneOsoby { get { return _OSE_D_PrijmeniOsetrovaneOsoby; } set { SetPropertyValue(nameof(OSE_D_PrijmeniOsetrovaneOsoby), ref _OSE_D_PrijmeniOsetrovaneOsoby, value); } }
        #region Members

        string _OSE_D_PrijmeniOsetrovaneOsoby;
        #endregion

        /// <summary>
        /// Width 100.
        /// </summary>
        [Size(100)]
        public string OSE_D_JmenoOsetrovaneOsoby { get { return _OSE_D_JmenoOsetrovaneOsoby; } set { SetPropertyValue(nameof(OSE_D_JmenoOsetrovaneOsoby), ref _OSE_D_JmenoOsetrovaneOsoby, value); } }
        #region Members

        string _OSE_D_JmenoOsetrovaneOsoby;
        #endregion

        /// <summary>
        /// Width 11.
        /// </summary>
        [Size(11)]
        public string OSE_D_RodneCisloOsetrovaneOsoby { get { return _OSE_D_RodneCisloOsetrovaneOsoby; } set { SetPropertyValue(nameof(OSE_D_RodneCisloOsetrovaneOsoby), ref _OSE_D_RodneCisloOsetrovaneOsoby, value); } }
        #region Members

        string _OSE_D_RodneCisloOsetrovaneOsoby;
        #endregion

        /// <summary>
        /// Nullable date, independent of the RodneCislo text.
        /// </summary>
        public DateTime? OSE_D_DatumNarozeniOsetrovaneOsoby { get { return _OSE_D_DatumNarozeniOsetrovaneOsoby; } set { SetPropertyValue(nameof(OSE_D_DatumNarozeniOsetrovaneOsoby), ref _OSE_D_DatumNarozeniOsetrovaneOsoby, value); } }
        #region Members

        DateTime? _OSE_D_DatumNarozeniOsetrovaneOsoby;
        #endregion

        /// <summary>
        /// Int code, default 0.
        /// </summary>
        public int OSE_D_VztahOsetrovaneOsobyKZamestnanci { get { return _OSE_D_VztahOsetrovaneOsobyKZamestnanci; } set { SetPropertyValue(nameof(OSE_D_VztahOsetrovaneOsobyKZamestnanci), ref _OSE_D_VztahOsetrovaneOsobyKZamestnanci, value); } }
        #region Members

        int _OSE_D_VztahOsetrovaneOsobyKZamestnanci;
        #endregion

        /// <summary>
        /// Three-state answer.
        /// </summary>
        public bool? OSE_D_MaSpolecnouDomacnost { get { return _OSE_D_MaSpolecnouDomacnost; } set { SetPropertyValue(nameof(OSE_D_MaSpolecnouDomacnost), ref _OSE_D_MaSpolecnouDomacnost, value); } }
        #region Members

        bool? _OSE_D_MaSpolecnouDomacnost;
        #endregion

        /// <summary>
        /// Three-state answer that is null until set.
        /// </summary>
        public bool? OSE_D_JeNeniOsamely { get { return _OSE_D_JeNeniOsamely; } set { SetPropertyValue(nameof(OSE_D_JeNeniOsamely), ref _OSE_D_JeNeniOsamely, value); } }
        #region Members

        bool? _OSE_D_JeNeniOsamely;
        #endregion

        /// <summary>
        /// Three-state answer, stored on its own.
        /// </summary>
        public bool? OSE_D_MaNemaVPeciDiteDo16Let { get { return _OSE_D_MaNemaVPeciDiteDo16Let; } set { SetPropertyValue(nameof(OSE_D_MaNemaVPeciDiteDo16Let), ref _OSE_D_MaNemaVPeciDiteDo16Let, value); } }
        #region Members
        bool? _OSE_D_MaNemaVPeciDiteDo16Let;
        #endregion

        /// <summary>
        /// Nullable period start, not compared with OSE_D_VyplataDo.
        /// </summary>
        public DateTime? OSE_D_VyplataOd { get { return _OSE_D_VyplataOd; } set { SetPropertyValue(nameof(OSE_D_VyplataOd), ref _OSE_D_VyplataOd, value); } }
        #region Members

        DateTime? _OSE_D_VyplataOd;
        #endregion

        /// <summary>
        /// Nullable period end.
        /// </summary>
        public DateTime? OSE_D_VyplataDo { get { return _OSE_D_VyplataDo; } set { SetPropertyValue(nameof(OSE_D_VyplataDo), ref _OSE_D_VyplataDo, value); } }
        #region Members

        DateTime? _OSE_D_VyplataDo;
        #endregion

        /// <summary>
        /// Three-state flag. The ten pairs below do not depend on it.
        /// </summary>
        public bool? OSE_D_VykonavalPeciPoCelouDobu { get { return _OSE_D_VykonavalPeciPoCelouDobu; } set { SetPropertyValue(nameof(OSE_D_VykonavalPeciPoCelouDobu), ref _OSE_D_VykonavalPeciPoCelouDobu, value); } }
        #region Members

        bool? _OSE_D_VykonavalPeciPoCelouDobu;
        #endregion

        /// <summary>
        /// First of ten Od/Do pairs, like the DLO_D set but in separate OSE_D_ columns, so filling
        /// one set never touches the other.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalOd1 { get { return _OSE_D_PeciVykonavalOd1; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalOd1), ref _OSE_D_PeciVykonavalOd1, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalOd1;
        #endregion

        /// <summary>
        /// Pair 1 end.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalDo1 { get { return _OSE_D_PeciVykonavalDo1; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalDo1), ref _OSE_D_PeciVykonavalDo1, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalDo1;
        #endregion

        /// <summary>
        /// Pair 2 start.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalOd2 { get { return _OSE_D_PeciVykonavalOd2; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalOd2), ref _OSE_D_PeciVykonavalOd2, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalOd2;
        #endregion

        /// <summary>
        /// Pair 2 end.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalDo2 { get { return _OSE_D_PeciVykonavalDo2; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalDo2), ref _OSE_D_PeciVykonavalDo2, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalDo2;
        #endregion

        /// <summary>
        /// Pair 3 start.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalOd3 { get { return _OSE_D_PeciVykonavalOd3; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalOd3), ref _OSE_D_PeciVykonavalOd3, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalOd3;
        #endregion

        /// <summary>
        /// Pair 3 end.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalDo3 { get { return _OSE_D_PeciVykonavalDo3; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalDo3), ref _OSE_D_PeciVykonavalDo3, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalDo3;
        #endregion

        /// <summary>
        /// Pair 4 start.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalOd4 { get { return _OSE_D_PeciVykonavalOd4; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalOd4), ref _OSE_D_PeciVykonavalOd4, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalOd4;
        #endregion

        /// <summary>
        /// Pair 4 end.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalDo4 { get { return _OSE_D_PeciVykonavalDo4; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalDo4), ref _OSE_D_PeciVykonavalDo4, value); } }
        #region Members
        DateTime? _OSE_D_PeciVykonavalDo4;
        #endregion

        /// <summary>
        /// Pair 5 start.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalOd5 { get { return _OSE_D_PeciVykonavalOd5; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalOd5), ref _OSE_D_PeciVykonavalOd5, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalOd5;
        #endregion


        /// <summary>
        /// Pair 5 end.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalDo5 { get { return _OSE_D_PeciVykonavalDo5; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalDo5), ref _OSE_D_PeciVykonavalDo5, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalDo5;
        #endregion

        /// <summary>
        /// Pair 6 start.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalOd6 { get { return _OSE_D_PeciVykonavalOd6; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalOd6), ref _OSE_D_PeciVykonavalOd6, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalOd6;
        #endregion

        /// <summary>
        /// Pair 6 end.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalDo6 { get { return _OSE_D_PeciVykonavalDo6; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalDo6), ref _OSE_D_PeciVykonavalDo6, value); } }
        #region Members
        DateTime? _OSE_D_PeciVykonavalDo6;
        #endregion

        /// <summary>
        /// Pair 7 start.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalOd7 { get { return _OSE_D_PeciVykonavalOd7; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalOd7), ref _OSE_D_PeciVykonavalOd7, value); } }
        #region Members
        DateTime? _OSE_D_PeciVykonavalOd7;
        #endregion

        /// <summary>
        /// Pair 7 end.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalDo7 { get { return _OSE_D_PeciVykonavalDo7; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalDo7), ref _OSE_D_PeciVykonavalDo7, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalDo7;
        #endregion

        /// <summary>
        /// Pair 8 start.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalOd8 { get { return _OSE_D_PeciVykonavalOd8; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalOd8), ref _OSE_D_PeciVykonavalOd8, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalOd8;
        #endregion

        /// <summary>
        /// Pair 8 end.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalDo8 { get { return _OSE_D_PeciVykonavalDo8; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalDo8), ref _OSE_D_PeciVykonavalDo8, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalDo8;
        #endregion

        /// <summary>
        /// Pair 9 start.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalOd9 { get { return _OSE_D_PeciVykonavalOd9; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalOd9), ref _OSE_D_PeciVykonavalOd9, value); } }
        #region Members

        DateTime? _OSE_D_PeciVykonavalOd9;
        #endregion

        /// <summary>
        /// Pair 9 end.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalDo9 { get { return _OSE_D_PeciVykonavalDo9; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalDo9), ref _OSE_D_PeciVykonavalDo9, value); } }
        #region Members
        DateTime? _OSE_D_PeciVykonavalDo9;
        #endregion

        /// <summary>
        /// Pair 10 start.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalOd10 { get { return _OSE_D_PeciVykonavalOd10; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalOd10), ref _OSE_D_PeciVykonavalOd10, value); } }
        #region Members
        DateTime? _OSE_D_PeciVykonavalOd10;
        #endregion

        /// <summary>
        /// Pair 10 end, the last slot of this set.
        /// </summary>
        public DateTime? OSE_D_PeciVykonavalDo10 { get { return _OSE_D_PeciVykonavalDo10; } set { SetPropertyValue(nameof(OSE_D_PeciVykonavalDo10), ref _OSE_D_PeciVykonavalDo10, value); } }
        #region Members
        DateTime? _OSE_D_PeciVykonavalDo10;
        #endregion
        #endregion

        #region Sekce D
        /// <summary>
        /// A second region titled Sekce D inside the OSE block, holding three three-state answers.
        /// </summary>
        public bool? OSE_D_JinaOsobaMaNarokNaPrispevek { get { return _OSE_D_JinaOsobaMaNarokNaPrispevek; } set { SetPropertyValue(nameof(OSE_D_JinaOsobaMaNarokNaPrispevek), ref _OSE_D_JinaOsobaMaNarokNaPrispevek, value); } }
        #region Members

        bool? _OSE_D_JinaOsobaMaNarokNaPrispevek;
        #endregion

        /// <summary>
        /// Three-state answer, independent of the one above.
        /// </summary>
        public bool? OSE_D_JinaOsobaSNarokemNecerpaVolno { get { return _OSE_D_JinaOsobaSNarokemNecerpaVolno; } set { SetPropertyValue(nameof(OSE_D_JinaOsobaSNarokemNecerpaVolno), ref _OSE_D_JinaOsobaSNarokemNecerpaVolno, value); } }
        #region Members

        bool? _OSE_D_JinaOsobaSNarokemNecerpaVolno;
        #endregion

        /// <summary>
        /// Three-state answer.
        /// </summary>
        public bool? OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela { get { return _OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela; } set { SetPropertyValue(nameof(OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela), ref _OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela, value); } }
        #region Members

        bool? _OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela;
        #endregion
        #endregion

        #region Sekce E
        /// <summary>
        /// OSE Sekce E: two three-state answers followed by four Od/Do pairs.
        /// </summary>
        public bool? OSE_E_VPrupehuObdobiVykonavalPraci { get { return _OSE_E_VPrupehuObdobiVykonavalPraci; } set { SetPropertyValue(nameof(OSE_E_VPrupehuObdobiVykonavalPraci), ref _OSE_E_VPrupehuObdobiVykonavalPraci, value); } }
        #region Members

        bool? _OSE_E_VPrupehuObdobiVykonavalPraci;
        #endregion

        /// <summary>
        /// Three-state answer, not tied to OSE_E_VPrupehuObdobiVykonavalPraci.
        /// </summary>
        public bool? OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny { get { return _OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny; } set { SetPropertyValue(nameof(OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny), ref _OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny, value); } }
        #region Members

        bool? _OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny;
        #endregion

        /// <summary>
        /// First of four Od/Do pairs. A fifth period has no slot.
        /// </summary>
        public DateTime? OSE_E_VykonavalPraciOd1 { get { return _OSE_E_VykonavalPraciOd1; } set { SetPropertyValue(nameof(OSE_E_VykonavalPraciOd1), ref _OSE_E_VykonavalPraciOd1, value); } }
        #region Members

        DateTime? _OSE_E_VykonavalPraciOd1;
        #endregion

        /// <summary>
        /// Pair 1 end.
        /// </summary>
        public DateTime? OSE_E_VykonavalPraciDo1 { get { return _OSE_E_VykonavalPraciDo1; } set { SetPropertyValue(nameof(OSE_E_VykonavalPraciDo1), ref _OSE_E_VykonavalPraciDo1, value); } }
        #region Members

        DateTime? _OSE_E_VykonavalPraciDo1;
        #endregion

        /// <summary>
        /// Pair 2 start.
        /// </summary>
        public DateTime? OSE_E_VykonavalPraciOd2 { get { return _OSE_E_VykonavalPraciOd2; } set { SetPropertyValue(nameof(OSE_E_VykonavalPraciOd2), ref _OSE_E_VykonavalPraciOd2, value); } }
        #region Members

        DateTime? _OSE_E_VykonavalPraciOd2;
        #endregion

        /// <summary>
        /// Pair 2 end.
        /// </summary>
        public DateTime? OSE_E_VykonavalPraciDo2 { get { return _OSE_E_VykonavalPraciDo2; } set { SetPropertyValue(nameof(OSE_E_VykonavalPraciDo2), ref _OSE_E_VykonavalPraciDo2, value); } }
        #region Members

        DateTime? _OSE_E_VykonavalPraciDo2;
        #endregion
        /// <summary>
        /// Pair 3 start.
        /// </summary>
        public DateTime? OSE_E_VykonavalPraciOd3 { get { return _OSE_E_VykonavalPraciOd3; } set { SetPropertyValue(nameof(OSE_E_VykonavalPraciOd3), ref _OSE_E_VykonavalPraciOd3, value); } }
        #region Members

        DateTime? _OSE_E_VykonavalPraciOd3;
        #endregion

        /// <summary>
        /// Pair 3 end.
        /// </summary>
        public DateTime? OSE_E_VykonavalPraciDo3 { get { return _OSE_E_VykonavalPraciDo3; } set { SetPropertyValue(nameof(OSE_E_VykonavalPraciDo3), ref _OSE_E_VykonavalPraciDo3, value); } }
        #region Members

        DateTime? _OSE_E_VykonavalPraciDo3;
        #endregion

        /// <summary>
        /// Pair 4 start.
        /// </summary>
        public DateTime? OSE_E_VykonavalPraciOd4 { get { return _OSE_E_VykonavalPraciOd4; } set { SetPropertyValue(nameof(OSE_E_VykonavalPraciOd4), ref _OSE_E_VykonavalPraciOd4, value); } }
        #region Members

        DateTime? _OSE_E_VykonavalPraciOd4;
        #endregion

        /// <summary>
        /// Pair 4 end.
        /// </summary>
        public DateTime? OSE_E_VykonavalPraciDo4 { get { return _OSE_E_VykonavalPraciDo4; } set { SetPropertyValue(nameof(OSE_E_VykonavalPraciDo4), ref _OSE_E_VykonavalPraciDo4, value); } }
        #region Members

        DateTime? _OSE_E_VykonavalPraciDo4;
        #endregion
        /// <summary>
        /// Three-state answer. The two decimals after it are stored whatever it holds.
        /// </summary>
        public bool? OSE_E_PosledniDenTrvaniPotrebyPracoval { get { return _OSE_E_PosledniDenTrvaniPotrebyPracoval; } set { SetPropertyValue(nameof(OSE_E_PosledniDenTrvaniPotrebyPracoval), ref _OSE_E_PosledniDenTrvaniPotrebyPracoval, value); } }
        #region Members

        bool? _OSE_E_PosledniDenTrvaniPotrebyPracoval;
        #endregion

        /// <summary>
        /// Decimal that reads 0 until assigned.
        /// </summary>
        public decimal OSE_E_PosledniDenOdpracovalHodin { get { return _OSE_E_PosledniDenOdpracovalHodin; } set { SetPropertyValue(nameof(OSE_E_PosledniDenOdpracovalHodin), ref _OSE_E_PosledniDenOdpracovalHodin, value); } }
        #region Members

        decimal _OSE_E_PosledniDenOdpracovalHodin;
        #endregion

        /// <summary>
        /// Decimal stored independently of OSE_E_PosledniDenOdpracovalHodin.
        /// </summary>
        public decimal OSE_E_DelkaSmenyPosledniDen { get { return _OSE_E_DelkaSmenyPosledniDen; } set { SetPropertyValue(nameof(OSE_E_DelkaSmenyPosledniDen), ref _OSE_E_DelkaSmenyPosledniDen, value); } }
        #region Members
        decimal _OSE_E_DelkaSmenyPosledniDen;
        #endregion

        /// <summary>
        /// Unbounded text column.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string OSE_E_DalsiSdeleni { get { return _OSE_E_DalsiSdeleni; } set { SetPropertyValue(nameof(OSE_E_DalsiSdeleni), ref _OSE_E_DalsiSdeleni, value); } }
        #region Members
        /// <summary>
        /// Last backing field of the class, reached only through OSE_E_DalsiSdeleni.
        /// </summary>
        string _OSE_E_DalsiSdeleni;
        #endregion
        #endregion

        #endregion
    }

}
