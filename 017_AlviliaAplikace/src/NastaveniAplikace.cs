/*
 * Holds the application's configuration as one object whose public properties are grouped and
 * labelled for display with System.ComponentModel Category, DisplayName, Description and
 * PasswordPropertyText attributes. Most properties are auto-properties stored in the instance.
 * Others have no storage of their own and forward reads and writes to static members of other
 * types, so changes made through any instance reach shared global state at once. A few properties
 * derive or normalise their value: the e-mail send mode falls back on the SMTP flag, the API
 * address turns blank input into null, and the VAT check validity rejects values below one.
 */
using System;
using Torravio.Framework;
using Torravio.Shared;
using Torravio.WMS;
using Alvilia.Aplikace.Core;
using Alvilia.Komunikace;
using Alvilia.Komunikace.Core.AI;
using System.ComponentModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Each instance holds two kinds of state. Auto-properties and the two private backing fields
    /// belong to the instance. Pass-through properties belong to static members of types such as
    /// Aktivita, Firma, API, SMTPBrana, SmsBrana and AzureDokumenty, which every instance shares.
    /// Code that keeps several instances therefore sees the auto-property values differ between
    /// them, while the pass-through values are always the same in all of them.
    /// </summary>
    public class NastaveniAplikace
    {
        /// <summary>
        /// MemberwiseClone makes a shallow copy: the backing fields of auto-properties and the
        /// nullable e-mail mode field are copied into the new object. Pass-through properties have
        /// no field in this class, so the clone reads and writes the same static members as the
        /// original. Editing a clone and then discarding it still leaves any pass-through changes
        /// in effect.
        /// </summary>
        public NastaveniAplikace Klonuj() { return (NastaveniAplikace)this.MemberwiseClone(); }

        /// <summary>
        /// The twelve action flags in this group differ only in their defaults. The first four
        /// start false, and the remaining eight (from the transfer through the pickup notice) start
        /// true. A new instance therefore offers those eight actions until they are switched off.
        /// </summary>
        [Category("Akce")]
        [DisplayName("OD - Vychystávání")]
        public bool Akce_OD_VychystaniProduktu { get; set; } = false;
        [Category("Akce")]
        [DisplayName("OD - Kontrola stavu OD")]
        public bool Akce_OD_KontrolaStavuNevybavenychObjednavek { get; set; } = false;
        [Category("Akce")]
        [DisplayName("OD - Aktualizace DPH")]
        public bool Akce_OD_AktualizaceDPH { get; set; } = false;
        [Category("Akce")]
        [DisplayName("OD - Kontrola čísel HS_Obj")]
        public bool Akce_OD_KontrolaCiselHsObj { get; set; } = false;
        [Category("Akce")]
        [DisplayName("OD - Převodka")]
        public bool Akce_OD_VytvoreniPE { get; set; } = true;
        [Category("Akce")]
        [DisplayName("OD -> Objednávka vystavená")]
        public bool Akce_OD_VytvoreniOV { get; set; } = true;
        [Category("Akce")]
        [DisplayName("OD -> Výdejka")]
        public bool Akce_OD_VytvoreniVY { get; set; } = true;
        [Category("Akce")]
        [DisplayName("OD -> Výrobní příkaz")]
        public bool Akce_OD_VytvoreniVP { get; set; } = true;
        [Category("Akce")]
        [DisplayName("OD -> Příjemka")]
        public bool Akce_OD_VytvoreniPR { get; set; } = true;
        [Category("Akce")]
        [DisplayName("OD - Rychlý email")]
        public bool Akce_OD_EmailRychly { get; set; } = true;
        [Category("Akce")]
        [DisplayName("OD - Email dostupnost")]
        public bool Akce_OD_EmailDostupnost { get; set; } = true;
        [Category("Akce")]
        [DisplayName("OD - Vyzvání k vyzvednutí")]
        public bool Akce_OD_VyzvyKVyzvednuti { get; set; } = true;
        /// <summary>
        /// These two properties carry no Category or DisplayName attribute. An editor that reads
        /// those attributes shows them under their property names, outside the named groups used
        /// elsewhere in this class.
        /// </summary>
        public bool AutomatAPI { get; set; } = true;
        /// <summary>
        /// This has no initializer, so it starts as the RightEnum member whose numeric value is
        /// zero.
        /// </summary>
        public RightEnum VychoziPravoKRadam { get; set; }



        /// <summary>
        /// Both enum settings here start at their zero-valued members. KategorieProTyp1 is null
        /// until it is assigned.
        /// </summary>
        [Category("Datový sklad")]
        [DisplayName("Seskupení produktu")]
        public TypSeskupeniDSEnum TypSeskupeni { get; set; }
        [Category("Datový sklad")]
        [DisplayName("Typ1 produktu")]
        public Typ1ProduktuDSEnum Typ1Produktu { get; set; }
        [Category("Datový sklad")]
        [DisplayName("Kategorie pro typ1")]
        public string KategorieProTyp1 { get; set; }

        /// <summary>
        /// This is stored per instance. The two properties that follow in the same category are
        /// stored in statics on Aktivita instead.
        /// </summary>
        [Category("Aktivity")]
        public bool Synchronizovat { get; set; } = false;
        /// <summary>
        /// Forwards straight to the static flag on Aktivita. Setting it on any instance, including
        /// a clone, changes the behaviour everywhere the static is read.
        /// </summary>
        [Category("Aktivity")]
        [DisplayName("Upozorňovat na nevypl. vazbu aktivit")]
        public bool UpozornovatNaNevyplnenouVazbuAktivit
        {
            get { return Aktivita.UpozornovatNaNevyplnenouVazbuAktivit; }
            set { Aktivita.UpozornovatNaNevyplnenouVazbuAktivit = value; }
        }
        /// <summary>
        /// The getter and setter only relay the static default on Aktivita. The nested enum type
        /// ties the allowed values to that class.
        /// </summary>
        [Category("Aktivity")]
        [DisplayName("Výchozí bezpečnost aktivit")]
        public Aktivita.PravaKAktiviteEnum VychoziBezpecnostAktivit
        {
            get { return Aktivita.VychoziBezpecnost; }
            set { Aktivita.VychoziBezpecnost = value; }
        }

        /// <summary>
        /// Relays to a static on Firma. Any int is forwarded unchanged and is then visible through
        /// every instance of this class.
        /// </summary>
        [Category("Subjekty")]
        //INT
        public int PocetMesicuVNahleduProdejuNaSubjektu
        {
            get { return Firma.PocetMesicuNahledProdeju; }
            set { Firma.PocetMesicuNahledProdeju = value; }
        }
        #region Účtování
        /// <summary>
        /// Account codes are kept as plain strings and are null until assigned. This one is grouped
        /// under stock in the editor even though it sits among the accounting codes.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Spojovací účet platby prodejek")]
        public string KodSpojovacihoUctuPlatbyProdejek { get; set; }

        [Category("Účetnictví")]
        [DisplayName("Účet kurzových zisků")]
        public string KodUctuKurzoveZisky { get; set; }
        [Category("Účetnictví")]
        [DisplayName("Účet kurzových ztrát")]
        public string KodUctuKurzoveZtraty { get; set; }
        [Category("Účetnictví")]
        [DisplayName("Účet zaokrouhlení")]
        public string KodUctuZaokrouhlebi { get; set; }
        #endregion
        #region ISDOC
        /// <summary>
        /// These accounts apply to ISDOC processing and are separate from the general accounting
        /// rounding account above, so each one must be set on its own.
        /// </summary>
        [Category("ISDOC")]
        [DisplayName("Účet zaokrouhlení")]
        public string KodUctuZaokrouhleniISDOC { get; set; }
        [Category("ISDOC")]
        [DisplayName("Účet pořízení zásob")]
        public string KodUctuPorizeniZasobISDOC { get; set; }
        #endregion
        #region AI
        /// <summary>
        /// PouzivatAI has no initializer and starts false. The provider, address, model and key
        /// below are stored regardless of this switch.
        /// </summary>
        [Category("AI")]
        [DisplayName("Používat AI")]
        public bool PouzivatAI { get; set; }

        /// <summary>
        /// The provider and the address have independent defaults. Changing AiProvider does not
        /// change AiApiUrl, so the two must be kept consistent by whoever edits them.
        /// </summary>
        [Category("AI")]
        [DisplayName("Poskytovatel AI API")]
        public AiProviderKind AiProvider { get; set; } = AiProviderKind.Microsoft;

        [Category("AI")]
        [DisplayName("Adresa AI API (Azure: .../openai/v1)")]
        public string AiApiUrl { get; set; } = "http://localhost:1234/v1";

        /// <summary>
        /// AiModel is null until set. No default model is given here.
        /// </summary>
        [Category("AI")]
        [DisplayName("Model")]
        public string AiModel { get; set; }
        /// <summary>
        /// PasswordPropertyText only asks editors to mask the value on screen. The key is still
        /// held as an ordinary string field, and Klonuj copies it like any other auto-property.
        /// </summary>
        [Category("AI")]
        [DisplayName("API klíč")]
        [PasswordPropertyText(true)]
        public string AiApiKey { get; set; }
        #endregion
        #region ISDOC
        /// <summary>
        /// Both ISDOC flags default to false, so import keeps the delivery date as it is and does
        /// not merge lines unless these are enabled.
        /// </summary>
        [Category("ISDOC")]
        [DisplayName("Přepisovat datum doručení datem vystavení")]
        public bool PrepisovatDatumDoruceniDatemVystaveniISDOC { get; set; } = false;
        [Category("ISDOC")]
        [DisplayName("Automaticky slučovat do jednoho řádku")]
        public bool AutomatickySlucovatDoJednohoRadkuISDOC { get; set; } = false;
        #endregion

        /// <summary>
        /// The offset accounts and the VAT settlement accounts are free-form codes. Nothing in this
        /// class checks them against each other or against a chart of accounts.
        /// </summary>
        [Category("Účetnictví")]
        [DisplayName("Spojovací účet zápočtu")]
        public string KodSpojovacihoUctuZapocty { get; set; }

        [Category("Účetnictví")]
        [DisplayName("Spojovací účet DPH u FD")]
        public string KodSpojovacihoUctuDPHFD { get; set; }
        [Category("Účetnictví")]
        [DisplayName("Zúčtování DPH spojovací účet")]
        public string KodUctuDPHspojovaci { get; set; }
        [Category("Účetnictví")]
        [DisplayName("Zúčtování DPH účet odvod daně")]
        public string KodUctuDPHodvod { get; set; }
        [Category("Účetnictví")]
        [DisplayName("Zúčtování DPH účet zaokrouhlení")]
        public string KodUctuDPHzaokrouhleni { get; set; }
        #region Nocni ulohy

        /// <summary>
        /// Each night job has its own variant setting. Every one of them starts at its enum's
        /// zero-valued member, so each job has to be configured separately.
        /// </summary>
        [Category("Noční úlohy")]
        [DisplayName("Načtení kurzovního lístku")]
        public VariantaNacteniKurzuEnum VariantaNacteniKurzovyListek { get; set; }

        [Category("Noční úlohy")]
        [DisplayName("Přepočet skl. cen")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniPrepoctuCen { get; set; }

        [Category("Noční úlohy")]
        [DisplayName("Oprava skl. karet")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniOpravySklKaret { get; set; }

        [Category("Noční úlohy")]
        [DisplayName("Naplňení DS účto")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniDSUcto { get; set; }

        [Category("Noční úlohy")]
        [DisplayName("Naplňení DS sklad")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniDSProdeje { get; set; }

        [Category("Noční úlohy")]
        [DisplayName("Úplná synchronizace s eshopy")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniFullEshopSync { get; set; }

        [Category("Noční úlohy")]
        [DisplayName("Aktualizace Creditcheck")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniAktualizaceCreditcheck { get; set; }
        #endregion
        /// <summary>
        /// This and the following flag default to false. The keyword option sits under stock, not
        /// accounting.
        /// </summary>
        [Category("Účetnictví")]
        [DisplayName("Dotaz při změně kurzu měny?")]
        public bool DotazPriZmeneKurzu { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Popis produktu v kličových slovech?")]
        public bool VkladatPopisDoKlicovychSlov { get; set; } = false;
        /// <summary>
        /// This has no initializer and starts at the zero-valued member of
        /// VariantaUctovaniFakturyDosleEnum.
        /// </summary>
        [Category("Účetnictví")]
        [DisplayName("Varianta účtování faktury došlé")]
        //ENUM
        public VariantaUctovaniFakturyDosleEnum VariantaUctovaniFakturyDosle { get; set; }

        /// <summary>
        /// This starts at the zero-valued member of its enum.
        /// </summary>
        [Category("Banka")]
        [DisplayName("Poznámka účetního zápisu BV")]
        public ObsahPoznamkyUcetnihoZapisuBVEnum ObsahPoznamkyUcetnihoZapisuBV { get; set; }

        /// <summary>
        /// The required flags and the overhead codes are paired: PovinneStredisko goes with
        /// StrediskoPodnikovaRezie, and PovinnaCinnost goes with CinnostPodnikovaRezie. The flags
        /// default to false, and the codes are null until set.
        /// </summary>
        [Category("Účetnictví")]
        [DisplayName("Středisko povinné?")]
        public bool PovinneStredisko { get; set; } = false;
        [Category("Účetnictví")]
        [DisplayName("Režijní středisko")]
        public string StrediskoPodnikovaRezie { get; set; }
        [Category("Účetnictví")]
        [DisplayName("Činnost povinná?")]
        public bool PovinnaCinnost { get; set; } = false;
        [Category("Účetnictví")]
        [DisplayName("Zatřídit nový řádek na pozici?")]
        public bool ZatriditUcetniZapisNaPozici { get; set; } = false;
        [Category("Účetnictví")]
        [DisplayName("Režijní činnosto")]
        public string CinnostPodnikovaRezie { get; set; }
        /// <summary>
        /// PovolitOpravuZuctovaneFV has no initializer but a bool defaults to false anyway. It
        /// therefore starts in the same state as its neighbour NeupozornitPriOpraveZuctovaneFV.
        /// </summary>
        [Category("Účetnictví")]
        [DisplayName("Povolit opravu zúčt. FV?")]
        public bool PovolitOpravuZuctovaneFV { get; set; }
        [Category("Účetnictví")]
        [DisplayName("Neupozornit při opravě zúčt. FV?")]
        public bool NeupozornitPriOpraveZuctovaneFV { get; set; } = false;
        /// <summary>
        /// The national currency code is a plain string. Quotation direction is the separate
        /// NeprimaKotace flag, which starts false.
        /// </summary>
        [Category("Účetnictví")]
        [DisplayName("Kód národní měny")]
        public string KodNarodniMeny { get; set; }
        [Category("Účetnictví")]
        [DisplayName("Nepříma kotace kurzu?")]
        public bool NeprimaKotace { get; set; } = false;
        [Category("Účetnictví")]
        [DisplayName("Uznání závazků")]
        //ENUM
        public VariantaUznaniZavazkuEnum VariantaUznaniZavazku { get; set; }
        /// <summary>
        /// LegislativaZeme is stored as a free string, not an enum, so any value is accepted here.
        /// </summary>
        [Category("Účetnictví")]
        [DisplayName("Potvrdit plátce DPH?")]
        public bool PotvrditPlatceDPH { get; set; } = false;
        [Category("Účetnictví")]
        [DisplayName("Legislativa země")]
        public string LegislativaZeme { get; set; }
        /// <summary>
        /// The bank pairing variant starts at its enum's zero-valued member. The amount flags below
        /// start false.
        /// </summary>
        [Category("Banka")]
        [DisplayName("Varianta párování banky")]
        public VariantaParovaniBankyEnum VariantaParovaniBanky { get; set; }

        [Category("Banka")]
        [DisplayName("Doplnit částku v měně salda")]
        public bool BankaDoplnitCastkuCiziMeny { get; set; } = false;
        [Category("Banka")]
        [DisplayName("Přepočíst částku podle částky v měně salda")]
        public bool BankaPrepocistCastkuPodleCastkyMenySalda { get; set; } = false;
        /// <summary>
        /// These two bank flags have no initializers and start false like the others in the group.
        /// </summary>
        [Category("Banka")]
        [DisplayName("Odstranit vedoucí nuly z VS")]
        public bool BankaDeleteFirstZeroFromVS { get; set; }
        [Category("Banka")]
        [DisplayName("Zaměnit stranu u dobropisu")]
        public bool BankaZamenaStranyDobropisu { get; set; }

        #region Zasoby
        /// <summary>
        /// Starts at the zero-valued member of VariantaUctovaniZasobEnum.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Varianta účtování zásobu")]
        public VariantaUctovaniZasobEnum VariantaUctovaniZasob { get; set; }
        [Category("Zásoby")]
        [DisplayName("Zúčtovat každý řádek samostatně?")]
        public bool ZuctovatRadkySamostatne { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Zúčtovat výdej s 0 Kč?")]
        public bool ZuctovatVydejSNulovouCenou { get; set; } = false;
        /// <summary>
        /// The nullable margin has no field here and relays to BLRobotMinMax. Assigning null is
        /// passed through as null, and any value set is shared by all instances.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Minimální marže dobrého prodeje")]
        public decimal? MarzeDobrehoProdeje
        {
            get { return BLRobotMinMax.MarzeDobrehoProdeje; }
            set { BLRobotMinMax.MarzeDobrehoProdeje = value; }
        }
        [Category("Zásoby")]
        [DisplayName("Počítat skladové ceny za série?")]
        public bool SkladoveCenyZaSerie { get; set; } = false;
        /// <summary>
        /// These stock flags all default to false. Each one is read independently, and none of them
        /// depends on another in this class.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Povolit duplicitní seriové číslo")]
        public bool PovolitDuplicitniSerioveCislo { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Načítat stavy řádku objednávek došlých")]
        public bool NacitatStavyRadkuOD { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Načítat dodavatelské ceny na příjemce")]
        public bool NacitatCenyKPorovnaniNaPrijemce { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Načítat prodejní ceny na příjemce")]
        public bool NacitatProdejniCenyNaPrijemce { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Nekopírovat kombinovanou nomenklaturu pří kopii karty?")]
        public bool NekopirovatKN { get; set; } = false;
        /// <summary>
        /// The //INT marks plain integer settings. With no initializer, this and the two that
        /// follow start at 0.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Doba dodání zboží skladem")]
        //INT
        public int DobaDodaniZboziJeSkladem { get; set; }

        [Category("Zásoby")]
        //INT
        public int DobaDodaniZboziNeniSkladem { get; set; }
        [Category("Zásoby")]
        [DisplayName("Splatnost faktur default")]
        //INT
        public int DnySplatnostiFaktury { get; set; }
        /// <summary>
        /// The receivables limit defaults to 0. Blocking on exceeding it only applies while
        /// ZablokovatPriPrekroceniLimituPohledavek is true. The DL exclusion flag also starts
        /// false.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Zablokovat při překročeni lim. pohledávek")]
        public bool ZablokovatPriPrekroceniLimituPohledavek { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Nezahrnovat DL do lim. pohledávek")]
        public bool NezahrnovatDLDoLimituPohledavek { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Limit pohledávek default")]
        public decimal LimitPohledavek { get; set; } = 0;
        /// <summary>
        /// Neither default flag has an initializer, so both start false.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Default VYBAVIT na DL")]
        public bool DefaultVybavitNaDL { get; set; }
        [Category("Zásoby")]
        [DisplayName("Default VYBAVIT na PR")]
        public bool DefaultVybavitNaPR { get; set; }

        /// <summary>
        /// Both enum settings start at their zero-valued members: VydejZasobDoMinusuEnum here, and
        /// WmsOrderWorkflowMode on the next property.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Výdej zásob do mínusu?")]
        public VydejZasobDoMinusuEnum VydejZasobyDoMinusu { get; set; }

        [Category("Zásoby")]
        [DisplayName("Skladník - režim zpracování objednávek")]
        public WmsOrderWorkflowMode SkladnikWorkflowObjednavek { get; set; }

        [Category("Zásoby")]
        [DisplayName("Zakázat příjem bez ceny")]
        public bool ZakazatPrijemBezCeny { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Kumulovat řádky FV")]
        public bool KumulovatRadkyFV { get; set; } = false;

        /// <summary>
        /// The inventory surplus flag starts false. The counting rule below starts at its enum's
        /// zero-valued member.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Vytvořit příjemku na inv. přebytky?")]
        public bool InventurniPrebytkyPrijemkou { get; set; } = false;

        [Category("Zásoby")]
        [DisplayName("Jak stanovit zjištěné množství podle balení (krabic)")]
        public InventuraZjisteneMnozstviBaleniEnum InventuraBalikuMaxMin { get; set; }

        /// <summary>
        /// The series code is a string and is null until assigned.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Kód řady výdej pomůcek")]
        public string KodRadyVydejekPomucky { get; set; }

        [Category("Zásoby")]
        [DisplayName("Vytisknou sumář DPH na DL?")]
        public bool SumarDPHnaTiskuDL { get; set; } = false;

        /// <summary>
        /// This is the variant setting for stock price recalculation. Separately, the night job
        /// above controls when that recalculation is run.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Varianta přepočtu skladových cen")]
        public PrepocetSkladovychCenVariantaEnum VariantaPrepoctuSkladovychCen { get; set; }
        #region Majetek
        /// <summary>
        /// The length settings for asset numbers start at 0 because they have no initializer.
        /// </summary>
        [Category("Majetek")]
        [DisplayName("Číslo dlouh. majektu délka")]
        public int CisloDlouhMajetkuDelka { get; set; }

        [Category("Majetek")]
        [DisplayName("Číslo drobného majektu délka")]
        public int CisloDrobnehoMajetkuDelka { get; set; }
        /// <summary>
        /// The asset flags start false. RadaZmenyUmisteniMajetku is null until assigned.
        /// </summary>
        [Category("Majetek")]
        [DisplayName("Analytiky účtu pořízení?")]
        public bool DoplnitAnalytikuKUctuPorizeni { get; set; } = false;
        [Category("Majetek")]
        [DisplayName("Uzavřít drobný majetek s dlouhodobým?")]
        public bool UzavritDrobnySDlouhodobym { get; set; } = false;
        [Category("Majetek")]
        [DisplayName("Kód řady změny umístění")]
        public string RadaZmenyUmisteniMajetku { get; set; }
        [Category("Majetek")]
        [DisplayName("Nový stroj default vlastní?")]
        public bool StrojDefaultVlastni { get; set; }
        #endregion
        #region Spotřební daně
        /// <summary>
        /// The //Sazba marks a rate. All three rates are decimals that start at 0, whether or not
        /// they carry an explicit initializer.
        /// </summary>
        [Category("Spotřební daně")]
        [DisplayName("Spotřební daň lih")]
        //Sazba
        public decimal SazbaSpotrebniDaneLih { get; set; }
        [Category("Spotřební daně")]
        [DisplayName("Spotřební daň pivo")]
        //Sazba
        public decimal SazbaSpotrebniDanePivo { get; set; } = 0;
        [Category("Spotřební daně")]
        [DisplayName("Daň z pevných paliv")]
        //Sazba
        public decimal SazbaDaneZPevnychPaliv { get; set; } = 0;
        /// <summary>
        /// The excise account is a plain code string and is null until assigned.
        /// </summary>
        [Category("Spotřební daně")]
        [DisplayName("Účet pro zúčtování spotřební daně")]
        public string KodUctuDaneZPevnychPaliv { get; set; }

        #endregion
        /// <summary>
        /// The generation switch starts false. The prefix and expression strings below are null
        /// until set.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Generovat produkt podle parametru")]
        public bool GenerovatProduktPodleParamatru { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Prefix aut. generovaného EANu produktu")]
        public string InterniEANPrefixProdukty { get; set; }
        [Category("Zásoby")]
        [DisplayName("Výraz prefixu aut. generovaného kódu produktu")]
        public string VyrazPrefixuKoduProdukty { get; set; }
        [Category("Zásoby")]
        [DisplayName("Výraz aut. generovaného názvu produktu")]
        public string VyrazNazvuProdukty { get; set; }
        [Category("Zásoby")]
        [DisplayName("Prefix aut. generovaného EANu série")]
        public string InterniEANPrefixSerie { get; set; }
        /// <summary>
        /// The nullable length lets null stand for "not set", kept apart from an explicit 0.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Délka aut. generovaného EANu série")]
        //INT
        public int? InterniEANSerieDelka { get; set; }
        /// <summary>
        /// Both checks default to false.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Aktualizovat změny objednávek po změnách v dokladech")]
        public bool AktualizovatStavyObjednavekPoZmenachVDokladech { get; set; } = false;
        [Category("Zásoby")]
        [DisplayName("Kontrola vazby u převodu VY->PR")]
        public bool KontrolaVazbyVydejPrijemUPrevodu { get; set; } = false;

        /// <summary>
        /// Both delivery note options default to false.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Doplnit obaly na DL")]
        public bool DOplnitObalyNaDL { get; set; } = false;

        [Category("Zásoby")]
        [DisplayName("Recyklační poplatek na DL samostatně")]
        public bool RecyklacniPoplatekNaDLSamostatne { get; set; }

        /// <summary>
        /// The GDPR processing purposes are four independent strings, one for each combination of
        /// sale or purchase and partner or representative.
        /// </summary>
        [Category("GDPR")]
        [DisplayName("Zpracování prodej partner")]
        public string UcelZpracovaniProdejPartner { get; set; }
        [Category("GDPR")]
        [DisplayName("Zpracování prodej zástupce")]
        public string UcelZpracovaniProdejZastupce { get; set; }
        [Category("GDPR")]
        [DisplayName("Zpracování nákup partner")]
        public string UcelZpracovaniNakupPartner { get; set; }
        [Category("GDPR")]
        [DisplayName("Zpracování nákup zástupce")]
        public string UcelZpracovaniNakupZastupce { get; set; }
        #endregion
        #region Mzdy
        /// <summary>
        /// The payroll numbers start at 0 and the payroll flags start false. KodRadyZakladniDoklad
        /// and UcetZakPojPristichObdobi are null until set.
        /// </summary>
        [Category("Mzdy")]
        [DisplayName("Jméno zaměstnace na závazku z mesz")]
        public bool JmenoZamestanceNaZavazku { get; set; } = false;
        [Category("Mzdy")]
        [DisplayName("Promile zák. pojištění")]
        public decimal PromileZakonnePojisteni { get; set; } = 0;
        [Category("Mzdy")]
        [DisplayName("Dovolená dny")]
        public decimal DovolenaDny { get; set; }
        [Category("Mzdy")]
        [DisplayName("Dovolená týdny")]
        public int DovolenaTydny { get; set; }
        [Category("Mzdy")]
        [DisplayName("Kód řady zákl. doklad")]
        public string KodRadyZakladniDoklad { get; set; }
        [Category("Mzdy")]
        [DisplayName("Zákl.doklad po dnech")]
        public bool ZakladniDokladPoDnech { get; set; } = false;
        [Category("Mzdy")]
        [DisplayName("Základní denní úvazek")]
        public decimal ZakladniDenniUvazek { get; set; }
        [Category("Mzdy")]
        [DisplayName("Aktualizovat nárok dovolené")]
        public bool AktualizovatNarokDovolene { get; set; } = false;
        [Category("Mzdy")]
        [DisplayName("Vytvářet doklad zák. pojištění")]
        public bool VytvaretDokladZakonnePojisteni { get; set; } = false;
        [Category("Mzdy")]
        [DisplayName("Kód účtu pojistení př.období")]
        public string UcetZakPojPristichObdobi { get; set; }
        /// <summary>
        /// The address is kept as an unvalidated string.
        /// </summary>
        [Category("Mzdy")]
        [DisplayName("Email pro odeslání VP")]
        public string EmailProOdeslaniVP { get; set; }
        /// <summary>
        /// Starts at the zero-valued member of UrovenKumulaceMDdleVPEnum.
        /// </summary>
        [Category("Mzdy")]
        [DisplayName("Kumulace MD dle VP")]
        public UrovenKumulaceMDdleVPEnum KumulaceMDdleVP { get; set; }
        [Category("Mzdy")]
        [DisplayName("Používat nové zadávání mzdových dokladů")]
        public bool PouzivatNoveZadavaniMzdovychDokladu { get; set; } = false;
        #endregion
        #region EET
        /// <summary>
        /// DruhEET starts at its enum's zero-valued member. The certificate serial number is null
        /// until assigned.
        /// </summary>
        [Category("EET")]
        [DisplayName("Evidence EET")]
        public DruhEETEnum DruhEET { get; set; }
        [Category("EET")]
        [DisplayName("Sériové číslo certifikátu k EET")]
        public string CisloCerifikatuEET { get; set; }
        [Category("EET")]
        [DisplayName("Registrace tržeb SK")]
        public bool REGTrzebSK { get; set; } = false;
        #endregion
        /// <summary>
        /// A single string that is null until assigned.
        /// </summary>
        [Category("Uživatelská knihovna")]
        [DisplayName("Uživatelská knihovna")]
        public string UzivatelskaKnihovna { get; set; }
        #region Podpis
        /// <summary>
        /// The signing certificate is identified by a serial number string, separate from the one
        /// used for EET above.
        /// </summary>
        [Category("Podpis")]
        [DisplayName("Sériové číslo certifikátu el. podpisu")]
        public string CisloCerifikatuPodpisu { get; set; }
        #endregion
        #region AzureDokumenty
        /// <summary>
        /// The storage type is stored per instance. The Azure account values below are statics on
        /// AzureDokumenty and are shared across instances.
        /// </summary>
        [Category("Dokumenty")]
        public TypUlozisteEnum TypPristupuKDokumentum { get; set; }

        /// <summary>
        /// Relays the storage key to a static on AzureDokumenty. It carries no masking attribute,
        /// unlike AiApiKey.
        /// </summary>
        [Category("Dokumenty - Azure")]
        //Azure
        public string StorageKey { get { return AzureDokumenty.StorageKey; } set { AzureDokumenty.StorageKey = value; } }
        #endregion
        #region API
        /// <summary>
        /// The address is held in a static on API. The setter normalises it before storing, so the
        /// getter never returns a blank string.
        /// </summary>
        [Category("API")]
        //API
        public string APIUrl
        {
            get { return API.APIUrl; }
            set
            {
                // Input that is empty or whitespace, for example "   ", is turned into null. Code
                // that reads API.APIUrl can then test for null alone.
                if (string.IsNullOrWhiteSpace(value))
                    value = null;
                API.APIUrl = value;
            }
        }
        /// <summary>
        /// Relays to a static on API alongside the address.
        /// </summary>
        [Category("API")]
        //API
        public bool SignalR { get { return API.SignalR; } set { API.SignalR = value; } }
        #endregion
        /// <summary>
        /// StorageName and Container relay to the same static AzureDokumenty members as StorageKey.
        /// All three describe one shared storage location.
        /// </summary>
        [Category("Dokumenty - Azure")]
        //Azure
        public string StorageName { get { return AzureDokumenty.StorageName; } set { AzureDokumenty.StorageName = value; } }
        [Category("Dokumenty - Azure")]
        //Azure
        public string Container { get { return AzureDokumenty.Container; } set { AzureDokumenty.Container = value; } }

        /// <summary>
        /// A read-only property with no attributes of its own. It only mirrors OdesilatSmsPresBranu
        /// and does not look at the SMS gateway address or credentials.
        /// </summary>
        public bool JeSmsBranaNakonfigurovana => this.OdesilatSmsPresBranu;

        /// <summary>
        /// These program-level flags are per instance. OteviratPouzeJednuInstanciDat and
        /// KontrolovatFulltext have defaults (false and true). OdesilatMetriky has none and starts
        /// false.
        /// </summary>
        [Category("Program")]
        //Bool
        public bool OteviratPouzeJednuInstanciDat { get; set; } = false;
        [Category("Program")]
        [DisplayName("Odesílat metriky")]
        //Bool
        public bool OdesilatMetriky { get; set; }
        /// <summary>
        /// EmailovyKlient starts at the zero-valued member of EmailKlientEnum. It is independent of
        /// the default send mode below.
        /// </summary>
        [Category("Emaily")]
        [DisplayName("Kontrolovat připomínky")]
        public EmailKlientEnum EmailovyKlient { get; set; }
        [Category("Emaily")]
        [DisplayName("Kontrolovat připomínky")]
        //Bool
        public bool OdesilatEmailyNaPozadi { get; set; } = false;
        [Category("Připomínky")]
        [DisplayName("Kontrolovat připomínky")]
        //Bool
        public bool KontrolovatPripominky { get; set; }

        [Category("Program")]
        [DisplayName("Kontrolovat fulltext")]
        //Bool
        public bool KontrolovatFulltext { get; set; } = true;

        /// <summary>
        /// Besides acting as a setting of its own, this flag picks the fallback for
        /// VychoziZpusobOdeslaniEmailu whenever no explicit send mode has been stored.
        /// </summary>
        [Category("SMTP")]
        //Bool
        public bool OdesilatEmailyPresSMTP { get; set; } = false;

        /// <summary>
        /// Null means no send mode has been chosen yet. MemberwiseClone copies this state as well.
        /// </summary>
        private VychoziZpusobOdeslaniEmailuFirmyEnum? _VychoziZpusobOdeslaniEmailu = null;
        [Category("SMTP")]
        [DisplayName("Výchozí odeslání emailu")]
        //ENUM
        public VychoziZpusobOdeslaniEmailuFirmyEnum VychoziZpusobOdeslaniEmailu
        {
            // While the field is null the mode is derived from the SMTP flag. With
            // OdesilatEmailyPresSMTP false the result is PostovniKlient, and with it true the
            // result is SMTP. Once a value has been stored, it wins no matter what the flag says.
            get => _VychoziZpusobOdeslaniEmailu
                ?? (OdesilatEmailyPresSMTP == false
                ? VychoziZpusobOdeslaniEmailuFirmyEnum.PostovniKlient
                : VychoziZpusobOdeslaniEmailuFirmyEnum.SMTP);

            // The property type is not nullable, so no assignment through it can put the field
            // back to null. Reading the derived value and writing it back freezes it.
            set => _VychoziZpusobOdeslaniEmailu = value;
        }


        /// <summary>
        /// The SMTP host, port, user name and password relay to statics on SMTPBrana. A change
        /// through any instance, including a clone, applies to the shared gateway.
        /// </summary>
        [Category("SMTP")]
        public string SMTPServer { get { return SMTPBrana.Host; } set { SMTPBrana.Host = value; } }

        [Category("SMTP")]
        //INT
        public int SMTPServerPort { get { return SMTPBrana.Port; } set { SMTPBrana.Port = value; } }

        [Category("SMTP")]
        public string EmailOdesilateleSMTP { get { return SMTPBrana.UserName; } set { SMTPBrana.UserName = value; } }

        /// <summary>
        /// The password is relayed as a plain string. It has no masking attribute here.
        /// </summary>
        [Category("SMTP")]
        public string HesloOdesilateleSMTP { get { return SMTPBrana.Password; } set { SMTPBrana.Password = value; } }

        /// <summary>
        /// The initializer sets 5 directly, without going through the property setter. The setter
        /// check only applies to later assignments.
        /// </summary>
        private int _PlatnostOvereniDPHDni = 5;

        /// <summary>
        /// Kolik dní zůstává výsledek ověření plátce DPH platný bez opakovaného dotazu na registr.
        /// </summary>
        [Category("Adresář")]
        [DisplayName("Platnost ověření plátce DPH ve dnech")]
        [Description("Výchozí platnost je 5 dní, nejméně 1 den. Ruční ověření vždy kontaktuje registr.")]
        public int PlatnostOvereniDPHDni
        {
            get => _PlatnostOvereniDPHDni;
            set
            {
                // A value of 0 or below throws ArgumentOutOfRangeException before anything is
                // assigned, so the previous value stays. For example, setting 0 after 5 leaves 5.
                if (value < 1)
                    throw new ArgumentOutOfRangeException(nameof(value), "Platnost ověření DPH musí být nejméně 1 den.");
                _PlatnostOvereniDPHDni = value;
            }
        }

        /// <summary>
        /// The login and password are kept as plain strings with no masking attribute. The
        /// registration address has a fixed default that can be overwritten.
        /// </summary>
        [Category("CreditCheck")]
        [DisplayName("Login")]
        public string CreditCheckLogin { get; set; }
        [Category("CreditCheck")]
        [DisplayName("Heslo")]
        public string CreditCheckHeslo { get; set; }
        [Category("CreditCheck")]
        [DisplayName("Adresa pro registraci")]
        public string AdresaProRegistraci { get; set; } = @"https://www.creditcheck.cz/FormRegistrationWS.aspx";


        /// <summary>
        /// The external service credentials and API address are stored per instance and are null
        /// until set.
        /// </summary>
        [Category("Daktela")]
        [DisplayName("Login")]
        public string DaktelaLogin { get; set; }
        [Category("Daktela")]
        [DisplayName("Heslo")]
        public string DaktelaHeslo { get; set; }
        [Category("Daktela")]
        [DisplayName("Adresa API")]
        public string DaktelaApi { get; set; }

        /// <summary>
        /// This flag is per instance, while the gateway fields below are shared statics on
        /// SmsBrana. JeSmsBranaNakonfigurovana reads only this flag.
        /// </summary>
        [Category("SMS")]
        //Bool
        public bool OdesilatSmsPresBranu { get; set; } = false;
        /// <summary>
        /// The first three SMS properties map onto SmsBrana members with different names, for
        /// example OpenVOXUrl maps to Url3CX. Renaming either side has to keep this mapping in
        /// step.
        /// </summary>
        [Category("SMS")]
        public string OpenVOXUrl { get { return SmsBrana.Url3CX; } set { SmsBrana.Url3CX = value; } }
        [Category("SMS")]
        public string OpenVOXLogin { get { return SmsBrana.Login3CX; } set { SmsBrana.Login3CX = value; } }
        [Category("SMS")]
        public string OpenVOXHeslo { get { return SmsBrana.Password3CX; } set { SmsBrana.Password3CX = value; } }
        [Category("SMS")]
        public string LoginSMSConnect { get { return SmsBrana.LoginSMSConnect; } set { SmsBrana.LoginSMSConnect = value; } }
        [Category("SMS")]
        public string HesloSMSConnect { get { return SmsBrana.PasswordSMSConnect; } set { SmsBrana.PasswordSMSConnect = value; } }
        /// <summary>
        /// Starts at 0 because it has no initializer.
        /// </summary>
        [Category("SMS")]
        //INT
        public int MaximalniPocetZnakuSMS { get; set; }


        /// <summary>
        /// The path settings are plain strings and are null until assigned. Nothing here checks
        /// that they exist.
        /// </summary>
        [Category("Cesty")]
        //Cesta
        public string Exporty { get; set; }
        [Category("Cesty")]
        //Cesta
        public string DocumentsPath { get; set; }
        [Category("Cesty")]
        //Cesta
        public string WinklasikDataPath { get; set; }
        [Category("Cesty")]
        //Cesta
        public string WinklasikDataSkladPath { get; set; }
        [Category("Cesty")]
        //Cesta
        public string Importy { get; set; }
        /// <summary>
        /// NovaProdejkaPouzePresZaplatit starts false. TypVychoziAkce starts at the zero-valued
        /// member of VychoziRychlaAkceEnum.
        /// </summary>
        [Category("Chování")]
        //Bool
        public bool NovaProdejkaPouzePresZaplatit { get; set; }
        [Category("Chování")]
        [DisplayName("Akce při dvojkliku")]
        public VychoziRychlaAkceEnum TypVychoziAkce { get; set; }

        [Category("Chování")]
        [DisplayName("Z objednávky výrobní převodka")]
        public bool ZObjednavkyVyrobniPrevodka { get; set; } = false;
        [Category("Chování")]
        [DisplayName("Aktuální datum u pokl. dokl. z DL a FV")]
        public bool AktualniDatumPokladnihoDokladuzDLFV { get; set; } = false;

        /// <summary>
        /// This code is stored per instance, apart from the credit-check login and password above.
        /// </summary>
        [Category("Integrace")]
        [DisplayName("Creditcheck")]
        public string CreditcheckCode { get; set; }

        /// <summary>
        /// Both task-service properties relay to statics on GSMTasksAPI and are shared by all
        /// instances.
        /// </summary>
        [Category("Integrace")]
        [DisplayName("GSM Tasks - api key")]
        public string GSMTasksAPIKey { get { return GSMTasksAPI.ApiKey; } set { GSMTasksAPI.ApiKey = value; } }

        [Category("Integrace")]
        [DisplayName("GSM Tasks - default event assignment")]
        public string GSMTasksDefaultEventAssignment { get { return GSMTasksAPI.DefaultEventAssignment; } set { GSMTasksAPI.DefaultEventAssignment = value; } }


        #region Pujcovna

        /// <summary>
        /// The rental document-type, warehouse and price-list codes are plain strings and are null
        /// until set.
        /// </summary>
        [Category("Půjčovna")]
        [DisplayName("Kód DP sklad výdej")]
        public string KodDPVydejPujcovna { get; set; }

        [Category("Půjčovna")]
        [DisplayName("Kód DP sklad prodej")]
        public string KodDPProdejPujcovna { get; set; }

        [Category("Půjčovna")]
        [DisplayName("Kód DP sklad příjem")]
        public string KodDPrijemPujcovna { get; set; }

        [Category("Půjčovna")]
        [DisplayName("Kód DP pokladny převzetí jistiny")]
        public string KodDPokladnyPrijemJistiny { get; set; }

        [Category("Půjčovna")]
        [DisplayName("Kód DP pokladny vratka jistiny")]
        public string KodDPokladnyVratkaJistiny { get; set; }

        [Category("Půjčovna")]
        [DisplayName("Kód centr. sklad zboží")]
        public string KodCentralniSkladZbozi { get; set; }

        [Category("Půjčovna")]
        [DisplayName("Kód centr. sklad půjčovny")]
        public string KodCentralniSkladPujcovna { get; set; }


        [Category("Půjčovna")]
        [DisplayName("Kód ceník půjčovné")]
        public string KodCenikPujcovne { get; set; }
        [Category("Půjčovna")]
        [DisplayName("Kód ceník půjčovné akce")]
        public string KodCenikPujcovneAkce { get; set; }
        [Category("Půjčovna")]
        [DisplayName("Kód ceník prodejní")]
        public string KodCenikPujcovnyProdej { get; set; }

        /// <summary>
        /// The rental invoicing flags all default to false. Each is read on its own.
        /// </summary>
        [Category("Půjčovna")]
        [DisplayName("Povolit DL k fakturaci")]
        //BOOL
        public bool VzdyPovolitDLnaFakturu { get; set; } = false;

        [Category("Půjčovna")]
        [DisplayName("Vždy DL k fakturaci")]
        //BOOL
        public bool PujcovneVzdyFaktura { get; set; } = false;

        [Category("Půjčovna")]
        [DisplayName("Dialog vyúčt. default Fakturovat")]
        //BOOL
        public bool VdialoguVyuctovaniNabizetFV { get; set; } = false;

        [Category("Půjčovna")]
        [DisplayName("Při hrom. vyúčtování nenabízet FV")]
        //BOOL
        public bool PriVyuctovaniNenabizetFV { get; set; } = false;

        /// <summary>
        /// The number of invoice copies defaults to 0.
        /// </summary>
        [Category("Půjčovna")]
        [DisplayName("Při hrom. vyúčtování kopii FV")]
        //INT
        public int PriVyuctovanKopiiFV { get; set; } = 0;

        [Category("Půjčovna")]
        [DisplayName("Půjčovné bez jistiny")]
        //BOOL
        public bool PujcovneBezJistiny { get; set; } = false;

        [Category("Půjčovna")]
        [DisplayName("Půjčovné pouze na dny")]
        //BOOL
        public bool PujcovneNaDny { get; set; } = false;


        /// <summary>
        /// The continuous invoicing variant starts at its enum's zero-valued member. The billing
        /// period is a plain integer that starts at 0.
        /// </summary>
        [Category("Půjčovna")]
        [DisplayName("Průběžná fakturace default")]
        public VariantaPrubeznehoVyuctovaniEnum PrubeznaFakturaceZapujcek { get; set; }

        [Category("Půjčovna")]
        [DisplayName("Perioda vyúčtování")]
        //INT
        public int PeriodaPrubeznehoVyuctovani { get; set; }

        [Category("Půjčovna")]
        [DisplayName("Půjčovné fakturovat týdny")]
        //BOOL
        public bool PujcovneFakturovatTydny { get; set; } = false;
        /// <summary>
        /// The protocol flag starts false. VypocetDnuZapujcky starts at its enum's zero-valued
        /// member.
        /// </summary>
        [Category("Půjčovna")]
        [DisplayName("Protokoly předání a vrácení")]
        public bool PujcovnaProtokoly { get; set; } = false;
        [Category("Půjčovna")]
        [DisplayName("Způsob výpočtu dnů zápůjčky")]
        public VypocetDnuZapujckyEnum VypocetDnuZapujcky { get; set; }
        [Category("Půjčovna")]
        [DisplayName("Zas.odběratele je kont.osoba")]
        //BOOL
        public bool ZastupceOdberatejeKontaktniOsoba { get; set; } = false;

        /// <summary>
        /// The interruption code is a string. The days-by-quantity variant starts at its enum's
        /// zero-valued member.
        /// </summary>
        [Category("Půjčovna")]
        [DisplayName("Kód přerušení zápůjčky")]
        public string KodPreruseniZapujcky { get; set; }

        [Category("Půjčovna")]
        [DisplayName("Varianta účt. dny x mn")]
        public VariantaUctovaniZapujckyDnyiMnozstviEnum VariantaUctovaniDnyiMnozstvi { get; set; }

        #endregion

        #region Zakázky

        /// <summary>
        /// The order flags start false. The service price list, product and document-type codes are
        /// null until assigned.
        /// </summary>
        [Category("Zakázky")]
        [DisplayName("Kód zakázky stejný jako číslo")]
        //Bool
        public bool KodZakazkyJakoCislo { get; set; } = false;
        [Category("Zakázky")]
        [DisplayName("Fakturovat zakazku ke dni")]
        //Bool
        public bool FakturaceZakazkyKeDni { get; set; } = false;

        [Category("Zakázky")]
        [DisplayName("Kód ceník servis")]
        public string KodCenikServis { get; set; }
        [Category("Zakázky")]
        [DisplayName("Kód produktu servis materiál")]
        public string KodProduktuServisMaterial { get; set; }
        [Category("Zakázky")]
        [DisplayName("Kód produktu servis služba")]
        public string KodProduktuServisPrace { get; set; }
        [Category("Zakázky")]
        [DisplayName("DP výdej mat. na serv. zakázce")]
        public string KodDPVydejServis { get; set; }
        [Category("Zakázky")]
        [DisplayName("DP vyúčtování servisní zakázky")]
        public string KodDPnaDLvyuctovaniservis { get; set; }

        [Category("Zakázky")]
        [DisplayName("Fakturovat servis bez DL")]
        //Bool
        public bool FakturaceServisBezDL { get; set; } = false;
        #endregion
        #region Chování dokládů
        /// <summary>
        /// The document behaviour flags default to false. The two e-mail destination flags are
        /// separate settings, and neither one implies the other.
        /// </summary>
        [Category("Doklady")]
        [DisplayName("F12 uloží a pořídí nový doklad")]
        public bool F12UloziAPoridiNovyDoklad { get; set; } = false;


        [Category("Doklady")]
        [DisplayName("Email posílat na firmu?")]
        public bool PosilatFakturyNaFirmu { get; set; } = false;

        [Category("Doklady")]
        [DisplayName("Email posílat na firmu i pobočku?")]
        public bool PosilatFakturyNaFirmuaPobocku { get; set; } = false;
        #endregion

        /// <summary>
        /// The property has no storage of its own. It reads and writes the static
        /// BLRizenySklad.Typ, whose nested enum defines the allowed values.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Typ řízeného skladu")]
        public BLRizenySklad.TypRizenehoSkladu TypRizenehoSkladu
        {
            get
            {
                return BLRizenySklad.Typ;
            }
            set
            {
                BLRizenySklad.Typ = value;
            }
        }
        /// <summary>
        /// The detailed pairing flag for ISDOC starts false.
        /// </summary>
        [Category("ISDOC")]
        [DisplayName("Detailní párování ")]
        public bool DetailniParovani { get; set; } = false;

        /// <summary>
        /// GenerovatVychoziBaliky starts false. The data box identifier is a string that is null
        /// until set.
        /// </summary>
        [Category("Různé")]
        [DisplayName("Generovat výchozí balíky")]
        public bool GenerovatVychoziBaliky { get; set; } = false;

        [Category("Různé")]
        [DisplayName("Datová schránka mateřské firmy")]
        public string DatovaSchrankaMaterskeFirmy { get; set; }

    }
}
