using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Objekt obsahující veškeré zápisy dostupné v detailním výpisu pro danou entitu.
    /// </summary>
    [DataContract(Name = "ZaznamVr")]
    public class ZaznamVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZaznamVr" /> class.
        /// </summary>
        /// <param name="akcie">akcie.</param>
        /// <param name="rejstrik">Zkratka rejstříku, identifikuje druh (právní formu) subjektu.</param>
        /// <param name="primarniZaznam">Pokud je &#x60;false&#x60;, původcem zápisu je jiný rejstřík.  (default to false).</param>
        /// <param name="spisovaZnacka">Spisová značka subjektu.</param>
        /// <param name="ico">IČO subjektu.</param>
        /// <param name="obchodniJmeno">Název subjektu.</param>
        /// <param name="vklady">vklady.</param>
        /// <param name="obchodniJmenoCizi">obchodniJmenoCizi.</param>
        /// <param name="zakladniKapital">zakladniKapital.</param>
        /// <param name="pravniForma">Údaj o právní formě subjektu.</param>
        /// <param name="financniUrad">Traťové označení finančního úřadu v místě sídla subjektu. Klíč dle [číselníku](https://or.justice.cz/ias/ui/rejstrik_$cis?c=2032).</param>
        /// <param name="adresy">Adresy subjektu, včetně historie.</param>
        /// <param name="ostatniSkutecnosti">Libovolný text, blíže nespecifikovaný.</param>
        /// <param name="datumAktualizace">datumAktualizace.</param>
        /// <param name="stavSubjektu">Stav subjektu v rejstříku.</param>
        /// <param name="datumVzniku">Datum vzniku subjektu.</param>
        /// <param name="datumZapisu">Datum zápisu subjektu (alespoň ve formátu rrrr-mm).</param>
        /// <param name="datumVymazu">Datum výmazu subjektu.</param>
        /// <param name="zpusobRizeni">Záznam o způsobu řízení.</param>
        /// <param name="kategorieZO">Záznam o kategorii zahraniční osoby (pro zahraniční osoby).</param>
        /// <param name="pravniDuvodVymazu">pravniDuvodVymazu.</param>
        /// <param name="cinnosti">cinnosti.</param>
        /// <param name="nazevNejvyssihoOrganu">nazevNejvyssihoOrganu.</param>
        /// <param name="exekuce">Údaj o soudní exekuci. Lze upravit filtrem **veren-cirSoudniExekuce**.</param>
        /// <param name="ostatniOrgany">Zpráva nejvyššího orgánu, která je výstupem jeho činnosti od posledního zápisu.</param>
        /// <param name="statutarniOrgany">Záznam o statutárním orgánu (o fyzické nebo právnické osobě).</param>
        /// <param name="podnikatel">podnikatel.</param>
        /// <param name="spolecnici">spolecnici.</param>
        /// <param name="odstepneZavody">odstepneZavody.</param>
        /// <param name="insolvence">insolvence.</param>
        /// <param name="konkursy">konkursy.</param>
        public ZaznamVr(List<EmiseAkcieVr> akcie = default(List<EmiseAkcieVr>), string rejstrik = default(string), bool primarniZaznam = false, List<SpisovaZnackaVr> spisovaZnacka = default(List<SpisovaZnackaVr>), List<IcoVr> ico = default(List<IcoVr>), List<ObchodniJmenoVr> obchodniJmeno = default(List<ObchodniJmenoVr>), List<VkladVr> vklady = default(List<VkladVr>), List<ObchodniJmenoCiziVr> obchodniJmenoCizi = default(List<ObchodniJmenoCiziVr>), List<ZakladniKapitalVr> zakladniKapital = default(List<ZakladniKapitalVr>), List<PravniFormaVr> pravniForma = default(List<PravniFormaVr>), string financniUrad = default(string), List<AdresaVr> adresy = default(List<AdresaVr>), List<ObecnyTextVr> ostatniSkutecnosti = default(List<ObecnyTextVr>), DateTime datumAktualizace = default(DateTime), string stavSubjektu = default(string), List<DatumVr> datumVzniku = default(List<DatumVr>), DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), List<ZpusobRizeniVr> zpusobRizeni = default(List<ZpusobRizeniVr>), List<KategorieZoVr> kategorieZO = default(List<KategorieZoVr>), List<ObecnyTextVr> pravniDuvodVymazu = default(List<ObecnyTextVr>), CinnostiVr cinnosti = default(CinnostiVr), List<ObecnyTextVr> nazevNejvyssihoOrganu = default(List<ObecnyTextVr>), List<ObecnyTextVr> exekuce = default(List<ObecnyTextVr>), List<OrganVr> ostatniOrgany = default(List<OrganVr>), List<StatutarniOrganVr> statutarniOrgany = default(List<StatutarniOrganVr>), List<PodnikatelVr> podnikatel = default(List<PodnikatelVr>), List<SpolecniciVr> spolecnici = default(List<SpolecniciVr>), List<OdstepnyZavodVr> odstepneZavody = default(List<OdstepnyZavodVr>), List<InsolvencniRizeniVr> insolvence = default(List<InsolvencniRizeniVr>), List<KonkursVr> konkursy = default(List<KonkursVr>))
        {
            // Every argument is stored as given. The lists are the caller's own instances, so
            // changing them later changes this record. Omitted list or string arguments stay null,
            // not empty.
            this.Akcie = akcie;
            this.Rejstrik = rejstrik;
            // PrimarniZaznam defaults to false. An omitted argument therefore marks the entry as
            // originating in another register.
            this.PrimarniZaznam = primarniZaznam;
            this.SpisovaZnacka = spisovaZnacka;
            this.Ico = ico;
            this.ObchodniJmeno = obchodniJmeno;
            this.Vklady = vklady;
            this.ObchodniJmenoCizi = obchodniJmenoCizi;
            this.ZakladniKapital = zakladniKapital;
            this.PravniForma = pravniForma;
            this.FinancniUrad = financniUrad;
            this.Adresy = adresy;
            this.OstatniSkutecnosti = ostatniSkutecnosti;
            // DateTime is a value type, so an omitted date becomes DateTime.MinValue rather than
            // null. Code reading this record cannot tell a missing date from that value.
            this.DatumAktualizace = datumAktualizace;
            this.StavSubjektu = stavSubjektu;
            this.DatumVzniku = datumVzniku;
            // DatumZapisu and DatumVymazu are also non-nullable, so an entity with no deletion
            // still carries DateTime.MinValue in DatumVymazu.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            this.ZpusobRizeni = zpusobRizeni;
            this.KategorieZO = kategorieZO;
            this.PravniDuvodVymazu = pravniDuvodVymazu;
            this.Cinnosti = cinnosti;
            this.NazevNejvyssihoOrganu = nazevNejvyssihoOrganu;
            this.Exekuce = exekuce;
            this.OstatniOrgany = ostatniOrgany;
            this.StatutarniOrgany = statutarniOrgany;
            this.Podnikatel = podnikatel;
            this.Spolecnici = spolecnici;
            this.OdstepneZavody = odstepneZavody;
            this.Insolvence = insolvence;
            this.Konkursy = konkursy;
        }

        /// <summary>
        /// Gets or Sets Akcie
        /// </summary>
        [DataMember(Name = "akcie", EmitDefaultValue = true)]
        public List<EmiseAkcieVr> Akcie { get; set; }

        /// <summary>
        /// Zkratka rejstříku, identifikuje druh (právní formu) subjektu.
        /// </summary>
        /// <value>Zkratka rejstříku, identifikuje druh (právní formu) subjektu.</value>
        [DataMember(Name = "rejstrik", EmitDefaultValue = true)]
        public string Rejstrik { get; set; }

        /// <summary>
        /// Pokud je &#x60;false&#x60;, původcem zápisu je jiný rejstřík.
        /// </summary>
        /// <value>Pokud je &#x60;false&#x60;, původcem zápisu je jiný rejstřík.</value>
        [DataMember(Name = "primarniZaznam", EmitDefaultValue = true)]
        public bool PrimarniZaznam { get; set; }

        /// <summary>
        /// Spisová značka subjektu.
        /// </summary>
        /// <value>Spisová značka subjektu.</value>
        [DataMember(Name = "spisovaZnacka", EmitDefaultValue = true)]
        public List<SpisovaZnackaVr> SpisovaZnacka { get; set; }

        /// <summary>
        /// IČO subjektu.
        /// </summary>
        /// <value>IČO subjektu.</value>
        [DataMember(Name = "ico", EmitDefaultValue = true)]
        public List<IcoVr> Ico { get; set; }

        /// <summary>
        /// Název subjektu.
        /// </summary>
        /// <value>Název subjektu.</value>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public List<ObchodniJmenoVr> ObchodniJmeno { get; set; }

        /// <summary>
        /// Gets or Sets Vklady
        /// </summary>
        [DataMember(Name = "vklady", EmitDefaultValue = true)]
        public List<VkladVr> Vklady { get; set; }

        /// <summary>
        /// Gets or Sets ObchodniJmenoCizi
        /// </summary>
        [DataMember(Name = "obchodniJmenoCizi", EmitDefaultValue = true)]
        public List<ObchodniJmenoCiziVr> ObchodniJmenoCizi { get; set; }

        /// <summary>
        /// Gets or Sets ZakladniKapital
        /// </summary>
        [DataMember(Name = "zakladniKapital", EmitDefaultValue = true)]
        public List<ZakladniKapitalVr> ZakladniKapital { get; set; }

        /// <summary>
        /// Údaj o právní formě subjektu.
        /// </summary>
        /// <value>Údaj o právní formě subjektu.</value>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public List<PravniFormaVr> PravniForma { get; set; }

        /// <summary>
        /// Traťové označení finančního úřadu v místě sídla subjektu. Klíč dle [číselníku](https://or.justice.cz/ias/ui/rejstrik_$cis?c&#x3D;2032).
        /// </summary>
        /// <value>Traťové označení finančního úřadu v místě sídla subjektu. Klíč dle [číselníku](https://or.justice.cz/ias/ui/rejstrik_$cis?c&#x3D;2032).</value>
        [DataMember(Name = "financniUrad", EmitDefaultValue = true)]
        public string FinancniUrad { get; set; }

        /// <summary>
        /// Adresy subjektu, včetně historie.
        /// </summary>
        /// <value>Adresy subjektu, včetně historie.</value>
        [DataMember(Name = "adresy", EmitDefaultValue = true)]
        public List<AdresaVr> Adresy { get; set; }

        /// <summary>
        /// Libovolný text, blíže nespecifikovaný.
        /// </summary>
        /// <value>Libovolný text, blíže nespecifikovaný.</value>
        [DataMember(Name = "ostatniSkutecnosti", EmitDefaultValue = true)]
        public List<ObecnyTextVr> OstatniSkutecnosti { get; set; }

        /// <summary>
        /// Gets or Sets DatumAktualizace
        /// </summary>
        [DataMember(Name = "datumAktualizace", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumAktualizace { get; set; }

        /// <summary>
        /// Stav subjektu v rejstříku.
        /// </summary>
        /// <value>Stav subjektu v rejstříku.</value>
        [DataMember(Name = "stavSubjektu", EmitDefaultValue = true)]
        public string StavSubjektu { get; set; }

        /// <summary>
        /// Datum vzniku subjektu.
        /// </summary>
        /// <value>Datum vzniku subjektu.</value>
        [DataMember(Name = "datumVzniku", EmitDefaultValue = true)]
        public List<DatumVr> DatumVzniku { get; set; }

        /// <summary>
        /// Datum zápisu subjektu (alespoň ve formátu rrrr-mm)
        /// </summary>
        /// <value>Datum zápisu subjektu (alespoň ve formátu rrrr-mm)</value>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Datum výmazu subjektu
        /// </summary>
        /// <value>Datum výmazu subjektu</value>
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Záznam o způsobu řízení.
        /// </summary>
        /// <value>Záznam o způsobu řízení.</value>
        [DataMember(Name = "zpusobRizeni", EmitDefaultValue = true)]
        public List<ZpusobRizeniVr> ZpusobRizeni { get; set; }

        /// <summary>
        /// Záznam o kategorii zahraniční osoby (pro zahraniční osoby).
        /// </summary>
        /// <value>Záznam o kategorii zahraniční osoby (pro zahraniční osoby).</value>
        [DataMember(Name = "kategorieZO", EmitDefaultValue = true)]
        public List<KategorieZoVr> KategorieZO { get; set; }

        /// <summary>
        /// Gets or Sets PravniDuvodVymazu
        /// </summary>
        [DataMember(Name = "pravniDuvodVymazu", EmitDefaultValue = true)]
        public List<ObecnyTextVr> PravniDuvodVymazu { get; set; }

        /// <summary>
        /// Gets or Sets Cinnosti
        /// </summary>
        [DataMember(Name = "cinnosti", EmitDefaultValue = true)]
        public CinnostiVr Cinnosti { get; set; }

        /// <summary>
        /// Gets or Sets NazevNejvyssihoOrganu
        /// </summary>
        [DataMember(Name = "nazevNejvyssihoOrganu", EmitDefaultValue = true)]
        public List<ObecnyTextVr> NazevNejvyssihoOrganu { get; set; }

        /// <summary>
        /// Údaj o soudní exekuci. Lze upravit filtrem **veren-cirSoudniExekuce**.
        /// </summary>
        /// <value>Údaj o soudní exekuci. Lze upravit filtrem **veren-cirSoudniExekuce**.</value>
        [DataMember(Name = "exekuce", EmitDefaultValue = true)]
        public List<ObecnyTextVr> Exekuce { get; set; }

        /// <summary>
        /// Zpráva nejvyššího orgánu, která je výstupem jeho činnosti od posledního zápisu
        /// </summary>
        /// <value>Zpráva nejvyššího orgánu, která je výstupem jeho činnosti od posledního zápisu</value>
        [DataMember(Name = "ostatniOrgany", EmitDefaultValue = true)]
        public List<OrganVr> OstatniOrgany { get; set; }

        /// <summary>
        /// Záznam o statutárním orgánu (o fyzické nebo právnické osobě).
        /// </summary>
        /// <value>Záznam o statutárním orgánu (o fyzické nebo právnické osobě).</value>
        [DataMember(Name = "statutarniOrgany", EmitDefaultValue = true)]
        public List<StatutarniOrganVr> StatutarniOrgany { get; set; }

        /// <summary>
        /// Gets or Sets Podnikatel
        /// </summary>
        [DataMember(Name = "podnikatel", EmitDefaultValue = true)]
        public List<PodnikatelVr> Podnikatel { get; set; }

        /// <summary>
        /// Gets or Sets Spolecnici
        /// </summary>
        [DataMember(Name = "spolecnici", EmitDefaultValue = true)]
        public List<SpolecniciVr> Spolecnici { get; set; }

        /// <summary>
        /// Gets or Sets OdstepneZavody
        /// </summary>
        [DataMember(Name = "odstepneZavody", EmitDefaultValue = true)]
        public List<OdstepnyZavodVr> OdstepneZavody { get; set; }

        /// <summary>
        /// Gets or Sets Insolvence
        /// </summary>
        [DataMember(Name = "insolvence", EmitDefaultValue = true)]
        public List<InsolvencniRizeniVr> Insolvence { get; set; }

        /// <summary>
        /// Gets or Sets Konkursy
        /// </summary>
        [DataMember(Name = "konkursy", EmitDefaultValue = true)]
        public List<KonkursVr> Konkursy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // This output is for reading only. The lists are appended through their ToString,
            // which gives the list type name and not the items. A null member appends nothing
            // after its label. Dates use the current culture's format.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamVr {\n");
            // The labels use the C# property names, unlike the JSON, which uses the DataMember
            // names.
            sb.Append("  Akcie: ").Append(Akcie).Append("\n");
            sb.Append("  Rejstrik: ").Append(Rejstrik).Append("\n");
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            sb.Append("  SpisovaZnacka: ").Append(SpisovaZnacka).Append("\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  Vklady: ").Append(Vklady).Append("\n");
            sb.Append("  ObchodniJmenoCizi: ").Append(ObchodniJmenoCizi).Append("\n");
            sb.Append("  ZakladniKapital: ").Append(ZakladniKapital).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            sb.Append("  Adresy: ").Append(Adresy).Append("\n");
            sb.Append("  OstatniSkutecnosti: ").Append(OstatniSkutecnosti).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  StavSubjektu: ").Append(StavSubjektu).Append("\n");
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  ZpusobRizeni: ").Append(ZpusobRizeni).Append("\n");
            sb.Append("  KategorieZO: ").Append(KategorieZO).Append("\n");
            sb.Append("  PravniDuvodVymazu: ").Append(PravniDuvodVymazu).Append("\n");
            sb.Append("  Cinnosti: ").Append(Cinnosti).Append("\n");
            sb.Append("  NazevNejvyssihoOrganu: ").Append(NazevNejvyssihoOrganu).Append("\n");
            sb.Append("  Exekuce: ").Append(Exekuce).Append("\n");
            sb.Append("  OstatniOrgany: ").Append(OstatniOrgany).Append("\n");
            sb.Append("  StatutarniOrgany: ").Append(StatutarniOrgany).Append("\n");
            sb.Append("  Podnikatel: ").Append(Podnikatel).Append("\n");
            sb.Append("  Spolecnici: ").Append(Spolecnici).Append("\n");
            sb.Append("  OdstepneZavody: ").Append(OdstepneZavody).Append("\n");
            sb.Append("  Insolvence: ").Append(Insolvence).Append("\n");
            sb.Append("  Konkursy: ").Append(Konkursy).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Newtonsoft honors the DataMember names, so the JSON keys are the lowercase wire
            // names such as "ico" and "kategorieZO", not the property names. The date members go
            // through OpenAPIDateConverter. With default settings, null members are written as
            // null and dates at MinValue are written out.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Rejstrik (string) maxLength
            if (this.Rejstrik != null && this.Rejstrik.Length > 15)
            {
                // The check fires only above 15 characters, so a value of exactly 15 characters
                // produces no result.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Rejstrik, length must be less than 15.", new [] { "Rejstrik" });
            }

            // FinancniUrad (string) maxLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length > 3)
            {
                // FinancniUrad must be exactly three characters. A longer value trips this check
                // and also the pattern check below, so one bad value can yield two results for the
                // same member. For example, "1234" yields this result and the pattern result.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) minLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length < 3)
            {
                // A shorter value also yields two results, this one and the pattern result. For
                // example, "12" fails both. An empty string is not null, so it is checked and
                // fails here too.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            if (this.FinancniUrad != null)
            {
                // The pattern repeats the length rule and adds that every character must be a
                // digit. A three-letter value such as "abc" passes both length checks and fails
                // only here. The Regex is built again on every call to Validate. In .NET, \d
                // matches any Unicode decimal digit, not only 0-9.
                System.Text.RegularExpressions.Regex regexFinancniUrad = new System.Text.RegularExpressions.Regex("^\\d{3}$", System.Text.RegularExpressions.RegexOptions.CultureInvariant);
                if (!regexFinancniUrad.Match(this.FinancniUrad).Success)
                {
                    // Concatenating the Regex appends its pattern text, so the message shows
                    // ^\d{3}$.
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
                }
            }

            // StavSubjektu (string) maxLength
            if (this.StavSubjektu != null && this.StavSubjektu.Length > 64)
            {
                // The check fires only above 64 characters, so exactly 64 is accepted.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for StavSubjektu, length must be less than 64.", new [] { "StavSubjektu" });
            }

            // StavSubjektu (string) minLength
            if (this.StavSubjektu != null && this.StavSubjektu.Length < 1)
            {
                // An empty string is the only value that reaches this result, because Length < 1
                // means length 0. Null is skipped.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for StavSubjektu, length must be greater than 1.", new [] { "StavSubjektu" });
            }

            // After all checks have run, the sequence ends, and a valid record yields an empty
            // sequence.
            yield break;
        }
    }

}
