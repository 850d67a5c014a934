/*
 * Carries thirteen optional string properties named StavZdroje*, each mapped to a lowercase JSON
 * member name. Values go in through the constructor or setters without any checks, and come out as
 * text through ToString, as indented JSON through ToJson, or as error objects through
 * IValidatableObject.Validate. Validate applies the same rule to every property: null passes, and
 * a non-null value must be 1 to 64 characters long. Nothing is checked until Validate is
 * enumerated, so a caller that never validates can still serialize out-of-range values.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Under a DataContract, serialization is opt-in: only members marked DataMember are written or
    /// read, using the names given in their attributes rather than the C# property names.
    /// </summary>
    [DataContract(Name = "SeznamRegistraci")]
    public class SeznamRegistraci : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SeznamRegistraci" /> class.
        /// </summary>
        public SeznamRegistraci(string stavZdrojeVr = default, string stavZdrojeRes = default, string stavZdrojeRzp = default, string stavZdrojeNrpzs = default, string stavZdrojeRpsh = default, string stavZdrojeRcns = default, string stavZdrojeSzr = default, string stavZdrojeDph = default, string stavZdrojeSd = default, string stavZdrojeIr = default, string stavZdrojeCeu = default, string stavZdrojeRs = default, string stavZdrojeRed = default)
        {
            // Every parameter defaults to null, so new SeznamRegistraci() produces an instance
            // whose Validate yields no results at all. Assignments are stored as given, and an
            // empty or overlong string is accepted here.
            StavZdrojeVr = stavZdrojeVr;
            StavZdrojeRes = stavZdrojeRes;
            StavZdrojeRzp = stavZdrojeRzp;
            StavZdrojeNrpzs = stavZdrojeNrpzs;
            StavZdrojeRpsh = stavZdrojeRpsh;
            StavZdrojeRcns = stavZdrojeRcns;
            StavZdrojeSzr = stavZdrojeSzr;
            StavZdrojeDph = stavZdrojeDph;
            StavZdrojeSd = stavZdrojeSd;
            StavZdrojeIr = stavZdrojeIr;
            StavZdrojeCeu = stavZdrojeCeu;
            StavZdrojeRs = stavZdrojeRs;
            // This is the last of the thirteen assignments, in the same order as the constructor
            // parameters, the properties and the validation checks.
            StavZdrojeRed = stavZdrojeRed;
        }

        /// <summary>
        /// Gets or Sets StavZdrojeVr
        /// </summary>
        [DataMember(Name = "stavZdrojeVr", EmitDefaultValue = true)]
        public string StavZdrojeVr { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeRes
        /// </summary>
        [DataMember(Name = "stavZdrojeRes", EmitDefaultValue = true)]
        public string StavZdrojeRes { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeRzp
        /// </summary>
        [DataMember(Name = "stavZdrojeRzp", EmitDefaultValue = true)]
        public string StavZdrojeRzp { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeNrpzs
        /// </summary>
        [DataMember(Name = "stavZdrojeNrpzs", EmitDefaultValue = true)]
        public string StavZdrojeNrpzs { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeRpsh
        /// </summary>
        [DataMember(Name = "stavZdrojeRpsh", EmitDefaultValue = true)]
        public string StavZdrojeRpsh { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeRcns
        /// </summary>
        [DataMember(Name = "stavZdrojeRcns", EmitDefaultValue = true)]
        public string StavZdrojeRcns { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeSzr
        /// </summary>
        [DataMember(Name = "stavZdrojeSzr", EmitDefaultValue = true)]
        public string StavZdrojeSzr { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeDph
        /// </summary>
        [DataMember(Name = "stavZdrojeDph", EmitDefaultValue = true)]
        public string StavZdrojeDph { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeSd
        /// </summary>
        [DataMember(Name = "stavZdrojeSd", EmitDefaultValue = true)]
        public string StavZdrojeSd { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeIr
        /// </summary>
        [DataMember(Name = "stavZdrojeIr", EmitDefaultValue = true)]
        public string StavZdrojeIr { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeCeu
        /// </summary>
        [DataMember(Name = "stavZdrojeCeu", EmitDefaultValue = true)]
        public string StavZdrojeCeu { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeRs
        /// </summary>
        [DataMember(Name = "stavZdrojeRs", EmitDefaultValue = true)]
        public string StavZdrojeRs { get; set; }

        /// <summary>
        /// Gets or Sets StavZdrojeRed
        /// </summary>
        [DataMember(Name = "stavZdrojeRed", EmitDefaultValue = true)]
        public string StavZdrojeRed { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // StringBuilder.Append skips a null string, so a null property prints as its label
            // with nothing after the colon. An empty string prints exactly the same way, so the
            // output cannot tell the two apart.
            StringBuilder sb = new StringBuilder();
            sb.Append("class SeznamRegistraci {\n");
            // One line per property, each indented by two spaces and ending in "\n". With
            // StavZdrojeVr = "OK", this line adds "  StavZdrojeVr: OK\n".
            sb.Append("  StavZdrojeVr: ").Append(StavZdrojeVr).Append("\n");
            sb.Append("  StavZdrojeRes: ").Append(StavZdrojeRes).Append("\n");
            sb.Append("  StavZdrojeRzp: ").Append(StavZdrojeRzp).Append("\n");
            sb.Append("  StavZdrojeNrpzs: ").Append(StavZdrojeNrpzs).Append("\n");
            sb.Append("  StavZdrojeRpsh: ").Append(StavZdrojeRpsh).Append("\n");
            sb.Append("  StavZdrojeRcns: ").Append(StavZdrojeRcns).Append("\n");
            sb.Append("  StavZdrojeSzr: ").Append(StavZdrojeSzr).Append("\n");
            sb.Append("  StavZdrojeDph: ").Append(StavZdrojeDph).Append("\n");
            sb.Append("  StavZdrojeSd: ").Append(StavZdrojeSd).Append("\n");
            sb.Append("  StavZdrojeIr: ").Append(StavZdrojeIr).Append("\n");
            sb.Append("  StavZdrojeCeu: ").Append(StavZdrojeCeu).Append("\n");
            sb.Append("  StavZdrojeRs: ").Append(StavZdrojeRs).Append("\n");
            sb.Append("  StavZdrojeRed: ").Append(StavZdrojeRed).Append("\n");
            // The closing brace carries its own trailing newline, so several concatenated results
            // stay on separate lines.
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The JSON member names come from the DataMember attributes, for example
            // "stavZdrojeVr". Because EmitDefaultValue is true, null properties are written as
            // explicit nulls rather than being left out.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Upper bound check: a length of 64 passes, and 65 yields one result for this
            // property. The null guard comes first, so a null value never reaches Length.
            if (this.StavZdrojeVr != null && this.StavZdrojeVr.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeVr, length must be less than 64.", new [] { "StavZdrojeVr" });
            }

            // Lower bound check: the only non-null string that fails it is the empty string,
            // length 0. This check and the one above cannot both be true for the same value, so
            // each property yields at most one result.
            if (this.StavZdrojeVr != null && this.StavZdrojeVr.Length < 1)
            {
                // The member-name array ties the result to this property, so callers that group
                // errors by member can place the message beside the matching field.
                yield return new ValidationResult("Invalid value for StavZdrojeVr, length must be greater than 1.", new [] { "StavZdrojeVr" });
            }

            // From here on, each property repeats the same pair of checks in declaration order.
            // Results therefore come out in a fixed sequence, for example Vr before Res when both
            // fail.
            if (this.StavZdrojeRes != null && this.StavZdrojeRes.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRes, length must be less than 64.", new [] { "StavZdrojeRes" });
            }

            if (this.StavZdrojeRes != null && this.StavZdrojeRes.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRes, length must be greater than 1.", new [] { "StavZdrojeRes" });
            }

            if (this.StavZdrojeRzp != null && this.StavZdrojeRzp.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRzp, length must be less than 64.", new [] { "StavZdrojeRzp" });
            }

            if (this.StavZdrojeRzp != null && this.StavZdrojeRzp.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRzp, length must be greater than 1.", new [] { "StavZdrojeRzp" });
            }

            if (this.StavZdrojeNrpzs != null && this.StavZdrojeNrpzs.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeNrpzs, length must be less than 64.", new [] { "StavZdrojeNrpzs" });
            }

            if (this.StavZdrojeNrpzs != null && this.StavZdrojeNrpzs.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeNrpzs, length must be greater than 1.", new [] { "StavZdrojeNrpzs" });
            }

            // Each check reads the current property value whenever the sequence is enumerated. If
            // a caller sets a value between two enumerations, the second run can return different
            // results.
            if (this.StavZdrojeRpsh != null && this.StavZdrojeRpsh.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRpsh, length must be less than 64.", new [] { "StavZdrojeRpsh" });
            }

            if (this.StavZdrojeRpsh != null && this.StavZdrojeRpsh.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRpsh, length must be greater than 1.", new [] { "StavZdrojeRpsh" });
            }

            if (this.StavZdrojeRcns != null && this.StavZdrojeRcns.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRcns, length must be less than 64.", new [] { "StavZdrojeRcns" });
            }

            if (this.StavZdrojeRcns != null && this.StavZdrojeRcns.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRcns, length must be greater than 1.", new [] { "StavZdrojeRcns" });
            }

            if (this.StavZdrojeSzr != null && this.StavZdrojeSzr.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeSzr, length must be less than 64.", new [] { "StavZdrojeSzr" });
            }

            if (this.StavZdrojeSzr != null && this.StavZdrojeSzr.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeSzr, length must be greater than 1.", new [] { "StavZdrojeSzr" });
            }

            // Example: StavZdrojeDph = "" yields only the lower-bound result below, and a
            // 70-character value yields only the upper-bound result above.
            if (this.StavZdrojeDph != null && this.StavZdrojeDph.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeDph, length must be less than 64.", new [] { "StavZdrojeDph" });
            }

            if (this.StavZdrojeDph != null && this.StavZdrojeDph.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeDph, length must be greater than 1.", new [] { "StavZdrojeDph" });
            }

            if (this.StavZdrojeSd != null && this.StavZdrojeSd.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeSd, length must be less than 64.", new [] { "StavZdrojeSd" });
            }

            if (this.StavZdrojeSd != null && this.StavZdrojeSd.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeSd, length must be greater than 1.", new [] { "StavZdrojeSd" });
            }

            if (this.StavZdrojeIr != null && this.StavZdrojeIr.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeIr, length must be less than 64.", new [] { "StavZdrojeIr" });
            }

            if (this.StavZdrojeIr != null && this.StavZdrojeIr.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeIr, length must be greater than 1.", new [] { "StavZdrojeIr" });
            }

            // Even if every property fails, the method returns at most thirteen results, one per
            // property.
            if (this.StavZdrojeCeu != null && this.StavZdrojeCeu.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeCeu, length must be less than 64.", new [] { "StavZdrojeCeu" });
            }

            if (this.StavZdrojeCeu != null && this.StavZdrojeCeu.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeCeu, length must be greater than 1.", new [] { "StavZdrojeCeu" });
            }

            if (this.StavZdrojeRs != null && this.StavZdrojeRs.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRs, length must be less than 64.", new [] { "StavZdrojeRs" });
            }

            if (this.StavZdrojeRs != null && this.StavZdrojeRs.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRs, length must be greater than 1.", new [] { "StavZdrojeRs" });
            }

            if (this.StavZdrojeRed != null && this.StavZdrojeRed.Length > 64)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRed, length must be less than 64.", new [] { "StavZdrojeRed" });
            }

            // Last lower-bound check, for StavZdrojeRed. Once it passes, the sequence is complete.
            if (this.StavZdrojeRed != null && this.StavZdrojeRed.Length < 1)
            {
                yield return new ValidationResult("Invalid value for StavZdrojeRed, length must be greater than 1.", new [] { "StavZdrojeRed" });
            }

            // Ends the iterator. When no check fired, the caller receives an empty sequence, which
            // counts as valid.
            yield break;
        }
    }
}
