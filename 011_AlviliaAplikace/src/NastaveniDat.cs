/*
 * Holds the application's company-wide data settings as one object of typed properties. Each
 * property carries a Category attribute and most carry a DisplayName, so a property grid can group
 * and label it. Nearly all are also marked AXSerializable, or AXEnumSerializable for enumeration
 * values. Most values live in auto-properties or in private fields behind plain get/set wrappers,
 * so an assigned value comes back unchanged, with no range or format checks. Two settings are not
 * kept in this object: they read and write members on Aktivita and Firma, so assigning them
 * changes what that other code sees. Properties without an initializer start at their type's
 * default until a value is assigned.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Alvilia.Aplikace.BLRizenySklad;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Core;
using Alvilia.Komunikace.Core.AI;
using System.ComponentModel;
using System.Diagnostics.Metrics;

namespace Alvilia.Aplikace {
    /// <summary>
    /// Settings object built on NastaveniBase. It adds no logic of its own: it only declares the
    /// properties below, and the base class receives the name passed from the constructor.
    /// </summary>
    public class NastaveniDat : NastaveniBase {
        // NASTAVENI FIREMNI
        bool nezahrnovatDLDoLimituPohledavek;
        /// <summary>
        /// Backing fields for account codes. Each one is read and written only through the matching
        /// public property below, and it stays null until something assigns it.
        /// </summary>
        string _KodSpojovacihoUctuZapocty;
        /// <summary>
        /// Read and written only by KodSpojovacihoUctuPlatbyProdejek; null until set.
        /// </summary>
        string _KodSpojovacihoUctuPlatbyProdejek;
        /// <summary>
        /// The exchange-gain and exchange-loss account codes are kept in two separate fields, so
        /// setting one leaves the other untouched.
        /// </summary>
        string _KodUctuKurzoveZisky;
        string _KodUctuKurzoveZtraty;
        /// <summary>
        /// Backs the property KodUctuZaokrouhlebi; the field and property names differ, so search
        /// for both when tracing uses.
        /// </summary>
        string _KodUctuZaokrouhelni;
        /// <summary>
        /// Backs KodSpojovacihoUctuDPHFD and has no other reader or writer in this class.
        /// </summary>
        string _KodSpojovacihoUctuDPHFD;

        /// <summary>
        /// Backs Synchronizovat; false until assigned, since bool fields default to false.
        /// </summary>
        bool _Synchronizovat;
        /// <summary>
        /// Delivery-time values for in-stock and out-of-stock goods; both are 0 until assigned, and
        /// nothing here rejects negative numbers.
        /// </summary>
        int _DobaDodaniZboziJeSkladem;
        int _DobaDodaniZboziNeniSkladem;
        /// <summary>
        /// The ISDOC account codes are kept apart from the general accounting codes above, so the
        /// two rounding accounts can hold different values.
        /// </summary>
        string _KodUctuZaokrouhleniISDOC;
        string _KodUctuPorizeniZasobISDOC;
        /// <summary>
        /// Backs ZablokovatPriPrekroceniLimituPohledavek; it pairs with the lowercase field
        /// nezahrnovatDLDoLimituPohledavek and with LimitPohledavek, and none of them check each
        /// other here.
        /// </summary>
        bool _ZablokovatPriPrekroceniLimituPohledavek;
        /// <summary>
        /// Enum backing fields start at their type's zero value, which is what the wrapping
        /// properties return until a value is assigned.
        /// </summary>
        VariantaNacteniKurzuEnum _VariantaNacteniKurzovyListek;
        VariantaUctovaniFakturyDosleEnum _VariantaUctovaniFakturyDosle;
        VariantaParovaniBankyEnum _VariantaParovaniBanky;
        VariantaUznaniZavazkuEnum _VariantaUznaniZavazku;
        /// <summary>
        /// Excise and fuel tax rates are plain decimals, 0 until assigned; nothing here limits
        /// their range or scale.
        /// </summary>
        decimal _SazbaSpotrebniDaneLih;
        decimal _SazbaSpotrebniDanePivo;
        decimal _SazbaDaneZPevnychPaliv;
        /// <summary>
        /// Account code used alongside SazbaDaneZPevnychPaliv; null until set.
        /// </summary>
        string _KodUctuDaneZPevnychPaliv;

        #region ** AKCE SLOZKOVE **
        //----------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD - Vychystávání")]
        public bool Akce_OD_VychystaniProduktu { get; set; } = true;
        //----------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD - Převodka")]
        public bool Akce_OD_VytvoreniPE { get; set; } = true;
        //----------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD -> Objednávka vystavená")]
        public bool Akce_OD_VytvoreniOV { get; set; } = true;
        //----------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD -> Výdejka")]
        public bool Akce_OD_VytvoreniVY { get; set; } = true;
        //----------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD -> Výrobní příkaz")]
        public bool Akce_OD_VytvoreniVP { get; set; } = true;
        //----------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD -> Příjemka")]
        public bool Akce_OD_VytvoreniPR { get; set; } = true;
        //----------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD - Kontrola stavu OD")]
        public bool Akce_OD_KontrolaStavuNevybavenychObjednavek { get; set; } = false;
        //-------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD - Rychlý email")]
        public bool Akce_OD_EmailRychly { get; set; } = true;
        //-------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD - Aktualizace DPH")]
        public bool Akce_OD_AktualizaceDPH { get; set; } = false;
        //-------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD - Email dostupnost")]
        public bool Akce_OD_EmailDostupnost { get; set; } = true;
        //-------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD - Vyzvání k vyzvednutí")]
        public bool Akce_OD_VyzvyKVyzvednuti { get; set; } = true;
        //-------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Akce")]
        [DisplayName("OD - Kontrola čísel HS_Obj")]
        public bool Akce_OD_KontrolaCiselHsObj { get; set; } = false;
        //-------------------------------------------------------------------------------------------
        [Category("Zásoby")]
        [DisplayName("Popis produktu v kličových slovech?")]
        [AXSerializable]
        public bool VkladatPopisDoKlicovychSlov { get; set; } = false;

        //-------------------------------------------------------------------------------------------
        [Category("Zásoby")]
        [DisplayName("Délka aut. generovaného EANu série")]
        [AXSerializable]
        public int InterniEANSerieDelka { get; set; } = 13;

        //-------------------------------------------------------------------------------------------
        [AXEnumSerializable]
        [Category("Noční úlohy")]
        [DisplayName("Přepočet skl. cen")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniPrepoctuCen { get; set; } = VariantaSpusteniNocniUlohy.V_neděli;

        //-------------------------------------------------------------------------------------------
        [AXEnumSerializable]
        [Category("Noční úlohy")]
        [DisplayName("Naplňení DS sklad")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniDSProdeje { get; set; } = VariantaSpusteniNocniUlohy.V_neděli;

        //-------------------------------------------------------------------------------------------
        [AXEnumSerializable]
        [Category("Noční úlohy")]
        [DisplayName("Naplňení DS účto")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniDSUcto { get; set; }

        //-------------------------------------------------------------------------------------------
        [AXEnumSerializable]
        [Category("Noční úlohy")]
        [DisplayName("Úplná synchronizace s eshopy")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniFullEshopSync { get; set; } = VariantaSpusteniNocniUlohy.Každou_noc;

        //-------------------------------------------------------------------------------------------
        [AXEnumSerializable]
        [Category("Noční úlohy")]
        [DisplayName("Aktualizace Creditcheck")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniAktualizaceCreditcheck { get; set; } = VariantaSpusteniNocniUlohy.Každou_noc;

        //-------------------------------------------------------------------------------------------
        [AXEnumSerializable]
        [Category("Noční úlohy")]
        [DisplayName("Oprava skl. karet")]
        public VariantaSpusteniNocniUlohy VariantaSpousteniOpravySklKaret { get; set; } = VariantaSpusteniNocniUlohy.Každou_noc;

        //-------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Banka")]
        [DisplayName("Odstranit vedoucí nuly z VS")]
        public bool BankaDeleteFirstZeroFromVS { get; set; } = true;




        /// <summary>
        /// Passes the fixed name "Data" to NastaveniBase and does nothing else. Every default comes
        /// from property initializers and field defaults, which C# applies before this body runs.
        /// </summary>
        public NastaveniDat() : base("Data") {
        }

        /// <summary>
        /// Has no initializer, so it holds TypSeskupeniDSEnum's zero value until assigned.
        /// </summary>
        [AXEnumSerializable]
        [Category("Datový sklad")]
        [DisplayName("Seskupení produktu")]
        public TypSeskupeniDSEnum TypSeskupeni { get; set; }

        /// <summary>
        /// Unlike its neighbours, this property and KategorieProTyp1 carry no AXSerializable or
        /// AXEnumSerializable attribute, only Category and DisplayName.
        /// </summary>
        [Category("Datový sklad")]
        [DisplayName("Nepoužíval")]
        public Typ1ProduktuDSEnum Typ1Produktu { get; set; }
        //-------------------------------------------------------------------------------------------
        [Category("Datový sklad")]
        [DisplayName("Nepoužívat")]
        public string KategorieProTyp1 { get; set; }
        //-------------------------------------------------------------------------------------------

        [AXSerializable]
        [Category("Aktivity")]
        public bool Synchronizovat {
            // Plain wrapper over _Synchronizovat. It has no DisplayName, so a property grid shows
            // the raw property name.
            get { return _Synchronizovat; }
            set { _Synchronizovat = value; }
        }

        /// <summary>
        /// Auto-property defaulting to false; it sits under the Zásoby category even though it is
        /// declared among the Aktivity items.
        /// </summary>
        [DisplayName("Generovat produkt podle parametru")]
        [AXSerializable]
        [Category("Zásoby")]
        public bool GenerovatProduktPodleParamatru { get; set; }

        /// <summary>
        /// Not stored in this object.
        /// </summary>
        [AXSerializable]
        [Category("Aktivity")]
        public bool UpozornovatNaNevyplnenouVazbuAktivit {
            // The getter and setter go straight to Aktivita.UpozornovatNaNevyplnenouVazbuAktivit,
            // so any value assigned here is immediately visible through Aktivita, and a change
            // made there shows up here.
            get { return Aktivita.UpozornovatNaNevyplnenouVazbuAktivit; }
            set { Aktivita.UpozornovatNaNevyplnenouVazbuAktivit = value; }
        }
        /// <summary>
        /// Uses the enum nested in Aktivita; with no initializer it starts at that enum's zero
        /// value.
        /// </summary>
        [AXEnumSerializable]
        [Category("Aktivity")]
        public Aktivita.PravaKAktiviteEnum VychoziBezpecnostAktivit { get; set; }
        /// <summary>
        /// Product and series EAN prefixes are separate strings, null until set; together with
        /// InterniEANSerieDelka they describe automatically generated codes.
        /// </summary>
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Prefix aut. generovaného EANu produktu")]
        public string InterniEANPrefixProdukty { get; set; }
        /// <summary>
        /// The series prefix default is null, whereas the series length above defaults to 13, the
        /// digit count of an EAN-13 code.
        /// </summary>
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Prefix aut. generovaného EANu série")]
        public string InterniEANPrefixSerie { get; set; }
        //-------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Kontrola vazby u převodu VY->PR")]
        public bool KontrolaVazbyVydejPrijemUPrevodu { get; set; }
        //-------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Doplnit obaly na DL")]
        public bool DOplnitObalyNaDL { get; set; }
        //-------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Recyklační poplatek na DL samostatně")]
        public bool RecyklacniPoplatekNaDLSamostatne { get; set; }
        //-------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Subjekty")]
        public int PocetMesicuVNahleduProdejuNaSubjektu {
            // Delegates to Firma.PocetMesicuNahledProdeju instead of a field. Reading returns
            // whatever Firma currently holds, and writing changes Firma directly.
            get { return Firma.PocetMesicuNahledProdeju; }
            set { Firma.PocetMesicuNahledProdeju = value; }
        }
        //------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Spojovací účet platby prodejek")]
        public string KodSpojovacihoUctuPlatbyProdejek {
            // Wrapper over _KodSpojovacihoUctuPlatbyProdejek, shown under Zásoby rather than
            // Účetnictví.
            get { return _KodSpojovacihoUctuPlatbyProdejek; }
            set { _KodSpojovacihoUctuPlatbyProdejek = value; }
        }
        #endregion

        #region ** UCETNICTVI **
        /// <summary>
        /// Returns _KodUctuKurzoveZisky exactly as stored; an unset code comes back as null, not as
        /// an empty string.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Účet kurzových zisků")]
        public string KodUctuKurzoveZisky {
            get { return _KodUctuKurzoveZisky; }
            set { _KodUctuKurzoveZisky = value; }
        }

        /// <summary>
        /// Counterpart of KodUctuKurzoveZisky, backed by its own field.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Účet kurzových ztrát")]
        public string KodUctuKurzoveZtraty {
            get { return _KodUctuKurzoveZtraty; }
            set { _KodUctuKurzoveZtraty = value; }
        }

        /// <summary>
        /// Its display text matches KodUctuZaokrouhleniISDOC; only the category (Účetnictví versus
        /// ISDOC) tells the two apart in a grid.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Účet zaokrouhlení")]
        public string KodUctuZaokrouhlebi {
            get { return _KodUctuZaokrouhelni; }
            set { _KodUctuZaokrouhelni = value; }

        }
        /// <summary>
        /// Wrapper over _KodSpojovacihoUctuDPHFD with no added logic.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Spojovací účet DPH u FD")]
        public string KodSpojovacihoUctuDPHFD {
            get { return _KodSpojovacihoUctuDPHFD; }
            set { _KodSpojovacihoUctuDPHFD = value; }

        }

        /// <summary>
        /// Wrapper over _KodSpojovacihoUctuZapocty with no added logic.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Spojovací účet zápočtu")]
        public string KodSpojovacihoUctuZapocty {
            get { return _KodSpojovacihoUctuZapocty; }
            set { _KodSpojovacihoUctuZapocty = value; }

        }

        /// <summary>
        /// The three VAT settlement account codes are auto-properties rather than field wrappers;
        /// callers see no difference between the two styles.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Zúčtování DPH spojovací účet")]
        public string KodUctuDPHspojovaci { get; set; }

        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Zúčtování DPH účet odvod daně")]
        public string KodUctuDPHodvod { get; set; }

        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Zúčtování DPH účet zaokrouhlení")]
        public string KodUctuDPHzaokrouhleni { get; set; }

        /// <summary>
        /// Enum wrapper over _VariantaNacteniKurzovyListek; starts at the enum's zero value.
        /// </summary>
        [AXEnumSerializable]
        [Category("Účetnictví")]
        [DisplayName("Načtení kurzovního lístku")]
        public VariantaNacteniKurzuEnum VariantaNacteniKurzovyListek {
            get { return _VariantaNacteniKurzovyListek; }
            set { _VariantaNacteniKurzovyListek = value; }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Dotaz při změně kurzu měny?")]
        public bool DotazPriZmeneKurzu { get; set; }
        #endregion

        #region ** ZAKAZKY **
        /// <summary>
        /// Defaults to false; the service codes that follow are strings that stay null until
        /// configured.
        /// </summary>
        [AXSerializable]
        [Category("Zakázky")]
        [DisplayName("Kód zakázky jako číslo?")]
        public bool KodZakazkyJakoCislo { get; set; }

        [AXSerializable]
        [Category("Zakázky")]
        [DisplayName("Fakturovat zakazku ke dni")]
        public bool FakturaceZakazkyKeDni { get; set; }

        [AXSerializable]
        [Category("Zakázky")]
        [DisplayName("Kód ceník servis")]
        public string KodCenikServis { get; set; }

        /// <summary>
        /// The material and labour product codes are independent strings, so either can be set
        /// without the other.
        /// </summary>
        [AXSerializable]
        [Category("Zakázky")]
        [DisplayName("Kód produktu servis materiál")]
        public string KodProduktuServisMaterial { get; set; }

        [AXSerializable]
        [Category("Zakázky")]
        [DisplayName("Kód produktu servis služba")]
        public string KodProduktuServisPrace { get; set; }

        /// <summary>
        /// Document-type codes for service issue and billing, null until set.
        /// </summary>
        [AXSerializable]
        [Category("Zakázky")]
        [DisplayName("DP výdej mat. na serv. zakázce")]
        public string KodDPVydejServis { get; set; }

        [AXSerializable]
        [Category("Zakázky")]
        [DisplayName("DP vyúčtování servisní zakázky")]
        public string KodDPnaDLvyuctovaniservis { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [AXSerializable]
        [Category("Zakázky")]
        [DisplayName("Fakturovat servis bez DL")]
        public bool FakturaceServisBezDL { get; set; }
        #endregion

        #region ** DOKLADY **
        /// <summary>
        /// The initializer to false equals bool's default, so removing it would not change
        /// behaviour.
        /// </summary>
        [AXSerializable]
        [Category("Doklady")]
        [DisplayName("F12 uloží a pořídí nový doklad?")]
        public bool F12UloziAPoridiNovyDoklad { get; set; } = false;

        /// <summary>
        /// This flag and PosilatFakturyNaFirmuaPobocku are separate booleans; nothing in this class
        /// keeps them consistent with each other.
        /// </summary>
        [AXSerializable]
        [Category("Doklady")]
        [DisplayName("Email posílat na firmu?")]
        public bool PosilatFakturyNaFirmu { get; set; }

        [AXSerializable]
        [Category("Doklady")]
        [DisplayName("Email posílat na firmu i pobočku?")]
        public bool PosilatFakturyNaFirmuaPobocku { get; set; } = false;

        #endregion

        #region Zasoby

        /// <summary>
        /// The property has the same name as its type, which C# allows; within this class the name
        /// can refer to either the type or the property.
        /// </summary>
        [DisplayName("Typ řízeného skladu")]
        [AXEnumSerializable]
        [Category("Zásoby")]
        public TypRizenehoSkladu TypRizenehoSkladu { get; set; }

        /// <summary>
        /// Declared in the Zasoby region but labelled Účetnictví; a property grid groups by the
        /// Category attribute, not by the region.
        /// </summary>
        [AXEnumSerializable]
        [Category("Účetnictví")]
        [DisplayName("Varianta účtování faktury došlé")]
        public VariantaUctovaniFakturyDosleEnum VariantaUctovaniFakturyDosle {
            get { return _VariantaUctovaniFakturyDosle; }
            set { _VariantaUctovaniFakturyDosle = value; }
        }

        /// <summary>
        /// Required-flag and default-code pairs: PovinneStredisko goes with
        /// StrediskoPodnikovaRezie, and PovinnaCinnost goes with CinnostPodnikovaRezie. Each member
        /// of a pair is set independently.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Středisko povinné?")]
        public bool PovinneStredisko { get; set; }

        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Režijní středisko")]
        public string StrediskoPodnikovaRezie { get; set; }

        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Činnost povinná?")]
        public bool PovinnaCinnost { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Zatřídit nový řádek na pozici?")]
        public bool ZatriditUcetniZapisNaPozici { get; set; }

        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Režijní činnosto")]
        public string CinnostPodnikovaRezie { get; set; }

        /// <summary>
        /// This flag and NeupozornitPriOpraveZuctovaneFV are independent booleans; both start
        /// false.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Povolit opravu zúčt. FV?")]
        public bool PovolitOpravuZuctovaneFV { get; set; }

        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Neupozorňovat při opravě zúčt. dokladu?")]
        public bool NeupozornitPriOpraveZuctovaneFV { get; set; }
        //---------------------------------------------------------------------------------------------
        [AXEnumSerializable]
        [Category("Banka")]
        [DisplayName("Varianta párování banky")]
        public VariantaParovaniBankyEnum VariantaParovaniBanky {
            // Wrapper over _VariantaParovaniBanky; starts at the enum's zero value.
            get { return _VariantaParovaniBanky; }
            set { _VariantaParovaniBanky = value; }
        }
        //---------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Banka")]
        [DisplayName("Doplnit částku v měně salda")]
        public bool BankaDoplnitCastkuCiziMeny { get; set; }
        //---------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Banka")]
        [DisplayName("Přepočíst částku podle částky v měně salda")]
        public bool BankaPrepocistCastkuPodleCastkyMenySalda { get; set; }
        //---------------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Banka")]
        [DisplayName("Zaměnit stranu u dobropisu")]
        public bool BankaZamenaStranyDobropisu { get; set; }
        //---------------------------------------------------------------------------------------------
        [AXEnumSerializable]
        [Category("Banka")]
        [DisplayName("Poznámka účetního zápisu BV")]
        [Description("Určuje, zda se při zaúčtování bankovního výpisu do poznámky účetního zápisu převezme text řádku, poznámka řádku, nebo obojí.")]
        public ObsahPoznamkyUcetnihoZapisuBVEnum ObsahPoznamkyUcetnihoZapisuBV { get; set; }
        //---------------------------------------------------------------------------------------------

        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Kód národní měny")]
        public string KodNarodniMeny { get; set; }

        /// <summary>
        /// Defaults to false, which, as the label says, means direct rate quotation until it is
        /// set.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Nepříma kotace kurzu?")]
        public bool NeprimaKotace { get; set; }

        /// <summary>
        /// Wrapper over _VariantaUznaniZavazku.
        /// </summary>
        [AXEnumSerializable]
        [Category("Účetnictví")]
        [DisplayName("Uznání závazků")]
        public VariantaUznaniZavazkuEnum VariantaUznaniZavazku {
            get { return _VariantaUznaniZavazku; }
            set { _VariantaUznaniZavazku = value; }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Potvrdit plátce DPH?")]
        public bool PotvrditPlatceDPH { get; set; }

        /// <summary>
        /// A free-text string with no fixed list of accepted values here; null until set.
        /// </summary>
        [AXSerializable]
        [Category("Účetnictví")]
        [DisplayName("Legislativa země")]
        public string LegislativaZeme { get; set; }
        #endregion

        #region ZASOBY

        /// <summary>
        /// Enum with no initializer, so it starts at VariantaUctovaniZasobEnum's zero value.
        /// </summary>
        [AXEnumSerializable]
        [Category("Zásoby")]
        [DisplayName("Varianta účtování zásobu")]
        public VariantaUctovaniZasobEnum VariantaUctovaniZasob { get; set; }

        /// <summary>
        /// The stock posting flags all default to false.
        /// </summary>
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Zúčtovat každý řádek samostatně?")]
        public bool ZuctovatRadkySamostatne { get; set; }

        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Zúčtovat výdej s 0 Kč?")]
        public bool ZuctovatVydejSNulovouCenou { get; set; }

        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Počítat skladové ceny za série?")]
        public bool SkladoveCenyZaSerie { get; set; }

        /// <summary>
        /// Nullable, so null means no minimum is configured, while 0 is a real minimum of zero
        /// margin.
        /// </summary>
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Minimální marže dobrého prodeje")]
        public decimal? MarzeDobrehoProdeje { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Povolit duplicitní seriové číslo")]
        public bool PovolitDuplicitniSerioveCislo { get; set; }

        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Načítat stavy řádku objednávek došlých")]
        public bool NacitatStavyRadkuOD { get; set; }

        //---------------------------------------------------------------------
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Načítat dodavatelské ceny na příjemce")]
        public bool NacitatCenyKPorovnaniNaPrijemce { get; set; }

        /// <summary>
        /// Independent of NacitatCenyKPorovnaniNaPrijemce; each can be enabled alone.
        /// </summary>
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Načítat prodejní ceny na příjemce")]
        public bool NacitatProdejniCenyNaPrijemce { get; set; }

        /// <summary>
        /// The explicit false initializer equals bool's default.
        /// </summary>
        [DisplayName("Nekopírovat kombinovanou nomenklaturu pří kopii karty?")]
        [AXSerializable]
        [Category("Zásoby")]
        public bool NekopirovatKN { get; set; } = false;

        //---------------------------------------------------------------------
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Doba dodání zboží skladem")]
        public int DobaDodaniZboziJeSkladem {
            // Wrapper over _DobaDodaniZboziJeSkladem; 0 until assigned.
            get { return _DobaDodaniZboziJeSkladem; }
            set { _DobaDodaniZboziJeSkladem = value; }
        }

        //---------------------------------------------------------------------
        [AXSerializable]
        [Category("Zásoby")]
        public int DobaDodaniZboziNeniSkladem {
            // Has no DisplayName, so a property grid shows the raw property name.
            get { return _DobaDodaniZboziNeniSkladem; }
            set { _DobaDodaniZboziNeniSkladem = value; }
        }

        /// <summary>
        /// A default number of days, 0 until assigned; nothing here rejects negative values.
        /// </summary>
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Splatnost faktur default")]
        public int DnySplatnostiFaktury { get; set; }

        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Zablokovat při překročeni lim. pohledávek")]
        public bool ZablokovatPriPrekroceniLimituPohledavek {
            // Wrapper over _ZablokovatPriPrekroceniLimituPohledavek.
            get { return _ZablokovatPriPrekroceniLimituPohledavek; }
            set { _ZablokovatPriPrekroceniLimituPohledavek = value; }
        }

        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Nezahrnovat DL do lim. pohledávek")]
        public bool NezahrnovatDLDoLimituPohledavek {
            // Wrapper over the lowercase field nezahrnovatDLDoLimituPohledavek.
            get { return nezahrnovatDLDoLimituPohledavek; }
            set { nezahrnovatDLDoLimituPohledavek = value; }
        }

        /// <summary>
        /// Decimal defaulting to 0; nothing here separates "no limit" from a limit of zero.
        /// </summary>
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Default limit pohledávek")]
        public decimal LimitPohledavek { get; set; }

        /// <summary>
        /// The DL and PR flags are separate auto-properties, both false by default.
        /// </summary>
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Default VYBAVIT na DL")]
        public bool DefaultVybavitNaDL { get; set; }

        //-----------------------------------------------------------------------------------------
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Default VYBAVIT na PR")]
        public bool DefaultVybavitNaPR { get; set; }


        /// <summary>
        /// Enum with no initializer, starting at VydejZasobDoMinusuEnum's zero value.
        /// </summary>
        [AXEnumSerializable]
        [Category("Zásoby")]
        [DisplayName("Výdej zásob do mínusu?")]
        public VydejZasobDoMinusuEnum VydejZasobyDoMinusu { get; set; }

        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Zakázat příjem bez ceny")]
        public bool ZakazatPrijemBezCeny { get; set; }

        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Příjemka na inv. přebytky?")]
        public bool InventurniPrebytkyPrijemkou { get; set; }

        /// <summary>
        /// The property name does not match its display text; look it up by the name
        /// InventuraBalikuMaxMin.
        /// </summary>
        [AXEnumSerializable]
        [Category("Zásoby")]
        [DisplayName("Jak stanovit zjištěné množství podle balení (krabic)")]
        public InventuraZjisteneMnozstviBaleniEnum InventuraBalikuMaxMin { get; set; }


        /// <summary>
        /// The explicit false initializer equals bool's default.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Kumulovat řádky FV")]
        [AXSerializable]
        public bool KumulovatRadkyFV { get; set; } = false;

        /// <summary>
        /// A series code string, null until set.
        /// </summary>
        [Category("Zásoby")]
        [DisplayName("Kód řady výdej pomůcek")]
        [AXSerializable]
        public string KodRadyVydejekPomucky { get; set; }

        [Category("Zásoby")]
        [DisplayName("Vytisknou sumář DPH na DL?")]
        [AXSerializable]
        public bool SumarDPHnaTiskuDL { get; set; }

        /// <summary>
        /// Enum with no initializer, starting at its zero value.
        /// </summary>
        [AXEnumSerializable]
        [Category("Zásoby")]
        [DisplayName("Varianta přepočtu skladových cen")]
        public PrepocetSkladovychCenVariantaEnum VariantaPrepoctuSkladovychCen { get; set; }


        #endregion ZASOBY

        #region Majetek
        /// <summary>
        /// Both asset number lengths are ints at 0 until assigned; nothing here enforces a minimum.
        /// </summary>
        [AXSerializable]
        [Category("Majetek")]
        [DisplayName("Číslo dlouh. majektu délka")]
        public int CisloDlouhMajetkuDelka { get; set; }

        [AXSerializable]
        [Category("Majetek")]
        [DisplayName("Číslo drobného majektu délka")]
        public int CisloDrobnehoMajetkuDelka { get; set; }

        /// <summary>
        /// The asset flags default to false.
        /// </summary>
        [AXSerializable]
        [Category("Majetek")]
        [DisplayName("Analytiky účtu pořízení?")]
        public bool DoplnitAnalytikuKUctuPorizeni { get; set; }

        [AXSerializable]
        [Category("Majetek")]
        [DisplayName("Uzavřít drobný majetek s dlouhodobým?")]
        public bool UzavritDrobnySDlouhodobym { get; set; }

        /// <summary>
        /// A series code, null until set.
        /// </summary>
        [AXSerializable]
        [Category("Majetek")]
        [DisplayName("Kód řady změny umístění")]
        public string RadaZmenyUmisteniMajetku { get; set; }

        [AXSerializable]
        [Category("Majetek")]
        [DisplayName("Nový stroj default vlastní?")]
        public bool StrojDefaultVlastni { get; set; }

        #endregion

        #region SpotrebniDane
        /// <summary>
        /// Wrapper over _SazbaSpotrebniDaneLih with no rounding or validation.
        /// </summary>
        [AXSerializable]
        [Category("Spotřební daně")]
        [DisplayName("Spotřební daň lih")]
        public decimal SazbaSpotrebniDaneLih {
            get { return _SazbaSpotrebniDaneLih; }
            set { _SazbaSpotrebniDaneLih = value; }
        }

        /// <summary>
        /// Wrapper over _SazbaSpotrebniDanePivo.
        /// </summary>
        [AXSerializable]
        [Category("Spotřební daně")]
        [DisplayName("Spotřební daň pivo")]
        public decimal SazbaSpotrebniDanePivo {
            get { return _SazbaSpotrebniDanePivo; }
            set { _SazbaSpotrebniDanePivo = value; }
        }

        /// <summary>
        /// Wrapper over _SazbaDaneZPevnychPaliv.
        /// </summary>
        [AXSerializable]
        [Category("Spotřební daně")]
        [DisplayName("Daň z pevných paliv")]
        public decimal SazbaDaneZPevnychPaliv {
            get { return _SazbaDaneZPevnychPaliv; }
            set { _SazbaDaneZPevnychPaliv = value; }
        }
        /// <summary>
        /// Wrapper over _KodUctuDaneZPevnychPaliv.
        /// </summary>
        [AXSerializable]
        [Category("Spotřební daně")]
        [DisplayName("Účet pro zúčtování daně z paliv")]
        public string KodUctuDaneZPevnychPaliv {
            get { return _KodUctuDaneZPevnychPaliv; }
            set { _KodUctuDaneZPevnychPaliv = value; }
        }
        #endregion

        #region Aktivity

        /// <summary>
        /// Declared in the Aktivity region but shown under Zásoby in a property grid; defaults to
        /// false.
        /// </summary>
        [AXSerializable]
        [Category("Zásoby")]
        [DisplayName("Aktualizovat změny objednávek po změnách v dokladech")]
        public bool AktualizovatStavyObjednavekPoZmenachVDokladech { get; set; }
        #endregion

        #region GDPR
        /// <summary>
        /// The four processing-purpose settings are free strings, null until set; they split into
        /// sales and purchase, and into partner and representative.
        /// </summary>
        [AXSerializable]
        [Category("GDPR")]
        [DisplayName("Zpracování prodej partner")]
        public string UcelZpracovaniProdejPartner { get; set; }

        [AXSerializable]
        [Category("GDPR")]
        [DisplayName("Zpracování prodej zástupce")]
        public string UcelZpracovaniProdejZastupce { get; set; }

        [AXSerializable]
        [Category("GDPR")]
        [DisplayName("Zpracování nákup partner")]
        public string UcelZpracovaniNakupPartner { get; set; }

        [AXSerializable]
        [Category("GDPR")]
        [DisplayName("Zpracování nákup zástupce")]
        public string UcelZpracovaniNakupZastupce { get; set; }
        #endregion



        #region Pujcovna

        /// <summary>
        /// The rental document-type codes are separate strings, each null until configured.
        /// </summary>
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód DP výdej sklad")]
        public string KodDPVydejPujcovna { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód DP sklad prodej")]
        public string KodDPProdejPujcovna { get; set; }


        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód DP příjem sklad")]
        public string KodDPrijemPujcovna { get; set; }

        /// <summary>
        /// Integration settings declared inside the Pujcovna region; their Category places them
        /// under Integrace in a grid.
        /// </summary>
        [AXSerializable]
        [Category("Integrace")]
        [DisplayName("Creditcheck")]
        public string CreditcheckCode { get; set; }

        /// <summary>
        /// Stored as a plain string like the other settings, null until set.
        /// </summary>
        [AXSerializable]
        [Category("Integrace")]
        [DisplayName("GSM Tasks - api key")]
        public string GSMTasksAPIKey { get; set; }

        [AXSerializable]
        [Category("Integrace")]
        [DisplayName("GSM Tasks - default event assignment")]
        public string GSMTasksDefaultEventAssignment { get; set; }


        /// <summary>
        /// The cash document codes for taking and returning a deposit are independent strings.
        /// </summary>
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód DP pokladny převzetí jistiny")]
        public string KodDPokladnyPrijemJistiny { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód DP pokladny vratka jistiny")]
        public string KodDPokladnyVratkaJistiny { get; set; }


        /// <summary>
        /// The central goods warehouse code and the rental warehouse code are separate strings, so
        /// they can name different warehouses.
        /// </summary>
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód centr. sklad zboží")]
        public string KodCentralniSkladZbozi { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód centr. sklad půjčovny")]
        public string KodCentralniSkladPujcovna { get; set; }
        /// <summary>
        /// The rental, promotional rental and sales price list codes are independent strings.
        /// </summary>
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód ceník půjčovné")]
        public string KodCenikPujcovne { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód ceník půjčovné akce")]
        public string KodCenikPujcovneAkce { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód ceník prodejní")]
        public string KodCenikPujcovnyProdej { get; set; }


        /// <summary>
        /// The rental billing flags below all default to false.
        /// </summary>
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Povolit DL k fakturaci")]
        public bool VzdyPovolitDLnaFakturu { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Vždy DL k fakturaci")]
        public bool PujcovneVzdyFaktura { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("V dialogu vyúčtování nabízet FV")]
        public bool VdialoguVyuctovaniNabizetFV { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Při hrom. vyúčtování nenabízet FV")]
        public bool PriVyuctovaniNenabizetFV { get; set; }
        /// <summary>
        /// A count stored as an int and 0 by default, even though the neighbouring offer settings
        /// are booleans.
        /// </summary>
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Při hrom. vyúčtování kopii FV")]
        public int PriVyuctovanKopiiFV { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Půjčovné bez jistiny")]
        public bool PujcovneBezJistiny { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Půjčovné pouze na dny")]
        public bool PujcovneNaDny { get; set; }
        
        [AXEnumSerializable]
        [Category("Půjčovna")]
        [DisplayName("Průběžná fakturace default")]
        public VariantaPrubeznehoVyuctovaniEnum PrubeznaFakturaceZapujcek { get; set; }
        /// <summary>
        /// An int period, 0 until assigned; nothing here rejects 0 or negative values.
        /// </summary>
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Perioda vyúčtování")]
        public int PeriodaPrubeznehoVyuctovani { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Půjčovné fakturovat týdny")]
        public bool PujcovneFakturovatTydny { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Protokoly předání a vrácení")]
        public bool PujcovnaProtokoly { get; set; }
        /// <summary>
        /// Enum with no initializer, starting at VypocetDnuZapujckyEnum's zero value.
        /// </summary>
        [AXEnumSerializable]
        [Category("Půjčovna")]
        [DisplayName("Způsob výpočtu dnů zápůjčky")]
        public VypocetDnuZapujckyEnum VypocetDnuZapujcky { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Zas.odběratele je kont.osoba")]
        public bool ZastupceOdberatejeKontaktniOsoba { get; set; }
        [AXSerializable]
        [Category("Půjčovna")]
        [DisplayName("Kód přerušení zápůjčky")]
        public string KodPreruseniZapujcky { get; set; }

        /// <summary>
        /// Enum with no initializer, starting at its zero value.
        /// </summary>
        [AXEnumSerializable]
        [Category("Půjčovna")]
        [DisplayName("Varianta účt. dny x mn")]
        public VariantaUctovaniZapujckyDnyiMnozstviEnum VariantaUctovaniDnyiMnozstvi { get; set; }
        #endregion


        #region Mzdy
        /// <summary>
        /// The payroll settings are grouped by Category as Mzdy; the decimal, int and string
        /// settings in this group are 0 or null until set.
        /// </summary>
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Jméno zaměstnace na závazku z mezd")]
        public bool JmenoZamestanceNaZavazku { get; set; }
        //------------------------------------------------------
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Promile zák. pojištění")]
        public decimal PromileZakonnePojisteni { get; set; }
        //------------------------------------------------------
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Dovolená týdny")]
        public int DovolenaTydny { get; set; }
        //------------------------------------------------------
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Kód řady zákl. doklad")]
        public string KodRadyZakladniDoklad { get; set; }
        //------------------------------------------------------
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Zákl.doklad po dnech")]
        public bool ZakladniDokladPoDnech { get; set; }
        //------------------------------------------------------
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Základní denní úvazek")]
        public decimal ZakladniDenniUvazek { get; set; }
        //------------------------------------------------------
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Aktualizovat nárok dovolené")]
        public bool AktualizovatNarokDovolene { get; set; }
        //------------------------------------------------------
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Vytvářet doklad zák. pojištění")]
        public bool VytvaretDokladZakonnePojisteni { get; set; }
        //------------------------------------------------------
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Kód účtu pojistení př.období")]
        public string UcetZakPojPristichObdobi { get; set; }
        //------------------------------------------------------
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Email pro odeslání VP")]
        public string EmailProOdeslaniVP { get; set; }
        //------------------------------------------------------
        [AXEnumSerializable]
        [Category("Mzdy")]
        [DisplayName("Kumulace MD dle VP")]
        public UrovenKumulaceMDdleVPEnum KumulaceMDdleVP { get; set; }
        //------------------------------------------------------
        [AXSerializable]
        [Category("Mzdy")]
        [DisplayName("Používat nové zadávání mzdových dokladů")]
        public bool PouzivatNoveZadavaniMzdovychDokladu { get; set; }
        //------------------------------------------------------
        [Category("Chování")]
        [DisplayName("Z objednávky výrobní převodka")]
        [AXSerializable]
        public bool ZObjednavkyVyrobniPrevodka { get; set; }
        /// <summary>
        /// Shown under Chování even though it is declared in the Mzdy region; defaults to false.
        /// </summary>
        [Category("Chování")]
        [DisplayName("Aktuální datum u pokl. dokl. z DL a FV")]
        [AXSerializable]
        public bool AktualniDatumPokladnihoDokladuzDLFV { get; set; }




        #endregion

        #region ISDoc
        [AXSerializable]
        [Category("ISDOC")]
        [DisplayName("Účet zaokrouhlení")]
        public string KodUctuZaokrouhleniISDOC {
            // Wrapper over _KodUctuZaokrouhleniISDOC, kept apart from the general rounding
            // account.
            get { return _KodUctuZaokrouhleniISDOC; }
            set { _KodUctuZaokrouhleniISDOC = value; }
        }

        [AXSerializable]
        [Category("ISDOC")]
        [DisplayName("Účet pořízení zásob")]
        public string KodUctuPorizeniZasobISDOC {
            // Wrapper over _KodUctuPorizeniZasobISDOC.
            get { return _KodUctuPorizeniZasobISDOC; }
            set { _KodUctuPorizeniZasobISDOC = value; }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [AXSerializable]
        [Category("ISDOC")]
        [DisplayName("Přepisovat datum doručení datem vystavení")]
        public bool PrepisovatDatumDoruceniDatemVystaveniISDOC { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [AXSerializable]
        [Category("ISDOC")]
        [DisplayName("Automaticky slučovat do jednoho řádku")]
        public bool AutomatickySlucovatDoJednohoRadkuISDOC { get; set; }
        #endregion
        /// <summary>
        /// Declared after the ISDoc region; the initializer sets the OpenAiCompatible kind unless
        /// another value is assigned.
        /// </summary>
        [AXEnumSerializable]
        [Category("AI")]
        [DisplayName("Poskytovatel AI API")]
        public AiProviderKind AiProvider { get; set; } = AiProviderKind.OpenAiCompatible;

        /// <summary>
        /// Defaults to a local endpoint address. Per the display text, an Azure endpoint would take
        /// the path shape shown in the label.
        /// </summary>
        [AXSerializable]
        [Category("AI")]
        [DisplayName("Adresa AI API (Azure: .../openai/v1)")]
        public string AiApiUrl { get; set; } = "http://localhost:1234/v1";

        /// <summary>
        /// Defaults to false, independent of whether the provider, URL, model or key are filled in.
        /// </summary>
        [AXSerializable]
        [Category("AI")]
        [DisplayName("Používat AI")]
        public bool PouzivatAI { get; set; }

        /// <summary>
        /// No initializer, so the model name is null until set.
        /// </summary>
        [AXSerializable]
        [Category("AI")]
        [DisplayName("Model")]
        public string AiModel { get; set; }

        /// <summary>
        /// PasswordPropertyText(true) makes a property grid show the value masked. It is still a
        /// plain string property marked AXSerializable like the others.
        /// </summary>
        [AXSerializable]
        [Category("AI")]
        [DisplayName("API klíč")]
        [PasswordPropertyText(true)]
        public string AiApiKey { get; set; }

        /// <summary>
        /// Shown under ISDOC although it is declared outside that region; the explicit false
        /// matches bool's default.
        /// </summary>
        [AXSerializable]
        [Category("ISDOC")]
        [DisplayName("Detailní párování ")]
        public bool DetailniParovani { get; set; } = false;
    }
}
