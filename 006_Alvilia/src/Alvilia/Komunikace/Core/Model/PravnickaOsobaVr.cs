/*
 * Carries one record as a plain data contract: text fields, two dates, an Adresa, Ico,
 * ObchodniJmeno, a list of AngazmaFyzickaOsobaVr and a PravniForma code. Newtonsoft.Json maps it
 * to and from JSON under the names in the DataMember attributes. Values are set through the
 * all-optional constructor or directly, with no checks at that point. Rules on Ico, ObchodniJmeno
 * and PravniForma apply only when a DataAnnotations validator calls Validate, which reports each
 * broken rule as a result instead of throwing. ToString gives a readable dump and ToJson gives
 * indented JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// PravnickaOsobaVr
    /// </summary>
    [DataContract(Name = "PravnickaOsobaVr")]
    public class PravnickaOsobaVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PravnickaOsobaVr" /> class.
        /// </summary>
        /// <param name="textOsoba">textOsoba.</param>
        /// <param name="textOsobaOd">textOsobaOd.</param>
        /// <param name="adresa">adresa.</param>
        /// <param name="textOsobaDo">textOsobaDo.</param>
        /// <param name="ico">ico.</param>
        /// <param name="obchodniJmeno">obchodniJmeno.</param>
        /// <param name="zastoupeni">zastoupeni.</param>
        /// <param name="pravniForma">pravniForma.</param>
        public PravnickaOsobaVr(string textOsoba = default(string), DateTime textOsobaOd = default(DateTime), Adresa adresa = default(Adresa), DateTime textOsobaDo = default(DateTime), string ico = default(string), string obchodniJmeno = default(string), List<AngazmaFyzickaOsobaVr> zastoupeni = default(List<AngazmaFyzickaOsobaVr>), string pravniForma = default(string))
        {
            // Every argument has a default, so an omitted date stays DateTime.MinValue and an
            // omitted reference stays null. Because EmitDefaultValue is true, these defaults are
            // still written to JSON rather than dropped.
            this.TextOsoba = textOsoba;
            this.TextOsobaOd = textOsobaOd;
            this.Adresa = adresa;
            this.TextOsobaDo = textOsobaDo;
            this.Ico = ico;
            this.ObchodniJmeno = obchodniJmeno;
            // The caller's list object itself is stored, so later changes to that list are seen
            // through Zastoupeni.
            this.Zastoupeni = zastoupeni;
            this.PravniForma = pravniForma;
        }
        
        /// <summary>
        /// Gets or Sets TextOsoba
        /// </summary>
        [DataMember(Name = "textOsoba", EmitDefaultValue = true)]
        public string TextOsoba { get; set; }

        /// <summary>
        /// Gets or Sets TextOsobaOd
        /// </summary>
        [DataMember(Name = "textOsobaOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime TextOsobaOd { get; set; }

        /// <summary>
        /// Gets or Sets Adresa
        /// </summary>
        [DataMember(Name = "adresa", EmitDefaultValue = true)]
        public Adresa Adresa { get; set; }

        /// <summary>
        /// Gets or Sets TextOsobaDo
        /// </summary>
        [DataMember(Name = "textOsobaDo", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime TextOsobaDo { get; set; }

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
        /// Gets or Sets Zastoupeni
        /// </summary>
        [DataMember(Name = "zastoupeni", EmitDefaultValue = true)]
        public List<AngazmaFyzickaOsobaVr> Zastoupeni { get; set; }

        /// <summary>
        /// Gets or Sets PravniForma
        /// </summary>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each nested value is appended through its own ToString. A null field adds nothing
            // after its label, and a List shows its type name rather than its items.
            var sb = new StringBuilder();
            sb.Append("class PravnickaOsobaVr {\n");
            sb.Append("  TextOsoba: ").Append(TextOsoba).Append("\n");
            sb.Append("  TextOsobaOd: ").Append(TextOsobaOd).Append("\n");
            sb.Append("  Adresa: ").Append(Adresa).Append("\n");
            sb.Append("  TextOsobaDo: ").Append(TextOsobaDo).Append("\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  Zastoupeni: ").Append(Zastoupeni).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The DataMember attributes set the JSON property names, and the two date properties
            // are written through OpenAPIDateConverter.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Ico (string) maxLength
            if (this.Ico != null && this.Ico.Length > 8)
            {
                // Ico is checked only when it is not null. An 8-character value passes this check
                // and the next one, so together they require exactly 8 characters.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Ico (string) minLength
            if (this.Ico != null && this.Ico.Length < 8)
            {
                // A 7-character Ico such as "1234567" yields this result and then the pattern
                // result as well, so one bad value can give two entries.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            if (this.Ico != null)
            {
                // In .NET, \d without RegexOptions.ECMAScript matches any Unicode decimal digit,
                // not only 0-9. The anchors require the whole value to match, not just part of it.
                Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
                if (false == regexIco.Match(this.Ico).Success)
                {
                    // An 8-character value containing a letter, such as "1234567A", passes both
                    // length checks and fails only here.
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
                }
            }

            // ObchodniJmeno (string) maxLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                // ObchodniJmeno may have 1 to 2000 characters. A zero-length name fails the next
                // check, while null skips both checks.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma (string) maxLength
            if (this.PravniForma != null && this.PravniForma.Length > 3)
            {
                // PravniForma follows the same scheme as Ico: a non-null value must be exactly
                // three characters long and made of digits.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) minLength
            if (this.PravniForma != null && this.PravniForma.Length < 3)
            {
                // A two-character code gives this result and then the pattern result too.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            if (this.PravniForma != null)
            {
                Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
                if (false == regexPravniForma.Match(this.PravniForma).Success)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
                }
            }

            // Results are produced lazily in the order above, so a caller that stops after the
            // first result never runs the later checks.
            yield break;
        }
    }

}
