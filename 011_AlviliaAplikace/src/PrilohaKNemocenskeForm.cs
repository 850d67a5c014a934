/*
 * Holds the state of a form built on FormSestavaTyp2<MzdovaSlozka>. That state covers selection
 * and summary values, two year/month ranges and a date range, lists of Nemocenska and
 * ZapocitatelnyPrijem records, four report data objects, and many editor controls grouped by
 * prefix: A_ to I_, then OPP_, PPM_, DLO_ and OSE_. Construction works only through field
 * initializers, which run before the base constructor receives the task. They read the current
 * month and year from SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd and create the
 * helper and report objects. The control, data-source and list-data fields get no value here and
 * are null after construction.
 */
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Properties;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using Svg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using static Alvilia.Aplikace.PrilohaKNemocenskeForm;

namespace Alvilia.Aplikace
{
    public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
    {
        /// <summary>
        /// Private flag that starts false; unlike the selection values below it is not exposed as a
        /// property.
        /// </summary>
        bool ZmenaDavky = false;
        public string TypPrilohy { get; set; }
        public string ListekVybraneDavky { get; set; }
        /// <summary>
        /// Nullable, so it can hold no value at all; it starts null, while RokVybraneDavky next to
        /// it starts at 0.
        /// </summary>
        public int? VybranaDavkaOid { get; set; }
        public int RokVybraneDavky { get; set; }

        /// <summary>
        /// Field initializers run before the base constructor, so this read happens before
        /// FormSestavaTyp2 sees the task; a null reference anywhere in the SupervisorKlasikCore
        /// chain throws NullReferenceException out of the constructor.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        /// <summary>
        /// Read in the same constructor pass as AktualniMesic. Both values come from the same
        /// SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd read.
        /// </summary>
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        /// <summary>
        /// Both totals start at 0; SumaPrijmu is decimal, so summed amounts add up without binary
        /// floating-point rounding.
        /// </summary>
        public int SumaVylucnychDnu { get; set; }
        public decimal SumaPrijmu { get; set; }
        /// <summary>
        /// Created through the parameterless constructor each time the form is built, so these are
        /// never null right after construction.
        /// </summary>
        Pracovnik MujZamestnanec = new Pracovnik();
        PlatebniUdaje MojePlatebniUdaje = new PlatebniUdaje();

        /// <summary>
        /// Private, unlike the four report objects below; it is also created eagerly rather than on
        /// demand.
        /// </summary>
        DataZNacteneDavky DataZDavky = new DataZNacteneDavky();
        /// <summary>
        /// One report data object per control prefix family (OSE_, PPM_, DLO_, OPP_). All four are
        /// created at construction whichever family is later filled, and being public fields they
        /// can be replaced from outside.
        /// </summary>
        public OSE_DataToReport OSEData = new OSE_DataToReport();
        public PPM_DataToReport PPMData = new PPM_DataToReport();
        public DLO_DataToReport DLOData = new DLO_DataToReport();
        public OPP_DataToReport OPPData = new OPP_DataToReport();
        public FiremniUdaje MojeFirma = new FiremniUdaje();

        /// <summary>
        /// Two ranges, each a year plus a from and a to month. Everything starts at 0, which
        /// DateTime rejects as a year or month: new DateTime(rok1, mesicOd1, 1) before these are
        /// set throws ArgumentOutOfRangeException.
        /// </summary>
        public int rok1 = 0;
        public int rok2 = 0;

        public int mesicOd1 = 0;
        public int mesicDo1 = 0;

        public int mesicOd2 = 0;
        public int mesicDo2 = 0;

        /// <summary>
        /// No initializer, so both start at DateTime.MinValue; a comparison such as
        /// RozhodneObdobiOd &lt; someDate is true for any real date until they are set.
        /// </summary>
        public DateTime RozhodneObdobiOd;
        public DateTime RozhodneObdobiDo;

        /// <summary>
        /// Both lists start empty rather than null, so iterating them right after construction
        /// yields nothing instead of throwing; as public fields they can still be swapped for
        /// another list or null.
        /// </summary>
        public List<Nemocenska> Nemocenske = new List<Nemocenska>();
        public List<ZapocitatelnyPrijem> Prijmy = new List<ZapocitatelnyPrijem>();

        #region Controls

        /// <summary>
        /// No control field below has an initializer, and the constructor does not assign any of
        /// them, so each holds null after construction.
        /// </summary>
        private AXTextDataField ZamestnanecCislo;
        private AXLookUpControl ZamestnanecHledacek;
        private AXComboEdit Davka;
        private AXRadioEdit AkcePodani;
        private AXCheckBoxControl AkcePodaniVznik;
        private AXCheckBoxControl AkcePodaniTrvani;
        private AXCheckBoxControl AkcePodaniUkonceni;
        private AXTextDataField HlaseniAkcePodani;
        private AXTextDataField HlaseniVytvoril;
        private AXTextDataField HlaseniVytvoreno;

        /// <summary>
        /// Private string, null until assigned; nothing in the constructor sets it.
        /// </summary>
        private string posledniChybaUlozeniDat;
        private AXTextDataField CisloRozhodnuti;

        /// <summary>
        /// Four button fields for XML export, sending through ISDS, sending through VREP and saving
        /// data; they are declared here only, with no handlers attached in this constructor.
        /// </summary>
        private AXButtonDataField buttonExportToXML;
        private AXButtonDataField buttonPoslatPresISDS;
        private AXButtonDataField buttonPoslatPresVREP;
        private AXButtonDataField buttonUlozData;

        private AXTextDataField NazevSouboru;
        private AXTextDataField PredpoklananyPrijem;
        private AXDateTimeDataField Rozhodne_Obdobi_Od;
        private AXDateTimeDataField Rozhodne_Obdobi_Do;
        /// <summary>
        /// Fields prefixed A_ to I_ follow letter-named groups, each pairing a radio choice with
        /// the text or date fields that go with it.
        /// </summary>
        private AXRadioEdit A_VDenVznikuPracoval;
        private AXTextDataField A_Hodin;
        private AXTextDataField A_Smena_Hodin;
        private AXTextDataField B_Prijem;
        private AXRadioEdit C_Pobira_Duchod;
        private AXComboEdit C_Druh;
        private AXRadioEdit D_Je_Studentem;
        private AXRadioEdit D_Zamestnan_O_Prazdninach;
        private AXRadioEdit E_Zamestnan_Na_Dobu_Prac_Volna;
        private AXRadioEdit F_Pracovni_Volno_Bez_Nahrady;
        private AXDateTimeDataField FOd;
        private AXDateTimeDataField FDo;
        private AXRadioEdit G_PPM;
        private AXDateTimeDataField G_Datum_Narozeni;
        private AXTextDataField G_nereduk_denni_zaklad;
        private AXRadioEdit H_Tehotenstvi;
        private AXDateTimeDataField H_DatumNaJinouPraci;
        private AXRadioEdit I_Exekuce;
        private AXRadioEdit I_Insolvence;
        private AXTextDataField JmenoPracovnika;
        private AXTextDataField Telefon;
        private AXTextDataField Email;
        private AXTextDataField VyplnenoKde;
        private AXDateTimeDataField VyplnenoDne;
        private AXViewerControl TabulkaPrijem;
        /// <summary>
        /// Four payment-method check boxes; the bank, foreign-bank and Poukazky address fields that
        /// follow belong to them, and check boxes alone do not make the choices exclusive.
        /// </summary>
        private AXCheckBoxControl NaUcetCR;
        private AXCheckBoxControl NaUcetZahranici;
        private AXCheckBoxControl Poukazkou;
        private AXCheckBoxControl Hotovost;
        private AXTextDataField Predcisli;
        private AXTextDataField CisloUctu;
        private AXTextDataField KodBanky;
        private AXTextDataField SpecifickySymbol;
        private AXTextDataField IBAN;
        private AXTextDataField TypID;
        private AXTextDataField KodID;
        private AXTextDataField NazevUctuPrijemce;
        private AXTextDataField NazevPeneznihoUstavu;
        private AXTextDataField CisloUctuZahranicniBanky;
        private AXTextDataField UliceBanky;
        private AXTextDataField CisloDomuBanky;
        private AXTextDataField CisloOrientacniBanky;
        private AXTextDataField ObecBanky;
        private AXTextDataField PSCBanky;
        private AXTextDataField StatBanky;
        private AXTextDataField UlicePoukazky;
        private AXTextDataField CisloDomuPoukazky;
        private AXTextDataField CisloOrientacniPoukazky;
        private AXTextDataField ObecPoukazky;
        private AXTextDataField PSCPoukazky;
        private AXTextDataField DalsiSdeleni;

        /// <summary>
        /// OPP_ group: one child's name, birth number and birth date, then section E with eight
        /// fixed PracovalVeDnech date slots.
        /// </summary>
        private AXDateTimeDataField OPP_D_DatumNastupuNaOtcovskouDne;
        private AXTextDataField OPP_D_JmenoDitete;
        private AXTextDataField OPP_D_PrijmeniDitete;
        private AXTextDataField OPP_D_RodneCisloDitete;
        private AXDateTimeDataField OPP_D_DatumNarozeniDitete;

        private AXRadioEdit OPP_D_DuvodOPP;

        private AXRadioEdit OPP_E_MelNaplanovaneSmeny;
        private AXRadioEdit OPP_E_OdpracovalVsechnyNaplanovaneSmeny;
        /// <summary>
        /// Eight separate fields rather than a collection, so a ninth day means a new field plus
        /// wiring wherever the slots are read.
        /// </summary>
        private AXDateTimeDataField OPP_E_PracovalVeDnech1;
        private AXDateTimeDataField OPP_E_PracovalVeDnech2;
        private AXDateTimeDataField OPP_E_PracovalVeDnech3;
        private AXDateTimeDataField OPP_E_PracovalVeDnech4;
        private AXDateTimeDataField OPP_E_PracovalVeDnech5;
        private AXDateTimeDataField OPP_E_PracovalVeDnech6;
        private AXDateTimeDataField OPP_E_PracovalVeDnech7;
        private AXDateTimeDataField OPP_E_PracovalVeDnech8;
        private AXDateTimeDataField OPP_E_OpetovneZahajilPraci;
        private AXTextDataField OPP_E_PosledniDenOdpracoval;
        private AXTextDataField OPP_E_PracovniDobaPosledniDen;
        private AXMemoDataField OPP_E_DalsiSdeleni;

        /// <summary>
        /// PPM_ group holds exactly two child slots, suffixed 1 and 2, each with first name,
        /// surname, birth number and birth date.
        /// </summary>
        private AXDateTimeDataField PPM_D_DatumNastupuNaPPMDne;
        private AXRadioEdit PPM_D_DuvodyPPM;
        private AXTextDataField PPM_D_JmenoDitete1;
        private AXTextDataField PPM_D_PrijmeniDitete1;
        private AXTextDataField PPM_D_RodneCisloDitete1;
        private AXDateTimeDataField PPM_D_DatumNarozeniDitete1;
        private AXTextDataField PPM_D_JmenoDitete2;
        private AXTextDataField PPM_D_PrijmeniDitete2;
        private AXTextDataField PPM_D_RodneCisloDitete2;
        private AXDateTimeDataField PPM_D_DatumNarozeniDitete2;
        private AXMemoDataField PPM_D_DalsiSdeleni;

        /// <summary>
        /// DLO_ section D: cared-for person, payout range, then ten Od/Do pairs for care periods.
        /// </summary>
        private AXTextDataField DLO_D_PrijmeniOsetrovaneOsoby;
        private AXTextDataField DLO_D_JmenoOsetrovaneOsoby;
        private AXTextDataField DLO_D_RodneCisloOsetrovaneOsoby;
        private AXDateTimeDataField DLO_D_DatumNarozeniOsetrovaneOsoby;
        private AXComboEdit DLO_D_VztahOsetrovaneOsobyKZamestnanci;
        private AXRadioEdit DLO_D_MaSpolecnouDomacnost;
        private AXDateTimeDataField DLO_D_VyplataOd;
        private AXDateTimeDataField DLO_D_VyplataDo;
        private AXRadioEdit DLO_D_VykonavalPeciPoCelouDobu;

        /// <summary>
        /// Od1/Do1 through Od10/Do10 form ten fixed pairs; each Od belongs with the Do of the same
        /// number.
        /// </summary>
        private AXDateTimeDataField DLO_D_PeciVykonavalOd1;
        private AXDateTimeDataField DLO_D_PeciVykonavalDo1;
        private AXDateTimeDataField DLO_D_PeciVykonavalOd2;
        private AXDateTimeDataField DLO_D_PeciVykonavalDo2;
        private AXDateTimeDataField DLO_D_PeciVykonavalOd3;
        private AXDateTimeDataField DLO_D_PeciVykonavalDo3;
        private AXDateTimeDataField DLO_D_PeciVykonavalOd4;
        private AXDateTimeDataField DLO_D_PeciVykonavalDo4;
        private AXDateTimeDataField DLO_D_PeciVykonavalOd5;
        private AXDateTimeDataField DLO_D_PeciVykonavalDo5;
        private AXDateTimeDataField DLO_D_PeciVykonavalOd6;
        private AXDateTimeDataField DLO_D_PeciVykonavalDo6;
        private AXDateTimeDataField DLO_D_PeciVykonavalOd7;
        private AXDateTimeDataField DLO_D_PeciVykonavalDo7;
        private AXDateTimeDataField DLO_D_PeciVykonavalOd8;
        private AXDateTimeDataField DLO_D_PeciVykonavalDo8;
        private AXDateTimeDataField DLO_D_PeciVykonavalOd9;
        private AXDateTimeDataField DLO_D_PeciVykonavalDo9;
        private AXDateTimeDataField DLO_D_PeciVykonavalOd10;
        private AXDateTimeDataField DLO_D_PeciVykonavalDo10;

        private AXRadioEdit DLO_D_JinaOsobaMaNarokNaPrispevek;
        private AXRadioEdit DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela;
        private AXRadioEdit DLO_D_BudeSeVPeciStridat;

        private AXRadioEdit DLO_E_VPrupehuPbdobiVykonavalPraci;

        /// <summary>
        /// Six fixed Od/Do pairs for RozvrhDobyVykonu, followed by four VykonavalPraci pairs and
        /// two CerpalPracovniVolno pairs.
        /// </summary>
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuOd1;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuDo1;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuOd2;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuDo2;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuOd3;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuDo3;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuOd4;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuDo4;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuOd5;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuDo5;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuOd6;
        private AXDateTimeDataField DLO_E_RozvrhDobyVykonuDo6;

        private AXDateTimeDataField DLO_E_VykonavalPraciOd1;
        private AXDateTimeDataField DLO_E_VykonavalPraciDo1;
        private AXDateTimeDataField DLO_E_VykonavalPraciOd2;
        private AXDateTimeDataField DLO_E_VykonavalPraciDo2;
        private AXDateTimeDataField DLO_E_VykonavalPraciOd3;
        private AXDateTimeDataField DLO_E_VykonavalPraciDo3;
        private AXDateTimeDataField DLO_E_VykonavalPraciOd4;
        private AXDateTimeDataField DLO_E_VykonavalPraciDo4;

        private AXRadioEdit DLO_E_CerpalPracovniVolno;

        private AXDateTimeDataField DLO_E_CerpalPracovniVolnoOd1;
        private AXDateTimeDataField DLO_E_CerpalPracovniVolnoDo1;
        private AXDateTimeDataField DLO_E_CerpalPracovniVolnoOd2;
        private AXDateTimeDataField DLO_E_CerpalPracovniVolnoDo2;
        private AXDateTimeDataField DLO_E_ZahajilVykonZamestnaniDne;

        private AXTextDataField DLO_E_PosledniDenOdpracovalHodin;
        private AXTextDataField DLO_E_DelkaSmenyPosledniDen;
        private AXMemoDataField DLO_E_DalsiSdeleni;

        /// <summary>
        /// OSE_ group mirrors DLO_ with extra fields: facility name and IC, living-alone and
        /// child-under-16 choices, ten care-period pairs and four work-period pairs.
        /// </summary>
        private AXRadioEdit OSE_D_DuvodOSE;
        private AXTextDataField OSE_D_NazevZarizeni;
        private AXTextDataField OSE_D_ICZarizeni;

        private AXTextDataField OSE_D_PrijmeniOsetrovaneOsoby;
        private AXTextDataField OSE_D_JmenoOsetrovaneOsoby;
        private AXTextDataField OSE_D_RodneCisloOsetrovaneOsoby;
        private AXDateTimeDataField OSE_D_DatumNarozeniOsetrovaneOsoby;
        private AXComboEdit OSE_D_VztahOsetrovaneOsobyKZamestnanci;
        private AXRadioEdit OSE_D_MaSpolecnouDomacnost;
        private AXRadioEdit OSE_D_JeNeniOsamely;
        private AXRadioEdit OSE_D_MaNemaVPeciDiteDo16Let;
        private AXDateTimeDataField OSE_D_VyplataOd;
        private AXDateTimeDataField OSE_D_VyplataDo;
        private AXRadioEdit OSE_D_VykonavalPeciPoCelouDobu;

        private AXDateTimeDataField OSE_D_PeciVykonavalOd1;
        private AXDateTimeDataField OSE_D_PeciVykonavalDo1;
        private AXDateTimeDataField OSE_D_PeciVykonavalOd2;
        private AXDateTimeDataField OSE_D_PeciVykonavalDo2;
        private AXDateTimeDataField OSE_D_PeciVykonavalOd3;
        private AXDateTimeDataField OSE_D_PeciVykonavalDo3;
        private AXDateTimeDataField OSE_D_PeciVykonavalOd4;
        private AXDateTimeDataField OSE_D_PeciVykonavalDo4;
        private AXDateTimeDataField OSE_D_PeciVykonavalOd5;
        private AXDateTimeDataField OSE_D_PeciVykonavalDo5;
        private AXDateTimeDataField OSE_D_PeciVykonavalOd6;
        private AXDateTimeDataField OSE_D_PeciVykonavalDo6;
        private AXDateTimeDataField OSE_D_PeciVykonavalOd7;
        private AXDateTimeDataField OSE_D_PeciVykonavalDo7;
        private AXDateTimeDataField OSE_D_PeciVykonavalOd8;
        private AXDateTimeDataField OSE_D_PeciVykonavalDo8;
        private AXDateTimeDataField OSE_D_PeciVykonavalOd9;
        private AXDateTimeDataField OSE_D_PeciVykonavalDo9;
        private AXDateTimeDataField OSE_D_PeciVykonavalOd10;
        private AXDateTimeDataField OSE_D_PeciVykonavalDo10;

        private AXRadioEdit OSE_D_JinaOsobaMaNarokNaPrispevek;
        private AXRadioEdit OSE_D_JinaOsobaSNarokemNecerpaVolno;
        private AXRadioEdit OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela;

        private AXRadioEdit OSE_E_VPrupehuObdobiVykonavalPraci;
        private AXRadioEdit OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny;

        private AXDateTimeDataField OSE_E_VykonavalPraciOd1;
        private AXDateTimeDataField OSE_E_VykonavalPraciDo1;
        private AXDateTimeDataField OSE_E_VykonavalPraciOd2;
        private AXDateTimeDataField OSE_E_VykonavalPraciDo2;
        private AXDateTimeDataField OSE_E_VykonavalPraciOd3;
        private AXDateTimeDataField OSE_E_VykonavalPraciDo3;
        private AXDateTimeDataField OSE_E_VykonavalPraciOd4;
        private AXDateTimeDataField OSE_E_VykonavalPraciDo4;

        private AXRadioEdit OSE_E_PosledniDenTrvaniPotrebyPracoval;
        private AXTextDataField OSE_E_PosledniDenOdpracovalHodin;
        private AXTextDataField OSE_E_DelkaSmenyPosledniDen;
        private AXMemoDataField OSE_E_DalsiSdeleni;

        #endregion

        /// <summary>
        /// Three separate data sources, all null after construction: the prefix-free one, one
        /// suffixed platba and one suffixed davka.
        /// </summary>
        private AXDataObjectDataSource datasource;
        private AXDataObjectDataSource datasource_platba;
        private AXDataObjectDataSource datasource_davka;
        /// <summary>
        /// Non-generic IList, so items come back as object and need a cast; it is null after
        /// construction.
        /// </summary>
        IList listData;

        /// <summary>
        /// The task defaults to null and goes to the base constructor unchanged; the body is empty,
        /// so all setup in this class comes from the field initializers, which have already run by
        /// then.
        /// </summary>
        public PrilohaKNemocenskeForm(AXFormTask task = null) : base(task)
        {
        }
    }
}
