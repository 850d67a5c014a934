/*
 * Defines the persistent header of a document on DevExpress XPO. It holds stored fields for
 * partner, dates, currency, tax and delivery data, alias expressions that derive totals, and
 * associated collections of rows, requests, DPH lines and accounting entries. Many methods branch
 * on the runtime subtype, such as FakturaVystavena, ObjednavkaDosla or DodaciList, so one class
 * carries behaviour for every document kind. DoplnKurz and DoplnProdejniCeny fill rates and prices
 * into rows; ZuctujSklady turns stock movements into UcetniZapisy through VazbaDPMS links,
 * OductujDoklad removes them again, and PrepoctiModryUcetniZapis totals row 0 of each entry group.
 * PodepisTrzbuEET stores BKP and PKP on the TrzbaEET record and OdesliTrzbuEET sends it, while
 * DejSumarDPH rebuilds the DPH summary from RadkyDPH on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Doklad - ukazatel na jeho datovou oblast uloženou v databázi.
    /// </summary>
    [DataInfo("Doklad")]
    [Keywords]
    public class Doklad : BlokovaneCisloDokladuBase
    {
        #region Pomocné třídy

        /// <summary>
        /// Pairs an arbitrary object with a function that maps an object to an array of objects.
        /// Neither field is initialised, so both start as null until a caller fills them.
        /// </summary>
        public class PriorititniKlicovaSlova
        {
            public object Object;
            public Func<Object, object[]> Prioritizace;
        }

        /// <summary>
        /// výčet stavů ověření plátce DPH
        /// </summary>
        public enum StavOvereniPlatceDPHEnum
        {
            /// <summary>
            /// As the first member, Neověřeno has the underlying value 0, so a new document's
            /// StavOvereniPlatceDPH starts in this state until something sets it.
            /// </summary>
            Neověřeno,
            Plátce,
            Neplátce
        }

        public enum ZpusobStornaZalohyEnum
        {
            Ponechat,
            Vynulovat,
            Vratka
        }

        #endregion

        /// <summary>
        /// Static, so a single flag is shared by every Doklad in the process rather than stored per
        /// document; it starts false and is not persisted.
        /// </summary>
        public static bool TESTNabytek;

        #region Konstruktor

        /// <summary>
        /// XPO creates and loads instances through this session constructor, so it must stay
        /// side-effect free; defaults for brand-new documents are set in AfterConstruction, which
        /// runs only for objects that are not being loaded.
        /// </summary>
        public Doklad(Session session) : base(session)
        {
        }

        #endregion

        #region Přístupové metody a property

        /// <summary>
        /// In criteria the alias picks the single EmailovaZpravaDokladu whose Doklad is this one;
        /// in code the getter runs an equivalent LINQ query on the session instead and passes it to
        /// GetCachedValue under the key EmailovaZprava. With no linked message the result is null.
        /// </summary>
        [AXBindable("EmailovaZprava")]
        [PersistentAlias("[<EmailovaZpravaDokladu>][Doklad.Oid = ^.Oid].Single()")]
        public EmailovaZpravaDokladu EmailovaZprava
        {
            get { return GetCachedValue<EmailovaZpravaDokladu>("EmailovaZprava", () => Session.Query<EmailovaZpravaDokladu>().FirstOrDefault(x => x.Doklad == this)); }
        }

        private Eshop _Eshop;
        [AXBindable("Eshop")]
        public Eshop Eshop
        {
            get { return GetMemberValue<Eshop>(ref _Eshop); }
            set { SetMemberValue(value, ref _Eshop); }
        }

        private string _EshopUrl;
        [AXBindable("EshopUrl")]
        public string EshopUrl
        {
            get { return GetMemberValue<string>(ref _EshopUrl); }
            set { SetMemberValue(value, ref _EshopUrl); }
        }

        /// <summary>
        /// Uses the same alias expression as EmailovaZprava, but the getter evaluates that alias
        /// through AXEvaluateAlias rather than running a session query, and it uses no cache key.
        /// </summary>
        [AXBindable("EmailDokladu")]
        [PersistentAlias("[<EmailovaZpravaDokladu>][Doklad.Oid=^.Oid].Single()")]
        public EmailovaZpravaDokladu EmailDokladu
        {
            get { return AXEvaluateAlias<EmailovaZpravaDokladu>("EmailDokladu"); }
        }

        /// <summary>
        /// The total is the stored base plus DPH plus rounding, for example 1000 + 210 + 0.40 =
        /// 1210.40. AXCalculated names the three members the value depends on.
        /// </summary>
        [PersistentAlias("CastkaBezDPH+CastkaDPH+CastkaZaokrouhleni"), AXCalculated("CastkaDPH", "CastkaBezDPH", "CastkaZaokrouhleni")]
        [AXBindable("Částka celkem", "n2")]
        public decimal Castka
        {
            get { return AXEvaluateAlias<decimal>("Castka"); }
        }

        private decimal _CastkaBezDPH;
        [AXBindable("Částka bez DPH", "n2")]
        public decimal CastkaBezDPH
        {
            get { return GetMemberValue<decimal>(ref _CastkaBezDPH); }
            set { SetMemberValue(value, ref _CastkaBezDPH); }
        }

        private decimal _CastkaPredSlevou;
        [AXBindable("Částka před slevou", "n2")]
        public decimal CastkaPredSlevou
        {
            get { return GetMemberValue<decimal>(ref _CastkaPredSlevou); }
            set { SetMemberValue(value, ref _CastkaPredSlevou); }
        }

        private decimal _CastkaPoSleve;
        [AXBindable("Částka po sleve", "n2")]
        public decimal CastkaPoSleve
        {
            get { return GetMemberValue<decimal>(ref _CastkaPoSleve); }
            set { SetMemberValue(value, ref _CastkaPoSleve); }
        }

        /// <summary>
        /// The discount amount is derived, not stored: for example, a price before discount of 1200
        /// and after discount of 1080 gives 120. A negative result means the price after discount
        /// is higher.
        /// </summary>
        [PersistentAlias("CastkaPredSlevou - CastkaPoSleve"), AXCalculated("CastkaPredSlevou", "CastkaPoSleve")]
        [AXBindable("Částka slevy", "n2")]
        public decimal CastkaSleva
        {
            get { return AXEvaluateAlias<decimal>("CastkaSleva"); }
        }

        private decimal _CastkaDPH;
        [AXBindable("Částka DPH", "n2")]
        public decimal CastkaDPH
        {
            get { return GetMemberValue<decimal>(ref _CastkaDPH); }
            set { SetMemberValue(value, ref _CastkaDPH); }
        }

        /// <summary>
        /// The column is limited to 4000 characters by the Size attribute. The text is kept on the
        /// document together with the Keywords attribute, which the class itself also carries.
        /// </summary>
        private string _KlicoveSlova;
        [AXBindable("Klíčová slova")]
        [Size(4000)]
        [NeKopirovat]
        [Keywords]
        [Nelogovat]
        public string KlicovaSlova
        {
            get { return GetMemberValue<string>(ref _KlicoveSlova); }
            set { SetMemberValue(value, ref _KlicoveSlova); }
        }

        /// <summary>
        /// Sums Castka over the associated OdpoctyZaloh rows; isnull turns the aggregate of an
        /// empty collection into 0, so a document without advance deductions reports 0 rather than
        /// null.
        /// </summary>
        [PersistentAlias("isnull(OdpoctyZaloh.Sum(Castka), 0)")]
        [AXBindable("Částka odpočet zálohy", "n2")]
        [NeKopirovat]
        public decimal CastkaOdpocetZalohy
        {
            get { return AXEvaluateAlias<decimal>("CastkaOdpocetZalohy"); }
        }

        /// <summary>
        /// Reaches the OdpocetDPHZalohy rows through OdpocetZalohy.Doklad and sums their Zaklad.
        /// With no matching rows, IsNull yields 0.
        /// </summary>
        [PersistentAlias("IsNull([<OdpocetDPHZalohy>][OdpocetZalohy.Doklad.Oid = ^.Oid].Sum(Zaklad), 0)")]
        [AXBindable("Odpočet zálohy - základ DPH", "n2")]
        [NeKopirovat]
        public decimal OdpocetZalohyZakladDPH
        {
            get { return AXEvaluateAlias<decimal>("OdpocetZalohyZakladDPH"); }
        }

        /// <summary>
        /// This and the next alias sum Dan over the same OdpocetDPHZalohy rows. They differ only in
        /// the SkupinaDPH filter: JePovinnost here and JeOdpocet below. A group that has both flags
        /// counts in both totals.
        /// </summary>
        [PersistentAlias("IsNull([<OdpocetDPHZalohy>][OdpocetZalohy.Doklad.Oid = ^.Oid and SkupinaDPH.JePovinnost].Sum(Dan), 0)")]
        [AXBindable("Odpočet zálohy - DPH povinnost", "n2")]
        [NeKopirovat]
        public decimal OdpocetZalohyDPHPovinnost
        {
            get { return AXEvaluateAlias<decimal>("OdpocetZalohyDPHPovinnost"); }
        }

        [PersistentAlias("IsNull([<OdpocetDPHZalohy>][OdpocetZalohy.Doklad.Oid = ^.Oid and SkupinaDPH.JeOdpocet].Sum(Dan), 0)")]
        [AXBindable("Odpočet zálohy - DPH odpočet", "n2")]
        [NeKopirovat]
        public decimal OdpocetZalohyDPHOdpocet
        {
            get { return AXEvaluateAlias<decimal>("OdpocetZalohyDPHOdpocet"); }
        }

        /// <summary>
        /// Base after advance deduction, for example 1000 - 400 = 600. The three following aliases
        /// subtract in the same way from CastkaDPH or from the full total.
        /// </summary>
        [PersistentAlias("CastkaBezDPH-OdpocetZalohyZakladDPH"), AXCalculated("CastkaBezDPH", "OdpocetZalohyZakladDPH")]
        [AXBindable("Bez DPH po odečtení zálohy", "n2")]
        public decimal BezDPHPoOdecteniZalohy
        {
            get { return AXEvaluateAlias<decimal>("BezDPHPoOdecteniZalohy"); }
        }

        [PersistentAlias("CastkaDPH-OdpocetZalohyDPHOdpocet"), AXCalculated("CastkaDPH", "OdpocetZalohyDPHOdpocet")]
        [AXBindable("DPH odpočet po odečtení zálohy", "n2")]
        public decimal DPHOdpocetPoOdecteniZalohy
        {
            get { return AXEvaluateAlias<decimal>("DPHOdpocetPoOdecteniZalohy"); }
        }

        [PersistentAlias("CastkaDPH-OdpocetZalohyDPHPovinnost"), AXCalculated("CastkaDPH", "OdpocetZalohyDPHPovinnost")]
        [AXBindable("DPH povinnost po odečtení zálohy", "n2")]
        public decimal DPHPovinnostPoOdecteniZalohy
        {
            get { return AXEvaluateAlias<decimal>("DPHPovinnostPoOdecteniZalohy"); }
        }

        /// <summary>
        /// The same sum as Castka minus the advance deductions, for example 1000 + 210 + 0 - 300 =
        /// 910; with no OdpoctyZaloh rows it equals Castka.
        /// </summary>
        [PersistentAlias("CastkaBezDPH+CastkaDPH+CastkaZaokrouhleni-CastkaOdpocetZalohy"), AXCalculated("CastkaDPH", "CastkaBezDPH", "CastkaZaokrouhleni", "CastkaOdpocetZalohy")]
        [AXBindable("Částka po odpočtu zálohy", "n2")]
        public decimal CastkaPoOdpoctuZalohy
        {
            get { return AXEvaluateAlias<decimal>("CastkaPoOdpoctuZalohy"); }
        }

        private decimal _CastkaZaokrouhleni;
        [AXBindable("Zaokrouhelní", "n2")]
        public decimal CastkaZaokrouhleni
        {
            get { return GetMemberValue<decimal>(ref _CastkaZaokrouhleni); }
            set { SetMemberValue(value, ref _CastkaZaokrouhleni); }
        }

        private Cenik _Cenik;
        [AXBindable("Ceník")]
        public Cenik Cenik
        {
            get { return GetMemberValue<Cenik>(ref _Cenik); }
            set { SetMemberValue(value, ref _Cenik); }
        }

        private string _CiziID;
        [AXBindable("Cizí ID")]
        [NeKopirovat]
        [Indexed]
        public string CiziID
        {
            get { return GetMemberValue<string>(ref _CiziID); }
            set { SetMemberValue(value, ref _CiziID); }
        }

        private DateTime _Datum;
        [AXBindable("Datum", Mask = "d")]
        [NeKopirovat]
        [Indexed]
        public DateTime Datum
        {
            get { return GetMemberValue<DateTime>(ref _Datum); }
            set { SetMemberValue(value, ref _Datum); }
        }

        private DateTime? _DatumOd;

        /// <summary>
        /// Datum a čas zahájení činnosti, např. ŽL
        /// </summary>
        [AXBindable("Datum zahájení operace")]
        [NeKopirovat]
        [Indexed]
        public DateTime? DatumOd
        {
            get { return GetMemberValue<DateTime?>(ref _DatumOd); }
            set { SetMemberValue(value, ref _DatumOd); }
        }

        private DateTime? _DatumDo;

        /// <summary>
        /// Datum a čas ukončení činnosti, např. ŽL
        /// </summary>
        [NeKopirovat]
        [Indexed]
        [AXBindable("Datum ukončení operace")]
        public DateTime? DatumDo
        {
            get { return GetMemberValue<DateTime?>(ref _DatumDo); }
            set { SetMemberValue(value, ref _DatumDo); }
        }

        private DateTime _DatumPorizeni;
        [NeKopirovat]
        [Indexed]
        [AXBindable("Datum pořízení", ShortDisplayName = "Pořízeno")]
        public DateTime DatumPorizeni
        {
            get { return GetMemberValue<DateTime>(ref _DatumPorizeni); }
            set { SetMemberValue(value, ref _DatumPorizeni); }
        }

        private int _DesetinnychMistZaokrohleni;
        [AXBindable("Des. míst zaokrohlení", "n0")]
        public int DesetinnychMistZaokrohleni
        {
            get { return GetMemberValue<int>(ref _DesetinnychMistZaokrohleni); }
            set { SetMemberValue(value, ref _DesetinnychMistZaokrohleni); }
        }

        private string _DIC;
        [AXBindable("Dič (VAT)", ShortDisplayName = "DIČ")]
        public string DIC
        {
            get { return GetMemberValue<string>(ref _DIC); }
            set { SetMemberValue(value, ref _DIC); }
        }

        private string _DIClokalni;
        [AXBindable("DIČ (lokální, není VAT ID)", ShortDisplayName = "Lokální DIČ")]
        public string DicLokalni
        {
            get { return GetMemberValue<string>(ref _DIClokalni); }
            set { SetMemberValue(value, ref _DIClokalni); }
        }

        private bool _PlatceDPH;
        [AXBindable("Plátce DPH?")]
        [Nullable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool PlatceDPH
        {
            get { return GetMemberValue<bool>(ref _PlatceDPH); }
            set { SetMemberValue(value, ref _PlatceDPH); }
        }

        private StavOvereniPlatceDPHEnum _StavOvereniPlatceDPH;
        /// <summary>
        /// Stav ověření plátce DPH
        /// </summary>
        [AXBindable("Stav ověření plátce DPH")]
        public StavOvereniPlatceDPHEnum StavOvereniPlatceDPH
        {
            get { return GetMemberValue<StavOvereniPlatceDPHEnum>(ref _StavOvereniPlatceDPH); }
            set { SetMemberValue(value, ref _StavOvereniPlatceDPH); }
        }

        /// <summary>
        /// Not stored; each read recomputes the value from DIC and DicLokalni through
        /// Firma.DejDIC_SK, and the next member does the same through Firma.DejICDPH_SK.
        /// </summary>
        [NonPersistent, AXBindable("DIČ", "DIČ Slovensko"), AXCalculated("DIC")]
        public string SK_DIC
        {
            get { return Firma.DejDIC_SK(DIC, DicLokalni); }
        }

        [NonPersistent, AXBindable("IČ DPH"), AXCalculated("DIC")]
        public string SK_ICDPH
        {
            get { return Firma.DejICDPH_SK(DIC, DicLokalni); }
        }

        /// <summary>
        /// New documents start with the field set to true. BeforeAfterLoaded overwrites it after
        /// loading by comparing the ProvozovnaAdresa and SubjektSidlo references, while criteria
        /// use the alias that compares their Oid values.
        /// </summary>
        private bool _DodaciAdresaShodna = true;
        [AXBindable("DodaciAdresaShodna")]
        [PersistentAlias("SubjektSidlo.Oid = ProvozovnaAdresa.Oid")]
        public bool DodaciAdresaShodna
        {
            get { return GetMemberValue<bool>(ref _DodaciAdresaShodna); }
            set { SetMemberValue(value, ref _DodaciAdresaShodna); }
        }

        private string _DopravniDispozice;
        [AXBindable("Dopravní dispozice")]
        public string DopravniDispozice
        {
            get { return GetMemberValue<string>(ref _DopravniDispozice); }
            set { SetMemberValue(value, ref _DopravniDispozice); }
        }

        private DateTime _DUZP;
        [AXBindable("DUZP")]
        [NeKopirovat]
        public DateTime DUZP
        {
            get { return GetMemberValue<DateTime>(ref _DUZP); }
            set { SetMemberValue(value, ref _DUZP); }
        }

        private string _EvidencniCisloDD;
        [AXBindable("Ev.číslo DD")]
        [NeKopirovat]
        public string EvidencniCisloDD
        {
            get { return GetMemberValue<string>(ref _EvidencniCisloDD); }
            set { SetMemberValue(value, ref _EvidencniCisloDD); }
        }

        private string _CisloPuvodnihoDD;
        [AXBindable("Ev.číslo původního DD")]
        [NeKopirovat]
        public string CisloPuvodnihoDD
        {
            get { return GetMemberValue<string>(ref _CisloPuvodnihoDD); }
            set { SetMemberValue(value, ref _CisloPuvodnihoDD); }
        }

        private string _HS_Obj;
        [AXBindable("Sml/obj")]
        public string HS_Obj
        {
            get { return GetMemberValue<string>(ref _HS_Obj); }
            set { SetMemberValue(value, ref _HS_Obj); }
        }

        private string _Ico;
        [AXBindable("Ičo")]
        public string Ico
        {
            get { return GetMemberValue<string>(ref _Ico); }
            set { SetMemberValue(value, ref _Ico); }
        }

        /// <summary>
        /// JeUzavrenMesicDPH reads the originally loaded value of this flag, not the current one,
        /// to decide whether non-invoice documents fall under the DPH month lock.
        /// </summary>
        private bool _JeDanovyDoklad;
        [AXBindable("Daňový doklad?")]
        public bool JeDanovyDoklad
        {
            get { return GetMemberValue<bool>(ref _JeDanovyDoklad); }
            set { SetMemberValue(value, ref _JeDanovyDoklad); }
        }

        /// <summary>
        /// typ daňového/ směrného dokladu
        /// </summary>
        private DruhDanovehoDokladuEnum _DruhDanovehoDokladu;
        [AXBindable("Druh dokladu")]
        public DruhDanovehoDokladuEnum DruhDanovehoDokladu
        {
            get { return GetMemberValue<DruhDanovehoDokladuEnum>(ref _DruhDanovehoDokladu); }
            set { SetMemberValue(value, ref _DruhDanovehoDokladu); }
        }

        private KodRezimuPlneniDPHEnum _RezimPlneniDPH;
        [AXBindable("Režim plnění DPH")]
        public KodRezimuPlneniDPHEnum RezimPlneniDPH
        {
            get { return GetMemberValue<KodRezimuPlneniDPHEnum>(ref _RezimPlneniDPH); }
            set { SetMemberValue(value, ref _RezimPlneniDPH); }
        }

        private bool _B2KH;
        [AXBindable("Zařadit do sekce B2 KH")]
        public bool B2KH
        {
            get { return GetMemberValue<bool>(ref _B2KH); }
            set { SetMemberValue(value, ref _B2KH); }
        }

        private bool _JeDokoncen;
        [AXBindable("Je dokončen?")]
        public bool JeDokoncen
        {
            get { return GetMemberValue<bool>(ref _JeDokoncen); }
            set { SetMemberValue(value, ref _JeDokoncen); }
        }

        private bool _NeskladovePohyby;
        /// <summary>
        /// Tato property udává, že doklad obsahuje neskladové pohyby např. s prázdným skladem. 
        /// Na základě této proměnné se uzavírají nevyřízené položky na objednávkách
        /// ale neevidují se v tabulce pohybu proudu zboží 
        /// </summary>
        [AXBindable("Neskladový doklad")]
        public bool NeskladovyDoklad
        {
            // The field name differs from the property name; code elsewhere that refers to the
            // member by name must use NeskladovyDoklad.
            get { return GetMemberValue<bool>(ref _NeskladovePohyby); }
            set { SetMemberValue(value, ref _NeskladovePohyby); }
        }

        private bool _JeRozpracovan;
        [AXBindable("Je rozpracován?")]
        public bool JeRozpracovan
        {
            get { return GetMemberValue<bool>(ref _JeRozpracovan); }
            set { SetMemberValue(value, ref _JeRozpracovan); }
        }

        private bool _JeBlokovan;
        [AXBindable("Je blokován?")]
        public bool JeBlokovan
        {
            get { return GetMemberValue<bool>(ref _JeBlokovan); }
            set { SetMemberValue(value, ref _JeBlokovan); }
        }

        /// <summary>
        /// Has no storage of its own: reading negates JeRozpracovan and writing stores the negation
        /// back, so the two members are always opposite. The alias gives the same meaning in
        /// criteria.
        /// </summary>
        [PersistentAlias("not JeRozpracovan")]
        [AXBindable("Je kompletní?")]
        public bool JePripravenKeSchvaleni
        {
            get { return !JeRozpracovan; }
            set { JeRozpracovan = !value; }
        }

        private bool _JeTrzbaEET;
        [AXBindable("Je tržba EET?")]
        public bool JeTrzbaEET
        {
            get { return GetMemberValue<bool>(ref _JeTrzbaEET); }
            set { SetMemberValue(value, ref _JeTrzbaEET); }
        }

        private bool _JeRegTrzbaSK;
        [AXBindable("Je reg. tržba SK?")]
        public bool JeRegTrzbaSK
        {
            get { return GetMemberValue<bool>(ref _JeRegTrzbaSK); }
            set { SetMemberValue(value, ref _JeRegTrzbaSK); }
        }

        private DateTime? _OdeslaniTrzbySK;
        [AXBindable("Odesláno na reg.pokladnu")]
        public DateTime? OdeslaniTrzbySK
        {
            get { return GetMemberValue<DateTime?>(ref _OdeslaniTrzbySK); }
            set { SetMemberValue(value, ref _OdeslaniTrzbySK); }
        }

        /// <summary>
        /// při doklad se uloží do tabulky účetních dokladů
        /// </summary>
        private bool _JeUcetniDoklad;
        [AXBindable("Účetní doklad?")]
        public bool JeUcetniDoklad
        {
            get { return GetMemberValue<bool>(ref _JeUcetniDoklad); }
            set { SetMemberValue(value, ref _JeUcetniDoklad); }
        }

        private bool _EditaceZuctovanehoDokladu;
        [AXBindable("Editace zúčt. dokladu")]
        [NonPersistent]
        public bool EditaceZuctovanehoDokladu
        {
            get { return GetMemberValue<bool>(ref _EditaceZuctovanehoDokladu); }
            set { SetMemberValue(value, ref _EditaceZuctovanehoDokladu); }
        }

        private DateTime? _DUUP;
        [AXBindable("DUUP")]
        public DateTime? DUUP
        {
            get { return GetMemberValue<DateTime?>(ref _DUUP); }
            set { SetMemberValue(value, ref _DUUP); }
        }

        [AXBindable("Uzavřen měsíc DPH?")]
        [NonPersistent]
        public bool JeUzavrenMesicDPH
        {
            get
            {
                // Invoices (FakturaDosla, FakturaVystavena) are always checked. Any other document
                // is checked only when its JeDanovyDoklad value as originally loaded was true.
                // Using original values means unsaved edits to JeDanovyDoklad or MesicDPH do not
                // change the answer until the document is saved and reloaded.
                if ((this is FakturaDosla) == false && (this is FakturaVystavena) == false && (Values.GetValueInfo("JeDanovyDoklad").OriginalValue is bool jeDanovyDoklad && jeDanovyDoklad) == false)
                {
                    return false;
                }

                // A document that had no MesicDPH when loaded counts as not locked, even if the
                // user has assigned a closed month since then.
                var mesicDph = Values.GetValueInfo("MesicDPH").OriginalValue as MesicDPH;
                if (mesicDph == null)
                {
                    return false;
                }

                return mesicDph.Uzavren;
            }
        }

        [AXBindable("Uzavřen účetní měsíc?")]
        [NonPersistent]
        public bool JeUzavrenUcetniMesic
        {
            get
            {
                // True as soon as any single accounting entry points to a closed UcetniMesic;
                // entries without a month are ignored, and an empty UcetniZapisy gives false.
                return UcetniZapisy.Any(x => x.UcetniMesic != null && x.UcetniMesic.Uzavren);
            }
        }

        private bool _JeZuctovan;
        [AXBindable("Zaúčtován?")]
        [NeKopirovat]
        public bool JeZuctovan
        {
            get { return GetMemberValue<bool>(ref _JeZuctovan); }
            set { SetMemberValue(value, ref _JeZuctovan); }
        }

        private bool _JsouCenySDPH;
        [AXBindable("Ceny včetně DPH?")]
        public bool JsouCenySDPH
        {
            get { return GetMemberValue<bool>(ref _JsouCenySDPH); }
            set { SetMemberValue(value, ref _JsouCenySDPH); }
        }

        /// <summary>
        /// Stored as a float, so rates carry single-precision accuracy, which ZuctujSklady and
        /// DejSumarDPH inherit when they multiply or divide by it.
        /// </summary>
        private float _KurzMeny;
        [AXBindable("Kurz", "n6")]
        public float KurzMeny
        {
            get
            {
                var kurz = GetMemberValue<float>(ref _KurzMeny);
                // A stored 0 is reported as 1 but not written back, so readers never see a zero
                // rate and a document with no rate converts one to one.
                if (kurz == 0) { kurz = 1; }
                return kurz;
            }
            set { SetMemberValue(value, ref _KurzMeny); }
        }

        private float _KurzDPH;
        [AXBindable("Kurz DPH", "n6")]
        public float KurzDPH
        {
            get
            {
                // Same rule as KurzMeny: a stored 0 reads as 1 without changing the stored value.
                var kurzDph = GetMemberValue<float>(ref _KurzDPH);
                if (kurzDph == 0) { kurzDph = 1; }
                return kurzDph;
            }
            set { SetMemberValue(value, ref _KurzDPH); }
        }

        private bool _ManualniKorekceDPH;
        [AXBindable("Manuální korekce DPH")]
        public bool ManualniKorekceDPH
        {
            get { return GetMemberValue<bool>(ref _ManualniKorekceDPH); }
            set { SetMemberValue(value, ref _ManualniKorekceDPH); }
        }

        /// <summary>
        /// NonPersistent, so the flag exists only in memory and starts false again whenever the
        /// document is loaded.
        /// </summary>
        private bool _ManualniKorekceDPHBezPrepoctuKurzem;
        [AXBindable("Bez přepočtu DPH kurzem")]
        [NonPersistent]
        public bool ManualniKorekceDPHBezPrepoctuKurzem
        {
            get { return GetMemberValue<bool>(ref _ManualniKorekceDPHBezPrepoctuKurzem); }
            set { SetMemberValue(value, ref _ManualniKorekceDPHBezPrepoctuKurzem); }
        }

        private Mena _Mena;
        [AXBindable("Měna")]
        public Mena Mena
        {
            get { return GetMemberValue<Mena>(ref _Mena); }
            set { SetMemberValue(value, ref _Mena); }
        }

        private MesicDPH _MesicDPH;
        [AXBindable("Měsíc DPH")]
        [NeKopirovat]
        public MesicDPH MesicDPH
        {
            get { return GetMemberValue<MesicDPH>(ref _MesicDPH); }
            set { SetMemberValue(value, ref _MesicDPH); }
        }

        [AXBindable("Měsíc DPH", Mask = "MMMM yyyy"), AXCalculated("MesicDPH"), NonPersistent]
        public DateTime? MesicDPHDatum
        {
            get
            {
                // Exposes the linked MesicDPH as the first day of its month, for example Mesic 3
                // of some Rok gives day 1 of that month; with no MesicDPH the result is null.
                if (MesicDPH != null)
                {
                    return new DateTime(MesicDPH.Rok, MesicDPH.Mesic, 1);
                }

                return null;
            }
            set
            {
                // Assigning null clears MesicDPH. A date in the month and year already linked
                // leaves the link untouched, so the day part of the date is ignored.
                if (value.HasValue == false)
                {
                    MesicDPH = null;
                }
                else if (MesicDPH == null || MesicDPH.Rok != value.Value.Year || MesicDPH.Mesic != value.Value.Month)
                {
                    // Any other month triggers a query for the MesicDPH with matching Mesic and
                    // Rok. If none exists, FirstOrDefault gives null and the document loses its
                    // DPH month.
                    MesicDPH = Session.Query<MesicDPH>().FirstOrDefault(x => x.Mesic == value.Value.Month && x.Rok == value.Value.Year);
                }
            }
        }

        private MistoPlneniDPHEnum _MistoPlneni;
        [AXBindable("Místo plnění")]
        public MistoPlneniDPHEnum MistoPlneni
        {
            get { return GetMemberValue<MistoPlneniDPHEnum>(ref _MistoPlneni); }
            set { SetMemberValue(value, ref _MistoPlneni); }
        }

        private RegistracekDPH _RegistracekDPH;

        [AXBindable("Registrace v EU")]
        public RegistracekDPH RegistracekDPH
        {
            get { return GetMemberValue<RegistracekDPH>(ref _RegistracekDPH); }
            set { SetMemberValue(value, ref _RegistracekDPH); }
        }

        [NonPersistent]
        [AXBindable("DodavatelskeDIC")]
        public string DodavatelskeDIC
        {
            get
            {
                // Starts from the licence owner's DIC with surrounding whitespace removed. Only
                // for MistoPlneni Registrace_v_EU with an assigned RegistracekDPH is it replaced
                // by that registration's DIC, which is used as stored, without trimming.
                var dodavatel = SupervisorKlasikCore.FirmaMajiteleLicence.Dic.Trim();
                if (MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU && RegistracekDPH != null)
                {
                    dodavatel = RegistracekDPH.DIC;
                }

                return dodavatel;
            }
        }

        private ObchodniZastupce _ObchodniZastupce;
        [AXBindable("Obch. zástupce")]
        public ObchodniZastupce ObchodniZastupce
        {
            get { return GetMemberValue<ObchodniZastupce>(ref _ObchodniZastupce); }
            set { SetMemberValue(value, ref _ObchodniZastupce); }
        }

        /// <summary>
        /// Vazba používající se pro odpočet zálohy
        /// </summary>
        [Association("Doklad-Zalohy"), PevnaVazba]
        [NeKopirovat]
        [AXBindable("Odpočty záloh")]
        public XPCollection<OdpocetZalohy> OdpoctyZaloh
        {
            get { return GetCollection<OdpocetZalohy>("OdpoctyZaloh"); }
        }

        public bool OpravaDokladuEET
        {
            get
            {
                // True only for a document already saved whose TrzbaEET record is also already
                // saved; a new document, a missing record or an unsaved record all give false.
                return IsNew == false && TrzbaEET != null && TrzbaEET.IsNew == false;
            }
        }

        private bool _OtevrenJenKZuctovani;
        [NonPersistent]
        public bool OtevrenJenKZuctovani
        {
            get { return GetMemberValue<bool>(ref _OtevrenJenKZuctovani); }
            set
            {
                // Switching the flag on also sets PotlacitZaznamPosledniZmeny. Switching it off
                // does not reset that flag, so it stays raised for the rest of the object's life
                // in memory.
                SetMemberValue(value, ref _OtevrenJenKZuctovani);
                if (value == true)
                {
                    PotlacitZaznamPosledniZmeny = true;
                }
            }
        }

        [Association("Doklad-PohybyPrace"), PevnaVazba]
        [AXBindable("Pohyby práce")]
        public XPCollection<PohybPrace> PohybyPrace
        {
            get { return GetCollection<PohybPrace>("PohybyPrace"); }
        }

        [Association("Doklad-PohybyProduktu"), PevnaVazba]
        [AXBindable("Pohyby produktu")]
        public XPCollection<PohybProduktu> PohybyProduktu
        {
            get { return GetCollection<PohybProduktu>("PohybyProduktu"); }
        }

        private string _Popis;
        [AXBindable("Popis")]
        [Size(SizeAttribute.Unlimited)]
        public string Popis
        {
            get { return GetMemberValue<string>(ref _Popis); }
            set { SetMemberValue(value, ref _Popis); }
        }

        /// <summary>
        /// OductujDoklad raises this flag for the duration of its delete and then restores the
        /// value it had before.
        /// </summary>
        private bool _PotlacitDoplneniUcetnichZapisu;
        [AXBindable("PotlacitDoplneniUcetnichZapisu")]
        [NonPersistent]
        public bool PotlacitDoplneniUcetnichZapisu
        {
            get { return GetMemberValue<bool>(ref _PotlacitDoplneniUcetnichZapisu); }
            set { SetMemberValue(value, ref _PotlacitDoplneniUcetnichZapisu); }
        }

        [Association("Doklad-PozadavekNaDoklad"), PevnaVazba]
        [AXBindable("Požadavky dokladu")]
        public XPCollection<PozadavekNaDokladu> PozadavkyNaDoklad
        {
            get { return GetCollection<PozadavekNaDokladu>("PozadavkyNaDoklad"); }
        }

        [Association("Doklad-PozadavkyNaPraci"), PevnaVazba]
        [AXBindable("Požadavky na práci")]
        public XPCollection<PozadavekNaPraci> PozadavkyNaPraci
        {
            get { return GetCollection<PozadavekNaPraci>("PozadavkyNaPraci"); }
        }

        /// <summary>
        /// Decides row editing from the subtype and state. Incoming orders return Read while
        /// NacitamKDispozici is set. Otherwise they return All for a ServisniZakazka in any state,
        /// All in states other than Vybaveno and Zrušeno, and Read in those two states. Issued
        /// orders lock only on Vybaveno, so a Zrušeno issued order stays editable. Every other
        /// document kind returns All.
        /// </summary>
        public RightEnum RozhodniOMoznostechEditaceRadku()
        {
            var objednavkaDosla = this as ObjednavkaDosla;

            if (objednavkaDosla != null)
            {
                if (objednavkaDosla.NacitamKDispozici)
                {
                    return RightEnum.Read;
                }

                // The service-order test comes before the state test, so an incoming order for a
                // ServisniZakazka stays fully editable even after it is Vybaveno or Zrušeno.
                if (objednavkaDosla.Zakazka is ServisniZakazka)
                {
                    return RightEnum.All;
                }
                else if (objednavkaDosla.SystemovyStav != SystemoveStavyObjednavkyEnum.Vybaveno && objednavkaDosla.SystemovyStav != SystemoveStavyObjednavkyEnum.Zrušeno)
                {
                    return RightEnum.All;
                }
                else
                {
                    return RightEnum.Read;
                }
            }

            var objednavkaVystavena = this as ObjednavkaVystavena;

            if (objednavkaVystavena != null)
            {
                if (objednavkaVystavena.SystemovyStav != SystemoveStavyObjednavkyEnum.Vybaveno)
                {
                    return RightEnum.All;
                }
                else
                {
                    return RightEnum.Read;
                }
            }

            return RightEnum.All;
        }

        [Association("Doklad-PozadavkyNaProdukt"), PevnaVazba]
        [AXBindable("Požadavky na produkt")]
        public XPCollection<PozadavekNaProdukt> PozadavkyNaProdukt
        {
            get { return GetCollection<PozadavekNaProdukt>("PozadavkyNaProdukt"); }
        }

        [Association("Doklad-PlatebniTransakce"), PevnaVazba]
        [AXBindable("Platební transakce")]
        public XPCollection<PlatebniTransakce> PlatebniTransakce
        {
            get { return GetCollection<PlatebniTransakce>("PlatebniTransakce"); }
        }

        private string _Poznamka;
        [AXBindable("Interní poznámka")]
        [Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get { return GetMemberValue<string>(ref _Poznamka); }
            set { SetMemberValue(value, ref _Poznamka); }
        }

        private PoznamkaVDokladu _PoznamkaZahlavi;
        [AXBindable("Poznámka záhlaví")]
        [NonPersistent]
        public PoznamkaVDokladu PoznamkaZahlavi
        {
            get { return GetMemberValue<PoznamkaVDokladu>(ref _PoznamkaZahlavi); }
            set { SetMemberValue(value, ref _PoznamkaZahlavi); }
        }

        private PoznamkaVDokladu _PoznamkaZapati;
        [AXBindable("Poznámka zápatí")]
        [NonPersistent]
        public PoznamkaVDokladu PoznamkaZapati
        {
            get { return GetMemberValue<PoznamkaVDokladu>(ref _PoznamkaZapati); }
            set { SetMemberValue(value, ref _PoznamkaZapati); }
        }

        [PersistentAlias("Iif(IsExactType(Subjekt,'Alvilia.Aplikace.Pobocka'), Subjekt.Firma, Subjekt)")]
        [AXBindable("Právní subjekt")]
        public Subjekt PravniSubjekt
        {
            get { return AXEvaluateAlias<Subjekt>("PravniSubjekt"); }
        }

        private string _PravniSubjektJmeno;
        [AXBindable("Obchodní jméno")]
        [Size(512)]
        [Indexed]
        [FulltextIndex()]
        public string PravniSubjektJmeno
        {
            get { return GetMemberValue<string>(ref _PravniSubjektJmeno); }
            set { SetMemberValue(value, ref _PravniSubjektJmeno); }
        }

        private string _PravniSubjektJmeno2;
        [AXBindable("Doplněk obch. jména")]
        public string PravniSubjektJmeno2
        {
            get { return GetMemberValue<string>(ref _PravniSubjektJmeno2); }
            set { SetMemberValue(value, ref _PravniSubjektJmeno2); }
        }

        private Doklad _PredchazejiciDoklad;
        [AXBindable("Předcházející doklad")]
        [NonPersistent]
        public Doklad PredchazejiciDoklad
        {
            get { return GetMemberValue<Doklad>(ref _PredchazejiciDoklad); }
            set { SetMemberValue(value, ref _PredchazejiciDoklad); }
        }

        private PostovniAdresa _ProvozovnaAdresa;
        [PevnaVazba]
        [AXBindable("Provozovna adresa")]
        public PostovniAdresa ProvozovnaAdresa
        {
            get { return GetMemberValue<PostovniAdresa>(ref _ProvozovnaAdresa); }
            set { SetMemberValue(value, ref _ProvozovnaAdresa); }
        }

        private string _ProvozovnaJmeno;
        [AXBindable("Provozovna název")]
        public string ProvozovnaJmeno
        {
            get { return GetMemberValue<string>(ref _ProvozovnaJmeno); }
            set { SetMemberValue(value, ref _ProvozovnaJmeno); }
        }

        private string _ProvozovnaKontaktniEmail;
        [AXBindable("Kontaktní Email")]
        public string ProvozovnaKontaktniEmail
        {
            get { return GetMemberValue<string>(ref _ProvozovnaKontaktniEmail); }
            set { SetMemberValue(value, ref _ProvozovnaKontaktniEmail); }
        }

        private string _ProvozovnaKontaktniJmeno;
        [AXBindable("Kontaktní jméno")]
        public string ProvozovnaKontaktniJmeno
        {
            get { return GetMemberValue<string>(ref _ProvozovnaKontaktniJmeno); }
            set { SetMemberValue(value, ref _ProvozovnaKontaktniJmeno); }
        }

        private VazbaOsoby _ProvozovnaKontaktniOsoba;
        [AXBindable("Kontaktní osoba")]
        public VazbaOsoby ProvozovnaKontaktniOsoba
        {
            get { return GetMemberValue<VazbaOsoby>(ref _ProvozovnaKontaktniOsoba); }
            set { SetMemberValue(value, ref _ProvozovnaKontaktniOsoba); }
        }

        private string _ProvozovnaKontaktniTelefon;
        [AXBindable("Kontaktní telefon")]
        public string ProvozovnaKontaktniTelefon
        {
            get { return GetMemberValue<string>(ref _ProvozovnaKontaktniTelefon); }
            set { SetMemberValue(value, ref _ProvozovnaKontaktniTelefon); }
        }

        [Association("Doklad-RadkyDPH"), PevnaVazba]
        [AXBindable("Řádky DPH")]
        public XPCollection<RadekDPH> RadkyDPH
        {
            get { return GetCollection<RadekDPH>("RadkyDPH"); }
        }

        /// <summary>
        /// List se používá v dokladech pro obraz rozpisu DPH. Na rozdíl od RadkyDPH
        /// se sestavuje při každém čtení na základě RadkyDPH
        /// </summary>
        [MemberDesignTimeVisibility]
        public List<SumarDPH> SumarDPH
        {
            // Each read calls DejSumarDPH, which builds a new list from RadkyDPH, so code that
            // reads it repeatedly should keep the result in a local.
            get { return DejSumarDPH(); }
        }


        [NonPersistent]
        public BLRezervace Rezervace
        {
            // Each read asks BLRezervace.DejBLRezervaci for the object belonging to this document;
            // nothing is cached on the Doklad itself.
            get { return BLRezervace.DejBLRezervaci(this); }
        }

        private bool _Schvaleno;
        [AXBindable("Schváleno")]
        public bool Schvaleno
        {
            get { return GetMemberValue<bool>(ref _Schvaleno); }
            set { SetMemberValue(value, ref _Schvaleno); }
        }

        [AXBindable("Schválení")]
        [NeKopirovat]
        public SchvaleniDokladuEnum? Schvaleni
        {
            // Stored through the name-based overload with no backing field; the name passed,
            // Schvaleni, must match the property name.
            get { return GetMemberValue<SchvaleniDokladuEnum?>("Schvaleni"); }
            set { SetMemberValue(value, "Schvaleni"); }
        }

        private bool _RozpisDPH;
        [AXBindable("RozpisDPH")]
        public bool RozpisDPH
        {
            get { return GetMemberValue<bool>(ref _RozpisDPH); }
            set { SetMemberValue(value, ref _RozpisDPH); }
        }

        private bool _PrenesenaDanovaPovinnost;
        [AXBindable("PrenesenaDanovaPovinnost")]
        public bool PrenesenaDanovaPovinnost
        {
            get { return GetMemberValue<bool>(ref _PrenesenaDanovaPovinnost); }
            set { SetMemberValue(value, ref _PrenesenaDanovaPovinnost); }
        }

        /// <summary>
        /// DoplnProdejniCeny starts each row's discount from this document-level value and lets the
        /// price list change it.
        /// </summary>
        private float _Sleva;
        [AXBindable("Sleva", Mask = "##")]
        public float Sleva
        {
            get { return GetMemberValue<float>(ref _Sleva); }
            set { SetMemberValue(value, ref _Sleva); }
        }

        private float _Sleva2;
        [AXBindable("Sleva2", Mask = "##")]
        public float Sleva2
        {
            get { return GetMemberValue<float>(ref _Sleva2); }
            set { SetMemberValue(value, ref _Sleva2); }
        }

        [PersistentAlias("GUID.Procesy.Max(Stav)")]
        public string Stav2
        {
            // Max over a string column compares the values as text, so the result is the
            // alphabetically greatest Stav among the processes, not the latest one.
            get { return AXEvaluateAlias<string>("Stav2", true); }
        }

        private Subjekt _Subjekt;
        [Association("Subjekt-Doklady")]
        [AXBindable("Subjekt")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue<Subjekt>(ref _Subjekt); }
            set { SetMemberValue(value, ref _Subjekt); }
        }

        private PostovniAdresa _SubjektSidlo;
        [PevnaVazba]
        [AXBindable("Sídlo")]
        public PostovniAdresa SubjektSidlo
        {
            get { return GetMemberValue<PostovniAdresa>(ref _SubjektSidlo); }
            set { SetMemberValue(value, ref _SubjektSidlo); }
        }
        public void ZkopirujSidloZ(Doklad zdroj)
        {
            // Copies the registered address of the source document field by field. A null source,
            // or a source without SubjektSidlo, leaves this document unchanged.
            var sidlo = zdroj?.SubjektSidlo;
            if (sidlo == null) return;

            // A fresh PostovniAdresa is created in this document's session when none exists, so
            // the two documents never end up sharing one address object. Fields not listed below
            // keep their previous values.
            if (SubjektSidlo == null)
                SubjektSidlo = new PostovniAdresa(Session);

            SubjektSidlo.Adresat1  = sidlo.Adresat1;
            SubjektSidlo.Adresat2  = sidlo.Adresat2;
            SubjektSidlo.Ulice     = sidlo.Ulice;
            SubjektSidlo.PSC       = sidlo.PSC;
            SubjektSidlo.Obec      = sidlo.Obec;
            SubjektSidlo.Zeme      = sidlo.Zeme;
        }

        private TrzbaEET _TrzbaEET;
        [PevnaVazba]
        [AXBindable("Zápis EET")]
        [NeKopirovat]
        public TrzbaEET TrzbaEET
        {
            get { return GetMemberValue<TrzbaEET>(ref _TrzbaEET); }
            set { SetMemberValue(value, ref _TrzbaEET); }
        }

        [Association("Doklad-UcetniZapisy"), PevnaVazba]
        [AXBindable("Účetní zápisy")]
        public XPCollection<UcetniZapis> UcetniZapisy
        {
            get { return GetCollection<UcetniZapis>("UcetniZapisy"); }
        }

        private Uzivatel _Vyrizuje;

        [AXBindable("Vyřizuje")]
        public Uzivatel Vyrizuje
        {
            get { return GetMemberValue<Uzivatel>(ref _Vyrizuje); }
            set { SetMemberValue(value, ref _Vyrizuje); }
        }

        private string _Zahlavi;

        [AXBindable("Záhlaví")]
        [Size(SizeAttribute.Unlimited)]
        public string Zahlavi
        {
            get { return GetMemberValue<string>(ref _Zahlavi); }
            set { SetMemberValue(value, ref _Zahlavi); }
        }

        private Zakazka _Zakazka;

        [Association("Zakazka-Doklady")]
        [AXBindable("Zakázka")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue<Zakazka>(ref _Zakazka); }
            set { SetMemberValue(value, ref _Zakazka); }
        }

        private Stredisko _Stredisko;
        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>(ref _Stredisko); }
            set { SetMemberValue(value, ref _Stredisko); }
        }

        private Stroj _Stroj;
        [AXBindable("Stroj")]
        public Stroj Stroj
        {
            get { return GetMemberValue<Stroj>(ref _Stroj); }
            set { SetMemberValue(value, ref _Stroj); }
        }

        private Cinnost _Cinnost;
        [AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get { return GetMemberValue<Cinnost>(ref _Cinnost); }
            set { SetMemberValue(value, ref _Cinnost); }
        }

        private Sklad _Sklad;
        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get { return GetMemberValue<Sklad>(ref _Sklad); }
            set { SetMemberValue(value, ref _Sklad); }
        }

        private UlozneMisto _Lokace;
        [AXBindable("Lokace")]
        public UlozneMisto Lokace
        {
            get { return GetMemberValue<UlozneMisto>(ref _Lokace); }
            set { SetMemberValue(value, ref _Lokace); }
        }

        private string _Zapati;
        [AXBindable("Zápatí")]
        [Size(SizeAttribute.Unlimited)]
        public string Zapati
        {
            get { return GetMemberValue<string>(ref _Zapati); }
            set { SetMemberValue(value, ref _Zapati); }
        }

        private ZpusobDodani _ZpusobDodani;
        [AXBindable("Způsob dodání")]
        public ZpusobDodani ZpusobDodani
        {
            get { return GetMemberValue<ZpusobDodani>(ref _ZpusobDodani); }
            set { SetMemberValue(value, ref _ZpusobDodani); }
        }

        private TypPrepravy _TypPrepravy;
        [AXBindable("Typ přepravy")]
        public TypPrepravy TypPrepravy
        {
            get { return GetMemberValue<TypPrepravy>(ref _TypPrepravy); }
            set { SetMemberValue(value, ref _TypPrepravy); }
        }

        /// <summary>
        /// Null means no cash-on-delivery amount at all, which is distinct from an explicit 0.
        /// </summary>
        private decimal? _CastkaDobirky;
        /// <summary>
        /// Zápis částky dobírky - částka je maximálně na 2 des místa
        /// </summary>
        [AXBindable("Částka dobírky")]
        public decimal? CastkaDobirky
        {
            get { return GetMemberValue<decimal?>(ref _CastkaDobirky); }
            set { SetMemberValue(value, ref _CastkaDobirky); }
        }

        [AXBindable("VS dobírky")]
        public string VSDobirky
        {
            // Like CisloKarty and IdTransakce below, this uses the name-based storage overload
            // without a private field.
            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }

        private bool _PovolenoVyskladnit;
        /// <summary>
        /// The backing field is named after a different concept than the property.
        /// ColumnDefaultValue(true) sets the database column default, while a new object in memory
        /// starts with the field's C# default of false until set.
        /// </summary>
        [AXBindable("Mobilní skladník")]
        [Nullable(false)]
        [ColumnDefaultValue(true)]
        public bool MobilniSkladnik
        {
            get { return GetMemberValue<bool>(ref _PovolenoVyskladnit); }
            set { SetMemberValue(value, ref _PovolenoVyskladnit); }
        }
        [Association("Doklad-Balikobot"), PevnaVazba]
        [AXBindable("Balikobot")]
        [NeKopirovat]
        public XPCollection<BalikobotPackage> Balikobot
        {
            get { return GetCollection<BalikobotPackage>("Balikobot"); }
        }


        private VydejniMisto _VydejniMisto;
        [AXBindable("Výdejní místo")]
        public VydejniMisto VydejniMisto
        {
            get { return GetMemberValue<VydejniMisto>(ref _VydejniMisto); }
            set { SetMemberValue(value, ref _VydejniMisto); }
        }

        private ZpusobUhrady _ZpusobUhrady;
        [AXBindable("Způsob úhrady")]
        public ZpusobUhrady ZpusobUhrady
        {
            get { return GetMemberValue<ZpusobUhrady>(ref _ZpusobUhrady); }
            set { SetMemberValue(value, ref _ZpusobUhrady); }
        }

        private Ridic _Ridic;
        [AXBindable("Řidič")]
        public Ridic Ridic
        {
            get { return GetMemberValue<Ridic>(ref _Ridic); }
            set { SetMemberValue(value, ref _Ridic); }
        }

        [AXBindable("Číslo karty")]
        public string CisloKarty
        {
            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("ID transakce")]
        public string IdTransakce
        {
            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }
        #endregion

        #region Privátní metody

        private void NaplnTrzbuEET(Alvilia.EET.EET eet)
        {
            // Does nothing without a TrzbaEET record; otherwise the record itself copies its data
            // into the EET object that is about to be signed or sent.
            if (TrzbaEET != null)
            {
                TrzbaEET.NaplnEET(eet);
            }
        }

        #endregion

        #region Veřejné metody

        protected override void BeforeAfterLoaded()
        {
            base.BeforeAfterLoaded();

            // Runs after the base load step and recomputes the flag by comparing object
            // references: the same PostovniAdresa instance means the delivery address equals the
            // registered one, and two null addresses also count as equal.
            DodaciAdresaShodna = ProvozovnaAdresa == SubjektSidlo;
        }

        public override string DejPrijemceEmailu()
        {
            // Strips every space from the contact email; a missing email yields null rather than
            // an empty string.
            return ProvozovnaKontaktniEmail?.Replace(" ", "");
        }

        protected override void OnDeleting()
        {
            // Only a document already saved releases its reserved number by clearing ObjektBlokace
            // on BlokovaneCislo; this happens before the base deletion logic runs.
            if (IsNew == false)
            {
                if (BlokovaneCislo != null) BlokovaneCislo.ObjektBlokace = null;
            }

            base.OnDeleting();
        }

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);
        }

        protected override void Onresetting()
        {
            base.Onresetting();
        }

        /// <summary>
        /// Delegates entirely to the base class; Doklad adds no save-time steps of its own.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
        }


        public override void AfterConstruction()
        {
            base.AfterConstruction();

            // Runs only for newly created objects. It marks invoices, bank and cash documents and
            // ObecnyUcetniDoklad as accounting documents; NastavUcetniDoklad uses the same list
            // plus VzajemnyZapocet.
            JeUcetniDoklad = (this is FakturaVystavena || this is FakturaDosla || this is BankovniDoklad || this is PokladniDoklad || this is ObecnyUcetniDoklad);
        }

        public override string DejKratkyPopis()
        {
            // With a series that has both a document type and an accounting year, the text is the
            // type abbreviation, the year, a dash and Cislo padded to eight digits, so Cislo 42
            // ends in -00000042. A missing abbreviation becomes empty text.
            if (Rada != null && Rada.TypDokladu != null && Rada.UcetniRok != null)
            {
                return string.Format("{0}{1}-{2}", AplikaceHelperCore.DejZkratku(GetType()) ?? "",
                    Rada.UcetniRok.Rok, Cislo.ToString("00000000"));
            }

            // Without a complete series, only the bare number is returned.
            return string.Format("{0}", Cislo);
        }

        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            // Collects values for the keyword index: the base list, then number variants, partner
            // and contact data, and in detailed mode free texts and row data.
            var objektyKlic = base.DejObjektyKlicovychSlov(detailni);

            string phone = ProvozovnaKontaktniTelefon;
            // Longer phone numbers also contribute their last nine characters, so a search on the
            // local part still matches; for example, a 13-character number adds its final 9
            // characters as an extra entry next to the full number.
            if (phone?.Length > 9)
            {
                phone = phone.Substring(phone.Length - 9, 9);
            }

            // Cislo - Rada.CisloOd gives the number within the series, for example 1042 - 1000 =
            // 42; a missing series makes the difference null, which becomes 0. HS_Obj longer than
            // four characters adds only its last four, and the full HS_Obj is appended at the end.
            objektyKlic.AddRange(new object[] { Cislo, (Cislo - Rada?.CisloOd).GetValueOrDefault(), HS_Obj?.Length > 4 ? HS_Obj.Substring(HS_Obj.Length - 4, 4) : HS_Obj, Rada?.UcetniRok?.Rok, Rada?.Rada, PravniSubjektJmeno, Subjekt, SubjektSidlo, ProvozovnaKontaktniJmeno, ProvozovnaKontaktniTelefon, phone, ProvozovnaKontaktniEmail, HS_Obj });
            if (detailni == true)
            {
                // The HTML fields are converted to plain text first, so markup does not end up in
                // the keywords; null fields stay null.
                objektyKlic.AddRange(new object[] {
                    SubjektSidlo,
                    ProvozovnaKontaktniJmeno,
                    ProvozovnaKontaktniTelefon,
                    ProvozovnaKontaktniEmail,
                    Popis?.ConvertHTMLString2PlainString(),
                    Poznamka?.ConvertHTMLString2PlainString(),
                    Zahlavi?.ConvertHTMLString2PlainString(),
                    Zapati?.ConvertHTMLString2PlainString()
                });

                if ((this is DodaciList) || (this is Prijemka) || (this is Vydejka) || (this is Prevodka) || (this is VykazPrace))
                {
                    // Union keeps only distinct values, so for stock documents the whole list,
                    // including the base entries, is deduplicated by Equals. Product codes, EAN,
                    // texts, products and series from PohybyProduktu are added.
                    objektyKlic = objektyKlic.Union(objektyKlic.Union(new object[] { }).Union(PohybyProduktu.Select(x => x.Produkt?.Kod)).Union(PohybyProduktu.Select(x => x.Produkt?.EAN)).Union(PohybyProduktu.Select(x => x.Text1)).Union(PohybyProduktu.Select(x => x.Poznamka)).Union(PohybyProduktu.Select(x => x.Produkt)).Union(PohybyProduktu.Select(x => x.Serie)).Union(PohybyProduktu.Select(x => x.Text2)).Union(PohybyProduktu.Select(x => x.Poznamka))).ToList();
                }

                if ((this is ObjednavkaDosla) || (this is ObjednavkaVystavena))
                {
                    // Orders take the same values from PozadavkyNaProdukt instead of stock
                    // movements, and the result is again deduplicated.
                    objektyKlic = objektyKlic.Union(objektyKlic.Union(new object[] { }).Union(PozadavkyNaProdukt.Select(x => x.Produkt?.Kod)).Union(PozadavkyNaProdukt.Select(x => x.Produkt?.EAN)).Union(PozadavkyNaProdukt.Select(x => x.Text1)).Union(PozadavkyNaProdukt.Select(x => x.Poznamka)).Union(PozadavkyNaProdukt.Select(x => x.Produkt)).Union(PozadavkyNaProdukt.Select(x => x.Serie)).Union(PozadavkyNaProdukt.Select(x => x.Text2))).ToList();
                }

                if ((this is BankovniDoklad) || (this is PokladniDoklad) || (this is ObecnyUcetniDoklad) || (this is VzajemnyZapocet))
                {
                    // Accounting-style documents add the notes of their accounting entries.
                    // Document kinds that match none of these branches keep any duplicates in the
                    // list.
                    objektyKlic = objektyKlic.Union(UcetniZapisy.Select(x => x.Poznamka)).ToList();
                }
            }

            return objektyKlic;
        }

        /// <summary>
        /// The base implementation completes immediately without doing anything.
        /// </summary>
        public virtual async Task NactiPotvrzeno()
        {
        }

        public OdpovedNaPozadevekObjektuEnum? VyhodnotOdpovedNaPozadavekNaDodani(DateTime? datumDodaniPozadovany, DateTime? datumDodaniOdpoved)
        {
            // Either date missing means the supplier gave no usable answer, so the result is
            // Bez_reakce.
            if (datumDodaniOdpoved == null || datumDodaniPozadovany == null)
            {
                return OdpovedNaPozadevekObjektuEnum.Bez_reakce;
            }

            // Only the calendar day is compared, so different times on the same day count as an
            // exact match.
            datumDodaniOdpoved = ((DateTime)datumDodaniOdpoved).Date;
            datumDodaniPozadovany = ((DateTime)datumDodaniPozadovany).Date;

            // A requested date later than the promised one means delivery comes earlier than
            // asked, and the reverse means later.
            if (datumDodaniPozadovany > datumDodaniOdpoved)
            {
                return OdpovedNaPozadevekObjektuEnum.Dříve_než_požadováno;
            }
            if (datumDodaniPozadovany < datumDodaniOdpoved)
            {
                return OdpovedNaPozadevekObjektuEnum.Později_než_požadováno;
            }

            return OdpovedNaPozadevekObjektuEnum.Přesně_jak_jsme_požadovali;
        }

        /// <summary>
        /// Nalazne prvni pozadavek podle daného typu a parametrů
        /// </summary>
        /// <param name="typPozadavku"></param>
        /// <param name="reference"></param>
        /// <param name="zalozitPOkudNeexistuje"></param>
        /// <param name="odpoved"></param>
        public PozadavekNaDokladu DejPozadavek(TypPozadavkuObjektuEnum typPozadavku, string reference, bool zalozitPOkudNeexistuje, OdpovedNaPozadevekObjektuEnum? odpoved = null)
        {
            PozadavekNaDokladu pozadavek;

            // With odpoved given, a request must match both the type and the answer type;
            // otherwise the first request of the type wins, whatever its answer.
            if (odpoved.HasValue)
            {
                pozadavek = PozadavkyNaDoklad.FirstOrDefault(x => x.PozadavekTyp == typPozadavku && x.OdpovedTyp == odpoved.Value);
            }
            else
            {
                pozadavek = PozadavkyNaDoklad.FirstOrDefault(x => x.PozadavekTyp == typPozadavku);
            }

            // Creates a request only when none matched and the caller allows it. It is created in
            // DatovyProstor, gets only PozadavekTyp set, and is added to PozadavkyNaDoklad;
            // without permission the result can be null.
            if (pozadavek == null && zalozitPOkudNeexistuje)
            {
                pozadavek = new PozadavekNaDokladu(DatovyProstor);
                pozadavek.PozadavekTyp = typPozadavku;
                PozadavkyNaDoklad.Add(pozadavek);
            }

            return pozadavek;
        }

        /// <summary>
        /// Vrací poslední přidaný řádek, nebo požadavek (týká se objednávek, kde nejsou řádky)
        /// </summary>
        /// <returns></returns>
        public virtual object DejPredchazejiciRadek()
        {
            // The base document has no rows, so it reports null.
            return null;
        }

        public virtual void DoplnKurz()
        {
            // Foreign currency with a filled date looks up the rate from BLKurzy. No currency, the
            // national currency, or DateTime.MinValue as the date resets the rate to 1.
            if (Mena != null && !Mena.JeNarodniMena && Datum != DateTime.MinValue)
            {
                float kurz = BLKurzy.DejKurz(Mena, Datum);
                // A returned rate of 0 or less is treated as no rate found, and the current
                // KurzMeny stays.
                if (kurz > 0)
                {
                    var dejUpozorneni = SupervisorKlasikCore.Nastaveni.DotazPriZmeneKurzu;
                    var zmenaPotvrzena = true;
                    if (KurzMeny != kurz)
                    {
                        // The user is asked only when the setting DotazPriZmeneKurzu is on and the
                        // current rate is neither 0 nor 1, so a fresh document with no real rate
                        // is overwritten without a prompt. Answering No keeps the old rate.
                        if (KurzMeny != 0 && KurzMeny != 1 && dejUpozorneni)
                        {
                            zmenaPotvrzena = ProtokolDotazuDokladu.Zobrazit(DatovyProstor, "Doplnit kurz dle kurzového lístku?", "Dotaz na přepsání kurzu", Torravio.Framework.SupervisorCore.AXDialogButtons.YesNo, null, this) == Torravio.Framework.SupervisorCore.AXDialogResultEnum.Yes;
                        }

                        if (zmenaPotvrzena == true)
                        {
                            KurzMeny = kurz;
                        }
                    }
                }
            }
            else
            {
                KurzMeny = 1;
            }
        }

        public void DoplnProdejniCeny(bool? puvodniHodnotaCenySDPH = null)
        {
            if (this is ObjednavkaDosla)
            {
                foreach (PozadavekNaProdukt pozadavek in PozadavkyNaProdukt)
                {
                    if (pozadavek.Produkt != null && pozadavek.Doklad != null && pozadavek.Doklad.Cenik != null)
                    {
                        // Every row gets a price except one whose RadekSady points back to the row
                        // itself.
                        if (pozadavek.RadekSady == null || pozadavek.RadekSady != pozadavek)
                        {
                            decimal cenaVynos;
                            var sleva = pozadavek.Doklad.Sleva;
                            bool pevnaSleva;
                            // sleva enters as the document's Sleva and comes back through ref as
                            // the discount the price list decides; price and discount are always
                            // calculated against the document's own Cenik, Datum, PravniSubjekt
                            // and JsouCenySDPH.
                            Cenik.NastavCenuASlevu(pozadavek.Session, pozadavek.Produkt, pozadavek.Doklad.Cenik, pozadavek.Doklad.Datum, pozadavek.Doklad.PravniSubjekt, out cenaVynos, ref sleva, out pevnaSleva, pozadavek.Doklad.JsouCenySDPH);
                            pozadavek.CenaVynos = cenaVynos;
                            pozadavek.Sleva = sleva;
                            pozadavek.PevnaSleva = pevnaSleva;
                        }
                    }
                }
            }

            if (this is DodaciList)
            {
                foreach (PohybProduktu pohyb in PohybyProduktu)
                {
                    if (pohyb.Produkt != null && pohyb.Doklad != null)
                    {
                        if (pohyb.RadekSady == null || pohyb.RadekSady != pohyb)
                        {
                            decimal cenaVynos = new decimal();
                            var sleva = pohyb.Doklad.Sleva;
                            bool pevnaSleva = false;
                            // Remembers the row's current price so that it can be converted
                            // between net and gross if no fresh price is found.
                            var cenaVynosPohybu = pohyb.CenaVynos;

                            // A row without a linked order request, or with a request priced at
                            // zero, takes its price from the price list, provided the document has
                            // one; otherwise cenaVynos stays 0.
                            if (pohyb.Pozadavek == null || (pohyb.Pozadavek.CenaVynos == decimal.Zero))
                            {
                                if (pohyb.Doklad.Cenik != null)
                                {
                                    Cenik.NastavCenuASlevu(pohyb.Session, pohyb.Produkt, pohyb.Doklad.Cenik, pohyb.Doklad.Datum, pohyb.Doklad.PravniSubjekt, out cenaVynos, ref sleva, out pevnaSleva, pohyb.Doklad.JsouCenySDPH);
                                }
                            }
                            else
                            {
                                cenaVynos = pohyb.Pozadavek.CenaVynos;
                                sleva = pohyb.Pozadavek.Sleva;
                                var jsouCenySDPH = pohyb.Pozadavek?.Doklad?.JsouCenySDPH;
                                // When the source order used the other price mode (with or without
                                // DPH), its price cannot be taken over directly. It becomes the
                                // old price to convert, and cenaVynos is zeroed so that the
                                // conversion branch below runs.
                                if (jsouCenySDPH != null && jsouCenySDPH != JsouCenySDPH)
                                {
                                    puvodniHodnotaCenySDPH = jsouCenySDPH;
                                    cenaVynosPohybu = cenaVynos;
                                    cenaVynos = decimal.Zero;
                                }
                            }
                            // Conversion runs only when no new price exists, an old price does,
                            // and the previous price mode is known, either from the caller or from
                            // the order above.
                            if (cenaVynos == decimal.Zero && cenaVynosPohybu != decimal.Zero && puvodniHodnotaCenySDPH.HasValue)
                            {
                                if (pohyb?.Produkt != null)
                                {
                                    if (puvodniHodnotaCenySDPH == false && JsouCenySDPH == true)
                                    {
                                        // Net to gross multiplies by (100 + rate) / 100, rounded
                                        // to four places: 100 at rate 21 gives 121.0000.
                                        pohyb.CenaVynos = AXMath.Round((cenaVynosPohybu * (100 + (decimal)pohyb.Produkt.SazbaDPH)) / 100, 4); 
                                    }
                                    else if(puvodniHodnotaCenySDPH == true && JsouCenySDPH == false)
                                    {
                                        // Gross to net divides by the same factor: 121 at rate 21
                                        // gives 100.0000.
                                        pohyb.CenaVynos = AXMath.Round((cenaVynosPohybu * 100) / (100 + (decimal)pohyb.Produkt.SazbaDPH) , 4);
                                    }
                                    else
                                    {
                                        pohyb.CenaVynos = cenaVynos;
                                    }
                                }
                            }
                            else if (cenaVynos != decimal.Zero)
                            {
                                pohyb.CenaVynos = cenaVynos;
                            }

                            // The discount and the fixed-discount flag are written only together
                            // with a new price, so converted rows keep their previous discount.
                            if (cenaVynos != decimal.Zero)
                            {
                                pohyb.Sleva = sleva;
                                pohyb.PevnaSleva = pevnaSleva;
                            }
                        }
                    }
                }
            }

            if (this is Nabidka)
            {
                // Offer rows store the price in Cena rather than CenaVynos; otherwise this is the
                // same price-list step as for incoming orders, without the set-row check.
                foreach (RadekNabidky pozadavek in ((Nabidka)this).Radky)
                {
                    if (pozadavek.Produkt != null && pozadavek.Nabidka != null && pozadavek.Nabidka.Cenik != null)
                    {
                        decimal cenaVynos;
                        var sleva = pozadavek.Nabidka.Sleva;
                        bool pevnaSleva;
                        Cenik.NastavCenuASlevu(pozadavek.Session, pozadavek.Produkt, pozadavek.Nabidka.Cenik, pozadavek.Nabidka.Datum, pozadavek.Nabidka.PravniSubjekt, out cenaVynos, ref sleva, out pevnaSleva, pozadavek.Nabidka.JsouCenySDPH);
                        pozadavek.Cena = cenaVynos;
                        pozadavek.Sleva = sleva;
                        pozadavek.PevnaSleva = pevnaSleva;
                    }
                }
            }

            if (this is ObjednavkaVystavena)
            {
                foreach (PozadavekNaProdukt pozadavek in PozadavkyNaProdukt)
                {
                    if (pozadavek.Produkt != null && pozadavek.Doklad != null && pozadavek.Doklad.Cenik != null)
                    {
                        // Issued orders and receipts ask only for the item price, without a
                        // discount, and overwrite CenaVynos unconditionally, even with 0.
                        var cenaVynos = Cenik.DejCenuPolozky(pozadavek.Session, pozadavek.Produkt, pozadavek.Doklad.Cenik,
                            pozadavek.Doklad.Datum, pozadavek.Doklad.JsouCenySDPH);
                        pozadavek.CenaVynos = cenaVynos;
                    }
                }
            }

            if (this is Prijemka)
            {
                foreach (PohybProduktu pohyb in PohybyProduktu)
                {
                    if (pohyb.Produkt != null && pohyb.Doklad != null && pohyb.Doklad.Cenik != null)
                    {
                        var cenaVynos = Cenik.DejCenuPolozky(pohyb.Session, pohyb.Produkt, pohyb.Doklad.Cenik,
                            pohyb.Doklad.Datum, pohyb.Doklad.JsouCenySDPH);
                        pohyb.CenaVynos = cenaVynos;
                    }
                }
            }

        }

        public override string[] DejPoradiKopirovanychClenu()
        {
            // The base copy logic receives these members in this order, so Subjekt, Cenik and Mena
            // come before MistoPlneni and the stored amounts.
            return new string[]
            {
                "Subjekt",
                "Cenik",
                "Mena",
                "MistoPlneni",
                "CastkaBezDPH",
                "CastkaDPH",
                "CastkaZaokrouhleni"
            };
        }

        public override bool KopirovatClena(string propertyName)
        {
            // Accounting entries are copied only for ObecnyUcetniDoklad, DPH rows only for
            // ObecnyUcetniDoklad, FakturaDosla and ZalohaDosla, and the Schvaleno flag only for
            // incoming advances and invoices; every other member is left to the base rule.
            if (propertyName == "UcetniZapisy")
            {
                return (this is ObecnyUcetniDoklad);
            }
            if (propertyName == "RadkyDPH")
            {
                return (this is ObecnyUcetniDoklad || this is FakturaDosla || this is ZalohaDosla);
            }
            if (propertyName == "Schvaleno")
            {
                return (this is ZalohaDosla || this is FakturaDosla);
            }

            return base.KopirovatClena(propertyName);
        }

        // Pomocná metoda: načte všechny vazby DP-MS z DB jedním dotazem
        protected HashSet<(int DPOid, int MSOid)> DejUcetniVazbyDPMS()
        {
            // Loads every active link to a stock-item MS in one query and keeps only the Oid
            // pairs. Links with a null end are skipped, and repeated pairs collapse in the set.
            // MaUcetniVazbuDPMS then checks movements against this set without further queries.
            var vazby = new HashSet<(int, int)>();
            foreach (var vazba in Session.Query<VazbaDPMS>().Where(x => x.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && x.Neuctovat == false))
            {
                if ((vazba.DP != null) && (vazba.MS != null))
                {
                    vazby.Add((vazba.DP.Oid, vazba.MS.Oid));
                }
            }
            return vazby;
        }

        // Pomocná metoda: kontroluje existenci vazby v připraveném HashSetu
        protected static bool MaUcetniVazbuDPMS(HashSet<(int DPOid, int MSOid)> ucetniVazby, PohybProduktu pohyb)
        {
            // A missing set, a movement without DP, or a product without MS never has a link, so
            // the result is false.
            if (ucetniVazby == null || pohyb?.DP == null || pohyb.Produkt?.MS == null) return false;
            return ucetniVazby.Contains((pohyb.DP.Oid, pohyb.Produkt.MS.Oid));
        }
        public virtual void NastavUcetniDoklad()
        {
            // Invoices, bank and cash documents, ObecnyUcetniDoklad and VzajemnyZapocet become
            // accounting documents, and their DUUP is overwritten with Datum on every call. All
            // other kinds lose the flag, while their DUUP is left untouched.
            if (this is FakturaVystavena || this is FakturaDosla || this is BankovniDoklad || this is PokladniDoklad || this is ObecnyUcetniDoklad || this is VzajemnyZapocet)
            {
                JeUcetniDoklad = true;
                DUUP = Datum;
            }
            else
            {
                JeUcetniDoklad = false;
            }


            // For accounting documents only, JeZuctovan follows whether any entry exists: none
            // gives false, one or more gives true. Non-accounting documents keep their current
            // JeZuctovan.
            if (JeUcetniDoklad)
            {
                if (UcetniZapisy.Count == 0)
                {
                    JeZuctovan = false;
                }
                else
                {
                    JeZuctovan = true;
                }
            }
        }

        public bool OdesliTrzbuEET(ref string chyba)
        {
            chyba = "";
            var result = true;
            try
            {
                if (TrzbaEET != null)
                {
                    var eet = TrzbaEET;
                    string cisloCerifikatu;
                    // The certificate follows the record's Playground flag, which PodepisTrzbuEET
                    // set when it signed: the configured certificate number for live operation, or
                    // the named test certificate constant otherwise.
                    if (eet.Playground == false)
                    {
                        cisloCerifikatu = SupervisorKlasikCore.Nastaveni.CisloCerifikatuEET?.Trim();
                    }
                    else
                    {
                        cisloCerifikatu = Alvilia.EET.EET.sercis_zkusebniho_certifikatu;
                    }
                    var test = new Alvilia.EET.EET
                    {
                        SerioveCisloCertifikatu = cisloCerifikatu
                    };

                    // Response times below 3 seconds, or a missing profile, leave the EET object's
                    // own timeout in place.
                    if (TrzbaEET?.Profil?.DobaOdezvy >= 3)
                    {
                        test.TimeoutVSekundach = TrzbaEET.Profil.DobaOdezvy;
                    }

                    NaplnTrzbuEET(test);
                    // On success the record receives FIK, the response date, the registration time
                    // and the Odeslano state, and a timestamped success line is appended to its
                    // Chyba log before StrongSave writes it.
                    if (test.OdesliPlatbu())
                    {
                        eet.FIK = test.FIK;
                        eet.DatumOdpovedi = test.DatumOdpovedi;
                        eet.DatumRegistrace = DateTime.Now;
                        eet.Stav = StavTrzbyEET.Odeslano;

                        // The log line uses day, two-digit month, year and time, then the text and
                        // a line break, so successive attempts accumulate in Chyba as a history.
                        eet.Chyba += string.Format("{0:d.MM.yyyy H:mm:ss} Úspěšně odesláno{1}", eet.DatumRegistrace, Environment.NewLine);
                        eet.StrongSave();
                    }
                    else
                    {
                        // A failed send returns false, passes the EET error text out through
                        // chyba, appends it to the log and saves the record, so the failure
                        // survives even if the document itself is not saved.
                        result = false;
                        chyba = test.ChybaText;

                        eet.Chyba += string.Format("{0:d.MM.yyyy H:mm:ss} Chyba při odeslání: {1}{2}", DateTime.Now, chyba, Environment.NewLine);
                        eet.DatumOdpovedi = test.DatumOdpovedi;
                        eet.StrongSave();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from StrongSave, ends up as its message in chyba.
                chyba = ex.Message;
            }

            return result;
        }

        public virtual bool OdesliTrzbuNaRegPokladnuSK(string cesta, bool vymaz, ref string chyba)
        {
            // The base implementation does not send anything: it clears the error text and reports
            // false.
            chyba = "";
            return false;
        }

        public override string DejEmailOdesilatele()
        {
            // The sender is taken from the first non-blank source: the logged-in user's
            // EmailUpominek, then the template's EmailOdesilateleEmailu, then the SMTP setting.
            if (!String.IsNullOrWhiteSpace(Uzivatel.PrihlasenehyUzivatel?.EmailUpominek))
            {
                return Uzivatel.PrihlasenehyUzivatel.EmailUpominek;
            }

            if (!String.IsNullOrWhiteSpace(Sablona?.EmailOdesilateleEmailu))
            {
                return Sablona.EmailOdesilateleEmailu;
            }

            // The setting may list several addresses; only the text before the first comma is
            // returned, and a missing setting gives null.
            return SupervisorKlasikCore.Nastaveni.EmailOdesilateleSMTP?.Split(',').FirstOrDefault();
        }

        /// <summary>
        /// Tato property udává, zda je doklad již účetně zaúčtován automaticky a doplněn automatickými účetními zápisy;
        /// At neni zaúčtován vícekrát.
        /// </summary>
        [NonPersistent]
        public bool AutomatickyOductovano { get; set; }

        /// <summary>
        /// Tato property udává, zda je doklad zaúčtován a doplněn automatickými účetními zápisy;
        /// </summary>
        [NonPersistent]
        public SablonaDokladu.VariantaAutomatickehoUctovaniEnum AutomatickeUctovani
        {
            get
            {
                // Without the right to post entries, the answer is Ne whatever the template says,
                // and a document without a template also gets Ne.
                if (Role.RolePrihlasenehouzivatele.PravoUctovat == false)
                {
                    return SablonaDokladu.VariantaAutomatickehoUctovaniEnum.Ne;
                }
                return Sablona?.AutomatickeUctovani ?? SablonaDokladu.VariantaAutomatickehoUctovaniEnum.Ne;
            }
        }

        public void OductujDoklad()
        {
            // Saves the caller's PotlacitDoplneniUcetnichZapisu and raises it while entries are
            // removed; it is restored afterwards.
            var stavProperty = PotlacitDoplneniUcetnichZapisu;
            PotlacitDoplneniUcetnichZapisu = true;

            // Only saldo items of kind Jiné_saldokonto that are still new are deleted, which
            // covers the items ZuctujSklady creates in this session; saved saldo items stay.
            // ToList takes a snapshot before anything is deleted.
            foreach (UcetniZapis uc in UcetniZapisy.Where(x => x.PolozkaSalda != null && x.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto && x.PolozkaSalda.IsNew).ToList())
            {
                uc.PolozkaSalda.Delete();
            }

            // Change events are suspended around the bulk delete of the whole collection and
            // resumed afterwards, and then JeZuctovan is cleared.
            UcetniZapisy.SuspendChangedEvents();
            Session.Delete(UcetniZapisy);
            UcetniZapisy.ResumeChangedEvents();
            JeZuctovan = false;

            PotlacitDoplneniUcetnichZapisu = stavProperty;

            // A bank document recomputes its final balances after its entries are gone.
            if (this is BankovniDoklad bankovniDoklad)
            {
                bankovniDoklad.DoplnKonecneZustatky();
            }
        }

        /// <summary>
        /// With jenKontrola set, it recomputes BKP and PKP and compares them with the stored ones
        /// without changing anything. Otherwise it refuses records already sent, stamps the sale
        /// time, signs and stores the codes with the Podepsano state. It returns false without a
        /// TrzbaEET record. Unlike OdesliTrzbuEET, it never saves the record.
        /// </summary>
        public bool PodepisTrzbuEET(bool jenKontrola)
        {
            var result = false;
            var chyba = "";

            if (TrzbaEET != null)
            {
                var eet = TrzbaEET;
                string cisloCerifikatu;
                bool playground = true;
                // Only the live setting DruhEET Ostrý_provoz uses the configured certificate and
                // marks the record as not playground; any other setting signs with the test
                // certificate constant.
                if (SupervisorKlasikCore.Nastaveni.DruhEET == DruhEETEnum.Ostrý_provoz)
                {
                    cisloCerifikatu = SupervisorKlasikCore.Nastaveni.CisloCerifikatuEET?.Trim();
                    playground = false;
                }
                else
                {
                    cisloCerifikatu = Alvilia.EET.EET.sercis_zkusebniho_certifikatu;
                }
                var test = new Alvilia.EET.EET
                {
                    SerioveCisloCertifikatu = cisloCerifikatu
                };


                if (jenKontrola == false)
                {
                    // An Odeslano state or a non-blank FIK blocks re-signing; the refusal is
                    // appended to the record's log and the method returns false.
                    if (eet.Stav == StavTrzbyEET.Odeslano || string.IsNullOrWhiteSpace(eet.FIK) == false)
                    {
                        result = false;
                        chyba = "Zpráva již odeslána";

                        eet.Chyba += string.Format("{0:d.MM.yyyy H:mm:ss} Chyba při podpisu zprávy: {1}{2}", DateTime.Now, chyba, Environment.NewLine);
                    }
                    else
                    {
                        // The sale time is set before NaplnTrzbuEET copies the data, so the
                        // signature covers the new time.
                        TrzbaEET.DatumTrzby = DateTime.Now;
                    }
                }

                if (string.IsNullOrWhiteSpace(chyba))
                {
                    NaplnTrzbuEET(test);

                    if (test.PodepisPlatbu())
                    {
                        if (jenKontrola)
                        {
                            // Check mode succeeds only when both recomputed codes equal the stored
                            // ones.
                            if (test.BKP != eet.BKP || test.PKP != eet.PKP)
                            {
                                result = false;
                            }
                            else
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            eet.Playground = playground;
                            eet.BKP = test.BKP;
                            eet.PKP = test.PKP;
                            eet.Stav = StavTrzbyEET.Podepsano;
                            result = true;
                        }
                    }
                    else
                    {
                        result = false;
                        chyba = (test.ChybaText);

                        eet.Chyba += string.Format("{0:d.MM.yyyy H:mm:ss} Chyba při podpisu zprávy: {1}{2}", DateTime.Now, chyba, Environment.NewLine);
                    }
                }
            }

            return result;
        }

        public static Doklad Poridit(RadaDokladu rada, Doklad predchoziDoklad = null)
        {
            // Delegates to BlokovaneCisloDokladu.Poridit; the as cast yields null when the created
            // object is not a Doklad.
            return BlokovaneCisloDokladu.Poridit(rada, predchoziDoklad) as Doklad;
        }

        public static T Poridit<T>(Session session, string rada, long cislo = 0) where T : Doklad
        {
            return BlokovaneCisloDokladu.Poridit<T>(session, rada, cislo);
        }

        public static T Poridit<T>(RadaDokladu rada, long cislo = 0) where T : Doklad
        {
            return BlokovaneCisloDokladu.Poridit<T>(rada, cislo);
        }

        public static Doklad Poridit(RadaDokladu rada, long cislo, Doklad predchoziDoklad = null)
        {
            return BlokovaneCisloDokladu.Poridit(rada, cislo, predchoziDoklad) as Doklad;
        }

        public virtual void PrepoctiDoklad()
        {
        }

        public virtual void PrepoctiEET()
        {
        }

        /// <summary>
        /// Row 0 of each entry group (Zapis) holds the total of that group's other rows. For
        /// example, rows 1 and 2 with 300 and 200 give row 0 a Castka of 500, and the same is done
        /// for CastkaKC.
        /// </summary>
        public void PrepoctiModryUcetniZapis(int zapis = -1)
        {
            // A positive zapis recalculates only that group, and a missing row 0 is skipped
            // silently. Zero or the default -1 recalculates every row 0 present.
            if (zapis > 0)
            {
                var modry = UcetniZapisy.Where(x => x.Zapis == zapis && x.Radek == 0).FirstOrDefault();
                if (modry != null)
                {
                    modry.Castka = UcetniZapisy.Where(x => x.Zapis == zapis && x.Radek > 0).Sum(x => x.Castka);
                    modry.CastkaKC = UcetniZapisy.Where(x => x.Zapis == zapis && x.Radek > 0).Sum(x => x.CastkaKC);
                }
            }
            else
            {
                // ZuctujSklady fills only the amounts of rows 1 and above, so this is what gives
                // its row 0 lines their totals.
                var modry = UcetniZapisy.Where(x => x.Radek == 0);
                foreach (var ucetniZapis in modry)
                {
                    ucetniZapis.Castka = UcetniZapisy.Where(x => x.Zapis == ucetniZapis.Zapis && x.Radek > 0).Sum(x => x.Castka);
                    ucetniZapis.CastkaKC = UcetniZapisy.Where(x => x.Zapis == ucetniZapis.Zapis && x.Radek > 0).Sum(x => x.CastkaKC);
                }
            }
        }

        public virtual bool Stornovat(ref string chyby, bool stornozaloh = true)
        {
            // Only issued orders can be cancelled here; every other kind returns false and changes
            // nothing.
            if (this is ObjednavkaVystavena)
            {
                var vysledek = true;

                // An order without rows gets a placeholder row texted as a cancellation, so
                // JeStornovano, which needs at least one row, can later recognise the order as
                // cancelled.
                if (PozadavkyNaProdukt.Count == 0)
                {
                    var produkt = new PozadavekNaProdukt(Session);
                    produkt.Text1 = "Storno dokladu";
                    PozadavkyNaProdukt.Add(produkt);
                }

                // Every row without a delivery document is closed, and JeDokoncen is cleared so
                // that JeStornovano treats the order as cancelled rather than finished.
                foreach (PozadavekNaProdukt polozka in PozadavkyNaProdukt)
                {
                    if (polozka.DodanoDoklad == null)
                    {
                        polozka.Uzavreno = true;
                    }
                }
                JeDokoncen = false;
                return vysledek;
            }
            return false;
        }

        /// <summary>
        /// Uzavře doklad
        /// </summary>
        /// <param name="chyby"></param>
        public virtual bool Uzavrit(ref string chyby)
        {
            // Applies only to incoming and issued orders; any other document returns false without
            // changes.
            if ((this is ObjednavkaDosla) || (this is ObjednavkaVystavena))
            {
                bool vysledek = true;

                ObjednavkaDosla objednavka = this as ObjednavkaDosla;

                // An order already in the Vybaveno state gets vysledek false, which then reopens
                // its undelivered rows and clears JeDokoncen instead of closing.
                if (objednavka != null && objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.Vybaveno)
                {
                    vysledek = false;
                }

                ObjednavkaVystavena objednavkaVystavena = this as ObjednavkaVystavena;

                if (objednavkaVystavena != null && objednavkaVystavena.SystemovyStav == SystemoveStavyObjednavkyEnum.Vybaveno)
                {
                    vysledek = false;
                }

                bool vraceno = true;

                // An empty order gets a placeholder row texted as a closure, so the closing state
                // is recorded on at least one row.
                if (PozadavkyNaProdukt.Count == 0)
                {
                    var produkt = new PozadavekNaProdukt(Session);
                    produkt.Text1 = "Uzavření dokladu";
                    PozadavkyNaProdukt.Add(produkt);
                }

                foreach (PozadavekNaProdukt polozka in PozadavkyNaProdukt)
                {
                    if (polozka.DodanoDoklad == null)
                    {
                        polozka.Uzavreno = vysledek;
                    }
                }

                JeDokoncen = vysledek;
                return vraceno;
            }

            return false;
        }

        public virtual bool JeStornovano()
        {
            if ((this is ObjednavkaDosla) || (this is ObjednavkaVystavena))
            {
                // An order counts as cancelled only when it has rows, is not finished, and every
                // row is closed with no delivered row linked.
                if (PozadavkyNaProdukt.Any() && JeDokoncen == false)
                {
                    return PozadavkyNaProdukt.All(x => x.DodanoRadek == null && x.Uzavreno == true);
                }
                return false;
            }

            if (this is Nabidka)
            {
                // Offers use the same rule on Radky: none may be linked to an order row and all
                // must be marked Stornovano.
                if (((Nabidka)this).Radky.Any() && JeDokoncen == false)
                {
                    return ((Nabidka)this).Radky.All(x => x.ObjednanoRadek == null && x.Stornovano == true);
                }
                return false;
            }

            return false;
        }

        private DateTime? _DatumOdeslaniEmailem;
        /// <summary>
        /// DatumOdeslaniEmailem tohoto dokladu
        /// </summary>
        [AXBindable("Odesláno emailem")]
        public DateTime? DatumOdeslaniEmailem
        {
            get { return GetMemberValue<DateTime?>(ref _DatumOdeslaniEmailem); }
            set { SetMemberValue(value, ref _DatumOdeslaniEmailem); }
        }

        private DateTime? _DatumExportu;
        /// <summary>
        /// Datum exportu dokladu
        /// </summary>
        [AXBindable("Datum exportu")]
        public DateTime? DatumExportu
        {
            get { return GetMemberValue<DateTime?>(ref _DatumExportu); }
            set { SetMemberValue(value, ref _DatumExportu); }
        }

        [AXBindable("Kontrola datum")]
        public DateTime? KontrolaDatum
        {
            get { return GetMemberValue<DateTime?>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Kontrola uźivatel")]
        public Uzivatel KontrolaUzivatel
        {
            get { return GetMemberValue<Uzivatel>(); }
            set { SetMemberValue(value); }
        }


        /// <summary>
        /// Selects the request with the smallest Oid among this document's requests; ^.^ reaches
        /// the document from inside the nested query. With no requests the result is null.
        /// </summary>
        [AXBindable("Požadavek")]
        [PersistentAlias("[<PozadavekNaProdukt>][Oid = [<PozadavekNaProdukt>][Doklad.Oid=^.^.Oid].Min(Oid)].Single()")]
        public PozadavekNaProdukt Pozadavek
        {
            get { return AXEvaluateAlias<PozadavekNaProdukt>("Pozadavek"); }
        }

        /// <summary>
        /// Same pattern for stock movements: the one with the smallest Oid, or null.
        /// </summary>
        [AXBindable("Pohyb")]
        [PersistentAlias("[<PohybProduktu>][Oid = [<PohybProduktu>][Doklad.Oid=^.^.Oid].Min(Oid)].Single()")]
        public PohybProduktu Pohyb
        {
            get { return AXEvaluateAlias<PohybProduktu>("Pohyb"); }
        }

        private bool _AnoNe1;
        /// <summary>
        /// AnoNe1 doklad
        /// </summary>
        [AXBindable("AnoNe1")]
        [NeKopirovat]
        public bool AnoNe1
        {
            get { return GetMemberValue<bool>(ref _AnoNe1); }
            set { SetMemberValue(value, ref _AnoNe1); }
        }

        private bool _AnoNe2;
        /// <summary>
        /// AnoNe2 doklad
        /// </summary>
        [AXBindable("AnoNe2")]
        [NeKopirovat]
        public bool AnoNe2
        {
            get { return GetMemberValue<bool>(ref _AnoNe2); }
            set { SetMemberValue(value, ref _AnoNe2); }
        }

        private bool _AnoNe1Nepersistent;
        /// <summary>
        /// AnoNe1Nepersistent - nepersistentni
        /// </summary>
        [AXBindable("AnoNe1Nepersistent")]
        [NonPersistent]
        public bool AnoNe1Nepersistent
        {
            get { return GetMemberValue<bool>(ref _AnoNe1Nepersistent); }
            set { SetMemberValue(value, ref _AnoNe1Nepersistent); }
        }

        /// <summary>
        /// Kontrola ze je doklad zablokovan pro import objednavek nebo dalsi operaci
        /// </summary>
        /// <returns></returns>
        public bool ZablokujKOprave()
        {
            // Delegates to BlokovaneCisloDokladu, which decides whether the lock can be taken.
            return BlokovaneCisloDokladu.ZablokujKOprave(this);
        }

        /// <summary>
        /// Zablokuje doklad k opravě mimo vlákno volajícího (blokuje přihlášený uživatel).
        /// </summary>
        public Task<bool> ZablokujKOpraveAsync(int uzivatel) => Task.Run(ZablokujKOprave);

        /// <summary>
        /// Očíslované změny položek dokladu v pořadí, v jakém vznikly.
        /// </summary>
        [NonPersistent]
        public List<CisZmenyItem> ZmenyPolozek { get; } = new List<CisZmenyItem>();

        /// <summary>
        /// Zapíše další očíslovanou změnu položky dokladu; nova říká, že položka dosud žádnou změnu neměla.
        /// </summary>
        public CisZmenyItem NovaHodnotaPolozkyCisZmeny(object polozka, CisZmenyDataObjektu druh, out bool nova)
        {
            // A change counts as new when the item is null or no earlier change references an
            // equal item, compared with Equals.
            nova = polozka == null || !ZmenyPolozek.Any(x => Equals(x.Polozka, polozka));
            // Numbers run from 1 in the order of recording: the third change gets Cislo 3. The
            // list lives only in memory and is lost when the object is reloaded.
            var zmena = new CisZmenyItem { Cislo = ZmenyPolozek.Count + 1, Polozka = polozka, Druh = druh };
            ZmenyPolozek.Add(zmena);
            return zmena;
        }

        /// <summary>
        /// Upravuje ucetni zapisy pro jeden doklad
        /// </summary>
        /// <param name="chyby"></param>
        /// <returns></returns>
        public virtual bool ZuctujDoklad(ref string chyby)
        {
            // The base implementation creates no entries and reports success.
            return true;
        }

        /// <summary>
        /// Vytváří účetní zápisy pro skladové pohyby
        /// </summary>
        /// <param name="chyby"></param>
        /// <returns></returns>
        public bool ZuctujSklady(ref string chyby)
        {
            // Builds accounting entries for the stock movements. Each movement with DP and an MS
            // product is matched to its active VazbaDPMS links. Each link yields an amount, a row
            // 0 line on the stock account and a counter line on the counter-account, plus excise
            // tax lines for issues from tax warehouses. Errors are appended to chyby and make the
            // result false.
            chyby = "";
            bool vysledek = true;

            // Under variant B_třída_5_Náklady, stock is not posted through this method: it returns
            // true without creating entries.
            if (SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.B_třída_5_Náklady)
            {
                return true;
            }

            // All created entries are in the national currency at rate 1, whatever the document's
            // own currency.
            Mena mena = Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

            //Nastaveni
            bool zuctovatVydejSNulovouCenou = SupervisorKlasikCore.Nastaveni.ZuctovatVydejSNulovouCenou;
            bool zuctovatRadkySamostatne = SupervisorKlasikCore.Nastaveni.ZuctovatRadkySamostatne;

            // The month is the monthly-turnover accounting month whose range contains Datum; if
            // none exists, the entries get no month.
            var mesic = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= Datum.Date && x.DatumDo.Date >= Datum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();

            // Group numbers are counted from 1 within this call, each new row 0 taking the next
            // value.
            int maxZapis = 0;

            try
            {
                // Movements from warehouses whose group is marked JeNeucetni are skipped, as are
                // movements without DP, product or MS.
                foreach (PohybProduktu pohyb in PohybyProduktu.Where(x => x.DP != null && x.Produkt != null && x.Produkt.MS != null && x.Sklad?.Skupina?.JeNeucetni != true))
                {
                    // An issue of a stock item with nonzero quantity, no fixed cost and zero cost
                    // stops processing of all remaining movements unless
                    // ZuctovatVydejSNulovouCenou is on; entries created so far stay in the
                    // collection.
                    if (zuctovatVydejSNulovouCenou == false && pohyb.Strana == DruhPrijemVydejEnum.Výdej && pohyb.PevnaCenaNaklad == false && pohyb.Mnozstvi != 0 && pohyb.CastkaNaklad == decimal.Zero && pohyb.Produkt.JeSkladovaPolozka)
                    {
                        chyby = chyby + string.Format("U položky {0} chybí skladová cena{1}", pohyb.Produkt.ThisString, Environment.NewLine);
                        vysledek = false;
                        break;
                    }

                    // Runs one query per movement for its active links to a stock item; a movement
                    // with several links is posted once per link.
                    foreach (VazbaDPMS vazba in Session.Query<VazbaDPMS>().Where(x => x.DP == pohyb.DP && x.MS == pohyb.Produkt.MS && x.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && x.Neuctovat == false))
                    {
                        #region Vazby výpočtu částky
                        //Vazba DP - MS

                        //Částka modrého účtu
                        StranaObratuUctuEnum stranaModra;

                        //Částka bílého účtu
                        StranaObratuUctuEnum stranaBila;

                        //Částka na účtu
                        decimal castka;
                        castka = new decimal();

                        string kodUctu;
                        Subjekt subjektModry;
                        Stroj strojModry;
                        Subjekt subjektBily;
                        Stroj strojBily;
                        UcetniZapis zapisBily;

                        #endregion

                        #region Vazby částky na účtu

                        // The link decides which amount is posted: the cost, the revenue converted
                        // by KurzMeny, cost minus converted revenue, or a percentage of cost.
                        if (vazba.DoplneniCastky == CastkaZuctovaniZasobEnum.ČástkaNáklad)
                        {
                            castka = pohyb.CastkaNaklad;
                        }
                        else if (vazba.DoplneniCastky == CastkaZuctovaniZasobEnum.ČástkaVýnos)
                        {
                            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                            {
                                // With indirect quotation the revenue is divided by the rate,
                                // otherwise multiplied, rounded to two places: revenue 100 at rate
                                // 25 gives 4 or 2500.
                                castka = Convert.ToDecimal(AXMath.Round(((float)pohyb.CastkaVynos / KurzMeny), 2));
                            }
                            else
                            {
                                castka = Convert.ToDecimal(AXMath.Round(((float)pohyb.CastkaVynos * KurzMeny), 2));
                            }
                        }
                        else if (vazba.DoplneniCastky == CastkaZuctovaniZasobEnum.ČástkaNáklad_mínus_ČástkaVýnos)
                        {
                            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                            {
                                castka = pohyb.CastkaNaklad - Convert.ToDecimal(AXMath.Round(((float)pohyb.CastkaVynos / KurzMeny), 2));
                            }
                            else
                            {
                                castka = pohyb.CastkaNaklad - Convert.ToDecimal(AXMath.Round((((float)pohyb.CastkaVynos * (float)KurzMeny)), 2));
                            }
                        }
                        else if (vazba.DoplneniCastky == CastkaZuctovaniZasobEnum.Procento_ČástkyNklad)
                        {
                            // The percentage comes from the product parameter with code VNM; a
                            // missing parameter or 0 leaves the amount at 0. For example, cost 500
                            // with value 10 gives 50.
                            double? paramPlastenka = pohyb.Produkt.HodnotyParametru.Where(x => x.Parametr.Kod == "VNM").FirstOrDefault()?.HodnotaCislo;
                            decimal kSazba = paramPlastenka != null ? Convert.ToDecimal(paramPlastenka) : 0;
                            if (kSazba != 0)
                            {
                                castka = AXMath.Round((pohyb.CastkaNaklad * kSazba) / 100, 2);
                            }
                        }

                        // Minus links post the negated amount, for example -50 instead of 50.
                        if (vazba.Minus)
                        {
                            castka = -castka;
                        }

                        #endregion
                        string kodPolozkySalda = Datum.Year.ToString();
                        if (vazba.PrefixPolozkySalda != null)
                        {
                            kodPolozkySalda += vazba.PrefixPolozkySalda.Trim();
                        }

                        Ucet ucetModry = null;
                        // The stock account is the MS account unless the link gives Ucet2, which
                        // also becomes the candidate account directly.
                        kodUctu = pohyb.Produkt.MS.Ucet?.Kod;
                        if (vazba.Ucet2 != null)
                        {
                            kodUctu = vazba.Ucet2.Kod;
                            ucetModry = vazba.Ucet2;
                        }

                        //Modifikace uctu zasoby
                        if (pohyb.Produkt.MS.ModifikaceUctuZasoby == ModifikaceUctuZasobyEnum.Analytika_podle_vynosu)
                        {
                            //Převzato DP protistrana

                            //Kód produktu, položky faktury
                            string kodProduktuU = pohyb.Produkt?.UcetTrzby?.Kod;

                            // Replaces the analytic part with the revenue account's: the first
                            // three characters of the stock code plus the revenue code from
                            // position 3, so 132000 and 604150 give 132150. If that code has no
                            // account, the MS account is used.
                            if (!string.IsNullOrWhiteSpace(kodProduktuU) && kodProduktuU.Length > 3
                                && !string.IsNullOrWhiteSpace(kodUctu) && kodUctu.Length >= 3)
                            {
                                kodUctu = kodUctu.Substring(0, 3) + kodProduktuU.Substring(3);
                                ucetModry = Ucet.DejUcetPodleKodu(kodUctu, Session);
                            }
                        }
                        else if (pohyb.Produkt.MS.ModifikaceUctuZasoby == ModifikaceUctuZasobyEnum.Analytika_podle_skupiny_skladu)
                        {
                            string kodUctuAnalytika = pohyb.Sklad?.Skupina?.Analytika;

                            if (!string.IsNullOrWhiteSpace(kodUctuAnalytika) && kodUctuAnalytika.Length >= 1 && kodUctuAnalytika.Length <= 3 && !string.IsNullOrWhiteSpace(kodUctu))
                            {
                                // The warehouse group's analytika, one to three characters,
                                // replaces the end of a six-character code: 132100 with 20 keeps
                                // 1321 and gives 132120. A code shorter than the part kept makes
                                // Substring throw, and the outer catch reports it.
                                int znaku = 6 - kodUctuAnalytika.Length;
                                string kodUctuNew = kodUctu.Substring(0, znaku) + kodUctuAnalytika;
                                ucetModry = Ucet.DejUcetPodleKodu(kodUctuNew, Session);
                            }
                        }

                        //Není analytický účet - doplnit zpětně z kartotéky
                        if (ucetModry == null)
                        {
                            ucetModry = pohyb.Produkt.MS.Ucet;
                        }

                        // Without any stock account this link is abandoned. The break leaves only
                        // the link loop, so the remaining movements are still posted, but the
                        // result is false.
                        if (ucetModry == null)
                        {
                            chyby = chyby + string.Format("Pro položku {0} chybí účet zásob{1}", pohyb.Produkt.ThisString, Environment.NewLine);
                            vysledek = false;
                            break;
                        }

                        // Receipts go to MD on the stock account and issues to Dal; the counter
                        // line later takes the opposite side.
                        if (pohyb.Strana == DruhPrijemVydejEnum.Příjem)
                        {
                            stranaModra = StranaObratuUctuEnum.MD;
                        }
                        else
                        {
                            stranaModra = StranaObratuUctuEnum.Dal;
                        }

                        subjektModry = null;
                        Stredisko strediskoModre = null;
                        Cinnost cinnostModra = null;
                        Zakazka zakazkaModra = null;
                        strojModry = null;
                        // Only result accounts carry dimensions. With Ucet2 on the link, they come
                        // from the link's own Stredisko2, Cinnost2, Zakazka2 and Stroj2, and the
                        // subject stays empty; otherwise they come from the document subject and
                        // the movement.
                        if (ucetModry.JeVysledkovy == true)
                        {
                            // Účet je vysledkový - 5. třída - vyplníme informace do nákladu
                            // Pokud jsou uvedeny vazby, tak je použijeme, jinak standardní postup
                            if (vazba.Ucet2 != null)
                            {
                                // Vazby zadané
                                if (vazba.Stredisko2 != null)
                                {
                                    strediskoModre = vazba.Stredisko2;
                                }
                                if (vazba.Cinnost2 != null)
                                {
                                    cinnostModra = vazba.Cinnost2;
                                }

                                if (vazba.Zakazka2 != null)
                                {
                                    zakazkaModra = vazba.Zakazka2;
                                }

                                if (vazba.Stroj2 != null)
                                {
                                    strojModry = vazba.Stroj2;
                                }

                            }
                            else
                            {
                                // Vazby na doklad
                                subjektModry = Subjekt;
                                strediskoModre = pohyb.Stredisko;
                                cinnostModra = pohyb.Cinnost;
                                zakazkaModra = pohyb.Zakazka;
                                strojModry = pohyb.Stroj;

                            }


                        }

                        UcetniZapis zapisModry = null;

                        // Unless rows are posted separately, an existing row with the same
                        // account, side, centre, activity and contract is reused; subject and
                        // machine are not compared.
                        if (zuctovatRadkySamostatne == false)
                        {
                            zapisModry = UcetniZapisy.Where(x => x.Ucet == ucetModry && x.Strana == stranaModra
                                                   && x.Stredisko == strediskoModre && x.Cinnost == cinnostModra && x.Zakazka == zakazkaModra).FirstOrDefault();
                        }

                        // A new row 0 opens the next group number. Its amount is never set here;
                        // PrepoctiModryUcetniZapis derives it from the other rows.
                        if (zapisModry == null)
                        {
                            maxZapis++;
                            zapisModry = new UcetniZapis(Session);
                            zapisModry.Zapis = maxZapis;
                            zapisModry.Radek = 0;
                            zapisModry.Datum = Datum;
                            zapisModry.Mena = mena;
                            zapisModry.KurzMeny = 1;
                            zapisModry.UcetniMesic = mesic;
                            zapisModry.Ucet = ucetModry;
                            zapisModry.Strana = stranaModra;
                            zapisModry.Subjekt = subjektModry;
                            zapisModry.Stredisko = strediskoModre;
                            zapisModry.Cinnost = cinnostModra;
                            zapisModry.Zakazka = zakazkaModra;
                            zapisModry.Stroj = strojModry;
                            UcetniZapisy.Add(zapisModry);

                            if (zuctovatRadkySamostatne == true)
                            {
                                zapisModry.Poznamka = pohyb.Produkt.Kod;
                            }
                        }

                        Ucet ucetBily = null;
                        // The counter-account can take the revenue analytics in the same way as
                        // the stock account, starting from the link's Protiucet.
                        if (vazba.ModifikaceProtiuctu == ModifikaceProtiuctuZasobyEnum.Analytika_podle_vynosu)
                        {
                            //Převzato DP protistrana

                            //Kód produktu, položky faktury
                            string kodProduktuU = pohyb.Produkt?.UcetTrzby?.Kod;
                            kodUctu = vazba.Protiucet?.Kod;

                            if (!string.IsNullOrWhiteSpace(kodProduktuU) && kodProduktuU.Length > 3 && !string.IsNullOrWhiteSpace(kodUctu) && kodUctu.Length >= 3)
                            {
                                kodUctu = kodUctu.Substring(0, 3) + kodProduktuU.Substring(3);

                                ucetBily = Ucet.DejUcetPodleKodu(kodUctu, Session);
                            }
                        }

                        //Není analytický účet - doplnit zpětně z kartotéky
                        if (ucetBily == null)
                        {
                            ucetBily = vazba.Protiucet;
                        }

                        // A link without a counter-account is abandoned like a missing stock
                        // account; its row 0 line has already been added by then.
                        if (ucetBily == null)
                        {
                            chyby = chyby + string.Format("Pro DP {0} a MS {1} chybí protiúčet{2}", vazba.DP.Kod, vazba.MS.Kod, Environment.NewLine);
                            vysledek = false;
                            break;
                        }

                        if (pohyb.Strana == DruhPrijemVydejEnum.Příjem)
                        {
                            stranaBila = StranaObratuUctuEnum.Dal;
                        }
                        else
                        {
                            stranaBila = StranaObratuUctuEnum.MD;
                        }

                        PolozkaSaldokonta polozkaSaldaBila = null;
                        // Ucet je saldokontni, doplnime informace do saldokonta
                        
                        if (ucetBily.JeSaldokontni == true)
                        {
                            kodPolozkySalda = "";
                            if (pohyb.ParovaciKlic != null)
                            {
                                kodPolozkySalda = string.Format("J{0}-{1}", ucetBily.Kod, pohyb.ParovaciKlic?.Trim().ToLower());
                            }
                            else if (vazba.DoplneniPolozkySalda == PolozkaSaldaZuctovaniZasobEnum.Číslo_dokladu)
                            {
                                kodPolozkySalda = string.Format("J{0}-{1}", ucetBily.Kod, Cislo.ToString());
                            }
                            else if (vazba.DoplneniPolozkySalda == PolozkaSaldaZuctovaniZasobEnum.HS_Obj)
                            {
                                kodPolozkySalda = string.Format("J{0}-{1}", ucetBily.Kod, HS_Obj?.Trim().ToLower());
                            }
                            else
                            {
                                kodPolozkySalda = string.Format("J{0}-{1}", ucetBily.Kod, Cislo.ToString());
                            }

                            // Looks first among this document's own entries, which also finds
                            // items created earlier in this call and not yet saved, then in the
                            // database, and only then creates a Jiné_saldokonto item;
                            // OductujDoklad deletes such items while they are still new.
                            polozkaSaldaBila = UcetniZapisy.FirstOrDefault(x => x.PolozkaSalda != null && x.PolozkaSalda.Polozka == kodPolozkySalda)?.PolozkaSalda;
                            if (polozkaSaldaBila == null)
                            {
                                polozkaSaldaBila = Session.Query<PolozkaSaldokonta>().Where(x => x.Polozka == kodPolozkySalda).FirstOrDefault();
                            }
                            if (polozkaSaldaBila == null)
                            {
                                polozkaSaldaBila = new PolozkaSaldokonta(Session);
                                polozkaSaldaBila.Polozka = kodPolozkySalda;
                                polozkaSaldaBila.Ucet = ucetBily;
                                polozkaSaldaBila.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
                                polozkaSaldaBila.Text = pohyb.Produkt?.Kod;
                                polozkaSaldaBila.DatumZapisu = Datum;
                            }
                        }

                        subjektBily = null;
                        Stredisko strediskoBile = null;
                        Cinnost cinnostBila = null;
                        Zakazka zakazkaBila = null;
                        strojBily = null;
                        // A result counter-account always takes its dimensions from the document
                        // subject and the movement, never from the link.
                        if (ucetBily.JeVysledkovy == true)
                        {
                            subjektBily = Subjekt;
                            strediskoBile = pohyb.Stredisko;
                            cinnostBila = pohyb.Cinnost;
                            zakazkaBila = pohyb.Zakazka;
                            strojBily = pohyb.Stroj;
                        }

                        zapisBily = null;
                        // Counter lines merge only inside the same group and only when account,
                        // side, saldo item and dimensions all match.
                        if (zuctovatRadkySamostatne == false)
                        {
                            zapisBily = UcetniZapisy.Where(x => x.Zapis == zapisModry.Zapis
                                                           && x.Ucet == ucetBily && x.Strana == stranaBila && x.PolozkaSalda == polozkaSaldaBila
                                                           && x.Stredisko == strediskoBile && x.Cinnost == cinnostBila && x.Zakazka == zakazkaBila).FirstOrDefault();
                        }
                        if (zapisBily == null)
                        {
                            zapisBily = new UcetniZapis(Session);
                            zapisBily.Zapis = zapisModry.Zapis;
                            // The new line takes the next row number in the group; row 0 is the
                            // stock line, so the first counter line gets 1.
                            int max = UcetniZapisy.Where(x => x.Zapis == zapisModry.Zapis).Max(x => x.Radek);
                            zapisBily.Radek = max + 1;
                            zapisBily.Datum = Datum;
                            zapisBily.Mena = mena;
                            zapisBily.KurzMeny = 1;

                            zapisBily.UcetniMesic = mesic;

                            zapisBily.Ucet = ucetBily;
                            zapisBily.Strana = stranaBila;
                            zapisBily.PolozkaSalda = polozkaSaldaBila;
                            zapisBily.Subjekt = subjektBily;
                            zapisBily.Stredisko = strediskoBile;
                            zapisBily.Cinnost = cinnostBila;
                            zapisBily.Zakazka = zakazkaBila;
                            zapisBily.Stroj = strojBily;

                            UcetniZapisy.Add(zapisBily);

                            if (zuctovatRadkySamostatne == true)
                            {
                                zapisModry.Poznamka = pohyb.Produkt.Kod;
                            }
                        }

                        // Amounts accumulate, so merged movements add up on one counter line, in
                        // both Castka and CastkaKC.
                        zapisBily.Castka = zapisBily.Castka + castka;
                        zapisBily.CastkaKC = zapisBily.CastkaKC + castka;

                        // spotrebni dan
                        decimal sDan = new decimal();
                        // Issues of transfer and issue documents from a tax warehouse with nonzero
                        // SpotrebniDan also post the tax. A Dal row 0 on the account from
                        // KodUctuDaneZPevnychPaliv is reused when present, and an MD line on the
                        // counter-account carries the tax amount.
                        if (this is Prevodka || this is Vydejka)
                        {
                            if (pohyb.Strana == DruhPrijemVydejEnum.Výdej && pohyb.Sklad.JeDanovySklad && pohyb.SpotrebniDan != decimal.Zero)
                            {
                                string kodUctuDanPP = SupervisorKlasikCore.Nastaveni.KodUctuDaneZPevnychPaliv;

                                var zapismodrySD = UcetniZapisy.FirstOrDefault(x => x.Ucet != null && x.Ucet.Kod == kodUctuDanPP && x.Strana == StranaObratuUctuEnum.Dal);
                                if (zapismodrySD == null)
                                {
                                    Ucet ucetBilySD = Ucet.DejUcetPodleKodu(kodUctuDanPP, Session);
                                    // A missing tax account is reported, and the break abandons
                                    // the remaining links of this movement.
                                    if (ucetBilySD == null)
                                    {
                                        chyby = chyby + string.Format("Nenalezen účet pro spotřební daň", vazba.DP.Kod, vazba.MS.Kod, Environment.NewLine);
                                        vysledek = false;
                                        break;
                                    }

                                    zapismodrySD = new UcetniZapis(Session);
                                    maxZapis++;
                                    zapismodrySD.Zapis = maxZapis;
                                    zapismodrySD.Radek = 0;
                                    zapismodrySD.Datum = Datum;
                                    zapismodrySD.Mena = mena;
                                    zapismodrySD.KurzMeny = 1;
                                    zapismodrySD.UcetniMesic = mesic;
                                    zapismodrySD.Ucet = ucetBilySD;
                                    zapismodrySD.Strana = StranaObratuUctuEnum.Dal;

                                    UcetniZapisy.Add(zapismodrySD);
                                }

                                sDan = pohyb.SpotrebniDan;
                                UcetniZapis zapisBilySD = new UcetniZapis(Session);
                                zapisBilySD.Zapis = zapismodrySD.Zapis;
                                int max = UcetniZapisy.Where(x => x.Zapis == zapismodrySD.Zapis).Max(x => x.Radek);
                                zapisBilySD.Radek = max + 1;
                                zapisBilySD.Radek = 1;
                                zapisBilySD.Datum = Datum;
                                zapisBilySD.Mena = mena;
                                zapisBilySD.KurzMeny = 1;

                                zapisBilySD.UcetniMesic = mesic;

                                zapisBilySD.Ucet = ucetBily;
                                zapisBilySD.Strana = StranaObratuUctuEnum.MD;
                                zapisBilySD.PolozkaSalda = polozkaSaldaBila;

                                UcetniZapisy.Add(zapisBilySD);

                                zapisBilySD.Castka += sDan;
                                zapisBilySD.CastkaKC += sDan;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                chyby = chyby + string.Format("Neočekávaná chyba - {0}{1}", ex.Message, Environment.NewLine);
                vysledek = false;
            }


            return vysledek;
        }

        [AXBindable("Servant status")]
        [PersistentAlias("[<LogKomunikaceServant>][Doklad.Oid=^.Oid].Max(TransactionInfoText)")]
        public string ServantTransactionState
        {
            // Shows the greatest TransactionInfoText, compared as text, among the communication
            // logs of this document, evaluated through the cached alias variant.
            get { return AXEvaluateAliasCached<string>("ServantTransactionState"); }
        }

        /// <summary>
        /// Tato metoda slouží k získání Sumáře DPH. Pokud to je potřeba je možné zde na jedno místo implementovat
        /// jak je sumář DPH sestavován
        /// </summary>
        /// <returns></returns>
        public virtual List<SumarDPH> DejSumarDPH()
        {
            // Builds one summary line per DPH row: group 0 for the document's own DPH and group 1
            // for deducted advances. A group 2 with national-currency totals per DPH group is
            // added when advances exist or when a foreign currency is used with domestic supply.
            var vystup = new List<SumarDPH>();
            bool maZalohy = false;

            foreach (var radekDPH in RadkyDPH)
            {
                var sDPH = new SumarDPH();
                string nazev = "";
                // Both reduced rates get the same label, so they differ only in their percentage
                // text; unknown rate kinds get an empty name.
                switch (radekDPH.SkupinaDPH.DruhSazby)
                {
                    case DruhSazbyDPHEnum.Základní_sazba:
                        nazev = "Základní sazba";
                        break;
                    case DruhSazbyDPHEnum.Snížená_sazba:
                        nazev = "Snížená sazba";
                        break;
                    case DruhSazbyDPHEnum.Druhá_snížená_Sazba:
                        nazev = "Snížená sazba";
                        break;
                    case DruhSazbyDPHEnum.Osvobozeno:
                        nazev = "Osvobozeno";
                        break;
                    case DruhSazbyDPHEnum.Není_předmětem_DPH:
                        nazev = "Není předmět DPH";
                        break;
                    default:
                        nazev = "";
                        break;
                }

                sDPH.DPHNazev = nazev;
                // The rate is rounded to a whole number and shown as text with a percent sign, so
                // 21 becomes 21%.
                sDPH.DPHSazba = String.Format("{0}%", AXMath.Round(radekDPH.SkupinaDPH.Sazba, 0));

                sDPH.DPHSkupinaOid = radekDPH.SkupinaDPH.Oid;

                //Záloha
                if (radekDPH.DokladZaloha == null)
                {
                    sDPH.SkupinaCislo = 0;
                    sDPH.SkupinaText = "DPH za doklad";
                    // Document rows show amounts in the document currency (CM fields) with their
                    // national-currency counterparts kept for group 2.
                    sDPH.SkupinaMena = radekDPH.Doklad?.Mena?.Kod;
                    sDPH.RadekText = nazev;
                    sDPH.Zaklad = radekDPH.ZakladCM;
                    sDPH.Dan = radekDPH.DanPovinnostCM;

                    sDPH.ZakladKc = radekDPH.ZakladKC;
                    sDPH.DanKc = radekDPH.DanPovinnostKC;
                }
                else
                {
                    PolozkaSaldokonta polozkaSaldokonta = null;

                    // The payment date comes from the saldo item of an issued or incoming advance;
                    // other document kinds leave it empty.
                    ZalohaVystavena zv = radekDPH.DokladZaloha as ZalohaVystavena;
                    if (zv != null)
                    {
                        polozkaSaldokonta = zv.PolozkaSalda;
                    }

                    ZalohaDosla zd = radekDPH.DokladZaloha as ZalohaDosla;
                    if (zd != null)
                    {
                        polozkaSaldokonta = zd.PolozkaSalda;
                    }

                    sDPH.SkupinaCislo = 1;
                    sDPH.SkupinaText = "Záloha č.";
                    sDPH.SkupinaMena = radekDPH.DokladZaloha?.Mena?.Kod;
                    // The line text is the advance number, dne, and the payment date, which is
                    // blank when the advance has no saldo item or no payment date.
                    sDPH.RadekText = $"{radekDPH.DokladZaloha.Cislo} dne {polozkaSaldokonta?.DatumUhrady?.ToShortDateString()}";
                    maZalohy = true;
                    // Advance rows flip the sign, so group 1 shows the deducted amounts as they
                    // are subtracted below.
                    sDPH.Zaklad = -radekDPH.ZakladCM;
                    sDPH.Dan = -radekDPH.DanPovinnostCM;

                    sDPH.ZakladKc = -radekDPH.ZakladKC;
                    sDPH.DanKc = -radekDPH.DanPovinnostKC;
                }

                vystup.Add(sDPH);
            }

            if (maZalohy || this.Mena != null && this.Mena.Oid != Mena.OidNarodniMeny && MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
            {
                // Iterates over a ToList snapshot ordered by the rate text, compared as strings,
                // so group 2 lines can be added to the output list inside the loop.
                foreach (var sDph in vystup.OrderByDescending(x => x.DPHSazba).ToList())
                {
                    // A single group 2 line exists per DPH group Oid; the first summary line of a
                    // group creates it and later lines only add to or subtract from it.
                    var newSDPH = vystup.Where(x => x.SkupinaCislo == 2 && x.DPHSkupinaOid == sDph.DPHSkupinaOid).FirstOrDefault();
                    if (newSDPH == null)
                    {
                        newSDPH = new SumarDPH();
                        newSDPH.SkupinaCislo = 2;
                        if (maZalohy)
                        {
                            newSDPH.SkupinaText = "DPH po odpočtu záloh";
                        }
                        else
                        {
                            newSDPH.SkupinaText = "DPH v " + SupervisorKlasikCore.Nastaveni.KodNarodniMeny;
                        }

                        // A foreign currency with domestic supply also shows the rate, rounded to
                        // four places, in the group heading.
                        if (this.Mena != null && this.Mena.Oid != Mena.OidNarodniMeny && MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                        {
                            newSDPH.SkupinaText += $" (kurz {AXMath.Round((double)KurzMeny, 4)})";
                        }

                        newSDPH.DPHSkupinaOid = sDph.DPHSkupinaOid;
                        newSDPH.DPHSazba = sDph.DPHSazba;
                        newSDPH.RadekText = sDph.DPHNazev;
                        newSDPH.SkupinaMena = SupervisorKlasikCore.Nastaveni.KodNarodniMeny;

                        vystup.Add(newSDPH);
                    }

                    // Document rows (group 0) add their national-currency amounts. Advance rows
                    // hold the deducted amounts as positive values (their VAT rows are negative
                    // and are negated above), so subtracting them deducts them. For example, a
                    // 1000 base with a 400 advance base gives group 0 with 1000 and group 1 with
                    // 400, so group 2 gets 1000 - 400 = 600.
                    if (sDph.SkupinaCislo == 0)
                    {
                        newSDPH.Zaklad += sDph.ZakladKc;
                        newSDPH.Dan += sDph.DanKc;
                    }
                    else
                    {
                        newSDPH.Zaklad -= sDph.ZakladKc;
                        newSDPH.Dan -= sDph.DanKc;
                    }
                }
            }
            return vystup;
        }

        #endregion
    }
}
