/*
 * Holds one subject record from the RPSH register as a mutable data object. The constructor copies
 * each optional argument straight into a public property. Newtonsoft.Json reads and writes the
 * properties under their DataMember names, and the three date properties pass through
 * OpenAPIDateConverter. ToString builds a fixed multi-line dump, and ToJson serialises the whole
 * object as indented JSON. Validation through IValidatableObject checks string lengths and digit
 * patterns for seven string fields, skips any that are null, and reads the property values current
 * at the moment its results are enumerated.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Subjekt byl nalezen v registru subjektů RPSH
    /// </summary>
    [DataContract(Name = "ZaznamRpsh")]
    public class ZaznamRpsh : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZaznamRpsh" /> class.
        /// </summary>
        /// <param name="ico">ico.</param>
        /// <param name="obchodniJmeno">obchodniJmeno.</param>
        /// <param name="sidlo">sidlo.</param>
        /// <param name="pravniForma">pravniForma.</param>
        /// <param name="financniUrad">financniUrad.</param>
        /// <param name="datumVzniku">datumVzniku.</param>
        /// <param name="datumZaniku">datumZaniku.</param>
        /// <param name="datumAktualizace">datumAktualizace.</param>
        /// <param name="dic">dic.</param>
        /// <param name="cisloRegistrace">cisloRegistrace.</param>
        /// <param name="typSubjektu">typSubjektu.</param>
        /// <param name="obchodniJmenoZkratka">obchodniJmenoZkratka.</param>
        /// <param name="angazovaneOsoby">angazovaneOsoby.</param>
        /// <param name="primarniZaznam">primarniZaznam.</param>
        /// <param name="zmenaStanov">zmenaStanov.</param>
        /// <param name="statutarniOrgan">statutarniOrgan.</param>
        /// <param name="stavSubjektu">stavSubjektu.</param>
        public ZaznamRpsh(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), string cisloRegistrace = default(string), string typSubjektu = default(string), string obchodniJmenoZkratka = default(string), List<AngazovanaOsobaRpsh> angazovaneOsoby = default(List<AngazovanaOsobaRpsh>), bool primarniZaznam = default(bool), List<ZmenaStanov> zmenaStanov = default(List<ZmenaStanov>), List<StatutarniOrgan> statutarniOrgan = default(List<StatutarniOrgan>), List<StavSubjektu> stavSubjektu = default(List<StavSubjektu>))
        {
            // Every parameter is optional, so an omitted string, the Adresa or a list stays null,
            // PrimarniZaznam stays false and each date becomes DateTime.MinValue. Nothing is
            // checked here, so a bad value such as a seven-character Ico is accepted and surfaces
            // only when Validate is enumerated.
            this.Ico = ico;
            this.ObchodniJmeno = obchodniJmeno;
            this.Sidlo = sidlo;
            this.PravniForma = pravniForma;
            this.FinancniUrad = financniUrad;
            // The three dates are non-nullable DateTime, so a record built without one still
            // carries DateTime.MinValue. EmitDefaultValue = true asks the serialiser to write that
            // value out rather than omit it.
            this.DatumVzniku = datumVzniku;
            this.DatumZaniku = datumZaniku;
            this.DatumAktualizace = datumAktualizace;
            this.Dic = dic;
            this.CisloRegistrace = cisloRegistrace;
            this.TypSubjektu = typSubjektu;
            this.ObchodniJmenoZkratka = obchodniJmenoZkratka;
            // The list is kept as the same reference the caller passed, so later changes the
            // caller makes to that list show up in this record, in ToString and in ToJson.
            this.AngazovaneOsoby = angazovaneOsoby;
            this.PrimarniZaznam = primarniZaznam;
            this.ZmenaStanov = zmenaStanov;
            this.StatutarniOrgan = statutarniOrgan;
            this.StavSubjektu = stavSubjektu;
        }

        /// <summary>
        /// Gets or Sets Ico
        /// </summary>
        [DataMember(Name = "ico", EmitDefaultValue = true)]
        public string Ico { get; set; }

        /// <summary>
        /// Gets or Sets ObchodniJmeno
        /// </summary>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name = "sidlo", EmitDefaultValue = true)]
        public Adresa Sidlo { get; set; }

        /// <summary>
        /// Gets or Sets PravniForma
        /// </summary>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// Gets or Sets FinancniUrad
        /// </summary>
        [DataMember(Name = "financniUrad", EmitDefaultValue = true)]
        public string FinancniUrad { get; set; }

        /// <summary>
        /// Gets or Sets DatumVzniku
        /// </summary>
        [DataMember(Name = "datumVzniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVzniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumZaniku
        /// </summary>
        [DataMember(Name = "datumZaniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZaniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumAktualizace
        /// </summary>
        [DataMember(Name = "datumAktualizace", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumAktualizace { get; set; }

        /// <summary>
        /// Gets or Sets Dic
        /// </summary>
        [DataMember(Name = "dic", EmitDefaultValue = true)]
        public string Dic { get; set; }

        /// <summary>
        /// Gets or Sets CisloRegistrace
        /// </summary>
        [DataMember(Name = "cisloRegistrace", EmitDefaultValue = true)]
        public string CisloRegistrace { get; set; }

        /// <summary>
        /// Gets or Sets TypSubjektu
        /// </summary>
        [DataMember(Name = "typSubjektu", EmitDefaultValue = true)]
        public string TypSubjektu { get; set; }

        /// <summary>
        /// Gets or Sets ObchodniJmenoZkratka
        /// </summary>
        [DataMember(Name = "obchodniJmenoZkratka", EmitDefaultValue = true)]
        public string ObchodniJmenoZkratka { get; set; }

        /// <summary>
        /// Gets or Sets AngazovaneOsoby
        /// </summary>
        [DataMember(Name = "angazovaneOsoby", EmitDefaultValue = true)]
        public List<AngazovanaOsobaRpsh> AngazovaneOsoby { get; set; }

        /// <summary>
        /// Gets or Sets PrimarniZaznam
        /// </summary>
        [DataMember(Name = "primarniZaznam", EmitDefaultValue = true)]
        public bool PrimarniZaznam { get; set; }

        /// <summary>
        /// Gets or Sets ZmenaStanov
        /// </summary>
        [DataMember(Name = "zmenaStanov", EmitDefaultValue = true)]
        public List<ZmenaStanov> ZmenaStanov { get; set; }

        /// <summary>
        /// Gets or Sets StatutarniOrgan
        /// </summary>
        [DataMember(Name = "statutarniOrgan", EmitDefaultValue = true)]
        public List<StatutarniOrgan> StatutarniOrgan { get; set; }

        /// <summary>
        /// Gets or Sets StavSubjektu
        /// </summary>
        [DataMember(Name = "stavSubjektu", EmitDefaultValue = true)]
        public List<StavSubjektu> StavSubjektu { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Writes one line per property in declaration order, each ending in a bare \n whatever
            // the platform, between a "class ZaznamRpsh {" header and a closing brace.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamRpsh {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            // Sidlo is printed through Adresa's own ToString. StringBuilder.Append(object) writes
            // nothing for null, so a missing value leaves only the label, as in "  Sidlo: ".
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            // Dates use DateTime.ToString with the current culture, so the same record prints
            // differently under different regional settings. A date that was never set shows
            // DateTime.MinValue.
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("  CisloRegistrace: ").Append(CisloRegistrace).Append("\n");
            sb.Append("  TypSubjektu: ").Append(TypSubjektu).Append("\n");
            sb.Append("  ObchodniJmenoZkratka: ").Append(ObchodniJmenoZkratka).Append("\n");
            // List<T> does not override ToString, so this line and the other list lines show the
            // list's type name instead of its items. ToJson shows the contents.
            sb.Append("  AngazovaneOsoby: ").Append(AngazovaneOsoby).Append("\n");
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            sb.Append("  ZmenaStanov: ").Append(ZmenaStanov).Append("\n");
            sb.Append("  StatutarniOrgan: ").Append(StatutarniOrgan).Append("\n");
            sb.Append("  StavSubjektu: ").Append(StavSubjektu).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Uses Newtonsoft.Json with Indented formatting, so the output follows the DataMember
            // names and OpenAPIDateConverter. Being virtual, a derived type can replace the
            // format.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Being an explicit interface implementation, this runs only through an
            // IValidatableObject reference, as DataAnnotations' Validator does. It is an iterator,
            // so no check runs until the caller enumerates, and each enumeration re-reads the
            // current property values. Every check first tests for null, so a null field never
            // yields a result. Ico has three overlapping checks: a length above 8, a length below
            // 8, and the eight-digit pattern.
            if (this.Ico != null && this.Ico.Length > 8)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Checks do not stop at the first failure. For example, "1234567" yields this length
            // result and then the pattern result, giving two entries for one field, while
            // "1234567a" passes both length checks and yields only the pattern result.
            if (this.Ico != null && this.Ico.Length < 8)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // A new Regex is built on every enumeration, and its ToString returns the pattern text
            // appended to the message. Without RegexOptions.ECMAScript, \d matches any Unicode
            // decimal digit. $ also matches before a final newline, so "12345678\n" passes the
            // pattern, but its length of 9 is caught by the first check.
            if (this.Ico != null && !regexIco.Match(this.Ico).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno must be 1 to 2000 characters: 2000 passes, 2001 yields this result,
            // and an empty string yields the lower-bound result below. Length counts UTF-16 code
            // units, so a character outside the Basic Multilingual Plane counts as two.
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma must be exactly three digits. "12" and "1234" each yield a length result
            // plus the pattern result, while "12a" yields only the pattern result.
            if (this.PravniForma != null && this.PravniForma.Length > 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            if (this.PravniForma != null && this.PravniForma.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (this.PravniForma != null && !regexPravniForma.Match(this.PravniForma).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad follows the same three-digit rule as PravniForma, with its own Regex
            // instance and the same pairing of results, so "9" yields two entries.
            if (this.FinancniUrad != null && this.FinancniUrad.Length > 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            if (this.FinancniUrad != null && this.FinancniUrad.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (this.FinancniUrad != null && !regexFinancniUrad.Match(this.FinancniUrad).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // CisloRegistrace has only a 20-character upper bound and no pattern, so an empty
            // string or letters pass, while 21 characters yield one result.
            if (this.CisloRegistrace != null && this.CisloRegistrace.Length > 20)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloRegistrace, length must be less than 20.", new [] { "CisloRegistrace" });
            }

            // TypSubjektu (string) pattern
            Regex regexTypSubjektu = new Regex(@"^\d{1}$", RegexOptions.CultureInvariant);
            // TypSubjektu is a string that must be one digit, with no separate length check. "12"
            // or an empty string yields only this pattern result.
            if (this.TypSubjektu != null && !regexTypSubjektu.Match(this.TypSubjektu).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypSubjektu, must match a pattern of " + regexTypSubjektu, new [] { "TypSubjektu" });
            }

            // ObchodniJmenoZkratka has only a 1000-character upper bound, so an empty value
            // passes. Sidlo, Dic, the dates, PrimarniZaznam and the lists are not examined by this
            // method.
            if (this.ObchodniJmenoZkratka != null && this.ObchodniJmenoZkratka.Length > 1000)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmenoZkratka, length must be less than 1000.", new [] { "ObchodniJmenoZkratka" });
            }
        }
    }
}
