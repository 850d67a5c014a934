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
    /// Carries the same entries as ZaznamVr up to Exekuce, without the lists of other bodies,
    /// statutory bodies, entrepreneur, partners, branches, insolvency and bankruptcy. Its
    /// validation rules are identical, so a change to one class's rules would have to be repeated
    /// in the other.
    /// </summary>
    [DataContract(Name = "ZaznamVrZaklad")]
    public class ZaznamVrZaklad : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZaznamVrZaklad" /> class.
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
        /// <param name="financniUrad">Kód finančního úřadu v místě sídla subjektu.</param>
        /// <param name="adresy">Adresy subjektu, včetně historie.</param>
        /// <param name="ostatniSkutecnosti">Libovolný text, blíže nespecifikovaný.</param>
        /// <param name="datumAktualizace">datumAktualizace.</param>
        /// <param name="stavSubjektu">Stav subjektu v rejstříku.</param>
        /// <param name="datumVzniku">Datum vzniku subjektu.</param>
        /// <param name="datumZapisu">Datum zápisu subjektu (alespoň ve formátu rrrr-mm).</param>
        /// <param name="datumVymazu">Datum výmazu subjektu.</param>
        /// <param name="zpusobRizeni">Záznam o způsobu řízení.</param>
        /// <param name="kategorieZO">Záznam o kategorii zahraniční osoby (pouze pro zahraniční osoby).</param>
        /// <param name="pravniDuvodVymazu">pravniDuvodVymazu.</param>
        /// <param name="cinnosti">cinnosti.</param>
        /// <param name="nazevNejvyssihoOrganu">nazevNejvyssihoOrganu.</param>
        /// <param name="exekuce">Údaj o soudní exekuci. Lze upravit filtrem **veren-cirSoudniExekuce**.</param>
        public ZaznamVrZaklad(List<EmiseAkcieVr> akcie = default(List<EmiseAkcieVr>), string rejstrik = default(string), bool primarniZaznam = false, List<SpisovaZnackaVr> spisovaZnacka = default(List<SpisovaZnackaVr>), List<IcoVr> ico = default(List<IcoVr>), List<ObchodniJmenoVr> obchodniJmeno = default(List<ObchodniJmenoVr>), List<VkladVr> vklady = default(List<VkladVr>), List<ObchodniJmenoCiziVr> obchodniJmenoCizi = default(List<ObchodniJmenoCiziVr>), List<ZakladniKapitalVr> zakladniKapital = default(List<ZakladniKapitalVr>), List<PravniFormaVr> pravniForma = default(List<PravniFormaVr>), string financniUrad = default(string), List<AdresaVr> adresy = default(List<AdresaVr>), List<ObecnyTextVr> ostatniSkutecnosti = default(List<ObecnyTextVr>), DateTime datumAktualizace = default(DateTime), string stavSubjektu = default(string), List<DatumVr> datumVzniku = default(List<DatumVr>), DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), List<ZpusobRizeniVr> zpusobRizeni = default(List<ZpusobRizeniVr>), List<KategorieZoVr> kategorieZO = default(List<KategorieZoVr>), List<ObecnyTextVr> pravniDuvodVymazu = default(List<ObecnyTextVr>), CinnostiVr cinnosti = default(CinnostiVr), List<ObecnyTextVr> nazevNejvyssihoOrganu = default(List<ObecnyTextVr>), List<ObecnyTextVr> exekuce = default(List<ObecnyTextVr>))
        {
            // Every argument is stored by reference, so later changes to a passed list show
            // through this record. Omitted lists and strings remain null.
            this.Akcie = akcie;
            this.Rejstrik = rejstrik;
            // An omitted PrimarniZaznam is false, which marks the entry as originating in another
            // register.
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
            // An omitted date is DateTime.MinValue, not null, because the member is a non-nullable
            // DateTime. A missing date cannot be told apart from that value.
            this.DatumAktualizace = datumAktualizace;
            this.StavSubjektu = stavSubjektu;
            this.DatumVzniku = datumVzniku;
            // The same holds for DatumZapisu and DatumVymazu, so a record with no deletion still
            // holds MinValue in DatumVymazu.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            this.ZpusobRizeni = zpusobRizeni;
            this.KategorieZO = kategorieZO;
            this.PravniDuvodVymazu = pravniDuvodVymazu;
            this.Cinnosti = cinnosti;
            this.NazevNejvyssihoOrganu = nazevNejvyssihoOrganu;
            this.Exekuce = exekuce;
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
        /// Kód finančního úřadu v místě sídla subjektu.
        /// </summary>
        /// <value>Kód finančního úřadu v místě sídla subjektu.</value>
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
        /// Záznam o kategorii zahraniční osoby (pouze pro zahraniční osoby).
        /// </summary>
        /// <value>Záznam o kategorii zahraniční osoby (pouze pro zahraniční osoby).</value>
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
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The output is for reading only. Lists print as their type name and not their items,
            // and null members leave the label empty.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamVrZaklad {\n");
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
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The keys come from the DataMember names, and the three dates are written through
            // OpenAPIDateConverter. Null members and MinValue dates are still written, because
            // EmitDefaultValue is true and the default null handling includes them.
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
                // The Validate method is an explicit interface member, so it runs only through
                // IValidatableObject, for example when DataAnnotations validates the object. It is
                // lazy and skips null strings. This check fires only above 15 characters, so
                // exactly 15 is accepted.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Rejstrik, length must be less than 15.", new [] { "Rejstrik" });
            }

            // FinancniUrad (string) maxLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length > 3)
            {
                // FinancniUrad must be exactly three characters. A longer value yields this result
                // and also the pattern result.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) minLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length < 3)
            {
                // A shorter value, including an empty string, yields this result plus the pattern
                // result. For example, "7" fails both.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            if (this.FinancniUrad != null)
            {
                // The pattern requires three digits. A value like "x1y" passes both length checks
                // and fails only here. The Regex is rebuilt on each call, and \d accepts any
                // Unicode decimal digit.
                System.Text.RegularExpressions.Regex regexFinancniUrad = new System.Text.RegularExpressions.Regex("^\\d{3}$", System.Text.RegularExpressions.RegexOptions.CultureInvariant);
                if (!regexFinancniUrad.Match(this.FinancniUrad).Success)
                {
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
                // Only an empty string reaches this result, because Length < 1 means length 0.
                // Null is skipped.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for StavSubjektu, length must be greater than 1.", new [] { "StavSubjektu" });
            }

            yield break;
        }
    }

}
