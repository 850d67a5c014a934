/*
 * Persistent handover protocol for a loan. It records the date, a free-text note, the lending-side
 * person, the customer with its receiving person and contact details, and its rows in a
 * collection. The contact email also serves as the e-mail recipient for the protocol. A rights
 * proxy locks Zapujcka and Odberatel once either is set, and leaves the base rights on every other
 * property.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Protokol předání")]
    public class ProtokolPredaniZapujcky : DatovyObjekt
    {
        public ProtokolPredaniZapujcky(Session session) : base(session)
        {

        }


        /// <summary>
        /// This reference is plain, with no association attribute, unlike the Zapujcka link in
        /// DokladZapujcky.
        /// </summary>
        Zapujcka _Zapujcka;
        [AXBindable("Zápůjčka")]
        public Zapujcka Zapujcka
        {
            get { return GetMemberValue<Zapujcka>(nameof(Zapujcka), ref _Zapujcka); }
            set { SetMemberValue(nameof(Zapujcka), value, ref _Zapujcka); }
        }


        DateTime _Datum;
        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue<DateTime>(nameof(Datum), ref _Datum); }
            set { SetMemberValue(nameof(Datum), value, ref _Datum); }
        }


        string _Poznamka;
        [AXBindable("Poznámka")]
        [Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get { return GetMemberValue<string>(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }


        Osoba _OsobaPujcovny;
        [AXBindable("Předávající")]
        public Osoba OsobaPujcovny
        {
            get { return GetMemberValue<Osoba>(nameof(OsobaPujcovny), ref _OsobaPujcovny); }
            set { SetMemberValue(nameof(OsobaPujcovny), value, ref _OsobaPujcovny); }
        }


        Subjekt _Odberatel;
        [AXBindable("Odběratel")]
        public Subjekt Odberatel
        {
            get { return GetMemberValue<Subjekt>(nameof(Odberatel), ref _Odberatel); }
            set { SetMemberValue(nameof(Odberatel), value, ref _Odberatel); }
        }


        /// <summary>
        /// The receiving person is kept both as an Osoba reference and as a plain name in
        /// JmenoOsobyOdberatele. The short description uses the name, not the reference.
        /// </summary>
        Osoba _OsobaOdberatele;
        [AXBindable("Přebírající osoba")]
        public Osoba OsobaOdberatele
        {
            get { return GetMemberValue<Osoba>(nameof(OsobaOdberatele), ref _OsobaOdberatele); }
            set { SetMemberValue(nameof(OsobaOdberatele), value, ref _OsobaOdberatele); }
        }


        string _JmenoOsobyOdberatele;
        [AXBindable("Jméno přebírající osoby")]
        public string JmenoOsobyOdberatele
        {
            get { return GetMemberValue<string>(nameof(JmenoOsobyOdberatele), ref _JmenoOsobyOdberatele); }
            set { SetMemberValue(nameof(JmenoOsobyOdberatele), value, ref _JmenoOsobyOdberatele); }
        }


        /// <summary>
        /// DejPrijemceEmailu returns this value, so whatever is stored here is the address the
        /// protocol is sent to.
        /// </summary>
        string _KontaktniEmail;
        [AXBindable("Kontaktní email")]
        public string KontaktniEmail
        {
            get { return GetMemberValue<string>(nameof(KontaktniEmail), ref _KontaktniEmail); }
            set { SetMemberValue(nameof(KontaktniEmail), value, ref _KontaktniEmail); }
        }


        bool _AutomatickyOdeslatEmailem;
        [AXBindable("Protokol půjčovny aut.odesl.emailem")]
        public bool AutomatickyOdeslatEmailem
        {
            get { return GetMemberValue<bool>(nameof(AutomatickyOdeslatEmailem), ref _AutomatickyOdeslatEmailem); }
            set { SetMemberValue(nameof(AutomatickyOdeslatEmailem), value, ref _AutomatickyOdeslatEmailem); }
        }


        string _KontaktniTelefon;
        [AXBindable("Kontaktní telefon")]
        public string KontaktniTelefon
        {
            get { return GetMemberValue<string>(nameof(KontaktniTelefon), ref _KontaktniTelefon); }
            set { SetMemberValue(nameof(KontaktniTelefon), value, ref _KontaktniTelefon); }
        }


        /// <summary>
        /// Rows belong to this protocol through the "ProtokolPredani-Radky" association, and
        /// GetCollection returns that associated collection.
        /// </summary>
        [NeKopirovat]
        [Association("ProtokolPredani-Radky")]
        [AXBindable("Řádky")]
        [PevnaVazba]
        public XPCollection<RadekProtokoluPredani> Radky
        {
            get { return GetCollection<RadekProtokoluPredani>(nameof(Radky)); }
        }


        /// <summary>
        /// Datum is formatted by string interpolation in the current culture's default DateTime
        /// format, followed by the name. A null name leaves a trailing space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Datum} {JmenoOsobyOdberatele}";
        }


        public override string DejPrijemceEmailu()
        {
            return KontaktniEmail;
        }
    }


    [AXProxy(typeof(ProtokolPredaniZapujcky))]
    public class ProtokolPredaniZapujckyRights : PravaKDatum
    { 
        public ProtokolPredaniZapujckyRights(AXSpace dataSpace) : base(dataSpace)
        { 
        } 

        /// <summary>
        /// The base right is computed first and returned unchanged for any other data type or
        /// property.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            RightEnum rv = base.GetDataRightEnum(propertyName, data);

            if (data is ProtokolPredaniZapujcky protokol)
            { 
                // A call with a null propertyName never matches this test, so whole-object rights
                // stay as the base computed them.
                if ((propertyName == nameof(ProtokolPredaniZapujcky.Odberatel) || propertyName == nameof(ProtokolPredaniZapujcky.Zapujcka))
                     && (protokol.Zapujcka != null || protokol.Odberatel != null)) 
                { 
                    // odběratel ani zápůjčka se nesmí měnit, pokud je zápůjčka nebo odběratel už nastaven
                    return RightEnum.NoRight_Full; 
                } 
            }
             
            return rv; 
        } 
    }
}
