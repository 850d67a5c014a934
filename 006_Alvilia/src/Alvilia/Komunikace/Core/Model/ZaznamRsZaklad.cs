/*
 * Holds one record as a flat set of settable properties, filled through a constructor whose
 * parameters are all optional, and renders it two ways: a readable multi-line dump through
 * ToString and indented JSON through ToJson. Validation is a separate step that callers run
 * through IValidatableObject. It checks only the length and digit pattern of some string
 * properties, never throws, and returns one ValidationResult for each rule that fails. Nothing is
 * checked when the record is built or a property is set, so an instance can hold values that
 * Validate later reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Alvilia.Komunikace.Core.Client;
using Newtonsoft.Json.Linq;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Serializers that honour DataContract, Newtonsoft.Json included, pick up only members marked
    /// DataMember and use their Name values as keys. Every member here sets EmitDefaultValue to
    /// true, so null strings, false and default DateTime values are still written out rather than
    /// left out.
    /// </summary>
    [DataContract(Name = "ZaznamRsZaklad")]
    public class ZaznamRsZaklad : IValidatableObject
    {
        /// <summary>
        /// Each argument defaults to null, false or default(DateTime), so new ZaznamRsZaklad()
        /// gives an empty record. Values are stored as given, with no null check or validation. The
        /// list and the nested objects are kept by reference, so later changes the caller makes to
        /// that list show through this record.
        /// </summary>
        public ZaznamRsZaklad(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), string redizo = default(string), string obchodniJmenoZkracene = default(string), KontaktyRs kontakty = default(KontaktyRs), bool primarniZaznam = default(bool), List<SkolaZarizeni> skolyAZarizeni = default(List<SkolaZarizeni>), string typSubjektu = default(string))
        {
            this.Ico = ico;
            this.ObchodniJmeno = obchodniJmeno;
            this.Sidlo = sidlo;
            this.PravniForma = pravniForma;
            this.FinancniUrad = financniUrad;
            this.DatumVzniku = datumVzniku;
            this.DatumZaniku = datumZaniku;
            this.DatumAktualizace = datumAktualizace;
            this.Dic = dic;
            this.Redizo = redizo;
            this.ObchodniJmenoZkracene = obchodniJmenoZkracene;
            this.Kontakty = kontakty;
            this.PrimarniZaznam = primarniZaznam;
            this.SkolyAZarizeni = skolyAZarizeni;
            this.TypSubjektu = typSubjektu;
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
        /// Gets or Sets Redizo
        /// </summary>
        [DataMember(Name = "redizo", EmitDefaultValue = true)]
        public string Redizo { get; set; }

        /// <summary>
        /// Gets or Sets ObchodniJmenoZkracene
        /// </summary>
        [DataMember(Name = "obchodniJmenoZkracene", EmitDefaultValue = true)]
        public string ObchodniJmenoZkracene { get; set; }

        /// <summary>
        /// Gets or Sets Kontakty
        /// </summary>
        [DataMember(Name = "kontakty", EmitDefaultValue = true)]
        public KontaktyRs Kontakty { get; set; }

        /// <summary>
        /// Gets or Sets PrimarniZaznam
        /// </summary>
        [DataMember(Name = "primarniZaznam", EmitDefaultValue = true)]
        public bool PrimarniZaznam { get; set; }

        /// <summary>
        /// Gets or Sets SkolyAZarizeni
        /// </summary>
        [DataMember(Name = "skolyAZarizeni", EmitDefaultValue = true)]
        public List<SkolaZarizeni> SkolyAZarizeni { get; set; }

        /// <summary>
        /// Gets or Sets TypSubjektu
        /// </summary>
        [DataMember(Name = "typSubjektu", EmitDefaultValue = true)]
        public string TypSubjektu { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each property goes on its own line, indented two spaces, in declaration order.
            // StringBuilder.Append(object) writes the value's ToString and writes nothing for
            // null, so a null Ico gives the line "  Ico: " with no value.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamRsZaklad {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            // DateTime uses its culture-dependent ToString here, so this text can differ between
            // machines, and an unset date prints as DateTime.MinValue.
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("  Redizo: ").Append(Redizo).Append("\n");
            sb.Append("  ObchodniJmenoZkracene: ").Append(ObchodniJmenoZkracene).Append("\n");
            sb.Append("  Kontakty: ").Append(Kontakty).Append("\n");
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            // Appending a List writes the list type's ToString, which is its type name, not its
            // items; ToJson shows the entries.
            sb.Append("  SkolyAZarizeni: ").Append(SkolyAZarizeni).Append("\n");
            sb.Append("  TypSubjektu: ").Append(TypSubjektu).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The indented output follows the DataMember names, and the three date properties go
            // through the OpenAPIDateConverter named in their attributes. Because the method is
            // virtual, a subclass may replace it.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Ico (string) maxLength
            if (this.Ico != null && this.Ico.Length > 8)
            {
                // Validate is an iterator: nothing runs until the caller enumerates it, and each
                // failed rule yields its own result, so one bad value can produce several. A null
                // Ico skips all three Ico rules and so passes. For example, "123456789" yields
                // this result and also the pattern result below.
                yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Ico (string) minLength
            if (this.Ico != null && this.Ico.Length < 8)
            {
                // Only a length of exactly 8 gets past both length rules. "1234567" yields this
                // result plus the pattern result, two in all.
                yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // The pattern needs exactly eight \d characters from start to end, so "1234567a"
            // passes both length rules but fails here, giving one result. In .NET, \d matches any
            // Unicode decimal digit, and CultureInvariant does not narrow that. A new Regex is
            // built on every enumeration.
            if (this.Ico != null && !regexIco.Match(this.Ico).Success)
            {
                // Concatenating a Regex uses its ToString, which returns the pattern text, so the
                // message ends with ^\d{8}$.
                yield return new ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno (string) maxLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                // ObchodniJmeno is accepted from 1 to 2000 characters inclusive, with no content
                // rule; a 2001-character value yields only this result.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma (string) maxLength
            if (this.PravniForma != null && this.PravniForma.Length > 3)
            {
                // PravniForma must be exactly three characters, all digits. "1234" fails here and
                // at the pattern, giving two results; "12a" passes both length rules and fails
                // only the pattern.
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) minLength
            if (this.PravniForma != null && this.PravniForma.Length < 3)
            {
                yield return new ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (this.PravniForma != null && !regexPravniForma.Match(this.PravniForma).Success)
            {
                yield return new ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad (string) maxLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length > 3)
            {
                // FinancniUrad follows the same exact-three-digit rules as PravniForma, each
                // failing rule adding its own result.
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) minLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length < 3)
            {
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            // "$" can also match just before a final newline, so "123\n" would satisfy the pattern
            // alone; its length of 4 is caught by the maximum-length rule above.
            if (this.FinancniUrad != null && !regexFinancniUrad.Match(this.FinancniUrad).Success)
            {
                yield return new ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // Redizo (string) maxLength
            if (this.Redizo != null && this.Redizo.Length > 9)
            {
                // Redizo accepts 1 to 9 characters and has no pattern, so letters pass.
                // "1234567890" yields only this result.
                yield return new ValidationResult("Invalid value for Redizo, length must be less than 9.", new [] { "Redizo" });
            }

            // Redizo (string) minLength
            if (this.Redizo != null && this.Redizo.Length < 1)
            {
                yield return new ValidationResult("Invalid value for Redizo, length must be greater than 1.", new [] { "Redizo" });
            }

            // ObchodniJmenoZkracene (string) maxLength
            if (this.ObchodniJmenoZkracene != null && this.ObchodniJmenoZkracene.Length > 40)
            {
                // ObchodniJmenoZkracene accepts 1 to 40 characters of any kind; a 41-character
                // value yields this one result.
                yield return new ValidationResult("Invalid value for ObchodniJmenoZkracene, length must be less than 40.", new [] { "ObchodniJmenoZkracene" });
            }

            // ObchodniJmenoZkracene (string) minLength
            if (this.ObchodniJmenoZkracene != null && this.ObchodniJmenoZkracene.Length < 1)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmenoZkracene, length must be greater than 1.", new [] { "ObchodniJmenoZkracene" });
            }

            // TypSubjektu (string) maxLength
            if (this.TypSubjektu != null && this.TypSubjektu.Length > 64)
            {
                // TypSubjektu accepts 1 to 64 characters with no content rule.
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be less than 64.", new [] { "TypSubjektu" });
            }

            // TypSubjektu (string) minLength
            if (this.TypSubjektu != null && this.TypSubjektu.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be greater than 1.", new [] { "TypSubjektu" });
            }

            // Ends the sequence. When no rule failed, the caller receives an empty sequence, which
            // is how a valid record is reported. Dic, Sidlo, Kontakty, the dates, PrimarniZaznam
            // and SkolyAZarizeni are never checked here, and no nested object is validated from
            // this method.
            yield break;
        }
    }

}
