using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// Angažovaná osoba v CEÚ
    /// </summary>
    [DataContract(Name = "AngazovanaOsobaCeu")]
    public class AngazovanaOsobaCeu : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngazovanaOsobaCeu" /> class.
        /// </summary>
        /// <param name="jmenoPrijmeni">jmenoPrijmeni.</param>
        /// <param name="typAngazma">typAngazma.</param>
        public AngazovanaOsobaCeu(string jmenoPrijmeni = default, string typAngazma = default) {
            // Both members are optional and default to null.
            this.JmenoPrijmeni = jmenoPrijmeni;
            this.TypAngazma = typAngazma;
        }
        
        /// <summary>
        /// Gets or Sets JmenoPrijmeni
        /// </summary>
        [DataMember(Name = "jmenoPrijmeni", EmitDefaultValue = true)]
        public string JmenoPrijmeni { get; set; }

        /// <summary>
        /// Gets or Sets TypAngazma
        /// </summary>
        [DataMember(Name = "typAngazma", EmitDefaultValue = true)]
        public string TypAngazma { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new System.Text.StringBuilder();
            sb.Append("class AngazovanaOsobaCeu {\n");
            // A null value prints as an empty value after its label.
            sb.Append("  JmenoPrijmeni: ").Append(JmenoPrijmeni).Append("\n");
            sb.Append("  TypAngazma: ").Append(TypAngazma).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // JmenoPrijmeni holds the whole name in one field. It accepts up to 100 characters
            // inclusive and may be empty.
            if (this.JmenoPrijmeni != null && this.JmenoPrijmeni.Length > 100) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for JmenoPrijmeni, length must be less than 100.", new [] { "JmenoPrijmeni" });
            }

            // TypAngazma, when present, must have 1 to 64 characters. Null skips both checks.
            if (this.TypAngazma != null && this.TypAngazma.Length > 64) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // This check fails only for the empty string.
            if (this.TypAngazma != null && this.TypAngazma.Length < 1) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            yield break;
        }
    }
}
