/*
 * Holds the state of a payroll-report form built on FormSestavaTyp2<ZamestnanecMesic>, and one
 * query that tells whether any HlavickaHlaseniMzdy record is stored. Its fields are the spin,
 * text, date, combo, check-box, memo, lookup and button controls, the data sources they draw on,
 * and bookkeeping values set up when the form object is created. The company identity and the
 * current payroll period are copied from SupervisorKlasikCore at construction. Later changes there
 * do not reach an open form. Paired year and month fields record which period the person forms and
 * the current submission ID were loaded for, with 0 meaning nothing loaded yet.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Public and left at the int default of 0 until something assigns them, so 0 here means no
        /// print period has been set.
        /// </summary>
        public int MesicTisku;
        public int RokTisku;
        private AXSpinControl Rok;
        private AXSpinControl Mesic;
        private AXDateTimeDataField datumOdeslani;
        private AXButtonDataField buttonExportToXML;
        private AXButtonDataField odeslatPresVREP;
        private AXButtonDataField odeslatPresDS;
        private AXButtonDataField dotazNaVysledekPresVREP;
        private AXButtonDataField dotazNaVysledekPresDS;
        private AXTextDataField NazevSouboru;
        // Storage path record of the social-insurance filings, shared with the JMHZ registration forms.
        private static string koduloziste = "komunikaceSP";
        private AXTextDataField Ossz;
        private AXTextDataField Kod;
        private AXTextDataField IDPodani;
        private AXComboEdit TypPodani;
        private AXSpinControl DenVyplaty;
        private AXTextDataField Nazev1;
        private AXTextDataField Nazev2;
        private AXTextDataField Ulice;
        private AXTextDataField Cislo;
        private AXTextDataField Psc;
        private AXTextDataField Mesto;
        private AXTextDataField Stat;
        private AXTextDataField VS;
        private AXSpinControl KodSazby;
        private AXTextDataField PocetZamestnancu;
        private AXTextDataField Ico;
        private AXDateTimeDataField DenPlatby;
        private AXTextDataField BankovniUcet;
        private AXDateTimeDataField DatumSestaveni;
        private AXTextDataField Jmeno;
        private AXTextDataField Prijmeni;
        private AXTextDataField Telefon;
        private AXTextDataField Email;
        private AXButtonDataField buttonUloz;
        private AXTextDataField danZalohaPoSleve;
        private AXTextDataField danBonus;
        private AXCheckBoxControl chkZahrnoutRocniDanoveUdaje;
        private AXTextDataField danPreplatek;
        private AXTextDataField danBonusDoplatek;
        private AXTextDataField podilZamZTP;
        private AXTextDataField zecPocetPrepRok;
        private AXTextDataField zecPocetPrepOzpRok;
        private AXComboEdit kolektivniSmlouva;
        private AXComboEdit formaVlastnictvi;
        private AXComboEdit typSpecSkutecnosti;
        private AXDateTimeDataField datumSpecSkutecnosti;
        private AXTextDataField txtZaklad;
        private AXTextDataField txtPojistneFirma;
        private AXTextDataField txtPojistneZamestnanec;
        private AXTextDataField txtSleva5Pocet;
        private AXTextDataField txtSleva5Zaklad;
        private AXTextDataField txtSleva5Castka;
        private AXTextDataField txtSlevaDuchPocet;
        private AXTextDataField txtSlevaDuchZaklad2;
        private AXTextDataField txtSlevaDuchCastka;
        private AXTextDataField txtPojistneCelkem;
        private AXViewerControl TabulkaPojistne;
        private AXDataObjectDataSource datasourceHlavicka;
        private AXDataObjectDataSource datasourceDanUdajeMesic;
        private AXDataObjectDataSource datasourceDanUdajeRok;
        private AXDataObjectDataSource datasourceZamestnavatelUdajeRok;
        private AXDataObjectDataSource datasourceSpecifickaSkutecnost;
        private AXDataObjectDataSource datasourceFormularOsob;

        /// <summary>
        /// These four counters start at 0, which matches no real year or month. A freshly built
        /// form therefore never looks as if it already holds data for the chosen period.
        /// </summary>
        private int nactenyRokFormularuOsob = 0;
        private int nactenyMesicFormularuOsob = 0;
        private int rokAktualnihoIdPodani = 0;
        private int mesicAktualnihoIdPodani = 0;

        private bool potlacitKontroluExistujicihoRadnehoHlaseni;

        /// <summary>
        /// Starts as an empty string rather than null, so string methods can be called on it
        /// without a null check.
        /// </summary>
        public string TypPodaniKod = string.Empty;
        public int mesic;
        public int rok;

        private bool meniSeTypFormulareProgramove = false;

        /// <summary>
        /// Created eagerly, so Hlavicka is never null from construction onward, even before any
        /// header data is loaded into it.
        /// </summary>
        private HlavickoveUdajeDTO Hlavicka = new HlavickoveUdajeDTO();

        /// <summary>
        /// Instance field and property initializers run before the base constructor call in
        /// JMHZ_MHForm(task). These licence-owner values are therefore already set when
        /// FormSestavaTyp2 starts its own construction.
        /// </summary>
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;

        /// <summary>
        /// The current payroll closing is read once per form instance. If the closing moves while
        /// the form is open, AktualniMesic and AktualniRok keep the period that was current when
        /// the form was created.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        /// <summary>
        /// Fixed starting value, independent of AktualniRok and of the closing read above.
        /// </summary>
        public int zaRok = 2021;

        /// <summary>
        /// The lists and holder objects start empty rather than null, so adding to them or reading
        /// sums needs no null check on a fresh form.
        /// </summary>
        private List<MujZamestnanec> MojiZamestnanci = new List<MujZamestnanec>();
        private List<MujZamestnanec> MojiZachranari = new List<MujZamestnanec>();
        private List<MujZamestnanec> ZamestnanciSeSlevou = new List<MujZamestnanec>();
        private List<MujZamestnanec> ZamestnanciSlevaDuchodce = new List<MujZamestnanec>();
        private Soucet Soucty = new Soucet();
        public string ZamestnaniMalehoRozsahu { get; set; } = "N";
        private SouhrnUdajeDto Souhrn = new SouhrnUdajeDto();
        private List<BezPriznakuDto> FormulareBezPriznaku = new List<BezPriznakuDto>();
        /// <summary>
        /// Explicit cast of the licence-owner firm. If that object is not a Firma at run time, the
        /// cast throws InvalidCastException and the form cannot be constructed.
        /// </summary>
        private Firma firma = (Firma)SupervisorKlasikCore.FirmaMajiteleLicence;

        /// <summary>
        /// The street text passes through PostovniAdresa.UrciUlici. The house number below is taken
        /// separately from the same raw Ulice value.
        /// </summary>
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Ulice);

        /// <summary>
        /// Splits the raw Ulice value on single spaces and keeps the last piece. For "A B 7" this
        /// yields "7", and a value with no space yields the whole string. A trailing space yields
        /// an empty string, because Split then ends with an empty piece. Split always returns at
        /// least one element, so LastOrDefault does not fall back to null here. Ulice must be
        /// non-null, because Split is called on it directly.
        /// </summary>
        public string Company_Street_Number { get; set; } = System.Linq.Enumerable.LastOrDefault(((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Ulice.Split(' '));

        public string Company_City { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Obec;

        public string Company_Postal_Code { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.PSC;

        /// <summary>
        /// Only Zeme is null-guarded. A missing country or a null Kod both end up as "CZ", while
        /// Sidlo itself is dereferenced without a check.
        /// </summary>
        public string Company_Country { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Zeme?.Kod ?? "CZ";

        /// <summary>
        /// Read from the same source as Company_ID but stored in its own field. Assigning
        /// Company_ID later leaves icoFirmy unchanged, and the other way round.
        /// </summary>
        private string icoFirmy = SupervisorKlasikCore.IcoMajiteleLicence;

        /// <summary>
        /// -1 is outside any valid list index, so it marks that no person form is selected yet. The
        /// position text starts at "0/0" to match.
        /// </summary>
        private int AktualniIndexFormulareOsoby = -1;
        private string PoradiFormulareOsobyText = "0/0";
        /// <summary>
        /// Both collections compare keys with StringComparer.OrdinalIgnoreCase. Keys differing only
        /// in letter case are treated as the same entry, and no culture rules apply. The readonly
        /// modifier only fixes the collection reference, so entries can still be added, overwritten
        /// or cleared.
        /// </summary>
        private readonly Dictionary<string, string> puvodniIdFormularePodleIdentifikace = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> neprijatePuvodniIdFormulare = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Fixed prefix text kept as a constant, so every use shares one spelling.
        /// </summary>
        private const string JmhzXmlPrilohaPrefix = "JMHZ";
        /// <summary>
        /// The base address ends with a slash, so a file name can be appended directly without
        /// adding a separator.
        /// </summary>
        private const string JmhzXsdBlobBaseUrl = "https://files.example/jmhz/XSD_MH/";
        /// <summary>
        /// Internal constants can be used anywhere in this assembly but not outside it. Each value
        /// must be spelled exactly the same wherever it is matched.
        /// </summary>
        internal const string ParametrJmhzHlaseniOid = "JMHZHlaseniOid";
        internal const string ParametrJmhzTypPodani = "JMHZTypPodani";
        internal const string ParametrJmhzJenHlavicka = "JMHZJenHlavicka";
        internal const string ParametrJmhzVyberNutnyPredOdeslanim = "JMHZVyberNutnyPredOdeslanim";
        internal const string ParametrJmhzNeprijateIdFormulare = "JMHZNeprijateIdFormulare";
        /// <summary>
        /// Defaults to 0, the same no-value convention as the period counters above.
        /// </summary>
        private int nacteneJmhzHlaseniOid;
        /// <summary>
        /// These three flags start false, so a new form begins with none of these pending states
        /// set.
        /// </summary>
        private bool nacteneNavazujiciHlaseniCekaNaVyber;
        private bool obnovitFormulareOsobPoZobrazeni;
        private bool zobrazitWaitPriPristimPrepnutiFormulareOsoby;

        private AXButtonDataField PredchoziFormularOsoby;
        private AXButtonDataField NasledujiciFormularOsoby;
        private AXLabelControl PoradiFormulareOsoby;
        private AXLookUpControl foFormularOsobyLookup;
        private AXDataObjectDataSource datasourceBezPriznaku;
        private AXDataObjectDataSource datasourceBezPriznakuIdentifikace;
        private AXDataObjectDataSource datasourceBezPriznakuSouhrnDataZec;
        private AXDataObjectDataSource datasourceBezPriznakuPrijmy;
        private AXDataObjectDataSource datasourceBezPriznakuPrispevekZamestnavatele;
        private AXDataObjectDataSource datasourceBezPriznakuZalohaNaDan;
        private AXDataObjectDataSource datasourceBezPriznakuZvlastniSazbaDane;
        private AXDataObjectDataSource datasourceBezPriznakuProhlaseniPoplatnikaDane;
        private AXDataObjectDataSource datasourceBezPriznakuZvyhodneniDetiMesic;
        private AXDataObjectDataSource datasourceBezPriznakuRocniUhrny;
        private AXDataObjectDataSource datasourceBezPriznakuVysledekRocnihoZuctovani;
        private AXDataObjectDataSource datasourceBezPriznakuRocniSlevaNaPartnera;
        private AXDataObjectDataSource datasourceBezPriznakuRocniZvyhodneniNaDeti;
        private AXDataObjectDataSource datasourceBezPriznakuMzdaCista;
        private AXDataObjectDataSource datasourceBezPriznakuSrazky;
        private AXDataObjectDataSource datasourceBezPriznakuZdravPojZamestnavatel;
        private AXDataObjectDataSource datasourceBezPriznakuZdravPojZamestnanec;
        private AXDataObjectDataSource datasourceBezPriznakuPojisteni;
        private AXDataObjectDataSource datasourceBezPriznakuTrvani;
        private AXDataObjectDataSource datasourceBezPriznakuVymerovaciZaklad;
        private AXDataObjectDataSource datasourceBezPriznakuPojisteniZamestnanec;
        private AXDataObjectDataSource datasourceBezPriznakuPojisteniZamestnavatel;
        private AXDataObjectDataSource datasourceBezPriznakuEldpSeznam;
        private AXDataObjectDataSource datasourceBezPriznakuEldpRadky;
        private AXDataObjectDataSource datasourceBezPriznakuEldp;
        private AXDataObjectDataSource datasourceBezPriznakuEldpVylouceneDny;
        private AXDataObjectDataSource datasourceBezPriznakuVykonavanaPozice;
        private AXDataObjectDataSource datasourceBezPriznakuMistoVykonuPrace;
        private AXDataObjectDataSource datasourceBezPriznakuFondPracovniDoby;
        private AXDataObjectDataSource datasourceBezPriznakuPrubehZamestnani;
        private AXDataObjectDataSource datasourceBezPriznakuOdpracovaneDny;
        private AXDataObjectDataSource datasourceBezPriznakuOdpracovaneHodiny;
        private AXDataObjectDataSource datasourceBezPriznakuRozpadOdpracovanychHodin;
        private AXDataObjectDataSource datasourceBezPriznakuRiziko;
        private AXDataObjectDataSource datasourceBezPriznakuNeodpracovaneHodiny;
        private AXDataObjectDataSource datasourceBezPriznakuPrekazkyVPraci;
        private AXDataObjectDataSource datasourceBezPriznakuPrijem;
        private AXDataObjectDataSource datasourceBezPriznakuPrijemDan;
        private AXDataObjectDataSource datasourceBezPriznakuMzda;
        private AXDataObjectDataSource datasourceBezPriznakuMzdaRozpad;
        private AXDataObjectDataSource datasourceBezPriznakuPriplatky;
        private AXDataObjectDataSource datasourceBezPriznakuNahrady;
        private AXDataObjectDataSource datasourceBezPriznakuVydelek;

        private AXTextDataField foOsobniCislo;
        private AXTextDataField foIdFormulare;
        private AXComboEdit foTypFormulare;
        private AXTextDataField foScenarFormulare;
        private AXTextDataField foIkMpsv;
        private AXTextDataField foIdPpv;
        private AXTextDataField foPrijmeni;
        private AXTextDataField foJmeno;
        private AXDateTimeDataField foDatumNarozeni;
        private AXDateTimeDataField foDatumNastupu;
        private AXTextDataField foDruhCinnosti;
        private AXCheckBoxControl foOdlozenyPrijem;
        private AXTextDataField foTypOdlozenehoPrijmu;
        private AXTextDataField foTypOdlozenehoPrijmuText;
        private AXDateTimeDataField foOdlozenyPrijemDatumUkonceniPpv;
        private AXMemoDataField foOdlozenyPrijemDuvod;
        private AXMemoDataField foOdlozenyPrijemXmlPoznamka;
        private AXTextDataField foOdlozenyPrijemZuctovanoCelkem;
        private AXTextDataField foOdlozenyPrijemZakladDane;
        private AXTextDataField foOdlozenyPrijemVymerovaciZakladSP;
        private AXTextDataField foOdlozenyPrijemSocialniPojisteniZamestnanec;
        private AXTextDataField foOdlozenyPrijemSocialniPojisteniZamestnavatel;
        private AXTextDataField foOdlozenyPrijemRzdCelkem;
        private AXTextDataField foOdlozenyPrijemRzdDan;
        private AXTextDataField foOdlozenyPrijemRzdBonus;
        private AXTextDataField foZuctovanoCelkem;
        private AXTextDataField foOsvobozenoCelkem;
        private AXTextDataField foPrispevekPenzPripoj;
        private AXTextDataField foPrispevekDoplnPenzPripoj;
        private AXTextDataField foPrispevekPenzPoj;
        private AXTextDataField foPrispevekZivotPoj;
        private AXTextDataField foPrispevekDip;
        private AXTextDataField foVypoctenaZaloha;
        private AXTextDataField foDanZalohaPoSleve;
        private AXTextDataField foDanBonus;
        private AXTextDataField foZvlastniSazbaZakladDane;
        private AXTextDataField foZvlastniSazbaSrazenaDan;
        private AXCheckBoxControl foProhlaseniPoplatnika;
        private AXTextDataField foZakladniSleva;
        private AXTextDataField foZakladniSlevaInvalidita12;
        private AXTextDataField foRozsirenaSlevaInvalidita3;
        private AXTextDataField foSlevaZTPP;
        private AXTextDataField foDanoveZvyhodneniDetiMesic;
        private AXTextDataField foSlevaDite;
        private AXCheckBoxControl foVyzivujeJinaOsoba;
        private AXMemoDataField foJineOsobyText;
        private AXMemoDataField foVyzivovaneDetiText;
        private AXTextDataField foRocniPrijemSrazkDanZvlSazba;
        private AXTextDataField foRocniDanSrazenaZvlSazba;
        private AXTextDataField foRocniPrijemZdanitelnyCelkem;
        private AXTextDataField foRocniPrijemZdanitelnyDoplatek;
        private AXTextDataField foRocniZalohaPrijmy;
        private AXTextDataField foRocniZalohaDoplatky;
        private AXCheckBoxControl foRocniZuctovaniZadost;
        private AXCheckBoxControl foRocniZuctovaniProvedeno;
        private AXTextDataField foRocniPreplatekRok;
        private AXTextDataField foRocniDanPreplatekRok;
        private AXTextDataField foRocniDanBonusPreplatekRok;
        private AXCheckBoxControl foRocniUplatnenaSlevaNaPartnera;
        private AXMemoDataField foRocniPartneriText;
        private AXCheckBoxControl foRocniUplatnenoZvyhodneniNaDeti;
        private AXCheckBoxControl foRocniVyzivujeJinaOsoba;
        private AXMemoDataField foRocniJineOsobyText;
        private AXMemoDataField foRocniVyzivovaneDetiText;
        private AXTextDataField foMzdaCista;
        private AXCheckBoxControl foSrazkyZeMzdyEvidovany;
        private AXTextDataField foSrazkaPlneniZel;
        private AXTextDataField foSrazkaJalralixZec;
        private AXTextDataField foSrazkaStrava;
        private AXTextDataField foSrazkaZavazkyZec;
        private AXTextDataField foZdravPojZamestnavatel;
        private AXTextDataField foZdravPojZamestnanec;
        private AXTextDataField foZakladDane;
        private AXTextDataField foMzdaZuctovana;
        private AXTextDataField foMzdaRozpadTarif;
        private AXTextDataField foMzdaRozpadOdmenyPravidelne;
        private AXTextDataField foMzdaRozpadOdmenyNepravidelne;
        private AXTextDataField foMzdaRozpadPriplatkyCelkem;
        private AXTextDataField foMzdaRozpadPriplatkyPrescas;
        private AXTextDataField foMzdaRozpadPriplatkyNocni;
        private AXTextDataField foMzdaRozpadPriplatkySobotaNedele;
        private AXTextDataField foMzdaRozpadPriplatkySvatek;
        private AXTextDataField foVydelekPrumernyHod;
        private AXDateTimeDataField foPojisteniOd;
        private AXDateTimeDataField foPojisteniDo;
        private AXTextDataField foCastkaOdvodPojistneho;
        private AXTextDataField foSocialniPojisteniZamestnanec;
        private AXTextDataField foSocialniPojisteniZamestnavatel;
        private AXTextDataField foStanovenyFond;
        private AXTextDataField foSjednanyFond;
        private AXTextDataField foStanovenaTydenniDoba;
        private AXTextDataField foDnyEvidencniStav;
        private AXTextDataField foDnyOdpracovanePocet;
        private AXTextDataField foOdpracovaneHodinyPocet;
        private AXTextDataField foPrescasHodiny;
        private AXTextDataField foRizikoHodiny;
        private AXTextDataField foRizikoKategorizace;
        private AXTextDataField foHodinyNeodpracCelkem;
        private AXTextDataField foHodinyNeodpracNahrada;
        private AXTextDataField foHodinyNeodpracBezNahrady;
        private AXTextDataField foHodinyNeodpracNeschop;
        private AXTextDataField foHodinyNeodpracDovol;
        private AXTextDataField foHodinyNeodpracOcr;
        private AXTextDataField foHodinyNeodpracNeomluvenaAbsence;
        private AXTextDataField foPrekazkaZamestnanec;
        private AXTextDataField foPrekazkaZamestnavatel;
        private AXTextDataField foObecPrace;
        private AXTextDataField foKodObcePrace;
        private AXTextDataField foKodStatuPrace;
        private AXCheckBoxControl foUplatnujiPrispevekApz;
        private AXCheckBoxControl foFunkcniPozitky;
        private AXCheckBoxControl foDocasnePrideleniEvidovano;
        private AXTextDataField foEldpKod;
        private AXDateTimeDataField foEldpPlatnostOd;
        private AXDateTimeDataField foEldpPlatnostDo;
        private AXTextDataField foEldpPocetDnu;
        private AXTextDataField foEldpVymerovaciZaklad;
        private AXTextDataField foEldpVylouceneDny;
        private AXTextDataField foEldpVylDocasNeschopnost;
        private AXTextDataField foEldpVylPenezitaPomocMaterstvi;
        private AXTextDataField foEldpVylOsetrovaniClenaRodiny;
        private AXTextDataField foEldpVylOtcovska;
        private AXTextDataField foEldpVylOmluvenaNepritomnost;
        private AXTextDataField foEldpVylPracovniNeschopnost;
        private AXTextDataField foEldpVylVyplaceniDavek;
        private AXTextDataField foEldpOdecitaneDny;
        private AXViewerControl foEldpRadky;
        private AXTextDataField foNahradyMzdyZuctovane;
        private AXTextDataField foNahradyDovolena;
        private AXTextDataField foNahradySvatky;
        private AXTextDataField foNahradyPrekazkyZamestnavatel;
        private AXTextDataField foNahradyPrekazkyZamestnanec;
        private AXTextDataField foNahradyDocasnaNeschopnost;

        /// <summary>
        /// The optional task defaults to null and is handed unchanged to FormSestavaTyp2. The body
        /// is empty, so all starting state comes from the field initializers, which have already
        /// run by the time the base constructor starts.
        /// </summary>
        public JMHZ_MHForm(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// Answers whether at least one HlavickaHlaseniMzdy record exists in storage, with no
        /// filter by period, company or submission type.
        /// </summary>
        private bool ExistujeHlavicka()
        {
            // Stays false if the query finds no rows. If the query throws, the exception
            // propagates and no value is returned.
            bool result = false;
            // The using block disposes the DatovyProstor when the block exits, whether the query
            // returns normally or throws. No session stays open after the method.
            using (DatovyProstor dp = new DatovyProstor<HlavickaHlaseniMzdy>(null, true))
            {
                // Select(p => p) is an identity projection and does not narrow the set. Any()
                // stops at the first row it finds, so a single header from any period makes the
                // result true.
                result = dp.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).Any();
            }

            return result;
        }
    }
}
