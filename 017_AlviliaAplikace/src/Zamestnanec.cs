/*
 * Holds one employee record as a DevExpress XPO object, whose properties are read and written
 * through the base class's property store under their own names. Most values are plain stored
 * fields. Others are PersistentAlias expressions that pull data from the linked Osoba, from
 * Stredisko records, from UzaverkaMezd or from payroll groups. One-to-many associations hang the
 * yearly, monthly, quarterly and other child records off the employee. The in-memory Rok and Mesic
 * choose the period that AktualniMesicniUdaje, AktualniRocniUdaje and AktualniSlevy return, and
 * static members look up the employee linked to the logged-in user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace {

    /// <summary>
    /// Each name passed to GetPropertyValue and SetPropertyValue must equal the property's own
    /// name, because XPO keys stored values by that string; a mismatch reads or writes a different
    /// member.
    /// </summary>
    [DataInfo("Zaměstnanec")]
    [Sensitive]
    public class Zamestnanec : DatovyObjekt {

        /// <summary>
        /// XPO creates instances through this constructor when it loads rows, so the Session must
        /// reach the base class; objects created in code use it to join a session too.
        /// </summary>
        public Zamestnanec(DevExpress.Xpo.Session session) : base(session) { }
                
        /// <summary>
        /// Both ends of an XPO association must carry the same association name, so this string
        /// must match the attribute on the Osoba side exactly. Many aliases further down read
        /// through this reference.
        /// </summary>
        [AXBindable("Osobní údaje")]
        [Association("Osoba-Zamestanec")]
        public Osoba Osoba { 
            get { return GetPropertyValue<Osoba>("Osoba"); } 
            set { SetPropertyValue<Osoba>("Osoba", value); } 
        }

        /// <summary>
        /// Unlike the other stored properties, this one goes through GetMemberValue and
        /// SetMemberValue, and the setter call places the value before the name.
        /// </summary>
        [AXBindable("Práce")]
        public PolozkaPrace VychoziPrace { 
            get { return GetMemberValue<Alvilia.Aplikace.PolozkaPrace>("VychoziPrace"); } 
            set { SetMemberValue<Alvilia.Aplikace.PolozkaPrace>(value, "VychoziPrace"); } 
        }

        /// <summary>
        /// Read-only. The alias yields null when no Osoba is linked and otherwise the Osoba's
        /// Uzivatel, so callers must handle a null user. The getter evaluates the alias by its
        /// property name, which must stay equal to the name given here.
        /// </summary>
        [AXBindable("Uživatel")]
        [PersistentAlias("Iif(Osoba is not null,Osoba.Uzivatel,null)")]
        public Uzivatel Uzivatel { 
            get { return AXEvaluateAlias<Uzivatel>("Uzivatel", true, false); } 
        }

        /// <summary>
        /// Indexed adds a database index on this column without demanding unique values, so two
        /// employees may hold the same OsobniCislo.
        /// </summary>
        [AXBindable("Osobní číslo")]
        [FastLookup]
        [Indexed]
        public int OsobniCislo { 
            get { return GetPropertyValue<int>("OsobniCislo"); } 
            set { SetPropertyValue<int>("OsobniCislo", value); } 
        }

        [AXBindable("Začátek prac. poměru")]
        public System.DateTime DatumVzniku { 
            get { return GetPropertyValue<System.DateTime>("DatumVzniku"); } 
            set { SetPropertyValue<System.DateTime>("DatumVzniku", value); } 
        }

        /// <summary>
        /// DatumVzniku and DatumNastupu are non-nullable and read DateTime.MinValue until they are
        /// set. This date, by contrast, may stay empty.
        /// </summary>
        [AXBindable("Datum podpisu smlouvy")]
        public System.Nullable<System.DateTime> DatumPodpisuSmlouvy { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("DatumPodpisuSmlouvy"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("DatumPodpisuSmlouvy", value); } 
        }

        [AXBindable("Datum nástupu")]
        public System.DateTime DatumNastupu { 
            get { return GetPropertyValue<System.DateTime>("DatumNastupu"); } 
            set { SetPropertyValue<System.DateTime>("DatumNastupu", value); } 
        }

        /// <summary>
        /// This property carries its own Sensitive mark in addition to the one on the class.
        /// ThisStringDruhVydelecneCinnosti reads its Kod.
        /// </summary>
        [AXBindable("Pracovní poměr")]
        [Sensitive]
        public Alvilia.Aplikace.DruhVydelecneCinnosti VydelecnaCinnost { 
            get { return GetPropertyValue<Alvilia.Aplikace.DruhVydelecneCinnosti>("VydelecnaCinnost"); } 
            set { SetPropertyValue<Alvilia.Aplikace.DruhVydelecneCinnosti>("VydelecnaCinnost", value); } 
        }

        [AXBindable("Pořadí u dalšího PP")]
        public int PoradiCinnosti { 
            get { return GetPropertyValue<int>("PoradiCinnosti"); } 
            set { SetPropertyValue<int>("PoradiCinnosti", value); } 
        }

        /// <summary>
        /// Nullable(false) makes XPO map this flag to a NOT NULL column. A new object reads false
        /// here in any case, since that is the bool default. The same pattern applies to the three
        /// flags below and to NaDobuUrcitou.
        /// </summary>
        [AXBindable("Přihlášení DPP na ZP")]
        [Nullable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool PrihlaskaZP_DPP { 
            get { return GetPropertyValue<bool>("PrihlaskaZP_DPP"); } 
            set { SetPropertyValue<bool>("PrihlaskaZP_DPP", value); } 
        }

        [AXBindable("Odhlášení DPP ze ZP")]
        [Nullable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool OdhlaskaZP_DPP { 
            get { return GetPropertyValue<bool>("OdhlaskaZP_DPP"); } 
            set { SetPropertyValue<bool>("OdhlaskaZP_DPP", value); } 
        }

        [AXBindable("Přihlášení DPP na SP")]
        [Nullable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool PrihlaskaSP_DPP { 
            get { return GetPropertyValue<bool>("PrihlaskaSP_DPP"); } 
            set { SetPropertyValue<bool>("PrihlaskaSP_DPP", value); } 
        }

        [AXBindable("Odhlášení DPP z SP")]
        [Nullable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool OdhlaskaSP_DPP { 
            get { return GetPropertyValue<bool>("OdhlaskaSP_DPP"); } 
            set { SetPropertyValue<bool>("OdhlaskaSP_DPP", value); } 
        }

        /// <summary>
        /// Each of these four dates pairs with the flag of the same name above it. This class sets
        /// no link between a flag and its date, so either one can be filled without the other.
        /// </summary>
        [AXBindable("Datum přihlášení DPP na ZP")]
        public System.Nullable<System.DateTime> PrihlasenNaZP_DPP { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("PrihlasenNaZP_DPP"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("PrihlasenNaZP_DPP", value); } 
        }

        [AXBindable("Datum odhlášení DPP ze ZP")]
        public System.Nullable<System.DateTime> OdhlasenZeZP_DPP { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("OdhlasenZeZP_DPP"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("OdhlasenZeZP_DPP", value); } 
        }

        [AXBindable("Datum přihlášení DPP na SP")]
        public System.Nullable<System.DateTime> PrihlasenNaSP_DPP { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("PrihlasenNaSP_DPP"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("PrihlasenNaSP_DPP", value); } 
        }

        [AXBindable("Datum odhlášení DPP ze SP")]
        public System.Nullable<System.DateTime> OdhlasenZSP_DPP { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("OdhlasenZSP_DPP"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("OdhlasenZSP_DPP", value); } 
        }

        /// <summary>
        /// This is the one stored value behind both NaDobuUrcitou and NaDobuNeurcitou, because the
        /// latter only inverts it.
        /// </summary>
        [AXBindable("Na dobu určitou?")]
        [Nullable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool NaDobuUrcitou { 
            get { return GetPropertyValue<bool>("NaDobuUrcitou"); } 
            set { SetPropertyValue<bool>("NaDobuUrcitou", value); } 
        }

        /// <summary>
        /// Stores nothing of its own: the alias and the getter both negate NaDobuUrcitou, and the
        /// setter writes the inverse back, so setting this to true sets NaDobuUrcitou to false.
        /// Queries can filter on it because the alias gives XPO an expression to translate.
        /// </summary>
        [AXBindable("Na dobu neurčitou?")]
        [PersistentAlias("not NaDobuUrcitou")]
        public bool NaDobuNeurcitou { 
            get { return !(NaDobuUrcitou); } 
            set { NaDobuUrcitou = !value; } 
        }

        [AXBindable("Doba určitá do")]
        public System.Nullable<System.DateTime> DobaUrcitaDo { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("DobaUrcitaDo"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("DobaUrcitaDo", value); } 
        }

        [AXBindable("Zkušební doba do")]
        public System.Nullable<System.DateTime> ZkusebniDobaDo { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("ZkusebniDobaDo"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("ZkusebniDobaDo", value); } 
        }

        [AXBindable("Výpověď ke dni")]
        public System.Nullable<System.DateTime> VypovedKeDni { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("VypovedKeDni"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("VypovedKeDni", value); } 
        }

        [AXBindable("Společník?")]
        public bool Spolecnik { 
            get { return GetPropertyValue<bool>("Spolecnik"); } 
            set { SetPropertyValue<bool>("Spolecnik", value); } 
        }

        [AXBindable("Místo výkonu práce")]
        public Alvilia.Aplikace.MistoVykonuPrace MistoVykonuPrace { 
            get { return GetPropertyValue<Alvilia.Aplikace.MistoVykonuPrace>("MistoVykonuPrace"); } 
            set { SetPropertyValue<Alvilia.Aplikace.MistoVykonuPrace>("MistoVykonuPrace", value); } 
        }

        /// <summary>
        /// The spouse data is kept as free-text fields on the employee itself. This class applies
        /// no format or consistency checks to these strings.
        /// </summary>
        [AXBindable("Manželka jméno")]
        public string ManzelkaJmeno { 
            get { return GetPropertyValue<string>("ManzelkaJmeno"); } 
            set { SetPropertyValue<string>("ManzelkaJmeno", value); } 
        }

        [AXBindable("Manželka příjmení")]
        public string ManzelkaPrijmeni { 
            get { return GetPropertyValue<string>("ManzelkaPrijmeni"); } 
            set { SetPropertyValue<string>("ManzelkaPrijmeni", value); } 
        }

        [AXBindable("Manželka rodné číslo")]
        public string ManzelkaRodneCislo { 
            get { return GetPropertyValue<string>("ManzelkaRodneCislo"); } 
            set { SetPropertyValue<string>("ManzelkaRodneCislo", value); } 
        }

        [AXBindable("Manželka adresa")]
        public string ManzelkaAdresa { 
            get { return GetPropertyValue<string>("ManzelkaAdresa"); } 
            set { SetPropertyValue<string>("ManzelkaAdresa", value); } 
        }

        /// <summary>
        /// This flag and ManzelkaAdresa are stored independently; nothing here copies the
        /// employee's address into ManzelkaAdresa when the flag is set.
        /// </summary>
        [AXBindable("Manželka adresa stejná jako manžel")]
        public bool ManzelkaAdresaStejna { 
            get { return GetPropertyValue<bool>("ManzelkaAdresaStejna"); } 
            set { SetPropertyValue<bool>("ManzelkaAdresaStejna", value); } 
        }

        [AXBindable("Manželka zvýhodnění")]
        public bool ManzelkaZvyhodneni { 
            get { return GetPropertyValue<bool>("ManzelkaZvyhodneni"); } 
            set { SetPropertyValue<bool>("ManzelkaZvyhodneni", value); } 
        }

        [AXBindable("Vyživuje tytéž děti ve společné domácnosti")]
        public bool VyzivujeTytezDetiVeSpolecneDomacnosti { 
            get { return GetPropertyValue<bool>("VyzivujeTytezDetiVeSpolecneDomacnosti"); } 
            set { SetPropertyValue<bool>("VyzivujeTytezDetiVeSpolecneDomacnosti", value); } 
        }

        [AXBindable("Manželka název zamestnavatele")]
        public string ManzelkaNazevZamestnavatele { 
            get { return GetPropertyValue<string>("ManzelkaNazevZamestnavatele"); } 
            set { SetPropertyValue<string>("ManzelkaNazevZamestnavatele", value); } 
        }

        /// <summary>
        /// Read-only and derived by the alias. A non-empty first name gives first name, a space and
        /// surname, so first name A with surname B yields "A B". An empty or null first name gives
        /// only the surname. AXCalculated lists the two source properties.
        /// </summary>
        [AXBindable("Celé jméno manželky")]
        [PersistentAlias("Iif(Len(ManzelkaJmeno) > 0, ManzelkaJmeno + ' ' + ManzelkaPrijmeni, ManzelkaPrijmeni)")]
        [AXCalculated("ManzelkaJmeno", "ManzelkaPrijmeni")]
        public string ManzelkaCeleJmeno { 
            get { return AXEvaluateAlias<string>("ManzelkaCeleJmeno", true, false); } 
        }

        [AXBindable("Manželka adresa zamestnavatele")]
        public string ManzelkaAdresaZamestnavatele { 
            get { return GetPropertyValue<string>("ManzelkaAdresaZamestnavatele"); } 
            set { SetPropertyValue<string>("ManzelkaAdresaZamestnavatele", value); } 
        }

        [AXBindable("Profese")]
        public Alvilia.Aplikace.Profese Profese { 
            get { return GetPropertyValue<Alvilia.Aplikace.Profese>("Profese"); } 
            set { SetPropertyValue<Alvilia.Aplikace.Profese>("Profese", value); } 
        }

        [AXBindable("Funkce")]
        public string Funkce { 
            get { return GetPropertyValue<string>("Funkce"); } 
            set { SetPropertyValue<string>("Funkce", value); } 
        }

        [AXBindable("Typ práce")]
        public Alvilia.Aplikace.TypPrace TypPrace { 
            get { return GetPropertyValue<Alvilia.Aplikace.TypPrace>("TypPrace"); } 
            set { SetPropertyValue<Alvilia.Aplikace.TypPrace>("TypPrace", value); } 
        }

        [AXBindable("Klasifikace")]
        [DisplayName("Klasifikace zaměstnání")]
        public Alvilia.Aplikace.KlasifikaceZamestnani KlasifikaceZamestnani { 
            get { return GetPropertyValue<Alvilia.Aplikace.KlasifikaceZamestnani>("KlasifikaceZamestnani"); } 
            set { SetPropertyValue<Alvilia.Aplikace.KlasifikaceZamestnani>("KlasifikaceZamestnani", value); } 
        }

        [AXBindable("CZICSE")]
        [DisplayName("Kód CZICSE")]
        public Alvilia.Aplikace.CZICSE Kod_CZICSE { 
            get { return GetPropertyValue<Alvilia.Aplikace.CZICSE>("Kod_CZICSE"); } 
            set { SetPropertyValue<Alvilia.Aplikace.CZICSE>("Kod_CZICSE", value); } 
        }

        [AXBindable("CZISCO")]
        [DisplayName("Kód CZISCO")]
        public Alvilia.Aplikace.CZISCO Kod_CZISCO { 
            get { return GetPropertyValue<Alvilia.Aplikace.CZISCO>("Kod_CZISCO"); } 
            set { SetPropertyValue<Alvilia.Aplikace.CZISCO>("Kod_CZISCO", value); } 
        }

        [AXBindable("OborVZDkod")]
        public string OborVZDkod { 
            get { return GetPropertyValue<string>("OborVZDkod"); } 
            set { SetPropertyValue<string>("OborVZDkod", value); } 
        }

        /// <summary>
        /// The caption speaks of the exit date, while code and criteria must use the property name
        /// DatumUkonceni.
        /// </summary>
        [AXBindable("Datum výstupu")]
        public System.Nullable<System.DateTime> DatumUkonceni { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("DatumUkonceni"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("DatumUkonceni", value); } 
        }

        [AXBindable("DuvodUkonceniPP")]
        public Alvilia.Aplikace.DuvodUkonceniPracovnihoPomeru DuvodUkonceniPP { 
            get { return GetPropertyValue<Alvilia.Aplikace.DuvodUkonceniPracovnihoPomeru>("DuvodUkonceniPP"); } 
            set { SetPropertyValue<Alvilia.Aplikace.DuvodUkonceniPracovnihoPomeru>("DuvodUkonceniPP", value); } 
        }

        [AXBindable("Typ rozvržení pracovní doby")]
        public TypRozvrzeniPracovniDobyEnum TypRozvrzeniPracovniDoby { 
            get { return GetPropertyValue<TypRozvrzeniPracovniDobyEnum>("TypRozvrzeniPracovniDoby"); } 
            set { SetPropertyValue<TypRozvrzeniPracovniDobyEnum>("TypRozvrzeniPracovniDoby", value); } 
        }

        [AXBindable("Číslo boudy")]
        public int CisloBoudy { 
            get { return GetPropertyValue<int>("CisloBoudy"); } 
            set { SetPropertyValue<int>("CisloBoudy", value); } 
        }

        /// <summary>
        /// The association name must match the collection on the Stredisko side. Assigning this
        /// reference changes which Stredisko lists this employee on that side of the association.
        /// </summary>
        [AXBindable("Středisko")]
        [Association("Stredisko-Zamestnanci")]
        public Alvilia.Aplikace.Stredisko Stredisko { 
            get { return GetPropertyValue<Alvilia.Aplikace.Stredisko>("Stredisko"); } 
            set { SetPropertyValue<Alvilia.Aplikace.Stredisko>("Stredisko", value); } 
        }

        /// <summary>
        /// True when at least one Stredisko names this employee as its Vedouci. ^.Oid refers to
        /// this employee, so the test does not depend on which Stredisko the employee belongs to.
        /// The value is read through AXEvaluateAliasCached rather than AXEvaluateAlias.
        /// </summary>
        [AXBindable("Je vedoucí střediska")]
        [PersistentAlias("[<Stredisko>][Vedouci.Oid=^.Oid].Exists()")]
        public bool JeVedouciStrediska {
            get { return AXEvaluateAliasCached<bool>("JeVedouciStrediska", false); } 
        }

        /// <summary>
        /// Takes the highest Oid among all Stredisko records led by this employee. When the
        /// employee leads several, the full set is available through VedouciStredisek.
        /// </summary>
        [AXBindable("Vedoucí střediska oid")]
        [PersistentAlias("[<Stredisko>][Vedouci.Oid=^.Oid].Max(Oid)")]
        public int VedouciStrediskaOid {
            get { return AXEvaluateAliasCached<int>("VedouciStrediskaOid", false); } 
        }

        /// <summary>
        /// Returns the Oids of every Stredisko led by this employee as an array, built by a LINQ
        /// query on the object's own Session; an employee who leads none gets an empty array.
        /// GetCachedValue receives the key VedouciStredisek, which should stay distinct from the
        /// other cache keys in this class.
        /// </summary>
        [AXBindable("Vedoucí středisek oid")]
        [NonPersistent]
        public int[] VedouciStredisek
        {
            get
            {
                return GetCachedValue<int[]>("VedouciStredisek", () =>
                {
                    return Session.Query<Stredisko>().Where(x => x.Vedouci.Oid == Oid).Select(x => x.Oid).ToArray();
                }
                );
            }
        }

        /// <summary>
        /// Takes the Max of Nazev over the led Stredisko records, that is, the greatest name in
        /// string order. It is computed independently of VedouciStrediskaOid.
        /// </summary>
        [AXBindable("Vedoucí střediska oid")]
        [PersistentAlias("[<Stredisko>][Vedouci.Oid=^.Oid].Max(Nazev)")]
        public string VedouciStrediskaNazev {
            get { return AXEvaluateAliasCached<string>("VedouciStrediskaNazev", false); } 
        }

        [AXBindable("Činnost")]
        public Alvilia.Aplikace.Cinnost Cinnost { 
            get { return GetPropertyValue<Alvilia.Aplikace.Cinnost>("Cinnost"); } 
            set { SetPropertyValue<Alvilia.Aplikace.Cinnost>("Cinnost", value); } 
        }

        [AXBindable("Zakázka")]
        public Zakazka Zakazka { 
            get { return GetPropertyValue<Zakazka>("Zakazka"); } 
            set { SetPropertyValue<Zakazka>("Zakazka", value); } 
        }        

        /// <summary>
        /// Points to another Zamestnanec record. No association is declared here, so no collection
        /// of subordinates exists on the other end.
        /// </summary>
        [AXBindable("Nadřízený")]
        public Zamestnanec Nadrizeny
        {
            get { return GetPropertyValue<Zamestnanec>("Nadrizeny"); }
            set { SetPropertyValue<Zamestnanec>("Nadrizeny", value); }
        }

        [AXBindable("Důchod")]
        public Alvilia.Aplikace.DruhDuchodu DuchodDruh { 
            get { return GetPropertyValue<Alvilia.Aplikace.DruhDuchodu>("DuchodDruh"); } 
            set { SetPropertyValue<Alvilia.Aplikace.DruhDuchodu>("DuchodDruh", value); } 
        }

        [AXBindable("Důchodový výměr")]
        public string DuchodVymer { 
            get { return GetPropertyValue<string>("DuchodVymer"); } 
            set { SetPropertyValue<string>("DuchodVymer", value); } 
        }

        [AXBindable("Důchod ode dne")]
        public System.Nullable<System.DateTime> DuchodOdeDne { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("DuchodOdeDne"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("DuchodOdeDne", value); } 
        }

        [AXBindable("Důchod částka")]
        public decimal DuchodCastka { 
            get { return GetPropertyValue<decimal>("DuchodCastka"); } 
            set { SetPropertyValue<decimal>("DuchodCastka", value); } 
        }

        [AXBindable("Poslední lék. prohlídka")]
        public System.Nullable<System.DateTime> PosledniLekarskaProhlidka { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("PosledniLekarskaProhlidka"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("PosledniLekarskaProhlidka", value); } 
        }

        /// <summary>
        /// This date is stored as entered; it is not derived from PosledniLekarskaProhlidka and
        /// CetnostLekarskeProhlidky.
        /// </summary>
        [AXBindable("Příští lék. prohlídka")]
        public System.Nullable<System.DateTime> PristiLekarskaProhlidka { 
            get { return GetPropertyValue<System.Nullable<System.DateTime>>("PristiLekarskaProhlidka"); } 
            set { SetPropertyValue<System.Nullable<System.DateTime>>("PristiLekarskaProhlidka", value); } 
        }

        [AXBindable("Četnost lékařské prohlídky")]
        public int CetnostLekarskeProhlidky { 
            get { return GetPropertyValue<int>("CetnostLekarskeProhlidky"); } 
            set { SetPropertyValue<int>("CetnostLekarskeProhlidky", value); } 
        }

        /// <summary>
        /// Rok and Mesic are NonPersistent: they live only in memory on this instance and are never
        /// saved. Both select the period for AktualniMesicniUdaje and AktualniSlevy, while Rok
        /// alone selects it for AktualniRocniUdaje. A fresh object starts with 0 in both.
        /// </summary>
        [AXBindable("Rok")]
        [NonPersistent]
        public int Rok { 
            get { return GetPropertyValue<int>("Rok"); } 
            set { SetPropertyValue<int>("Rok", value); } 
        }

        [AXBindable("Měsic")]
        [NonPersistent]
        public int Mesic { 
            get { return GetPropertyValue<int>("Mesic"); } 
            set { SetPropertyValue<int>("Mesic", value); } 
        }

        /// <summary>
        /// The association name must match the one declared on ZamestnanecRok. GetCollection
        /// returns the collection XPO keeps for this employee under the property name.
        /// </summary>
        [AXBindable("Roční údaje")]
        [Association("Zamestnanec-RocniUdaje")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecRok> RocniUdaje
        {
            get { return GetCollection<ZamestnanecRok>("RocniUdaje"); }
        }

        /// <summary>
        /// Sort orders are added only while the collection has none. Repeated reads therefore do
        /// not stack duplicate SortProperty entries, and any sorting a caller set first is left as
        /// it is.
        /// </summary>
        [AXBindable("Měsíční karty")]
        [Association("Zamestnanec-MesicniUdaje")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecMesic> MesicniUdaje
        {
            get
            {
                var col = GetCollection<ZamestnanecMesic>("MesicniUdaje");
                if (!col.Sorting.Any())
                {
                    // Rok descending first and Mesic descending second puts the newest period on
                    // top: year 5 month 1 comes before year 4 month 12, which comes before year 4
                    // month 11.
                    col.Sorting.Add(new SortProperty("Rok", DevExpress.Xpo.DB.SortingDirection.Descending));
                    col.Sorting.Add(new SortProperty("Mesic", DevExpress.Xpo.DB.SortingDirection.Descending));
                }
                return col;
            }
        }

        [AXBindable("Kvartální údaje")]        
        [Association("Zamestnanec-KvartalniUdaje")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecKvartal> KvartalniUdaje
        {
            get { return GetCollection<ZamestnanecKvartal>("KvartalniUdaje"); }
        }
        
        [AXBindable("Slevy na dani")]        
        [Association("Zamestnanec-SlevaNaDani")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecSlevaNaDani> SlevyNaDani
        {
            get { return GetCollection<ZamestnanecSlevaNaDani>("SlevyNaDani"); }
        }

        /// <summary>
        /// Shows only the SlevyNaDani rows whose Rok equals this employee's in-memory Rok. While
        /// Rok is still 0, it shows rows stored with Rok 0.
        /// </summary>
        [AXBindable("Aktuální slevy na dani")]        
        public XPCollection<ZamestnanecSlevaNaDani> AktualniSlevy
        {
            get
            {
                // Loading the source collection first means the filtered view is built over its
                // full contents.
                SlevyNaDani.Load();
                // The first lambda keeps rows of the current Rok. The second passes an item to
                // fgh, which stamps the current Rok on it, so that item then meets the filter. The
                // first argument names this view AktualniSlevy.
                return GetFilteredCollection<ZamestnanecSlevaNaDani>("AktualniSlevy", SlevyNaDani, x => x.Rok == Rok, x => fgh(x));
            }
        }

        /// <summary>
        /// Overwrites the given discount row's Rok with the employee's current in-memory Rok;
        /// within this class it is reached only through the AktualniSlevy call.
        /// </summary>
        void fgh(ZamestnanecSlevaNaDani x)
        {
            
            x.Rok = Rok;
        }

        [AXBindable("Srážky ze mzdy")]        
        [Association("Zamestnanec-Srazky")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecSrazka> Srazky {
            get { return GetCollection<ZamestnanecSrazka>("Srazky"); } 
        }

        [AXBindable("Průměry nemoc - podklady")]       
        [Association("Zamestnanec-PrumeryNemoc")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecPrumeryNemoc> PrumeryNemoc {
            get { return GetCollection<ZamestnanecPrumeryNemoc>("PrumeryNemoc"); } 
        }
        
        [AXBindable("Nemocenské")]
        [Association("Zamestnanec-Nemocenska")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecNemocenska> Nemocenske
        {
            get { return GetCollection<ZamestnanecNemocenska>("Nemocenske"); }
        }

        /// <summary>
        /// Unlike most collections here, this association has no PevnaVazba attribute; the same
        /// holds for Mzdy, PohybyPrace, PREZECPodani and Hlaseni.
        /// </summary>
        [AXBindable("Nemocenská hlášení")]
        [Association("Zamestnanec-NemocenskeHlaseni")]
        public XPCollection<NemocenskeHlaseni> NemocenskaHlaseni
        {
            get { return GetCollection<NemocenskeHlaseni>("NemocenskaHlaseni"); }
        }

        [AXBindable("SlevySP")]
        [Association("Zamestnanec-SlevaSP")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecSlevaSP> SlevySP
        {
            get { return GetCollection<ZamestnanecSlevaSP>("SlevySP"); }
        }

        [AXBindable("Dovolené")]
        [Association("Zamestnanec-Dovolena")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecDovolena> Dovolene
        {
            get { return GetCollection<ZamestnanecDovolena>("Dovolene"); }
        }

        [AXBindable("Mzdové listy")]
        [Association("Zamestnanec-ML")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecMzdovyList> MzdovyList
        {
            get { return GetCollection<ZamestnanecMzdovyList>("MzdovyList"); }
        }

        [AXBindable("Evidenční listy")]
        [Association("Zamestnanec-ELDP")]
        [PevnaVazba()]
        public XPCollection<ELDP> ELDP
        {
            get { return GetCollection<ELDP>("ELDP"); }
        }

        [AXBindable("Skupiny mzdových složek")]
        [Association("Zamestnanec-SkupinaMzdovehoDokladu")]
        public XPCollection<SkupinaMzdovehoDokladu> Mzdy {
            get { return GetCollection<SkupinaMzdovehoDokladu>("Mzdy"); } 
        }
        
        [AXBindable("Řádky výkazu práce")]
        [Association("Zamestnanec-PohybyPrace")]
        public XPCollection<PohybPrace> PohybyPrace {
            get { return GetCollection<PohybPrace>("PohybyPrace"); } 
        }

        [AXBindable("Položky práce")]
        [Association("Zamestnanec-PolozkyPrace")]
        [PevnaVazba()]
        public XPCollection<ZamestnanecProPolozkuPrace> PolozkyPrace
        {
            get { return GetCollection<ZamestnanecProPolozkuPrace>("PolozkyPrace"); }
        }

        [AXBindable("Školení")]
        [Association("Zamestnanec-Skoleni")]
        [PevnaVazba()]
        public XPCollection<SkoleniZamestnance> Skoleni
        {
            get { return GetCollection<SkoleniZamestnance>("Skoleni"); }
        }

        [AXBindable("Zdravotní prohlídky")]
        [Association("Zamestnanec-ZdravotniProhlidka")]
        [PevnaVazba()]
        public XPCollection<ZdravotniProhlidkaZamestnance> ZdravotniProhlidka
        {
            get { return GetCollection<ZdravotniProhlidkaZamestnance>("ZdravotniProhlidka"); }
        }

        [AXBindable("Pracovní úrazy")]
        [Association("Zamestnanec-PracovniUraz")]
        [PevnaVazba()]
        public XPCollection<PracovniUraz> PracovniUrazy
        {
            get { return GetCollection<PracovniUraz>("PracovniUrazy"); }
        }

        [AXBindable("PREZEC podání")]        
        [Association("Zamestnanec-PREZEC")]
        public XPCollection<PREZECHlaseniZamestnanec> PREZECPodani
        {
            get { return GetCollection<PREZECHlaseniZamestnanec>("PREZECPodani"); }
        }

        [AXBindable("Hlášení")]        
        [Association("Zamestnanec-Hlaseni")]
        public XPCollection<ZamestnanecHlaseni> Hlaseni
        {
            get { return GetCollection<ZamestnanecHlaseni>("Hlaseni"); }
        }

        /// <summary>
        /// MesicSmen and RokSmen are memory-only period values like Mesic and Rok; they are not
        /// saved with the employee.
        /// </summary>
        [AXBindable("MesicSmen")]
        [NonPersistent]
        public int MesicSmen { 
            get { return GetPropertyValue<int>("MesicSmen"); } 
            set { SetPropertyValue<int>("MesicSmen", value); } 
        }

        [AXBindable("RokSmen")]
        [NonPersistent]
        public int RokSmen
        {
            get { return GetPropertyValue<int>("RokSmen"); }
            set { SetPropertyValue<int>("RokSmen", value); }
        }

        public void SmenyZaMesic(DateTime datumOd, DateTime datumDo)
        {
        }

        /// <summary>
        /// These four TimeSpan values are NonPersistent and are not derived from any other property
        /// here. Until set, they read TimeSpan.Zero.
        /// </summary>
        [AXBindable("OdpracovanaDoba")]
        [NonPersistent]
        public TimeSpan OdpracovanaDoba { 
            get { return GetPropertyValue<TimeSpan>("OdpracovanaDoba"); } 
            set { SetPropertyValue<TimeSpan>("OdpracovanaDoba", value); } 
        }

        [AXBindable("DobaAbsence")]
        [NonPersistent]
        public TimeSpan DobaAbsence { 
            get { return GetPropertyValue<TimeSpan>("DobaAbsence"); } 
            set { SetPropertyValue<TimeSpan>("DobaAbsence", value); } 
        }

        [AXBindable("VykazanaDoba")]
        [NonPersistent]
        public TimeSpan VykazanaDoba { 
            get { return GetPropertyValue<TimeSpan>("VykazanaDoba"); } 
            set { SetPropertyValue<TimeSpan>("VykazanaDoba", value); } 
        }

        [AXBindable("ZbyvaOdpracovat")]
        [NonPersistent]
        public TimeSpan ZbyvaOdpracovat {
            get { return GetPropertyValue<TimeSpan>("ZbyvaOdpracovat"); }
            set { SetPropertyValue<TimeSpan>("ZbyvaOdpracovat", value); }
        }

        /// <summary>
        /// Backing field for AktualniMesicniUdaje. It holds the record found or assigned for the
        /// period noted in the two fields below, or null.
        /// </summary>
        ZamestnanecMesic _AktualniMesicniUdaje;
        /// <summary>
        /// The Mesic last looked up. Being nullable, it starts as null, so the first read always
        /// queries, even when Mesic is 0.
        /// </summary>
        int? aktualniMesicGotten;
        /// <summary>
        /// The year last queried together with aktualniMesicGotten. It stays null until the first lookup.
        /// </summary>
        int? aktualniMesicRokGotten;

        [AXBindable("Aktuální měsíční údaje")]
        [NonPersistent]
        [AXNonPersistent()]
        public ZamestnanecMesic AktualniMesicniUdaje
        {
            get {
                // The record is fetched when Mesic or Rok differs from the period last looked up.
                // If no record is found, the next read with the same period does not query again,
                // because aktualniMesicGotten and aktualniMesicRokGotten already hold that period.
                if (aktualniMesicGotten != Mesic || aktualniMesicRokGotten != Rok)
                {
                    // The period is recorded before the query runs. An empty result then still
                    // counts as "looked up" for this period.
                    aktualniMesicGotten = Mesic;
                    aktualniMesicRokGotten = Rok;
                    // Matches this employee and both period values; FirstOrDefault leaves the
                    // field null when no row exists. Example: reading twice with Rok 5 and Mesic 3
                    // queries once, while setting Mesic to 4 makes the next read query again.
                    _AktualniMesicniUdaje = Session.Query<ZamestnanecMesic>().Where(x => x.Zamestnanec == this && x.Rok == Rok && x.Mesic == Mesic).FirstOrDefault();
                    // Raised on every lookup, even when the result is null or unchanged, so bound
                    // views refresh after a period change.
                    TriggerPropertyChanged("AktualniMesicniUdaje");
                }
                return GetMemberValue<ZamestnanecMesic>("AktualniMesicniUdaje", ref _AktualniMesicniUdaje); }
            // Noting the current period before storing the value stops the getter from replacing
            // it with a query result on the next read. Once Rok or Mesic changes, the getter
            // queries again and the assigned record is replaced.
            set { aktualniMesicGotten = Mesic; aktualniMesicRokGotten = Rok; SetMemberValue<ZamestnanecMesic>("AktualniMesicniUdaje", value, ref _AktualniMesicniUdaje); }
        }

        /// <summary>
        /// Backing field and last-looked-up year for AktualniRocniUdaje, used the same way as the
        /// monthly pair above; the year starts as null, so the first read queries.
        /// </summary>
        ZamestnanecRok _AktualniRocniUdaje;
        int? aktualniRokGotten;
        [AXBindable("Aktuální roční údaje")]
        [NonPersistent]
        public ZamestnanecRok AktualniRocniUdaje
        {
            get
            {
                // This follows the same rule as the monthly lookup. A ZamestnanecRok that has been
                // found is kept until Rok changes or the setter replaces it. A miss is remembered
                // for that Rok, so it is not queried again.
                if (aktualniRokGotten != Rok)
                {
                    aktualniRokGotten = Rok;
                    // Matches this employee and Rok only; the field is null when no yearly row
                    // exists.
                    _AktualniRocniUdaje = Session.Query<ZamestnanecRok>().Where(x => x.Zamestnanec == this && x.Rok == Rok).FirstOrDefault();
                    TriggerPropertyChanged("AktualniRocniUdaje");
                }
                return GetMemberValue<ZamestnanecRok>("AktualniRocniUdaje", ref _AktualniRocniUdaje); 
            }
            // Noting Rok first keeps the next read from overwriting the assigned record until Rok
            // changes.
            set { aktualniRokGotten = Rok; SetMemberValue<ZamestnanecRok>("AktualniRocniUdaje", value, ref _AktualniRocniUdaje); }
        }

        [AXBindable("Vykazuje práci")]
        public bool VykazujePraci { 
            get { return GetPropertyValue<bool>("VykazujePraci"); } 
            set { SetPropertyValue<bool>("VykazujePraci", value); } 
        }

        /// <summary>
        /// Computed on the first read from the logged-in user's employee and then kept in the
        /// static field for every later read in the process; it is not recomputed afterwards. A
        /// missing logged-in user, a missing linked employee or no led Stredisko each give false.
        /// </summary>
        public static bool JePrihlasenyZamestnanecVedouciStrediska
        {
            get
            {
                if (!_JePrihlasenyZamestnanecVedouciStrediska.HasValue)
                {
                    _JePrihlasenyZamestnanecVedouciStrediska = Uzivatel.PrihlasenehyUzivatel?.Zamestnanec?.JeVedouciStrediska ?? false;
                }
                return _JePrihlasenyZamestnanecVedouciStrediska.Value;
            }
        }

        /// <summary>
        /// The text is built in two places: the alias serves criteria and the getter builds it in
        /// C#. In the getter, a missing VydelecnaCinnost leaves ThisString followed by a trailing
        /// space.
        /// </summary>
        [AXBindable("ThisString druh vyd. + + činn.")]
        [PersistentAlias("ThisString+' '+VydelecnaCinnost.Kod")]
        public string ThisStringDruhVydelecneCinnosti { 
            get { return ThisString + " " + VydelecnaCinnost?.Kod; } 
        }

        /// <summary>
        /// Null when no Osoba is linked; the getter reads Osoba directly instead of evaluating the
        /// alias.
        /// </summary>
        [AXBindable("CeleJmeno")]
        [PersistentAlias("Osoba.CeleJmeno")]
        public string CeleJmeno
        {
            get { return Osoba?.CeleJmeno; }
        }

        /// <summary>
        /// Example: OsobniCislo 42 with a linked person gives "42 " followed by that person's full
        /// name. Without Osoba, the null name concatenates as empty, leaving "42 ". DejKratkyPopis
        /// below returns the same text.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return OsobniCislo.ToString() + " " + Osoba?.CeleJmeno;
        }

        public override string DejKratkyPopis()
        {
            return OsobniCislo.ToString() + " " + Osoba?.CeleJmeno;
        }

        /// <summary>
        /// Size(-1) lets XPO map the column as unlimited text; PoznamkaTisk1 and PoznamkaTisk2 use
        /// the same setting.
        /// </summary>
        [AXBindable("Poznámka")]
        [Size(-1)]
        public string Poznamka { 
            get { return GetPropertyValue<string>("Poznamka"); } 
            set { SetPropertyValue<string>("Poznamka", value); } 
        }

        [AXBindable("Záhlaví")]
        [Size(-1)]
        public string PoznamkaTisk1 { 
            get { return GetPropertyValue<string>("PoznamkaTisk1"); } 
            set { SetPropertyValue<string>("PoznamkaTisk1", value); } 
        }

        [AXBindable("Zápatí")]
        [Size(-1)]
        public string PoznamkaTisk2 { 
            get { return GetPropertyValue<string>("PoznamkaTisk2"); } 
            set { SetPropertyValue<string>("PoznamkaTisk2", value); } 
        }
        
        /// <summary>
        /// This note and PoznamkaZapati are NonPersistent, so an assigned PoznamkaVDokladu is kept
        /// only in memory and is not saved with the employee.
        /// </summary>
        [AXBindable("Poznámka záhlaví")]
        [NonPersistent]
        [AXNonPersistent()]
        public Alvilia.Aplikace.PoznamkaVDokladu PoznamkaZahlavi { 
            get { return GetPropertyValue<Alvilia.Aplikace.PoznamkaVDokladu>("PoznamkaZahlavi"); } 
            set { SetPropertyValue<Alvilia.Aplikace.PoznamkaVDokladu>("PoznamkaZahlavi", value); } 
        }

        [AXBindable("Poznámka zápatí")]
        [NonPersistent]
        [AXNonPersistent()]
        public Alvilia.Aplikace.PoznamkaVDokladu PoznamkaZapati { 
            get { return GetPropertyValue<Alvilia.Aplikace.PoznamkaVDokladu>("PoznamkaZapati"); } 
            set { SetPropertyValue<Alvilia.Aplikace.PoznamkaVDokladu>("PoznamkaZapati", value); } 
        }

        [AXBindable("Text1")]
        public string Text1 { 
            get { return GetPropertyValue<string>("Text1"); } 
            set { SetPropertyValue<string>("Text1", value); } 
        }

        [AXBindable("Pracoviště")]
        public Alvilia.Aplikace.Pracoviste Pracoviste { 
            get { return GetPropertyValue<Alvilia.Aplikace.Pracoviste>("Pracoviste"); } 
            set { SetPropertyValue<Alvilia.Aplikace.Pracoviste>("Pracoviste", value); } 
        }
        
        [AXBindable("Šablona rozvrhu směn")]
        public SablonaRozvrhuSmen SablonaRozvrhuSmen { 
            get { return GetPropertyValue<SablonaRozvrhuSmen>("SablonaRozvrhuSmen"); } 
            set { SetPropertyValue<SablonaRozvrhuSmen>("SablonaRozvrhuSmen", value); } 
        }

        /// <summary>
        /// The aliases from here to MistoNarozeni read through Osoba. The longer paths through
        /// SoukromaVazba and then Sidlo or Email yield null when any link on the way is missing.
        /// </summary>
        [AXBindable("Příjmení")]
        [PersistentAlias("Osoba.Prijmeni")]
        public string Prijmeni { 
            get { return AXEvaluateAlias<string>("Prijmeni", true, false); } 
        }

        [AXBindable("Rodné číslo")]
        [PersistentAlias("Osoba.RodneCislo")]
        public string RodneCislo { 
            get { return AXEvaluateAlias<string>("RodneCislo", true, false); } 
        }

        [AXBindable("Číslo OP")]
        [PersistentAlias("Osoba.CisloOP")]
        public string CisloOP { 
            get { return AXEvaluateAlias<string>("CisloOP", true, false); } 
        }
        
        [AXBindable("Ulice")]
        [PersistentAlias("Osoba.SoukromaVazba.Sidlo.Ulice")]
        public string Ulice { 
            get { return AXEvaluateAlias<string>("Ulice", true, false); } 
        }

        [AXBindable("PSČ")]
        [PersistentAlias("Osoba.SoukromaVazba.Sidlo.PSC")]
        public string PSC { 
            get { return AXEvaluateAlias<string>("PSC", true, false); } 
        }

        [AXBindable("Obec")]
        [PersistentAlias("Osoba.SoukromaVazba.Sidlo.Obec")]
        public string Obec { 
            get { return AXEvaluateAlias<string>("Obec", true, false); } 
        }

        [AXBindable("Email")]
        [PersistentAlias("Osoba.SoukromaVazba.Email.Email")]
        public string Email { 
            get { return AXEvaluateAlias<string>("Email", true, false); } 
        }

        [AXBindable("Datum narození")]
        [PersistentAlias("Osoba.DatumNarozeni")]
        public DateTime? DatumNarozeni
        {
            get { return AXEvaluateAlias<DateTime?>("DatumNarozeni", true, false); }
        }

        [AXBindable("Místo narození")]
        [PersistentAlias("Osoba.MistoNarozeni")]
        public string MistoNarozeni
        {
            get { return AXEvaluateAlias<string>("MistoNarozeni", true, false); }
        }

        /// <summary>
        /// The condition 1=1 selects every UzaverkaMezd record, so this alias and the two after it
        /// give the same value for every employee. Single() takes the one record of that set.
        /// </summary>
        [AXBindable("Uzávěrka")]
        [PersistentAlias("[<UzaverkaMezd>][1=1].Single()")]
        public UzaverkaMezd Uzaverka { 
            get { return AXEvaluateAlias<UzaverkaMezd>("Uzaverka", true, false); } 
        }

        /// <summary>
        /// AktualniMesic and AktualniRok are each computed as a separate Max over all UzaverkaMezd
        /// records.
        /// </summary>
        [AXBindable("Aktuální měsíc")]
        [PersistentAlias("[<UzaverkaMezd>][1=1].Max(Mesic)")]
        public int AktualniMesic { 
            get { return AXEvaluateAlias<int>("AktualniMesic", true, false); } 
        }

        [AXBindable("Aktuální rok")]
        [PersistentAlias("[<UzaverkaMezd>][1=1].Max(Rok)")]
        public int AktualniRok { 
            get { return AXEvaluateAlias<int>("AktualniRok", true, false); } 
        }

        /// <summary>
        /// Picks this employee's monthly row whose Rok and Mesic equal AktualniRok and
        /// AktualniMesic; ^ refers to this employee, whose properties supply both values.
        /// </summary>
        [AXBindable("Měsíční údaje")]
        [PersistentAlias("MesicniUdaje[Rok=^.AktualniRok and Mesic=^.AktualniMesic].Single()")]
        public ZamestnanecMesic zammes_aktmesic { 
            get { return AXEvaluateAlias<ZamestnanecMesic>("zammes_aktmesic", true, false); } 
        }

        /// <summary>
        /// Sums HrubaMzda over every payroll group of this employee whose Doklad has the Rok and
        /// Mesic of Uzaverka. PD and KD below apply the same filter to working days and calendar
        /// days.
        /// </summary>
        [AXBindable("Hrubá mzda")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Zamestnanec.Oid = ^.Oid and Doklad.Rok=^.Uzaverka.Rok and Doklad.Mesic=^.Uzaverka.Mesic].sum(HrubaMzda)")]
        public decimal hm_aktmesic { 
            get { return AXEvaluateAlias<decimal>("hm_aktmesic", true, false); } 
        }

        [AXBindable("PD")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Zamestnanec.Oid = ^.Oid and Doklad.Rok=^.Uzaverka.Rok and Doklad.Mesic=^.Uzaverka.Mesic].sum(DnyPracovni)")]
        public decimal pd_aktmesic { 
            get { return AXEvaluateAlias<decimal>("pd_aktmesic", true, false); } 
        }

        [AXBindable("KD")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Zamestnanec.Oid = ^.Oid and Doklad.Rok=^.Uzaverka.Rok and Doklad.Mesic=^.Uzaverka.Mesic].sum(DnyKalendarni)")]
        public decimal kd_aktmesic { 
            get { return AXEvaluateAlias<decimal>("kd_aktmesic", true, false); } 
        }

        /// <summary>
        /// Points to another Zamestnanec record for a concurrent employment; PrednostnyZamestnanec
        /// resolves it to the main record.
        /// </summary>
        [AXBindable("Souběh se zaměstnáním")]
        public Alvilia.Aplikace.Zamestnanec SoubehZamestnani { 
            get { return GetPropertyValue<Alvilia.Aplikace.Zamestnanec>("SoubehZamestnani"); } 
            set { SetPropertyValue<Alvilia.Aplikace.Zamestnanec>("SoubehZamestnani", value); } 
        }

        /// <summary>
        /// The main employment of concurrent contracts: the one this record's SoubehZamestnani
        /// points to, or the record itself when it has none.
        /// </summary>
        [NonPersistent]
        public Alvilia.Aplikace.Zamestnanec PrednostnyZamestnanec => SoubehZamestnani ?? this;

        /// <summary>
        /// Both the alias and the getter read Osoba, and the getter falls back to false when Osoba
        /// is null. KontrolovatVykazanouDochazku below follows the same rule.
        /// </summary>
        [PersistentAlias("Osoba.PorizujeDochazku")]
        public bool PorizujeDochazku
        {
            get { return Osoba?.PorizujeDochazku ?? false; }
        }

        [PersistentAlias("Osoba.KontrolovatVykazanouDochazku")]
        public bool KontrolovatVykazanouDochazku
        {
            get { return Osoba?.KontrolovatVykazanouDochazku ?? false; }
        }

        /// <summary>
        /// Each read opens its own session from SupervisorCore, finds the employee whose Uzivatel
        /// has the logged-in user's Oid, and disposes the session when the using block ends;
        /// nothing is cached. It gives 0 when no employee matches or the employee has no Stredisko.
        /// When several employees match, the first returned is used.
        /// </summary>
        public static int OidStrediskaPrihlasenehoZamestnance
        {
            get
            {
                using (Session session = Torravio.Framework.SupervisorCore.GetSession())
                {
                    var zamestnanec = session.Query<Zamestnanec>().Where(z => z.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele).FirstOrDefault();
                    if (zamestnanec != null && zamestnanec.Stredisko != null) { return zamestnanec.Stredisko.Oid; } else { return 0; }
                }
            }
        }

        /// <summary>
        /// Same lookup as the property above, but it returns the employee's own Oid, or 0 when no
        /// employee is linked to the logged-in user. Each read costs a new session and a new query.
        /// </summary>
        public static int OidPrihlasenehoZamestnance
        {
            get
            {
                using (Session session = Torravio.Framework.SupervisorCore.GetSession())
                {
                    var zamestnanec = session.Query<Zamestnanec>().Where(z => z.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele).FirstOrDefault();
                    if (zamestnanec != null) { return zamestnanec.Oid; } else { return 0; }
                }
            }
        }


        /// <summary>
        /// A stored flag set directly. It is separate from JeVedouciStrediska, which is derived
        /// from Stredisko records, so the two can differ.
        /// </summary>
        [AXBindable("Je vedoucí")]
        public bool JeVedouci { 
            get { return GetPropertyValue<bool>("JeVedouci"); } 
            set { SetPropertyValue<bool>("JeVedouci", value); } 
        }

        [AXBindable("Vzdělání požadované pro výkon profese")]
        public KlasifikaceVzdelani VzdelaniPozadovaneProVykonProfese { 
            get { return GetPropertyValue<Alvilia.Aplikace.KlasifikaceVzdelani>("VzdelaniPozadovaneProVykonProfese"); } 
            set { SetPropertyValue<Alvilia.Aplikace.KlasifikaceVzdelani>("VzdelaniPozadovaneProVykonProfese", value); } 
        }

        /// <summary>
        /// Backing field for JePrihlasenyZamestnanecVedouciStrediska; null means not yet computed,
        /// and no member of this class resets it to null.
        /// </summary>
        static bool? _JePrihlasenyZamestnanecVedouciStrediska;

        /// <summary>
        /// Extends the base list with the personal number and the full name. The int is boxed as an
        /// object, and the name entry is null when no Osoba is linked.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            var res = base.DejObjektyKlicovychSlov(detailni);
            res.AddRange(new object[]{OsobniCislo,Osoba?.CeleJmeno});

            return res;
        }

        /// <summary>
        /// Size(10) limits the mapped column to ten characters.
        /// </summary>
        [AXBindable("OIČ")]
        [Size(10)]
        public string Oic
        {
            get { return GetPropertyValue<string>("Oic"); }
            set { SetPropertyValue<string>("Oic", value); }
        }

        [AXBindable("ID PPV")]
        public string IDPPV
        {
            get { return GetPropertyValue<string>("IDPPV"); }
            set { SetPropertyValue<string>("IDPPV", value); }
        }

        [AXBindable("Dřívější nositel nemocničního pojištění")]
        public string DrivejsiNositelNemPojisteni
        {
            get { return GetPropertyValue<string>("DrivejsiNositelNemPojisteni"); }
            set { SetPropertyValue<string>("DrivejsiNositelNemPojisteni", value); }
        }

        [AXBindable("Současný nositel nemocničního pojištění")]
        public string SoucasnyNositelNemPojisteni
        {
            get { return GetPropertyValue<string>("SoucasnyNositelNemPojisteni"); }
            set { SetPropertyValue<string>("SoucasnyNositelNemPojisteni", value); }
        }

        [AXBindable("Zaměstnání ukončeno smrtí")]
        public bool ZamestnaniUkoncenoSmrti
        {
            get { return GetPropertyValue<bool>("ZamestnaniUkoncenoSmrti"); }
            set { SetPropertyValue<bool>("ZamestnaniUkoncenoSmrti", value); }
        }

        [AXBindable("Zaměstnanec nenastoupil")]
        public bool ZamestnanecNenastoupil
        {
            get { return GetPropertyValue<bool>("ZamestnanecNenastoupil"); }
            set { SetPropertyValue<bool>("ZamestnanecNenastoupil", value); }
        }

        [AXBindable("Pracovní režim")]
        public PracovniRezimEnum PracovniRezim
        {
            get { return GetPropertyValue<PracovniRezimEnum>("PracovniRezim"); }
            set { SetPropertyValue<PracovniRezimEnum>("PracovniRezim", value); }
        }

        [AXBindable("Nepřetržitý provoz")]
        public bool NepretrzityProvoz
        {
            get { return GetPropertyValue<bool>("NepretrzityProvoz"); }
            set { SetPropertyValue<bool>("NepretrzityProvoz", value); }
        }

        [AXBindable("Práce probíhá převážně")]
        public PraceProbihaPrevazneEnum PraceProbihaPrevazne
        {
            get { return GetPropertyValue<PraceProbihaPrevazneEnum>("PraceProbihaPrevazne"); }
            set { SetPropertyValue<PraceProbihaPrevazneEnum>("PraceProbihaPrevazne", value); }
        }

        [AXBindable("Předpokládané místo výkonu práce")]
        public string PredpokladaneMistoVykonuPrace
        {
            get { return GetPropertyValue<string>("PredpokladaneMistoVykonuPrace"); }
            set { SetPropertyValue<string>("PredpokladaneMistoVykonuPrace", value); }
        }

        [AXBindable("Místo výkonu uvedené v pracovní smlouvě")]
        public string MistoVykonuUvedeneVPracovniSmlouve
        {
            get { return GetPropertyValue<string>("MistoVykonuUvedeneVPracovniSmlouve"); }
            set { SetPropertyValue<string>("MistoVykonuUvedeneVPracovniSmlouve", value); }
        }

        [AXBindable("Obec práce")]
        public JMHZ_Obec ObecPrace
        {
            get { return GetPropertyValue<JMHZ_Obec>("ObecPrace"); }
            set { SetPropertyValue<JMHZ_Obec>("ObecPrace", value); }
        }

        [AXBindable("Držitel karty ZTP")]
        public bool DrzitelKartyZTP
        {
            get { return GetPropertyValue<bool>("DrzitelKartyZTP"); }
            set { SetPropertyValue<bool>("DrzitelKartyZTP", value); }
        }

        /// <summary>
        /// The from and to dates are stored independently, with no ordering rule between them in
        /// this class.
        /// </summary>
        [AXBindable("Zdravotní omezení od")]
        public DateTime? ZdravotniOmezeniOd
        {
            get { return GetPropertyValue<DateTime?>("ZdravotniOmezeniOd"); }
            set { SetPropertyValue<DateTime?>("ZdravotniOmezeniOd", value); }
        }

        [AXBindable("Zdravotní omezení do")]
        public DateTime? ZdravotniOmezeniDo
        {
            get { return GetPropertyValue<DateTime?>("ZdravotniOmezeniDo"); }
            set { SetPropertyValue<DateTime?>("ZdravotniOmezeniDo", value); }
        }

        [AXBindable("Kategorizace rizika")]
        public KategorizaceRizikaEnum KategorizaceRizika
        {
            get { return GetPropertyValue<KategorizaceRizikaEnum>("KategorizaceRizika"); }
            set { SetPropertyValue<KategorizaceRizikaEnum>("KategorizaceRizika", value); }
        }

        [AXBindable("Zařazen do rozpočtu")]
        public bool JeZarazenDoRozpoctu
        {
            get { return GetPropertyValue<bool>("JeZarazenDoRozpoctu"); }
            set { SetPropertyValue<bool>("JeZarazenDoRozpoctu", value); }
        }
    }
}
