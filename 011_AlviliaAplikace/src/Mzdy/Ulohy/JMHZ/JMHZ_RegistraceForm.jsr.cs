/*
 * Declares the state of a report form over Zamestnanec records, built on
 * FormSestavaTyp2<Zamestnanec>: many control fields for person, address, employment and insurance
 * data, two country dictionaries, a list of MujZamestnanec items, a HlavickoveUdaje header, and
 * company properties copied from the licence holder. No logic runs here except the constructor and
 * field and property initializers. Those initializers run before the base constructor, so they
 * read SupervisorKlasikCore once, when the form is created. After that, the stored values do not
 * follow later changes to the licence holder or to the current payroll closing; only Company_VS
 * and Company_KodOSSZ are read again on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using static Alvilia.Aplikace.SupervisorKlasikCore;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_RegistraceForm : FormSestavaTyp2<Zamestnanec>
    {

        #region Komponenty

        /// <summary>
        /// These fields are only declared and start out null, so each must be assigned before it is
        /// used.
        /// </summary>
        private AXTextDataField ZamestnanecCislo;
        private AXDateTimeDataField SNastupemOd;
        private AXDateTimeDataField SNastupemDo;
        private AXDateTimeDataField SVystupemOd;
        private AXDateTimeDataField SVystupemDo;
        private AXLookUpControl ZamestnanecHledacek;
        private AXRadioEdit radioDruhVyberu;
        private AXLabelControl PoradiZamestnance;
        private AXLabelControl VyberVarianty;
        private AXLabelControl LabelZamestnanec;
        private AXDateTimeDataField Vyhotoveno;
        private AXDateTimeDataField ZmenaOd;
        private AXButtonDataField buttonExportToXML;
        private AXButtonDataField buttonOdeslatNaVREP;
        private AXButtonDataField buttonOdeslatPresDS;
        #endregion Komponenty
        /// <summary>
        /// The two dictionaries are keyed in opposite directions, code to name and name to code. A
        /// lookup in one direction only matches the other if both are filled from the same pairs.
        /// </summary>
        private Dictionary<string, string> ZemeKodNazev;
        private Dictionary<string, string> ZemeNazevKod;
        /// <summary>
        /// FirstStart starts as true and has a public setter, so code outside this class can clear
        /// it.
        /// </summary>
        public bool FirstStart { get; set; } = true;
        private AXTextDataField NazevSouboru;
        private AXTextDataField NazevOSSZ;
        private AXTextDataField KodOSSZ;
        private AXSpinControl DenVyplaty;
        private AXTextDataField Nazev1;
        private AXTextDataField Nazev2;
        private AXTextDataField Ulice;
        private AXTextDataField Cislo;
        private AXTextDataField Psc;
        private AXTextDataField Mesto;
        private AXComboEdit Stat;
        private AXTextDataField VS;
        private AXSpinControl KodSazby;
        private AXTextDataField PocetZamestnancu;
        private AXTextDataField Ico;
        private AXDateTimeDataField DenPlatby;
        private AXTextDataField BankovniUcet;
        private AXDateTimeDataField DatumSestaveni;
        /// <summary>
        /// zaRok is a fixed starting value. Unlike AktualniRok, it is not taken from the user
        /// environment.
        /// </summary>
        public int zaRok = 2021;
        /// <summary>
        /// The month and year are copied once, when the instance is created, from the current
        /// payroll closing in the user environment. A closing that changes later is not reflected
        /// here.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        private AXTextDataField Jmeno;
        private AXTextDataField Prijmeni;
        private AXTextDataField Telefon;
        private AXTextDataField Email;
        private AXButtonDataField buttonUloz;
        private AXTextDataField JmenoZamestnance;
        private AXTextDataField PrijmeniZamestnance;
        private AXTextDataField RodnePrijmeniZamestnance;
        private AXTextDataField PredchoziPrijmeniZamestnance;
        private AXDateTimeDataField DatumNarozeni;
        private AXTextDataField MistoNarozeni;
        private AXTextDataField RodneCislo;
        private AXTextDataField Pohlavi;
        private AXComboEdit StatniObcanstvi;
        private AXComboEdit DruhDuchodu;
        private AXDateTimeDataField DuchodOdeDne;
        private AXTextDataField UliceTrvaly;
        private AXTextDataField CisloDomuTrvaly;
        private AXTextDataField CisloDomuOrientacniTrvaly;
        private AXTextDataField PSCTrvaly;
        private AXTextDataField ObecTrvaly;
        private AXTextDataField PostaTrvaly;
        private AXTextDataField ZemeTrvaly;
        private AXTextDataField UliceKontaktni;
        private AXTextDataField CisloDomuKontaktni;
        private AXTextDataField CisloDomuOrientacniKontaktni;
        private AXTextDataField PSCKontaktni;
        private AXTextDataField ObecKontaktni;
        private AXTextDataField PostaKontaktni;
        private AXTextDataField ZemeKontaktni;
        private AXTextDataField UliceTuzemska;
        private AXTextDataField CisloDomuTuzemska;
        private AXTextDataField CisloDomuOrientacniTuzemska;
        private AXTextDataField PSCTuzemska;
        private AXTextDataField ObecTuzemska;
        private AXTextDataField PostaTuzemska;
        private AXButtonDataField PredchazejiciZamestnanec;
        private AXButtonDataField NasledujiciZamestnanec;

        private AXTextDataField ZamestnaniJmeno;
        private AXTextDataField ZamestnaniPrijmeni;
        private AXDateTimeDataField ZamestnaniDatumNastupu;
        private AXDateTimeDataField ZamestnaniDatumUkonceni;
        private AXComboEdit TypPP;
        private AXComboEdit DuvodNeposkytnuti;
        private AXComboEdit DruhZamestnani;
        private AXComboEdit DuvodUkonceni;
        private AXTextDataField MistoVykonu;
        private AXCheckBoxControl MalehoRozsahuZamestnaniZamestnanec;
        private AXCheckBoxControl NaleziOdstupne;
        private AXTextDataField OdstupnePar67Odst1;
        private AXTextDataField OdstupnePar67Odst2;
        private AXTextDataField Odchodne;
        private AXTextDataField Odbytne;
        private AXCheckBoxControl VyplacenoVPlneVysi;
        private AXTextDataField PrumernyVydelek;
        private AXViewerControl TabulkaDobaPojistneho;
        /// <summary>
        /// Two separate data sources are declared, so two views can be bound to different data at
        /// the same time.
        /// </summary>
        private AXDataObjectDataSource datasource;
        private AXDataObjectDataSource datasource2;
        /// <summary>
        /// Starts as an empty list rather than null, so code can enumerate it before any countries
        /// are loaded.
        /// </summary>
        private List<ZemeItem> _zeme = new List<ZemeItem>();
        private AXComboEdit StatNarozeni;
        private AXTextDataField UliceVeStateRezidence;
        private AXTextDataField CisloPopisneVeStateRezidence;
        private AXTextDataField CisloOrientacniVeStateRezidence;
        private AXTextDataField PSCVeStateRezidence;
        private AXTextDataField ObecVeStateRezidence;
        private AXComboEdit StatVeStateRezidence;
        private AXComboEdit TypDanoveIdentifikace;
        private AXTextDataField DanovyIdentifikatorVeStateRezidence;
        private AXComboEdit TypDokladu;
        private AXTextDataField CisloDokladu;
        private AXTextDataField OrganKteryVydalDoklad;
        private AXComboEdit StatKteryDokladVydal;
        private AXTextDataField IDPPV;
        private AXTextDataField OIC;
        private AXCheckBoxControl ZamestnaniUkoncenoSmrti;
        private AXCheckBoxControl ZamestnanecNenastoupil;
        private AXDateTimeDataField VznikZamestnani;
        private AXTextDataField CZICZE;
        private AXTextDataField CZISCO;
        private AXComboEdit PracovniRezim;
        private AXCheckBoxControl NepretrzityProvoz;
        private AXComboEdit PraceProbihaPrevazne;
        private AXTextDataField NazevPozice;
        private AXComboEdit KategorizaceRizika;
        private AXTextDataField CizNositelPoj_Info;
        private AXTextDataField CizNositelPoj_Nazev;
        private AXTextDataField CizNositel_Ulice;
        private AXTextDataField CizNositel_CisloPopisne;
        private AXTextDataField CizNositel_CisloOrientacni;
        private AXTextDataField CizNositel_PSC;
        private AXTextDataField CizNositel_Obec;
        private AXComboEdit CizNositel_Stat;
        private AXTextDataField CizNositel_CisloPojisteni;
        private AXCheckBoxControl PredcasnyDuchod;
        private AXTextDataField SoucasnyOrganNemPoj;
        private AXTextDataField PredchoziOrganNemPoj;
        private AXCheckBoxControl DržitelKartyZTP;
        private AXComboEdit ZdravotniOmezeni;
        private AXDateTimeDataField ZdravOmezeniOd;
        private AXDateTimeDataField ZdravOmezeniDo;
        private AXCheckBoxControl VolnyPristupNaTrhPrace;
        private AXComboEdit DruhPracovnihoOpravneni;
        private AXComboEdit DuvodProVolnyPristup;
        private AXComboEdit VydalaKrajskaPobocka;
        private AXTextDataField IdentifikatorPracOpravneni;
        private AXDateTimeDataField TrvaniOpravneniOd;
        private AXDateTimeDataField TrvaniOpravneniDo;
        private AXCheckBoxControl PrislusnostKCizimStatPredpisum;
        private AXComboEdit StatPrislusnostiKCizimStatPredpisum;
        private AXCheckBoxControl PozivatelStarDuchoduSNizsimVekem;



        /// <summary>
        /// Starts empty and is never null at construction, so Count and iteration work before any
        /// employees are added.
        /// </summary>
        List<MujZamestnanec> MojiZamestnanci = new List<MujZamestnanec>();
        /// <summary>
        /// Hlavicka is created when the form is created, so the null-conditional reads in
        /// Company_VS and Company_KodOSSZ only return null if Hlavicka is later set to null or its
        /// own fields are null.
        /// </summary>
        private HlavickoveUdaje Hlavicka = new HlavickoveUdaje();

        /// <summary>
        /// The Company_* initializers cast FirmaMajiteleLicence to Subjekt. If the object is not a
        /// Subjekt, construction throws InvalidCastException. If Sidlo, or Ulice where it is split,
        /// is null, construction throws NullReferenceException.
        /// </summary>
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        /// <summary>
        /// Company_ID and Company_ICO start from the same IcoMajiteleLicence value but have
        /// separate setters, so they can drift apart after construction.
        /// </summary>
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        /// <summary>
        /// The flag is kept as a string, starting at "N", rather than as a bool.
        /// </summary>
        public string ZamestnaniMalehoRozsahu { get; set; } = "N";
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Ulice);
        /// <summary>
        /// Takes the last space-separated token of the street text. For example, "Hlavni 12" gives
        /// "12". A street with no space gives the whole string, and an empty street gives "".
        /// </summary>
        public string Company_Street_Number { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Ulice.Split(' ').LastOrDefault();
        public string Company_City { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.PSC;
        /// <summary>
        /// Falls back to "CZ" when the registered office has no Zeme or its Kod is null.
        /// </summary>
        public string Company_Country { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Zeme?.Kod ?? "CZ";
        public string Company_ICO { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        /// <summary>
        /// Starts at -1, a value that no zero-based list index can equal.
        /// </summary>
        public int ZobrazenyZamestnanec { get; set; } = -1;
        /// <summary>
        /// The body is empty. All initial state comes from the field and property initializers
        /// above, which run before base(task). The task parameter defaults to null and is passed on
        /// unchanged.
        /// </summary>
        public JMHZ_RegistraceForm(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// TypZameru, AkcePodani and TypOznameni start at 0, and JeDohlaseni starts at false. All
        /// are public settable integers and a bool with no range checks.
        /// </summary>
        public int TypZameru { get; set; } = 0;
        public int AkcePodani { get; set; } = 0;
        public bool JeDohlaseni { get; set; }
        public int TypOznameni { get; set; }
        /// <summary>
        /// These two are computed on every read from the current Hlavicka, so they reflect header
        /// changes made after construction, unlike the initialized Company_* properties.
        /// </summary>
        public string Company_VS => Hlavicka?.VariabilniSymbol;
        public string Company_KodOSSZ => Hlavicka?.KodOSSZ;
        /// <summary>
        /// _plnimFormular starts as false and is private to the class.
        /// </summary>
        private bool _plnimFormular = false;
    }
}
