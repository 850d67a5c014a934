/*
 * Persistent record of one purpose for processing personal data. It holds a code and name, a
 * free-text description, the legal basis and a validity period in years. It also has a yes/no flag
 * for each category of personal data, free-text fields for sensitive and other data, and whether
 * commercial offers may be sent. Each property keeps its value in a private field from the Fields
 * region, read and written only through GetMemberValue and SetMemberValue with that field passed
 * by reference. No property is derived from or checked against another.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Účel zpracování v systému
    /// ( v komunikaci s dodavateli a zákazníky )
    /// </summary>
    [DataInfo("Účel zpracování")]
    public class UcelZpracovaniUdaju : DatovyObjekt
    {
        /// <summary>
        /// XPO persistent objects are created inside a Session, which is handed on to the base
        /// class.
        /// </summary>
        public UcelZpracovaniUdaju(Session session)
            : base(session)
        {
        }
        /// <summary>
        /// Returns Nazev alone; Kod is not part of the short description.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }

        #region Fields
        /// <summary>
        /// Backing fields for the properties below. Each is only touched through the framework
        /// accessors and is never assigned directly in this class.
        /// </summary>
        private string _Kod;
        private string _Nazev;
        private string _Popis;
        /// <summary>
        /// Legal basis of the processing; its possible values are the members of
        /// PravniDuvodZpracovaniUdajuEnum.
        /// </summary>
        private PravniDuvodZpracovaniUdajuEnum _Duvod;
        /// <summary>
        /// Validity period in whole years as an int, with no unit conversion done here.
        /// </summary>
        private int _DobaPlatnosti;
        /// <summary>
        /// One flag per category of personal data, bound under captions phrased as yes/no
        /// questions. Nothing here initializes them, so a new object starts with false unless set
        /// elsewhere.
        /// </summary>
        private bool _UdajJmeno;
        private bool _UdajPostovniAdresa;
        private bool _UdajEmail;
        private bool _UdajTelefon;
        private bool _UdajeIcDic;
        private bool _UdajDatumNarozeni;
        private bool _UdajMistoNarozeni;
        private bool _UdajPohlavi;
        private bool _UdajRodneCislo;
        private bool _UdajCisloOP;
        private bool _UdajRodinnyStav;
        private bool _UdajVzdelani;
        private bool _UdajZdravotniStav;
        /// <summary>
        /// The two strings below hold free text for data not covered by the boolean categories.
        /// </summary>
        private string _CitliveUdaje;
        private string _JineUdaje;
        /// <summary>
        /// Independent of the data-category flags above.
        /// </summary>
        private bool _ZasilatNabidky;
        #endregion Fields

        #region Field Kod
        /// <summary>
        /// Kod carries no Size attribute, unlike TypSubjektu.Kod, so the XPO default string length
        /// applies.
        /// </summary>
        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }
        #endregion Field Kod

        #region Field Nazev
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }
        #endregion Field Nazev

        #region Field Popis
        /// <summary>
        /// Unlimited size lets the description be stored as a long text column instead of a
        /// default-length string.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        [AXBindable("Popis")]
        public string Popis
        {
            get { return GetMemberValue(nameof(Popis), ref _Popis); }
            set { SetMemberValue(nameof(Popis), value, ref _Popis); }
        }
        #endregion Field Popis        

        #region Field Duvod
        /// <summary>
        /// Stored as the enum value; a new record keeps the enum's default value until something
        /// assigns it.
        /// </summary>
        [AXBindable("Právní titul")]
        public PravniDuvodZpracovaniUdajuEnum Duvod
        {
            get { return GetMemberValue(nameof(Duvod), ref _Duvod); }
            set { SetMemberValue(nameof(Duvod), value, ref _Duvod); }
        }
        #endregion Field Duvod

        #region Field DobaPlatnosti
        /// <summary>
        /// A new record has 0 here, since nothing in this class assigns a starting value.
        /// </summary>
        [AXBindable("Platnost (roky)")]
        public int DobaPlatnosti
        {
            get { return GetMemberValue(nameof(DobaPlatnosti), ref _DobaPlatnosti); }
            set { SetMemberValue(nameof(DobaPlatnosti), value, ref _DobaPlatnosti); }
        }
        #endregion Field DobaPlatnosti

        #region Field UdajJmeno        
        /// <summary>
        /// The name handed to both accessors comes from nameof, so it stays in step with the
        /// property name; the same pattern holds for every flag below.
        /// </summary>
        [AXBindable("Jméno?")]
        public bool UdajJmeno
        {
            get { return GetMemberValue(nameof(UdajJmeno), ref _UdajJmeno); }
            set { SetMemberValue(nameof(UdajJmeno), value, ref _UdajJmeno); }
        }
        #endregion Field UdajJmeno

        #region Field UdajPostovniAdresa      
        [AXBindable("Poštovní adresy?")]
        public bool UdajPostovniAdresa
        {
            get { return GetMemberValue(nameof(UdajPostovniAdresa), ref _UdajPostovniAdresa); }
            set { SetMemberValue(nameof(UdajPostovniAdresa), value, ref _UdajPostovniAdresa); }
        }
        #endregion Field UdajPostovniAdresa

        #region Field UdajEmail
        [AXBindable("Emaily?")]
        public bool UdajEmail
        {
            get { return GetMemberValue(nameof(UdajEmail), ref _UdajEmail); }
            set { SetMemberValue(nameof(UdajEmail), value, ref _UdajEmail); }
        }
        #endregion Field UdajEmail

        #region Field UdajTelefon
        [AXBindable("Tel.čísla?")]
        public bool UdajTelefon
        {
            get { return GetMemberValue(nameof(UdajTelefon), ref _UdajTelefon); }
            set { SetMemberValue(nameof(UdajTelefon), value, ref _UdajTelefon); }
        }
        #endregion Field UdajTelefon

        #region Field UdajeIcDic
        /// <summary>
        /// The property name UdajeIcDic is used as it stands, both in nameof and as the stored
        /// member.
        /// </summary>
        [AXBindable("Ič/Dič?")]
        public bool UdajeIcDic
        {
            get { return GetMemberValue(nameof(UdajeIcDic), ref _UdajeIcDic); }
            set { SetMemberValue(nameof(UdajeIcDic), value, ref _UdajeIcDic); }
        }
        #endregion Field UdajeIcDic       

        #region Field UdajDatumNarozeni
        [AXBindable("Datum narození?")]
        public bool UdajDatumNarozeni
        {
            get { return GetMemberValue(nameof(UdajDatumNarozeni), ref _UdajDatumNarozeni); }
            set { SetMemberValue(nameof(UdajDatumNarozeni), value, ref _UdajDatumNarozeni); }
        }
        #endregion Field UdajDatumNarozeni

        #region Field UdajMistoNarozeni
        [AXBindable("Místo narozeni?")]
        public bool UdajMistoNarozeni
        {
            get { return GetMemberValue(nameof(UdajMistoNarozeni), ref _UdajMistoNarozeni); }
            set { SetMemberValue(nameof(UdajMistoNarozeni), value, ref _UdajMistoNarozeni); }
        }
        #endregion Field UdajMistoNarozeni

        #region Field UdajPohlavi
        [AXBindable("Pohlaví?")]
        public bool UdajPohlavi
        {
            get { return GetMemberValue(nameof(UdajPohlavi), ref _UdajPohlavi); }
            set { SetMemberValue(nameof(UdajPohlavi), value, ref _UdajPohlavi); }
        }
        #endregion Field UdajPohlavi

        #region Field UdajRodneCislo
        [AXBindable("Rodné číslo?")]
        public bool UdajRodneCislo
        {
            get { return GetMemberValue(nameof(UdajRodneCislo), ref _UdajRodneCislo); }
            set { SetMemberValue(nameof(UdajRodneCislo), value, ref _UdajRodneCislo); }
        }
        #endregion Field UdajRodneCislo

        #region Field UdajCisloOP
        [AXBindable("Číslo OP?")]
        public bool UdajCisloOP
        {
            get { return GetMemberValue(nameof(UdajCisloOP), ref _UdajCisloOP); }
            set { SetMemberValue(nameof(UdajCisloOP), value, ref _UdajCisloOP); }
        }
        #endregion Field UdajCisloOP

        #region Field UdajRodinnyStav
        [AXBindable("Rodinný stav?")]
        public bool UdajRodinnyStav
        {
            get { return GetMemberValue(nameof(UdajRodinnyStav), ref _UdajRodinnyStav); }
            set { SetMemberValue(nameof(UdajRodinnyStav), value, ref _UdajRodinnyStav); }
        }
        #endregion Field UdajRodinnyStav

        #region Field UdajVzdelani
        [AXBindable("Vzdělání?")]
        public bool UdajVzdelani
        {
            get { return GetMemberValue(nameof(UdajVzdelani), ref _UdajVzdelani); }
            set { SetMemberValue(nameof(UdajVzdelani), value, ref _UdajVzdelani); }
        }
        #endregion Field UdajVzdelani

        #region Field UdajZdravotniStav
        /// <summary>
        /// Health state is a flag like the others, and nothing in this class treats it differently
        /// from the remaining categories.
        /// </summary>
        [AXBindable("Zdravotní stav?")]
        public bool UdajZdravotniStav
        {
            get { return GetMemberValue(nameof(UdajZdravotniStav), ref _UdajZdravotniStav); }
            set { SetMemberValue(nameof(UdajZdravotniStav), value, ref _UdajZdravotniStav); }
        }

        #endregion Field UdajZdravotniStav

        #region Field CitliveUdaje
        /// <summary>
        /// Without a Size attribute this text is bound to the XPO default string length, unlike
        /// Popis; the same holds for JineUdaje.
        /// </summary>
        [AXBindable("Citlivé údaje")]
        public string CitliveUdaje
        {
            get { return GetMemberValue(nameof(CitliveUdaje), ref _CitliveUdaje); }
            set { SetMemberValue(nameof(CitliveUdaje), value, ref _CitliveUdaje); }
        }
        #endregion Field CitliveUdaje

        #region Field JineUdaje
        [AXBindable("Další údaje")]
        public string JineUdaje
        {
            get { return GetMemberValue(nameof(JineUdaje), ref _JineUdaje); }
            set { SetMemberValue(nameof(JineUdaje), value, ref _JineUdaje); }
        }
        #endregion Field JineUdaje

        #region Field ZasilatNabidky        
        /// <summary>
        /// Kept separate from the category flags. Per its caption, it records whether commercial
        /// offers are to be sent under this purpose.
        /// </summary>
        [AXBindable("Zasílat obchodní nabídky")]
        public bool ZasilatNabidky
        {
            get { return GetMemberValue(nameof(ZasilatNabidky), ref _ZasilatNabidky); }
            set { SetMemberValue(nameof(ZasilatNabidky), value, ref _ZasilatNabidky); }
        }
        #endregion Field ZasilatNabidky
    }
}
