/*
 * Persistent return protocol for a loan, stored in an XPO session. It keeps references to the
 * loan, the customer and the people on both sides, plus copied text such as the handing-over
 * person's name and the contact details, and its return rows. Every scalar and reference property
 * reads and writes through the GetMemberValue and SetMemberValue helpers of DatovyObjekt. The
 * short description and email recipient are derived from these stored fields.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
 
namespace Alvilia.Aplikace
{
    [DataInfo("Protokol vrácení")]
    public class ProtokolVraceniZapujcky : DatovyObjekt
    {
        /// <summary>
        /// The object belongs to the given XPO session and is loaded and saved through it.
        /// </summary>
        public ProtokolVraceniZapujcky(Session session) : base(session) { }
 
        Zapujcka _Zapujcka;
        [AXBindable("Zápůjčka")]
        public Zapujcka Zapujcka
        {
            get { return GetMemberValue(ref _Zapujcka); }
            set { SetMemberValue(value, ref _Zapujcka); }
        }
 
        DateTime _Datum;
        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue(ref _Datum); }
            set { SetMemberValue(value, ref _Datum); }
        }
 
        string _Poznamka;
        /// <summary>
        /// Size Unlimited maps the note to an unbounded text column instead of XPO's default string
        /// length.
        /// </summary>
        [AXBindable("Poznámka"), Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get { return GetMemberValue(ref _Poznamka); }
            set { SetMemberValue(value, ref _Poznamka); }
        }
 
        Osoba _OsobaPujcovny;
        [AXBindable("Přebírající")]
        public Osoba OsobaPujcovny
        {
            get { return GetMemberValue(ref _OsobaPujcovny); }
            set { SetMemberValue(value, ref _OsobaPujcovny); }
        }
 
        Subjekt _Odberatel;
        [AXBindable("Odběratel")]
        public Subjekt Odberatel
        {
            get { return GetMemberValue(ref _Odberatel); }
            set { SetMemberValue(value, ref _Odberatel); }
        }
 
        Osoba _OsobaOdberatele;
        [AXBindable("Předávající osoba")]
        public Osoba OsobaOdberatele
        {
            get { return GetMemberValue(ref _OsobaOdberatele); }
            set { SetMemberValue(value, ref _OsobaOdberatele); }
        }
 
        string _JmenoOsobyOdberatele;
        /// <summary>
        /// Plain-text name kept alongside the OsobaOdberatele reference, so it can hold a name
        /// without a linked person.
        /// </summary>
        [AXBindable("Jméno předávající osoby")]
        public string JmenoOsobyOdberatele
        {
            get { return GetMemberValue(ref _JmenoOsobyOdberatele); }
            set { SetMemberValue(value, ref _JmenoOsobyOdberatele); }
        }
 
        // 06 > Email odběratele
        string _KontaktniEmail;
        [AXBindable("Kontaktní email")]
        public string KontaktniEmail
        {
            get { return GetMemberValue(ref _KontaktniEmail); }
            set { SetMemberValue(value, ref _KontaktniEmail); }      
        }
 
        bool _AutomatickyOdeslatEmailem;
        [AXBindable("Protokol půjčovny aut.odesl.emailem")]
        public bool AutomatickyOdeslatEmailem
        {
            get { return GetMemberValue(ref _AutomatickyOdeslatEmailem); }
            set { SetMemberValue(value, ref _AutomatickyOdeslatEmailem); }
        }
 
        string _KontaktniTelefon;
        [AXBindable("Kontaktní telefon")]
        public string KontaktniTelefon
        {
            get { return GetMemberValue(ref _KontaktniTelefon); }
            set { SetMemberValue(value, ref _KontaktniTelefon); }
        }
 
        /// <summary>
        /// This is the many side's owner of the ProtokolVraceni-Radky association; XPO pairs it
        /// with the row class's reference by that association name.
        /// </summary>
        [PevnaVazba(), NeKopirovat(), Association("ProtokolVraceni-Radky"), AXBindable("Řádky")]
        public XPCollection<RadekProtokoluVraceni> Radky { get { return GetCollection<RadekProtokoluVraceni>(nameof(Radky)); } }
 
        public override string DejKratkyPopis()
        {
            // Joins the date's default string form and the name with a space; a null name leaves
            // the date followed by a trailing space.
            return $"{Datum} {JmenoOsobyOdberatele}";
        }
 
        public override string DejPrijemceEmailu()
        {
            // Returns the stored contact email unchanged, which may be null or empty.
            return KontaktniEmail;
        }
    }
}
