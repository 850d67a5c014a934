/*
 * Carries one record in a data contract: two DateTime fields, three identifier strings and two
 * lists of nested records. It offers text output, indented-JSON output and an IValidatableObject
 * check. The constructor and setters store values unchecked. Validate then limits the two
 * registration numbers to 30 characters and requires IcoNastupce, when not null, to be exactly
 * eight digits. A wrong IcoNastupce gives at most two results, because its length checks exclude
 * each other while its pattern check runs separately. Dates and list items are not examined here.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// DataMember names set the JSON keys. DatumRegistracePrav and DatumZruseniRegistracePrav are
    /// serialized through OpenAPIDateConverter.
    /// </summary>
    [DataContract(Name = "SubjektCirkev")]
    public class SubjektCirkev : IValidatableObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SubjektCirkev(DateTime datumRegistracePrav = default, string cisloRegistracePrav = default, string icoNastupce = default, DateTime datumZruseniRegistracePrav = default, List<PravoZvlastni> pravoZvlastni = default, string cisloZruseniRegistracePrav = default, List<AngazovanySubjektRcns> organy = default)
        {
            // An omitted date argument becomes DateTime.MinValue, which ToJson writes like any
            // other date because the property type cannot hold null.
            DatumRegistracePrav = datumRegistracePrav;
            CisloRegistracePrav = cisloRegistracePrav;
            IcoNastupce = icoNastupce;
            DatumZruseniRegistracePrav = datumZruseniRegistracePrav;
            // The list references are kept as given, not copied, so the caller and this object
            // share the same PravoZvlastni and Organy lists.
            this.PravoZvlastni = pravoZvlastni;
            CisloZruseniRegistracePrav = cisloZruseniRegistracePrav;
            Organy = organy;
        }

        /// <summary>
        /// Gets or Sets DatumRegistracePrav
        /// </summary>
        [DataMember(Name = "datumRegistracePrav", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumRegistracePrav { get; set; }

        /// <summary>
        /// Gets or Sets CisloRegistracePrav
        /// </summary>
        [DataMember(Name = "cisloRegistracePrav", EmitDefaultValue = true)]
        public string CisloRegistracePrav { get; set; }

        /// <summary>
        /// Gets or Sets IcoNastupce
        /// </summary>
        [DataMember(Name = "icoNastupce", EmitDefaultValue = true)]
        public string IcoNastupce { get; set; }

        /// <summary>
        /// Gets or Sets DatumZruseniRegistracePrav
        /// </summary>
        [DataMember(Name = "datumZruseniRegistracePrav", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumZruseniRegistracePrav { get; set; }

        /// <summary>
        /// Gets or Sets PravoZvlastni
        /// </summary>
        [DataMember(Name = "pravoZvlastni", EmitDefaultValue = true)]
        public List<PravoZvlastni> PravoZvlastni { get; set; }

        /// <summary>
        /// Gets or Sets CisloZruseniRegistracePrav
        /// </summary>
        [DataMember(Name = "cisloZruseniRegistracePrav", EmitDefaultValue = true)]
        public string CisloZruseniRegistracePrav { get; set; }

        /// <summary>
        /// Gets or Sets Organy
        /// </summary>
        [DataMember(Name = "organy", EmitDefaultValue = true)]
        public List<AngazovanySubjektRcns> Organy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null strings append nothing after their label. The lists print only their type name,
            // and the dates use current-culture formatting.
            var sb = new System.Text.StringBuilder();
            sb.Append("class SubjektCirkev {\n");
            sb.Append("  DatumRegistracePrav: ").Append(DatumRegistracePrav).Append("\n");
            sb.Append("  CisloRegistracePrav: ").Append(CisloRegistracePrav).Append("\n");
            sb.Append("  IcoNastupce: ").Append(IcoNastupce).Append("\n");
            sb.Append("  DatumZruseniRegistracePrav: ").Append(DatumZruseniRegistracePrav).Append("\n");
            sb.Append("  PravoZvlastni: ").Append(PravoZvlastni).Append("\n");
            sb.Append("  CisloZruseniRegistracePrav: ").Append(CisloZruseniRegistracePrav).Append("\n");
            sb.Append("  Organy: ").Append(Organy).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Null strings and lists are emitted as JSON null, since every DataMember sets
            // EmitDefaultValue to true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // CisloRegistracePrav (string) maxLength
            if (this.CisloRegistracePrav != null && this.CisloRegistracePrav.Length > 30)
            {
                // No minimum is set, so an empty CisloRegistracePrav passes; 30 characters pass
                // and 31 fail.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloRegistracePrav, length must be less than 30.", new [] { "CisloRegistracePrav" });
            }

            // IcoNastupce (string) maxLength
            if (this.IcoNastupce != null && this.IcoNastupce.Length > 8)
            {
                // With the minLength check below, only length 8 passes both. A 9-character value
                // fails here and at the pattern, giving two results.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for IcoNastupce, length must be less than 8.", new [] { "IcoNastupce" });
            }

            // IcoNastupce (string) minLength
            if (this.IcoNastupce != null && this.IcoNastupce.Length < 8)
            {
                // Trace: "1234567" fails here and again at the pattern, giving two results; ""
                // does the same.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for IcoNastupce, length must be greater than 8.", new [] { "IcoNastupce" });
            }

            // IcoNastupce (string) pattern
            if (this.IcoNastupce != null)
            {
                // The pattern also rejects non-digits, so "1234567A" passes both length checks and
                // yields only this one result. \d accepts any Unicode decimal digit.
                Regex regexIcoNastupce = new Regex("^\\d{8}$", RegexOptions.CultureInvariant);
                if (false == regexIcoNastupce.Match(this.IcoNastupce).Success)
                {
                    // The Regex's ToString returns its pattern, so the message ends with the
                    // expression text.
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for IcoNastupce, must match a pattern of " + regexIcoNastupce, new [] { "IcoNastupce" });
                }
            }

            // CisloZruseniRegistracePrav (string) maxLength
            if (this.CisloZruseniRegistracePrav != null && this.CisloZruseniRegistracePrav.Length > 30)
            {
                // The same 30-character cap as CisloRegistracePrav applies here, with no minimum.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloZruseniRegistracePrav, length must be less than 30.", new [] { "CisloZruseniRegistracePrav" });
            }

            // When every string is null, all checks are skipped, so a default-constructed object
            // yields no results.
            yield break;
        }
    }
}
