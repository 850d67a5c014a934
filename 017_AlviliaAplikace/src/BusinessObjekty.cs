/*
 * Defines persistent business objects for cost centres (Stredisko), ledger accounts (Ucet) and
 * accounting months (UcetniMesic), plus a data rule that fills turnovers for new months. Stored
 * properties read and write through GetMemberValue/SetMemberValue, and computed ones pair a
 * PersistentAlias expression, usable in queries, with a getter. Static Oid lookups read a code
 * from SupervisorKlasikCore.Nastaveni, resolve it once in a short-lived session from
 * SupervisorCore.GetSession() and cache the result for the whole process. When a new UcetniMesic
 * is inserted, UcetniMesicValidace creates one MesicniObratUctu per Ucet in the same session,
 * linking the account and the month.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    #region [ Číselníkové datové objekty ]

    /// <summary>
    /// Evidovaní střediska firmy
    /// </summary>
    [DataInfo("Středisko"), Ciselnik]
    public class Stredisko : DatovyObjekt
    {
        public Stredisko(Session session) : base(session) { }

        private int? _Barva;
        [AXBindable("Barva")]
        public int? Barva
        {
            get { return GetMemberValue(ref _Barva); }
            set { SetMemberValue(value, ref _Barva); }
        }

        private string _Kod;
        /// <summary>
        /// The unique index makes the database reject a second centre with the same code, so
        /// lookups by Kod such as OidRezijniStredisko can take the first match.
        /// </summary>
        [Indexed(Unique = true), AXBindable("Kód"), MainDisplay]
        public string Kod
        {
            get { return GetMemberValue(ref _Kod); }
            set { SetMemberValue(value, ref _Kod); }
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev); }
            set { SetMemberValue(value, ref _Nazev); }
        }

        private Zamestnanec _Vedouci;
        [AXBindable("Vedoucí")]
        public Zamestnanec Vedouci
        {
            get { return GetMemberValue(ref _Vedouci); }
            set { SetMemberValue(value, ref _Vedouci); }
        }

        /// <summary>
        /// The collection is filled through the association name, so XPO pairs it with a
        /// Zamestnanec reference that carries the same "Stredisko-Zamestnanci" name.
        /// </summary>
        [AXBindable("Zaměstnanci"), Association("Stredisko-Zamestnanci")]
        public XPCollection<Zamestnanec> Zamestnanci { get { return GetCollection<Zamestnanec>(); } }

        /// <summary>
        /// These series codes are stored as free text; nothing in this class checks that a series
        /// with that code exists.
        /// </summary>
        private string _KodRadyRezervaci;
        [AXBindable("Řada rezervací OD")]
        public string KodRadyRezervaci
        {
            get { return GetMemberValue<string>(ref _KodRadyRezervaci); }
            set { SetMemberValue(value, ref _KodRadyRezervaci); }
        }

        private string _KodRadyPujcovnyPR;
        [AXBindable("Řada půjčovny PR")]
        public string KodRadyPujcovnyPR
        {
            get { return GetMemberValue<string>(ref _KodRadyPujcovnyPR); }
            set { SetMemberValue(value, ref _KodRadyPujcovnyPR); }
        }

        private string _KodRadyPujcovnyVY;
        [AXBindable("Řada půjčovny VY")]
        public string KodRadyPujcovnyVY
        {
            get { return GetMemberValue<string>(ref _KodRadyPujcovnyVY); }
            set { SetMemberValue(value, ref _KodRadyPujcovnyVY); }
        }

        private string _KodRadyServisVY;
        [AXBindable("Řada servisu VY")]
        public string KodRadyServisVY
        {
            get { return GetMemberValue<string>(ref _KodRadyServisVY); }
            set { SetMemberValue(value, ref _KodRadyServisVY); }
        }
        
        private string _KodRadyServisOD;
        [AXBindable("Řada servisu OD")]
        public string KodRadyServisOD
        {
            get { return GetMemberValue<string>(ref _KodRadyServisOD); }
            set { SetMemberValue(value, ref _KodRadyServisOD); }
        }

        private string _KodRadyPujcovnyDL;
        [AXBindable("Řada půjčovny DL")]
        public string KodRadyPujcovnyDL
        {
            get { return GetMemberValue<string>(ref _KodRadyPujcovnyDL); }
            set { SetMemberValue(value, ref _KodRadyPujcovnyDL); }
        }

        private string _KodRadyPujcovnyOD;
        [AXBindable("Řada půjčovny OD")]
        public string KodRadyPujcovnyOD
        {
            get { return GetMemberValue<string>(ref _KodRadyPujcovnyOD); }
            set { SetMemberValue(value, ref _KodRadyPujcovnyOD); }
        }
        
        private string _KodRadyPujcovnyPO;
        [AXBindable("Řada půjčovny PO")]
        public string KodRadyPujcovnyPO
        {
            get { return GetMemberValue<string>(ref _KodRadyPujcovnyPO); }
            set { SetMemberValue(value, ref _KodRadyPujcovnyPO); }
        } 
        
        private string _KodRadyPR;
        [AXBindable("Kód řady PR")]
        public string KodRadyPR
        {
            get { return GetMemberValue<string>(ref _KodRadyPR); }
            set { SetMemberValue(value, ref _KodRadyPR); }
        }

        private string _KodRadyPRprevod;
        [AXBindable("Kód řady PR převod")]
        public string KodRadyPRprevod
        {
            get { return GetMemberValue<string>(ref _KodRadyPRprevod); }
            set { SetMemberValue(value, ref _KodRadyPRprevod); }
        }

        private string _KodRadyDL;
        [AXBindable("Kód řady DL")]
        public string KodRadyDL
        {
            get { return GetMemberValue<string>(ref _KodRadyDL); }
            set { SetMemberValue(value, ref _KodRadyDL); }
        }

        private string _KodRadyDLprevod;
        [AXBindable("Kód řady DL převod")]
        public string KodRadyDLprevod
        {
            get { return GetMemberValue<string>(ref _KodRadyDLprevod); }
            set { SetMemberValue(value, ref _KodRadyDLprevod); }
        }

        private string _KodRadyVYprevod;
        [AXBindable("Kód řady VY převod")]
        public string KodRadyVYprevod
        {
            get { return GetMemberValue<string>(ref _KodRadyVYprevod); }
            set { SetMemberValue(value, ref _KodRadyVYprevod); }
        }

        private string _KodRadyFV;
        [AXBindable("Kód řady FV")]
        public string KodRadyFV
        {
            get { return GetMemberValue<string>(ref _KodRadyFV); }
            set { SetMemberValue(value, ref _KodRadyFV); }
        }

        private Subjekt _Subjekt; 
        [AXBindable("Subjekt")]
        public Subjekt Subjekt
        { 
            get { return GetMemberValue(ref _Subjekt); }
            set { SetMemberValue(value, ref _Subjekt); }
        }

        private string _NazevTiskarnyStrediska;
        [AXBindable("Tiskárna střediska")]
        public string NazevTiskarnyStrediska
        {
            get { return GetMemberValue(ref _NazevTiskarnyStrediska); }
            set { SetMemberValue(value, ref _NazevTiskarnyStrediska); }
        }

        /// <summary>
        /// A value of -1 means not yet resolved; the field is static, so one resolved value is
        /// shared by all instances and sessions until the process ends.
        /// </summary>
        private static int _OidRezijniStredisko = -1;
        public static int OidRezijniStredisko
        {
            get
            {
                // If the setting is blank the field stays -1, so the setting is read again on the
                // next call; once a code is set, a result is cached even when no centre matches.
                if (_OidRezijniStredisko < 0)
                {
                    string kodStrediska = SupervisorKlasikCore.Nastaveni.StrediskoPodnikovaRezie;
                    if (!String.IsNullOrWhiteSpace(kodStrediska))
                    {
                        using (var session = SupervisorCore.GetSession())
                        {
                            // FirstOrDefault on the projected Oid yields 0 when no centre has the
                            // configured code, and that 0 is cached, so callers must treat 0 as no
                            // overhead centre.
                            _OidRezijniStredisko = session.Query<Stredisko>().Where(x => x.Kod == kodStrediska).Select(x => x.Oid).FirstOrDefault();
                        }
                    }
                }
                return _OidRezijniStredisko;
            }
        }

        /// <summary>
        /// String.Format writes a null Kod or Nazev as empty text, so a centre without a name gives
        /// the code followed by a space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return String.Format("{0} {1}", Kod, Nazev);
        }
    }

    /// <summary>
    /// Ucet
    /// </summary>
    [DataInfo("Účet"), UlohaSeznamu(NazevUlohy = "CiselnikUctu")]
    public class Ucet : DatovyObjekt
    {
        public Ucet(Session session) : base(session) { }

        private string _KlicoveSlova;
        /// <summary>
        /// Size(4000) widens the stored column beyond the default string length so long keyword
        /// text fits.
        /// </summary>
        [AXBindable("Klíčová slova"), Size(4000), NeKopirovat, Keywords, Nelogovat]
        public string KlicovaSlova
        {
            get { return GetMemberValue(ref _KlicoveSlova); }
            set { SetMemberValue(value, ref _KlicoveSlova); }
        }

        private string _Kod;
        /// <summary>
        /// Size(12) limits the code column; KodSU and KodAU below slice the first six characters of
        /// this value.
        /// </summary>
        [Indexed(Unique = true), AXBindable("Účet"), MainDisplay, Size(12)]
        public string Kod
        {
            get { return GetMemberValue(ref _Kod); }
            set { SetMemberValue(value, ref _Kod); }
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev); }
            set { SetMemberValue(value, ref _Nazev); }
        }

        private UctovaSkupina _Skupina;
        [AXBindable("Skupina")]
        public UctovaSkupina Skupina
        {
            get { return GetMemberValue(ref _Skupina); }
            set { SetMemberValue(value, ref _Skupina); }
        }

        private TypUctuEnum _Typ;
        [AXBindable("Typ")]
        public TypUctuEnum Typ
        {
            get { return GetMemberValue(ref _Typ); }
            set { SetMemberValue(value, ref _Typ); }
        }

        /// <summary>
        /// The alias yields -1 or 1, which is read as a StranaObratuUctuEnum value; the value is
        /// computed from Typ by the expression, not stored.
        /// </summary>
        [AXBindable("Strana zůstatku"), PersistentAlias("iif(Typ=1 or Typ=5 or Typ=6 or Typ=7,-1,1)")]
        public StranaObratuUctuEnum StranaZustatku
        {
            get { return AXEvaluateAlias<StranaObratuUctuEnum>("StranaZustatku", true, false); }
        }

        /// <summary>
        /// The alias takes three characters starting at index 0; for a code 123456 it gives 123,
        /// while KodAU gives 456.
        /// </summary>
        [AXBindable("SU"), PersistentAlias("substring(Kod,0,3)")]
        public string KodSU
        {
            get { return AXEvaluateAlias<string>("KodSU", true, false); }
        }

        [AXBindable("AU"), PersistentAlias("substring(Kod,3,3)")]
        public string KodAU
        {
            get { return AXEvaluateAlias<string>("KodAU", true, false); }
        }

        private bool _JeSaldokontni;
        [AXBindable("Saldokontní?")]
        public bool JeSaldokontni
        {
            get { return GetMemberValue(ref _JeSaldokontni); }
            set { SetMemberValue(value, ref _JeSaldokontni); }
        }

        private TypSaldokontnihoUctuEnum? _TypSaldokonta;
        [AXBindable("Typ saldokonta")]
        public TypSaldokontnihoUctuEnum? TypSaldokonta
        {
            get { return GetMemberValue(ref _TypSaldokonta); }
            set { SetMemberValue(value, ref _TypSaldokonta); }
        }

        /// <summary>
        /// The alias serves criteria and sorting on the server, while the getter below computes the
        /// same flag in memory from the enum members of Typ.
        /// </summary>
        [AXBindable("Výsledkový?"), PersistentAlias("(Typ=3 or Typ=4 or Typ=5 or Typ=6 or Typ=9 or Typ=10)")]
        public bool JeVysledkovy
        {
            get
            {
                // Six Typ members count as result accounts; any other Typ, including the default,
                // gives false.
                if (Typ == TypUctuEnum.NákladovýDaňový || Typ == TypUctuEnum.NákladovyNedaňový || Typ == TypUctuEnum.VýnosovýDaňový || Typ == TypUctuEnum.VýnosovýNedaňový ||
                    Typ == TypUctuEnum.NákladovýVnitropodnikový || Typ == TypUctuEnum.VýnosovýVnitropodnikový)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// In the alias the last argument 9 is the fallback when no condition matches; the getter
        /// returns Není_výsledkový_účet in that case.
        /// </summary>
        [AXBindable("Typ výsledového účtu"), PersistentAlias("iif(Typ=3 or Typ=4,0,Typ=9,1,Typ=5 or Typ=6,2,Typ=10,3,9)")]
        public TypVysledkovehoUctuEnum typVysledkovehoUctu
        {
            get
            {
                // The checks run in order and each returns immediately, so a Typ matches at most
                // one branch.
                if (Typ == TypUctuEnum.NákladovýDaňový || Typ == TypUctuEnum.NákladovyNedaňový)
                    return TypVysledkovehoUctuEnum.Externí_náklad;
                if (Typ == TypUctuEnum.NákladovýVnitropodnikový)
                    return TypVysledkovehoUctuEnum.Vnitropodnikový_náklad;
                if (Typ == TypUctuEnum.VýnosovýDaňový || Typ == TypUctuEnum.VýnosovýNedaňový)
                    return TypVysledkovehoUctuEnum.Externí_výnos;
                if (Typ == TypUctuEnum.VýnosovýVnitropodnikový)
                    return TypVysledkovehoUctuEnum.Vnitropodnikový_výnos;
                return TypVysledkovehoUctuEnum.Není_výsledkový_účet;
            }
        }

        /// <summary>
        /// As with the result type, the alias falls back to 9 and the getter below to
        /// Není_výsledkový_účet.
        /// </summary>
        [AXBindable("Daňový typ výsledového účtu"), PersistentAlias("iif(Typ=3 or Typ=5,0,Typ=4 or Typ=6,1,Typ=9 or Typ=10,2,9)")]
        public DanovyTypVysledkovehoUctuEnum danovyTypVysledkovehoUctu
        {
            get
            {
                if (Typ == TypUctuEnum.NákladovýDaňový || Typ == TypUctuEnum.VýnosovýDaňový)
                    return DanovyTypVysledkovehoUctuEnum.Daňový;
                if (Typ == TypUctuEnum.NákladovyNedaňový || Typ == TypUctuEnum.VýnosovýNedaňový)
                    return DanovyTypVysledkovehoUctuEnum.Nedaňový;
                if (Typ == TypUctuEnum.NákladovýVnitropodnikový || Typ == TypUctuEnum.VýnosovýVnitropodnikový)
                    return DanovyTypVysledkovehoUctuEnum.Vnitropodnikový;
                return DanovyTypVysledkovehoUctuEnum.Není_výsledkový_účet;
            }
        }

        /// <summary>
        /// True only for the two tax-deductible Typ members; every other type, including non-result
        /// accounts, gives false.
        /// </summary>
        [AXBindable("Výsledkový daňový?"), PersistentAlias("Typ=3 or Typ=5")]
        public bool JeVysledkovyDanovy
        {
            get
            {
                if (Typ == TypUctuEnum.NákladovýDaňový || Typ == TypUctuEnum.VýnosovýDaňový)
                    return true;
                return false;
            }
        }

        private string _Typ2;
        [AXBindable("Typ2")]
        public string Typ2
        {
            get { return GetMemberValue(ref _Typ2); }
            set { SetMemberValue(value, ref _Typ2); }
        }

        private Mena _CiziMena; 
        [AXBindable("Cizí měna")]
        public Mena CiziMena
        {
            get { return GetMemberValue(ref _CiziMena); }
            set { SetMemberValue(value, ref _CiziMena); }
        }

        /// <summary>
        /// The alias is true when at least one UcetniZapis references this account through
        /// Ucet.Oid, and false when none does.
        /// </summary>
        [AXBindable("Bez pohybu"), PersistentAlias("[<UcetniZapis>][Ucet.Oid = ^.Oid].exists()")]
        public bool BezPohybu
        {
            get { return AXEvaluateAlias<bool>("BezPohybu", true, false); }
        }

        /// <summary>
        /// The month-side association "UcetniMesic-Obraty" on UcetniMesic links the same
        /// MesicniObratUctu records, so each record joins one account to one month.
        /// </summary>
        [AXBindable("Měsíční obraty"), Association("Ucet-MesicniObrat"), NeKopirovat, PevnaVazba]
        public XPCollection<MesicniObratUctu> MesicniObraty { get { return GetCollection<MesicniObratUctu>(); } }

        [AXBindable("Účetní obraty"), Association("Ucet-Obraty"), NeKopirovat]
        public XPCollection<UcetniZapis> Obraty { get { return GetCollection<UcetniZapis>(); } }

        /// <summary>
        /// A blank or whitespace code returns null without touching the database.
        /// </summary>
        public static Ucet DejUcetPodleKodu(string kodUctu, Session session = null)
        {
            if (String.IsNullOrWhiteSpace(kodUctu))
                return null;
            if (session == null)
                session = SupervisorCore.GetSession();
            return session.Query<Ucet>().Where(x => x.Kod == kodUctu).FirstOrDefault();
        }

        /// <summary>
        /// As with the centre lookup, -1 marks an unresolved value and the static cache is shared
        /// process-wide, so later changes to the setting are not picked up.
        /// </summary>
        private static int _OidUcetKurzovyZisk = -1;
        public static int OidUcetuKurzovyZisk
        {
            get
            {
                if (_OidUcetKurzovyZisk < 0)
                {
                    string kodUctu = SupervisorKlasikCore.Nastaveni.KodUctuKurzoveZisky;
                    if (String.IsNullOrWhiteSpace(kodUctu))
                        kodUctu = "663000";
                    using (var session = SupervisorCore.GetSession())
                    {
                        Ucet ucet = session.Query<Ucet>().Where(x => x.Kod == kodUctu).FirstOrDefault();
                        // When no account has the code, 0 is cached instead of -1, so the lookup
                        // is not retried and callers get 0 from then on.
                        if (ucet != null)
                            _OidUcetKurzovyZisk = ucet.Oid;
                        else
                            _OidUcetKurzovyZisk = 0;
                    }
                }
                return _OidUcetKurzovyZisk;
            }
        }

        /// <summary>
        /// Resolved the same way as OidUcetuKurzovyZisk, from its own setting and fallback code,
        /// with 0 cached when nothing matches.
        /// </summary>
        private static int _OidUcetKurzovaZtrata = -1;
        public static int OidUcetKurzovaZtrata
        {
            get
            {
                if (_OidUcetKurzovaZtrata < 0)
                {
                    string kodUctu = SupervisorKlasikCore.Nastaveni.KodUctuKurzoveZtraty;
                    if (String.IsNullOrWhiteSpace(kodUctu))
                        kodUctu = "563000";
                    using (var session = SupervisorCore.GetSession())
                    {
                        Ucet ucet = session.Query<Ucet>().Where(x => x.Kod == kodUctu).FirstOrDefault();
                        if (ucet != null)
                            _OidUcetKurzovaZtrata = ucet.Oid;
                        else
                            _OidUcetKurzovaZtrata = 0;
                    }
                }
                return _OidUcetKurzovaZtrata;
            }
        }

        /// <summary>
        /// Resolved the same way as the exchange-rate accounts: its setting, a fixed fallback code,
        /// and 0 cached when no account matches.
        /// </summary>
        private static int _OidUcetZaokrouhleni = -1;
        public static int OidUcetZaokrohleni
        {
            get
            {
                if (_OidUcetZaokrouhleni < 0)
                {
                    string kodUctu = SupervisorKlasikCore.Nastaveni.KodUctuZaokrouhlebi;
                    if (String.IsNullOrWhiteSpace(kodUctu))
                        kodUctu = "648000";
                    using (var session = SupervisorCore.GetSession())
                    {
                        Ucet ucet = session.Query<Ucet>().Where(x => x.Kod == kodUctu).FirstOrDefault();
                        if (ucet != null)
                            _OidUcetZaokrouhleni = ucet.Oid;
                        else
                            _OidUcetZaokrouhleni = 0;
                    }
                }
                return _OidUcetZaokrouhleni;
            }
        }

        public override string DejKratkyPopis()
        {
            return String.Format("{0} {1}", Kod, Nazev);
        }
    }

    /// <summary>
    /// Účetní měsíc
    /// </summary>
    [DataInfo("Účetní měsíc"), Ciselnik]
    public class UcetniMesic : DatovyObjekt
    {
        public UcetniMesic(Session session) : base(session) { }

        /// <summary>
        /// The month reports its accounting year as its parent object, so the parent is null until
        /// UcetniRok is set.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return UcetniRok;
        }

        private int _Cislo;
        [AXBindable("Měsíc číslo")]
        public int Cislo
        {
            get { return GetMemberValue(ref _Cislo); }
            set { SetMemberValue(value, ref _Cislo); }
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev); }
            set { SetMemberValue(value, ref _Nazev); }
        }

        private TypUcetnihoMesiceEnum _Typ;
        [AXBindable("Typ")]
        public TypUcetnihoMesiceEnum Typ 
        { 
            get { return GetMemberValue(ref _Typ); }
            set { SetMemberValue(value, ref _Typ); }
        }        

        private DateTime _DatumOd;
        [AXBindable("DatumOd")]
        public DateTime DatumOd
        {
            get { return GetMemberValue(ref _DatumOd); }
            set { SetMemberValue(value, ref _DatumOd); }
        }

        private DateTime _DatumDo ;
        [AXBindable("DatumDo")]
        public DateTime DatumDo 
        { 
            get { return GetMemberValue(ref _DatumDo); }
            set { SetMemberValue(value, ref _DatumDo); }
        }

        private UcetniRok _UcetniRok;
        [AXBindable("UcetniRok"), Association("UcetniRok-UcetniMesice")]
        public UcetniRok UcetniRok 
        {
            get { return GetMemberValue(ref _UcetniRok); }
            set { SetMemberValue(value, ref _UcetniRok); }
        }

        /// <summary>
        /// The sort key multiplies the day count from the alias's base date to the year's DatumDo
        /// by 100 and adds Cislo; with 45000 days and month 3 it is 4500003, so months order by
        /// year end first and then by number.
        /// </summary>
        [AXBindable("KodRazeni"), PersistentAlias("DateDiffDay(#01/01/1900#, UcetniRok.DatumDo)*100+Cislo")]
        public int KodRazeni
        {
            get { return AXEvaluateAlias<int>("KodRazeni", true, false); }
        }

        private bool _Uzavren;
        [AXBindable("Uzavřen")]
        public bool Uzavren 
        { 
            get { return GetMemberValue(ref _Uzavren); }
            set { SetMemberValue(value, ref _Uzavren); }
        }

        public override string DejKratkyPopis()
        {
            return Nazev;
        }

        public override string DejDlouhyPopis()
        {
            return String.Format("{0} - {1}", Cislo, Nazev);
        }

        public override string DejKlicovaSlova()
        {
            // The null-conditional makes a month without a year start with a space; "0#" pads the
            // number to two digits, so 3 gives 03 and 12 stays 12.
            return $"{UcetniRok?.ThisString} {Cislo.ToString("0#")} {Nazev}";
        }

        /// <summary>
        /// The PevnaVazba and Association attributes tie these turnover records to the month;
        /// UcetniMesicValidace creates them when a new month is inserted.
        /// </summary>
        [AXBindable("Obraty účtů"), Association("UcetniMesic-Obraty"), PevnaVazba]
        public XPCollection<MesicniObratUctu> MesicniObraty { get { return GetCollection<MesicniObratUctu>(); } }
    }

    [AXProxy(typeof(UcetniMesic))]
    public class UcetniMesicValidace : AXDataRule<UcetniMesic>
    {
        public UcetniMesicValidace(AXSpace dataSpace) : base(dataSpace) { }
        public override void OnChanged(UcetniMesic data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // PropertyName is null for the whole-object insert event, and IsNew restricts the work
            // to an object not yet saved, so turnovers are created once per new month rather than
            // on each property change.
            if (e.Reason == IAXObjectChangedReasonEnum.Inserted && e.PropertyName == null && data.IsNew)
            {
                // Přidání obrátů účtů pro jednotlíé měsíce
                var query = data.Session.Query<Ucet>();
                foreach (Ucet ucet in query)
                {
                    // Each turnover is created in data.Session so that it can reference both the
                    // account and the new month, which are loaded in that session.
                    var obrat = new MesicniObratUctu(data.Session);
                    obrat.Ucet = ucet;
                    obrat.UcetniMesic = data;
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() { "Rok" };
            }
        }
    }

    #endregion
}
