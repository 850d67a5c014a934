/*
 * Defines a persistent document template stored through XPO. It records which document type the
 * template belongs to, e-mail and SMS notification settings, report layouts and print options. It
 * also holds pairs of settings used to pre-fill the header fields of a new document. When a new
 * template is constructed, AfterConstruction switches both notification flags on and maps the
 * concrete template subclass to the DataInfo of its document class. It then calls
 * DoplnVychoziTextyEmailu, which reads that mapping back through TypDataInfo to pick default
 * subject and body expressions. The static builders return expression strings: two document
 * classes get special texts, and every other class gets text built from the type's declined local
 * name. Short and long descriptions and keywords are composed from TypDokladu, Zkratka and Nazev.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;
using static Alvilia.Aplikace.Cestina;
using static Torravio.Framework.AXExtensionsCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Each branch in AfterConstruction tests for a subclass such as SablonaDodaciList, so only
    /// those subclasses get a document type. A plain SablonaDokladu gets no TypDokladu and no
    /// default e-mail texts.
    /// </summary>
    [DataInfo("Šablona dokladu")]
    public class SablonaDokladu : DatovyObjekt
    {
        /// <summary>
        /// XPO creates and loads persistent objects through a Session. The constructor only passes
        /// it on, so all initial values for new objects are set in AfterConstruction.
        /// </summary>
        public SablonaDokladu(Session session) : base(session)
        {
        }

        /// <summary>
        /// XPO calls AfterConstruction only for newly created objects, not when an existing row is
        /// loaded. These defaults therefore never overwrite settings already stored for a template.
        /// </summary>
        public override void AfterConstruction()
        {
            // The base initialisation runs first, so anything it assigns can be overridden by the
            // assignments below it.
            base.AfterConstruction();

            // New templates start with both notifications enabled. This matches the
            // ColumnDefaultValue(true) on the two properties, which acts at the database column
            // rather than on in-memory objects.
            this.OdesilatVyzvuEmailem = true;
            this.OdesilatVyzvuSMS = true;

            // Each test is an independent if, not else-if. A class matching several tests would
            // keep the last assignment, and a class matching none leaves TypDokladu null. Each
            // test pairs a template subclass with its document class, e.g. SablonaFakturaVystavena
            // gets the DataInfo for FakturaVystavena.
            if (this is SablonaObjednavkaDosla)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(ObjednavkaDosla), this.Session);
            if (this is SablonaDodaciList)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList), this.Session);
            if (this is SablonaFakturaVystavena)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), this.Session);
            if (this is SablonaZalohaVystavena)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(ZalohaVystavena), this.Session);
            if (this is SablonaZalohaDosla)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(ZalohaDosla), this.Session);
            if (this is SablonaObjednavkaVystavena)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(ObjednavkaVystavena), this.Session);
            if (this is SablonaPrijemka)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(Prijemka), this.Session);
            if (this is SablonaPrevodka)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(Prevodka), this.Session);
            if (this is SablonaVydejka)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), this.Session);
            if (this is SablonaPokladniDoklad)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(PokladniDoklad), this.Session);
            if (this is SablonaBankovniDoklad)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(BankovniDoklad), this.Session);
            if (this is SablonaPrikazKUhrade)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(PrikazKUhrade), this.Session);
            if (this is SablonaFakturaDosla)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(FakturaDosla), this.Session);
            if (this is SablonaNabidka)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(Nabidka), this.Session);
            if (this is SablonaVyrobniPrikaz)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(VyrobniPrikaz), this.Session);
            if (this is SablonaZmenaMajetku)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(ZmenaMajetku), this.Session);
            if (this is SablonaObecnyUcetniDoklad)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(ObecnyUcetniDoklad), this.Session);
            if (this is SablonaServisniZakazka)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(ServisniZakazka), this.Session);
            if (this is SablonaZapujcka)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(Zapujcka), this.Session);
            if (this is SablonaVykazPrace)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(VykazPrace), this.Session);       
            if (this is SablonaMzdovyDoklad)
                this.TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(MzdovyDoklad), this.Session);

            // This call must stay after the mapping above. It resolves the document type through
            // TypDataInfo, which reads TypDokladu, and it returns without doing anything while
            // that is null.
            DoplnVychoziTextyEmailu();
        }

        /// <summary>
        /// Nullable(false) keeps NULL out of the column, and ColumnDefaultValue(true) gives the
        /// column itself a true default for rows written without a value.
        /// </summary>
        [AXBindable("Odesílat výzvu e-mailem")]
        [Nullable(false)]
        [ColumnDefaultValue(true)]
        public bool OdesilatVyzvuEmailem
        {
            // Every stored property follows this pattern: the property name and a ref to its own
            // backing field go to the base helpers. A rename must therefore update the property,
            // the nameof and the field together.
            get { return GetMemberValue<bool>(nameof(OdesilatVyzvuEmailem), ref _OdesilatVyzvuEmailem); }
            set { SetMemberValue(nameof(OdesilatVyzvuEmailem), value, ref _OdesilatVyzvuEmailem); }
        }
        bool _OdesilatVyzvuEmailem;

        [AXBindable("Odesílat výzvu SMS")]
        [Nullable(false)]
        [ColumnDefaultValue(true)]
        public bool OdesilatVyzvuSMS
        {
            get { return GetMemberValue<bool>(nameof(OdesilatVyzvuSMS), ref _OdesilatVyzvuSMS); }
            set { SetMemberValue(nameof(OdesilatVyzvuSMS), value, ref _OdesilatVyzvuSMS); }
        }
        bool _OdesilatVyzvuSMS;

        [AXBindable("TiskarnaStitku")]
        public string TiskarnaStitku
        {
            get { return GetMemberValue<string>(nameof(TiskarnaStitku), ref _TiskarnaStitku); }
            set { SetMemberValue(nameof(TiskarnaStitku), value, ref _TiskarnaStitku); }
        }
        string _TiskarnaStitku;

        /// <summary>
        /// Nazev and Zkratka start as empty strings instead of null on new objects. Both feed the
        /// descriptions and keywords at the end of the class.
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        } string _Nazev = string.Empty;

        /// <summary>
        /// This property, named Serializace, holds a string. In type positions such as the report
        /// properties below, the same name still resolves to the Serializace type, because type
        /// lookup ignores non-type members. In expressions inside this class it would mean this
        /// string property.
        /// </summary>
        [AXBindable("Serializace")]
        public string Serializace
        {
            get { return GetMemberValue<string>(nameof(Serializace), ref _Serializace); }
            set { SetMemberValue(nameof(Serializace), value, ref _Serializace); }
        }
        string _Serializace;

        [AXBindable("Emailová adresa odesilatele emailu")]
        public string EmailOdesilateleEmailu
        {
            get { return GetMemberValue<string>(nameof(EmailOdesilateleEmailu), ref _EmailOdesilateleEmailu); }
            set { SetMemberValue(nameof(EmailOdesilateleEmailu), value, ref _EmailOdesilateleEmailu); }
        }
        string _EmailOdesilateleEmailu;

        /// <summary>
        /// This property and the next are plain strings, unlike the Serializace-typed report
        /// properties further down.
        /// </summary>
        [AXBindable("Název tisk. sestavy email o přepravě")]
        public string SerializaceEmailOznameniOPreprave
        {
            get { return GetMemberValue<string>(nameof(SerializaceEmailOznameniOPreprave), ref _SerializaceEmailOznameniOPreprave); }
            set { SetMemberValue(nameof(SerializaceEmailOznameniOPreprave), value, ref _SerializaceEmailOznameniOPreprave); }
        }
        string _SerializaceEmailOznameniOPreprave;

        [AXBindable("Název tisk. sestavy SMS o přepravě")]
        public string SerializaceSMSOznameniOPreprave
        {
            get { return GetMemberValue<string>(nameof(SerializaceSMSOznameniOPreprave), ref _SerializaceSMSOznameniOPreprave); }
            set { SetMemberValue(nameof(SerializaceSMSOznameniOPreprave), value, ref _SerializaceSMSOznameniOPreprave); }
        }
        string _SerializaceSMSOznameniOPreprave;

        [AXBindable("Telefonní číslo odesilatele sms")]
        public string TelefonniCisloOdesilateleSMS
        {
            get { return GetMemberValue<string>(nameof(TelefonniCisloOdesilateleSMS), ref _TelefonniCisloOdesilateleSMS); }
            set { SetMemberValue(nameof(TelefonniCisloOdesilateleSMS), value, ref _TelefonniCisloOdesilateleSMS); }
        }
        string _TelefonniCisloOdesilateleSMS;

        [AXBindable("Zkratka")]
        public string Zkratka
        {
            get { return GetMemberValue<string>(nameof(Zkratka), ref _Zkratka); }
            set { SetMemberValue(nameof(Zkratka), value, ref _Zkratka); }
        } string _Zkratka = string.Empty;

        /// <summary>
        /// Set by AfterConstruction for the mapped subclasses. The default e-mail texts and the
        /// long description and keywords all change behaviour depending on whether it is null.
        /// </summary>
        [AXBindable("Typ dokladu")]
        public DataInfo TypDokladu
        {
            get { return GetMemberValue<DataInfo>(nameof(TypDokladu), ref _TypDokladu); }
            set { SetMemberValue(nameof(TypDokladu), value, ref _TypDokladu); }
        }
        DataInfo _TypDokladu;

        [AXBindable("Report dokladu")]
        public Serializace ReportDokladu
        {
            get { return GetMemberValue<Serializace>(nameof(ReportDokladu), ref _ReportDokladu); }
            set { SetMemberValue(nameof(ReportDokladu), value, ref _ReportDokladu); }
        }
        Serializace _ReportDokladu;

        [AXBindable("Report dokladu 2")]
        public Serializace ReportDokladu2
        {
            get { return GetMemberValue<Serializace>(nameof(ReportDokladu2), ref _ReportDokladu2); }
            set { SetMemberValue(nameof(ReportDokladu2), value, ref _ReportDokladu2); }
        }
        Serializace _ReportDokladu2;

        /// <summary>
        /// Besides naming a report, this property also gates the default body. While it is set,
        /// DoplnVychoziTextyEmailu leaves TeloEmailuExpression untouched, even if that expression
        /// is empty.
        /// </summary>
        [AXBindable("Report tělo emailu")]
        public Serializace ReportTeloEmailu
        {
            get { return GetMemberValue<Serializace>(nameof(ReportTeloEmailu), ref _ReportTeloEmailu); }
            set { SetMemberValue(nameof(ReportTeloEmailu), value, ref _ReportTeloEmailu); }
        }
        Serializace _ReportTeloEmailu;

        [AXBindable("Report tělo emailu 2")]
        public Serializace ReportTeloEmailu2
        {
            get { return GetMemberValue<Serializace>(nameof(ReportTeloEmailu2), ref _ReportTeloEmailu2); }
            set { SetMemberValue(nameof(ReportTeloEmailu2), value, ref _ReportTeloEmailu2); }
        }
        Serializace _ReportTeloEmailu2;

        /// <summary>
        /// Size(-1) makes XPO map the column with unlimited length, so long expression strings are
        /// not cut to the default string size.
        /// </summary>
        [AXBindable("Předmět emailu - výraz")]
        [Size(-1)]
        public string PredmetEmailuExpression
        {
            get { return GetMemberValue<string>(nameof(PredmetEmailuExpression), ref _PredmetEmailuExpression); }
            set { SetMemberValue(nameof(PredmetEmailuExpression), value, ref _PredmetEmailuExpression); }
        }
        string _PredmetEmailuExpression;

        [AXBindable("Tělo emailu - výraz")]
        [Size(-1)]
        public string TeloEmailuExpression
        {
            get { return GetMemberValue<string>(nameof(TeloEmailuExpression), ref _TeloEmailuExpression); }
            set { SetMemberValue(nameof(TeloEmailuExpression), value, ref _TeloEmailuExpression); }
        }
        string _TeloEmailuExpression;

        /// <summary>
        /// This flag is stored next to the body expression. The default bodies built below use
        /// plain CRLF line breaks, not HTML markup.
        /// </summary>
        [AXBindable("Tělo emailu je HTML")]
        public bool TeloEmailuJeHtml
        {
            get { return GetMemberValue<bool>(nameof(TeloEmailuJeHtml), ref _TeloEmailuJeHtml); }
            set { SetMemberValue(nameof(TeloEmailuJeHtml), value, ref _TeloEmailuJeHtml); }
        }
        bool _TeloEmailuJeHtml;

        /// <summary>
        /// Computed on every read and never stored. NonPersistent keeps XPO from creating a column
        /// for it.
        /// </summary>
        [NonPersistent]
        public Type TypDataInfo
        {
            get
            {
                // The comparison is lifted over a nullable value. A null TypDokladu gives null,
                // null > 0 is false, and so the getter returns null. An Oid of 0 or below also
                // returns null without calling DejTypDat.
                return this.TypDokladu?.Oid > 0
                    ? SupervisorKlasikCore.DejTypDat(this.TypDokladu.Oid)
                    : null;
            }
        }

        /// <summary>
        /// Fills only blank e-mail settings, so it never replaces text a user has entered. Calling
        /// it again after TypDokladu changes leaves fields that are already filled as they are.
        /// </summary>
        public void DoplnVychoziTextyEmailu()
        {
            // The type is resolved once into a local, because every read of TypDataInfo calls
            // DejTypDat again.
            Type typDat = this.TypDataInfo;
            if (typDat == null)
                return;

            // Whitespace-only counts as empty, so a subject of a single space is replaced by the
            // default.
            if (string.IsNullOrWhiteSpace(this.PredmetEmailuExpression))
                this.PredmetEmailuExpression = VytvorVychoziPredmetEmailuExpression(typDat);

            // Both conditions must hold. A body report takes precedence over a generated body
            // expression, and an existing non-blank expression is kept.
            if (this.ReportTeloEmailu == null && string.IsNullOrWhiteSpace(this.TeloEmailuExpression))
                this.TeloEmailuExpression = VytvorVychoziTeloEmailuExpression(typDat);
        }

        /// <summary>
        /// Returns an expression string, not finished text. Bracketed names such as [Cislo] are
        /// field references inside the expression, and Concat, Iif, IsNullOrEmpty and ToStr are its
        /// functions. Because IsAssignableFrom accepts subclasses, the special cases also cover
        /// types derived from ObjednavkaDosla or ZalohaVystavena, and they are checked before the
        /// generic fallback.
        /// </summary>
        public static string VytvorVychoziPredmetEmailuExpression(Type typDat)
        {
            // The subject shows HS_Obj when that field is non-empty and falls back to Cislo
            // converted to text otherwise.
            if (typeof(ObjednavkaDosla).IsAssignableFrom(typDat))
                return "Concat('Potvrzení objednávky došlé č. ', Iif(IsNullOrEmpty([HS_Obj]), ToStr([Cislo]), [HS_Obj]))";

            // Iif chooses per document when the expression is evaluated. When JeDanovyDoklad is
            // true the text ends with the document's ThisString; otherwise it ends with its
            // number.
            if (typeof(ZalohaVystavena).IsAssignableFrom(typDat))
                return "Iif([JeDanovyDoklad], Concat('V příloze Vám posíláme daňový doklad k přijaté platbě ', [ThisString]), Concat('Záloha vystavená č. ', ToStr([Cislo])))";

            // Fallback: the type's local name is declined into the kdo/co (nominative) singular
            // and its apostrophes are doubled. E.g. a local name 'Dodací list' would give
            // Concat('Dodací list č. ', ToStr([Cislo])).
            string nazev = EscapujTextVyrazu(Cestina.VysklonujPodstaneJmeno(typDat.GetLocalName(), PadovaOtazkaEnum.KdoCo, CisloEnum.Jednotne));
            // The interpolated string inserts the escaped name into a fixed literal. The number
            // stays an expression field and is not resolved here.
            return $"Concat('{nazev} č. ', ToStr([Cislo]))";
        }

        /// <summary>
        /// Mirrors the subject builder, with the same two special cases in the same order and the
        /// same fallback. The result is a greeting followed by a sentence naming the document.
        /// </summary>
        public static string VytvorVychoziTeloEmailuExpression(Type typDat)
        {
            // The \r\n pairs are C# escapes, so the expression literal itself contains two real
            // line breaks after the greeting.
            if (typeof(ObjednavkaDosla).IsAssignableFrom(typDat))
                return "Concat('Dobrý den,\r\n\r\nv příloze Vám zasíláme potvrzení Vaší objednávky č. ', Iif(IsNullOrEmpty([HS_Obj]), ToStr([Cislo]), [HS_Obj]), '.')";

            if (typeof(ZalohaVystavena).IsAssignableFrom(typDat))
                return "Iif([JeDanovyDoklad], Concat('V příloze Vám posíláme daňový doklad k přijaté platbě ', [ThisString]), Concat('Dobrý den,\r\n\r\nv příloze Vám zasíláme zálohu vystavenou č. ', ToStr([Cislo]), '.'))";

            // Here the name is declined into the koho/co (accusative) singular, and its first
            // letter is lowered because it stands mid-sentence. Lowering happens before escaping.
            // E.g. if declension gave 'Fakturu', the body ends with 'zasíláme fakturu č. '
            // followed by the number and a full stop.
            string nazev = EscapujTextVyrazu(Cestina.VysklonujPodstaneJmeno(typDat.GetLocalName(), PadovaOtazkaEnum.KohoCo, CisloEnum.Jednotne).ToFirstLower());
            return $"Concat('Dobrý den,\r\n\r\nv příloze Vám zasíláme {nazev} č. ', ToStr([Cislo]), '.')";
        }

        /// <summary>
        /// Doubles each apostrophe so the text stays inside one single-quoted literal: O'Neil
        /// becomes O''Neil. A null text returns null, which string interpolation then inserts as
        /// nothing.
        /// </summary>
        static string EscapujTextVyrazu(string text)
        {
            return text?.Replace("'", "''");
        }

        /// <summary>
        /// The int options start at 0 on new objects, since AfterConstruction does not set them.
        /// </summary>
        [AXBindable("Vytisknout po uložení kopií")]
        public int PocetKopiiSestavyPoUlozeni
        {
            get { return GetMemberValue<int>(nameof(PocetKopiiSestavyPoUlozeni), ref _PocetKopiiSestavyPoUlozeni); }
            set { SetMemberValue(nameof(PocetKopiiSestavyPoUlozeni), value, ref _PocetKopiiSestavyPoUlozeni); }
        }
        int _PocetKopiiSestavyPoUlozeni;

        [AXBindable("Počet kopií při hromadné fakturaci")]
        public int PocetKopiiSestavyPriHromadneFakturaci
        {
            get { return GetMemberValue<int>(nameof(PocetKopiiSestavyPriHromadneFakturaci), ref _PocetKopiiSestavyPriHromadneFakturaci); }
            set { SetMemberValue(nameof(PocetKopiiSestavyPriHromadneFakturaci), value, ref _PocetKopiiSestavyPriHromadneFakturaci); }
        }
        int _PocetKopiiSestavyPriHromadneFakturaci;

        [AXBindable("Tisk až po uložení")]
        public bool TiskAzPoUlozeni
        {
            get { return GetMemberValue<bool>(nameof(TiskAzPoUlozeni), ref _TiskAzPoUlozeni); }
            set { SetMemberValue(nameof(TiskAzPoUlozeni), value, ref _TiskAzPoUlozeni); }
        }
        bool _TiskAzPoUlozeni;

        [AXBindable("Zaokrouhlení des. míst")]
        public int ZaokrouhleniDesMist
        {
            get { return GetMemberValue<int>(nameof(ZaokrouhleniDesMist), ref _ZaokrouhleniDesMist); }
            set { SetMemberValue(nameof(ZaokrouhleniDesMist), value, ref _ZaokrouhleniDesMist); }
        }
        int _ZaokrouhleniDesMist;

        [AXBindable("PoriditNovyDokladPoZaplaceni")]
        public bool PoriditNovyDokladPoZaplaceni
        {
            get { return GetMemberValue<bool>(nameof(PoriditNovyDokladPoZaplaceni), ref _PoriditNovyDokladPoZaplaceni); }
            set { SetMemberValue(nameof(PoriditNovyDokladPoZaplaceni), value, ref _PoriditNovyDokladPoZaplaceni); }
        }
        bool _PoriditNovyDokladPoZaplaceni;

        [AXBindable("Po zadání EANu přeskočit na další řádek")]
        public bool SkocitNaDalsiRAdekPoZadaniEANu
        {
            get { return GetMemberValue<bool>(nameof(SkocitNaDalsiRAdekPoZadaniEANu), ref _SkocitNaDalsiRAdekPoZadaniEANu); }
            set { SetMemberValue(nameof(SkocitNaDalsiRAdekPoZadaniEANu), value, ref _SkocitNaDalsiRAdekPoZadaniEANu); }
        }
        bool _SkocitNaDalsiRAdekPoZadaniEANu;

        [AXBindable("Nepřepisovat kontaktní údaje při změně subjektu")]
        public bool NeprepisovatKontaktniUdajePriZmeneSubjektu
        {
            get { return GetMemberValue<bool>(nameof(NeprepisovatKontaktniUdajePriZmeneSubjektu), ref _NeprepisovatKontaktniUdajePriZmeneSubjektu); }
            set { SetMemberValue(nameof(NeprepisovatKontaktniUdajePriZmeneSubjektu), value, ref _NeprepisovatKontaktniUdajePriZmeneSubjektu); }
        }
        bool _NeprepisovatKontaktniUdajePriZmeneSubjektu;

        /// <summary>
        /// Unlike the other properties, this one uses the parameterless GetMemberValue and
        /// SetMemberValue overloads and has no backing field, so its storage is left to those base
        /// overloads.
        /// </summary>
        [AXBindable("Automatické účtování")]
        public VariantaAutomatickehoUctovaniEnum AutomatickeUctovani
        {
            get { return GetMemberValue<VariantaAutomatickehoUctovaniEnum>(); }
            set { SetMemberValue(value); }
        }
        /// <summary>
        /// Nested enum, referred to from outside as
        /// SablonaDokladu.VariantaAutomatickehoUctovaniEnum. Ne is the first member and so has the
        /// value 0.
        /// </summary>
        public enum VariantaAutomatickehoUctovaniEnum
        {
            Ne, Vše, Pouze_již_zaučtované
        }

        /// <summary>
        /// From here on most properties come in pairs: a ...Varianta of
        /// VariantaDoplneniZSablonyEnum, and a ...Hodnota of the field's own type. Each pair is
        /// stored independently, so adding a field means adding both members with matching names.
        /// </summary>
        [AXBindable("Vyřizuje")]
        public VariantaDoplneniZSablonyEnum VyrizujeVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(VyrizujeVarianta), ref _VyrizujeVarianta); }
            set { SetMemberValue(nameof(VyrizujeVarianta), value, ref _VyrizujeVarianta); }
        }
        VariantaDoplneniZSablonyEnum _VyrizujeVarianta;

        [AXBindable("Vyřizuje hodnota")]
        public Uzivatel VyrizujeHodnota
        {
            get { return GetMemberValue<Uzivatel>(nameof(VyrizujeHodnota), ref _VyrizujeHodnota); }
            set { SetMemberValue(nameof(VyrizujeHodnota), value, ref _VyrizujeHodnota); }
        }
        Uzivatel _VyrizujeHodnota;

        [AXBindable("Subjekt")]
        public VariantaDoplneniZSablonyEnum SubjektVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(SubjektVarianta), ref _SubjektVarianta); }
            set { SetMemberValue(nameof(SubjektVarianta), value, ref _SubjektVarianta); }
        }
        VariantaDoplneniZSablonyEnum _SubjektVarianta;

        [AXBindable("Subjekt hodnota")]
        public Subjekt SubjektHodnota
        {
            get { return GetMemberValue<Subjekt>(nameof(SubjektHodnota), ref _SubjektHodnota); }
            set { SetMemberValue(nameof(SubjektHodnota), value, ref _SubjektHodnota); }
        }
        Subjekt _SubjektHodnota;

        [AXBindable("Ceník")]
        public VariantaDoplneniZSablonyEnum CenikVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(CenikVarianta), ref _CenikVarianta); }
            set { SetMemberValue(nameof(CenikVarianta), value, ref _CenikVarianta); }
        }
        VariantaDoplneniZSablonyEnum _CenikVarianta;

        [AXBindable("Ceník hodnota")]
        public Cenik CenikHodnota
        {
            get { return GetMemberValue<Cenik>(nameof(CenikHodnota), ref _CenikHodnota); }
            set { SetMemberValue(nameof(CenikHodnota), value, ref _CenikHodnota); }
        }
        Cenik _CenikHodnota;

        [AXBindable("Datum pořízení")]
        public VariantaDoplneniZSablonyEnum DatumPorizeniVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(DatumPorizeniVarianta), ref _DatumPorizeniVarianta); }
            set { SetMemberValue(nameof(DatumPorizeniVarianta), value, ref _DatumPorizeniVarianta); }
        }
        VariantaDoplneniZSablonyEnum _DatumPorizeniVarianta;

        /// <summary>
        /// The DateTime values are DateTime.MinValue until set, since their backing fields are
        /// value types with no initialiser.
        /// </summary>
        [AXBindable("Datum pořízení hodnota")]
        public DateTime DatumPorizeniHodnota
        {
            get { return GetMemberValue<DateTime>(nameof(DatumPorizeniHodnota), ref _DatumPorizeniHodnota); }
            set { SetMemberValue(nameof(DatumPorizeniHodnota), value, ref _DatumPorizeniHodnota); }
        }
        DateTime _DatumPorizeniHodnota;

        [AXBindable("Datum operace")]
        public VariantaDoplneniZSablonyEnum DatumOperaceVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(DatumOperaceVarianta), ref _DatumOperaceVarianta); }
            set { SetMemberValue(nameof(DatumOperaceVarianta), value, ref _DatumOperaceVarianta); }
        }
        VariantaDoplneniZSablonyEnum _DatumOperaceVarianta;

        [AXBindable("Datum operace hodnota")]
        public DateTime DatumOperaceHodnota
        {
            get { return GetMemberValue<DateTime>(nameof(DatumOperaceHodnota), ref _DatumOperaceHodnota); }
            set { SetMemberValue(nameof(DatumOperaceHodnota), value, ref _DatumOperaceHodnota); }
        }
        DateTime _DatumOperaceHodnota;

        [AXBindable("DUZP")]
        public VariantaDoplneniZSablonyEnum DUZPVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(DUZPVarianta), ref _DUZPVarianta); }
            set { SetMemberValue(nameof(DUZPVarianta), value, ref _DUZPVarianta); }
        }
        VariantaDoplneniZSablonyEnum _DUZPVarianta;

        [AXBindable("DUZP hodnota")]
        public DateTime DUZPHodnota
        {
            get { return GetMemberValue<DateTime>(nameof(DUZPHodnota), ref _DUZPHodnota); }
            set { SetMemberValue(nameof(DUZPHodnota), value, ref _DUZPHodnota); }
        }
        DateTime _DUZPHodnota;

        [AXBindable("Měna")]
        public VariantaDoplneniZSablonyEnum MenaVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(MenaVarianta), ref _MenaVarianta); }
            set { SetMemberValue(nameof(MenaVarianta), value, ref _MenaVarianta); }
        }
        VariantaDoplneniZSablonyEnum _MenaVarianta;

        [AXBindable("Měna hodnota")]
        public Mena MenaHodnota
        {
            get { return GetMemberValue<Mena>(nameof(MenaHodnota), ref _MenaHodnota); }
            set { SetMemberValue(nameof(MenaHodnota), value, ref _MenaHodnota); }
        }
        Mena _MenaHodnota;

        [AXBindable("Způsob dodání")]
        public VariantaDoplneniZSablonyEnum ZpusobDodaniVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(ZpusobDodaniVarianta), ref _ZpusobDodaniVarianta); }
            set { SetMemberValue(nameof(ZpusobDodaniVarianta), value, ref _ZpusobDodaniVarianta); }
        }
        VariantaDoplneniZSablonyEnum _ZpusobDodaniVarianta;

        [AXBindable("Způsob dodání hodnota")]
        public ZpusobDodani ZpusobDodaniHodnota
        {
            get { return GetMemberValue<ZpusobDodani>(nameof(ZpusobDodaniHodnota), ref _ZpusobDodaniHodnota); }
            set { SetMemberValue(nameof(ZpusobDodaniHodnota), value, ref _ZpusobDodaniHodnota); }
        }
        ZpusobDodani _ZpusobDodaniHodnota;

        [AXBindable("Vydejní místo")]
        public VariantaDoplneniZSablonyEnum VydejniMistoVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(VydejniMistoVarianta), ref _VydejniMistoVarianta); }
            set { SetMemberValue(nameof(VydejniMistoVarianta), value, ref _VydejniMistoVarianta); }
        }
        VariantaDoplneniZSablonyEnum _VydejniMistoVarianta;

        [AXBindable("Vydejní místo hodnota")]
        public VydejniMisto VydejniMistoHodnota
        {
            get { return GetMemberValue<VydejniMisto>(nameof(VydejniMistoHodnota), ref _VydejniMistoHodnota); }
            set { SetMemberValue(nameof(VydejniMistoHodnota), value, ref _VydejniMistoHodnota); }
        }
        VydejniMisto _VydejniMistoHodnota;

        [AXBindable("Způsob úhrady")]
        public VariantaDoplneniZSablonyEnum ZpusobUhradyVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(ZpusobUhradyVarianta), ref _ZpusobUhradyVarianta); }
            set { SetMemberValue(nameof(ZpusobUhradyVarianta), value, ref _ZpusobUhradyVarianta); }
        }
        VariantaDoplneniZSablonyEnum _ZpusobUhradyVarianta;

        [AXBindable("Způsob úhrady hodnota")]
        public ZpusobUhrady ZpusobUhradyHodnota
        {
            get { return GetMemberValue<ZpusobUhrady>(nameof(ZpusobUhradyHodnota), ref _ZpusobUhradyHodnota); }
            set { SetMemberValue(nameof(ZpusobUhradyHodnota), value, ref _ZpusobUhradyHodnota); }
        }
        ZpusobUhrady _ZpusobUhradyHodnota;

        [AXBindable("Záhlaví")]
        public VariantaDoplneniZSablonyEnum ZahlaviVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(ZahlaviVarianta), ref _ZahlaviVarianta); }
            set { SetMemberValue(nameof(ZahlaviVarianta), value, ref _ZahlaviVarianta); }
        }
        VariantaDoplneniZSablonyEnum _ZahlaviVarianta;

        /// <summary>
        /// The backing field is named _Zahlavi, but the string passed to the helpers is the
        /// property name, as with every other property. Only the field's name differs; the same
        /// holds for ZapatiHodnota and _Zapati.
        /// </summary>
        [AXBindable("Záhlaví hodnota")]
        [Size(-1)]
        public string ZahlaviHodnota
        {
            get { return GetMemberValue<string>(nameof(ZahlaviHodnota), ref _Zahlavi); }
            set { SetMemberValue(nameof(ZahlaviHodnota), value, ref _Zahlavi); }
        }
        string _Zahlavi;

        [AXBindable("Zápatí")]
        public VariantaDoplneniZSablonyEnum ZapatiVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(ZapatiVarianta), ref _ZapatiVarianta); }
            set { SetMemberValue(nameof(ZapatiVarianta), value, ref _ZapatiVarianta); }
        }
        VariantaDoplneniZSablonyEnum _ZapatiVarianta;

        [AXBindable("Zápatí hodnota")]
        [Size(-1)]
        public string ZapatiHodnota
        {
            get { return GetMemberValue<string>(nameof(ZapatiHodnota), ref _Zapati); }
            set { SetMemberValue(nameof(ZapatiHodnota), value, ref _Zapati); }
        }
        string _Zapati;

        [AXBindable("Sklad")]
        public VariantaDoplneniZSablonyEnum SkladVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(SkladVarianta), ref _SkladVarianta); }
            set { SetMemberValue(nameof(SkladVarianta), value, ref _SkladVarianta); }
        }
        VariantaDoplneniZSablonyEnum _SkladVarianta;

        [AXBindable("Sklad hodnota")]
        public Sklad SkladHodnota
        {
            get { return GetMemberValue<Sklad>(nameof(SkladHodnota), ref _SkladHodnota); }
            set { SetMemberValue(nameof(SkladHodnota), value, ref _SkladHodnota); }
        }
        Sklad _SkladHodnota;

        /// <summary>
        /// A second pair that also refers to the Sklad type. It is stored separately from
        /// SkladVarianta and SkladHodnota.
        /// </summary>
        [AXBindable("Na sklad")]
        public VariantaDoplneniZSablonyEnum NaSkladVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(NaSkladVarianta), ref _NaSkladVarianta); }
            set { SetMemberValue(nameof(NaSkladVarianta), value, ref _NaSkladVarianta); }
        }
        VariantaDoplneniZSablonyEnum _NaSkladVarianta;

        [AXBindable("Na sklad hodnota")]
        public Sklad NaSkladHodnota
        {
            get { return GetMemberValue<Sklad>(nameof(NaSkladHodnota), ref _NaSkladHodnota); }
            set { SetMemberValue(nameof(NaSkladHodnota), value, ref _NaSkladHodnota); }
        }
        Sklad _NaSkladHodnota;

        [AXBindable("Středisko")]
        public VariantaDoplneniZSablonyEnum StrediskoVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(StrediskoVarianta), ref _StrediskoVarianta); }
            set { SetMemberValue(nameof(StrediskoVarianta), value, ref _StrediskoVarianta); }
        }
        VariantaDoplneniZSablonyEnum _StrediskoVarianta;

        [AXBindable("Středisko hodnota")]
        public Stredisko StrediskoHodnota
        {
            get { return GetMemberValue<Stredisko>(nameof(StrediskoHodnota), ref _StrediskoHodnota); }
            set { SetMemberValue(nameof(StrediskoHodnota), value, ref _StrediskoHodnota); }
        }
        Stredisko _StrediskoHodnota;

        [AXBindable("Činnost")]
        public VariantaDoplneniZSablonyEnum CinnostVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(CinnostVarianta), ref _CinnostVarianta); }
            set { SetMemberValue(nameof(CinnostVarianta), value, ref _CinnostVarianta); }
        }
        VariantaDoplneniZSablonyEnum _CinnostVarianta;

        [AXBindable("Činnost hodnota")]
        public Cinnost CinnostHodnota
        {
            get { return GetMemberValue<Cinnost>(nameof(CinnostHodnota), ref _CinnostHodnota); }
            set { SetMemberValue(nameof(CinnostHodnota), value, ref _CinnostHodnota); }
        }
        Cinnost _CinnostHodnota;

        [AXBindable("Zakázka")]
        public VariantaDoplneniZSablonyEnum ZakazkaVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(ZakazkaVarianta), ref _ZakazkaVarianta); }
            set { SetMemberValue(nameof(ZakazkaVarianta), value, ref _ZakazkaVarianta); }
        }
        VariantaDoplneniZSablonyEnum _ZakazkaVarianta;

        [AXBindable("Zakázka hodnota")]
        public Zakazka ZakazkaHodnota
        {
            get { return GetMemberValue<Zakazka>(nameof(ZakazkaHodnota), ref _ZakazkaHodnota); }
            set { SetMemberValue(nameof(ZakazkaHodnota), value, ref _ZakazkaHodnota); }
        }
        Zakazka _ZakazkaHodnota;

        [AXBindable("DP")]
        public VariantaDoplneniZSablonyEnum DPVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(DPVarianta), ref _DPVarianta); }
            set { SetMemberValue(nameof(DPVarianta), value, ref _DPVarianta); }
        }
        VariantaDoplneniZSablonyEnum _DPVarianta;

        [AXBindable("DP hodnota")]
        public DruhPohybuMaterialu DPHodnota
        {
            get { return GetMemberValue<DruhPohybuMaterialu>(nameof(DPHodnota), ref _DPHodnota); }
            set { SetMemberValue(nameof(DPHodnota), value, ref _DPHodnota); }
        }
        DruhPohybuMaterialu _DPHodnota;

        [AXBindable("Množství")]
        public VariantaDoplneniZSablonyEnum MnozstviVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(MnozstviVarianta), ref _MnozstviVarianta); }
            set { SetMemberValue(nameof(MnozstviVarianta), value, ref _MnozstviVarianta); }
        }
        VariantaDoplneniZSablonyEnum _MnozstviVarianta;

        /// <summary>
        /// The quantity is held as a double, so decimal values such as 0.1 are stored as binary
        /// approximations.
        /// </summary>
        [AXBindable("Množství hodnota")]
        public double MnozstviHodnota
        {
            get { return GetMemberValue<double>(nameof(MnozstviHodnota), ref _MnozstviHodnota); }
            set { SetMemberValue(nameof(MnozstviHodnota), value, ref _MnozstviHodnota); }
        }
        double _MnozstviHodnota;

        /// <summary>
        /// XPO joins the two ends of a one-to-many link by the association name. This string must
        /// match the Association attribute on the SablonaPohybProduktu side, and GetCollection
        /// returns the linked child rows for this template.
        /// </summary>
        [Association("SablonaDokladu-PohybyProduktu"), AXBindable("Pohyby produktu"), PevnaVazba()]
        public XPCollection<SablonaPohybProduktu> PohybyProduktu => GetCollection<SablonaPohybProduktu>(nameof(PohybyProduktu));

        /// <summary>
        /// Same rule as above: the name must match the Association attribute declared on
        /// SablonaPozadavekNaProdukt.
        /// </summary>
        [Association("SablonaDokladu-PozadavkyNaProdukt"), AXBindable("Požadavky na produkt"), PevnaVazba()]
        public XPCollection<SablonaPozadavekNaProdukt> PozadavkyNaProdukt => GetCollection<SablonaPozadavekNaProdukt>(nameof(PozadavkyNaProdukt));

        /// <summary>
        /// These two pairs hold PoznamkaVDokladu references. They are separate from the
        /// string-valued ZahlaviHodnota and ZapatiHodnota above.
        /// </summary>
        [AXBindable("Záhlaví poznámka")]
        public VariantaDoplneniZSablonyEnum PoznamkaZahlaviVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(PoznamkaZahlaviVarianta), ref _PoznamkaZahlaviVarianta); }
            set { SetMemberValue(nameof(PoznamkaZahlaviVarianta), value, ref _PoznamkaZahlaviVarianta); }
        }
        VariantaDoplneniZSablonyEnum _PoznamkaZahlaviVarianta;

        [AXBindable("Záhlaví poznámka hodnota")]
        public PoznamkaVDokladu PoznamkaZahlaviHodnota
        {
            get { return GetMemberValue<PoznamkaVDokladu>(nameof(PoznamkaZahlaviHodnota), ref _PoznamkaZahlaviHodnota); }
            set { SetMemberValue(nameof(PoznamkaZahlaviHodnota), value, ref _PoznamkaZahlaviHodnota); }
        }
        PoznamkaVDokladu _PoznamkaZahlaviHodnota;

        [AXBindable("Zápatí poznámka")]
        public VariantaDoplneniZSablonyEnum PoznamkaZapatiVarianta
        {
            get { return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(PoznamkaZapatiVarianta), ref _PoznamkaZapatiVarianta); }
            set { SetMemberValue(nameof(PoznamkaZapatiVarianta), value, ref _PoznamkaZapatiVarianta); }
        }
        VariantaDoplneniZSablonyEnum _PoznamkaZapatiVarianta;

        [AXBindable("Zápatí poznámka hodnota")]
        public PoznamkaVDokladu PoznamkaZapatiHodnota
        {
            get { return GetMemberValue<PoznamkaVDokladu>(nameof(PoznamkaZapatiHodnota), ref _PoznamkaZapatiHodnota); }
            set { SetMemberValue(nameof(PoznamkaZapatiHodnota), value, ref _PoznamkaZapatiHodnota); }
        }
        PoznamkaVDokladu _PoznamkaZapatiHodnota;

        /// <summary>
        /// The short description is just Nazev. A null Nazev formats as an empty string rather than
        /// throwing.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0}", this.Nazev);
        }

        /// <summary>
        /// With a document type, e.g. ThisString 'Faktura vystavená' and Nazev 'Standard', this
        /// returns 'Faktura vystavená Standard'. Without a document type it falls back to the base
        /// description.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            if (this.TypDokladu != null)
                return string.Format("{0} {1}", this.TypDokladu.ThisString, this.Nazev);
            else
                return base.DejDlouhyPopis();
        }

        /// <summary>
        /// Keywords put Zkratka between the type and the name, e.g. 'Faktura vystavená FV
        /// Standard'. An empty Zkratka leaves two spaces between the other two parts.
        /// </summary>
        public override string DejKlicovaSlova()
        {
            if (this.TypDokladu != null)
                return string.Format("{0} {1} {2}", this.TypDokladu.ThisString, this.Zkratka, this.Nazev);
            else
                return base.DejKlicovaSlova();
        }
    }
}
