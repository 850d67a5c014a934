using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// Data contract for a three-line delivery address. Each line is free text, and the lines carry
    /// no structure or order rule beyond their wire names.
    /// </summary>
    [DataContract(Name = "AdresaDorucovaci")]
    public class AdresaDorucovaci : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdresaDorucovaci" /> class.
        /// </summary>
        /// <param name="radekAdresy1">Adresa 1. .</param>
        /// <param name="radekAdresy2">Adresa 2. .</param>
        /// <param name="radekAdresy3">Adresa 3..</param>
        public AdresaDorucovaci(string radekAdresy1 = default, string radekAdresy2 = default, string radekAdresy3 = default) {
            // All three lines default to null. Null lines are still emitted in JSON because
            // EmitDefaultValue is true.
            this.RadekAdresy1 = radekAdresy1;
            this.RadekAdresy2 = radekAdresy2;
            this.RadekAdresy3 = radekAdresy3;
        }

        /// <summary>
        /// Adresa 1.
        /// </summary>
        /// <value>Adresa 1.</value>
        [DataMember(Name = "radekAdresy1", EmitDefaultValue = true)]
        public string RadekAdresy1 { get; set; }

        /// <summary>
        /// Adresa 2.
        /// </summary>
        /// <value>Adresa 2.</value>
        [DataMember(Name = "radekAdresy2", EmitDefaultValue = true)]
        public string RadekAdresy2 { get; set; }

        /// <summary>
        /// Adresa 3.
        /// </summary>
        /// <value>Adresa 3.</value>
        [DataMember(Name = "radekAdresy3", EmitDefaultValue = true)]
        public string RadekAdresy3 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // A null line prints as an empty value after its label, the same as an empty string
            // would.
            var sb = new System.Text.StringBuilder();
            sb.Append("class AdresaDorucovaci {\n");
            sb.Append("  RadekAdresy1: ").Append(RadekAdresy1).Append("\n");
            sb.Append("  RadekAdresy2: ").Append(RadekAdresy2).Append("\n");
            sb.Append("  RadekAdresy3: ").Append(RadekAdresy3).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Output uses the DataMember names radekAdresy1 to radekAdresy3, indented.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // RadekAdresy1 (string) maxLength
            if (this.RadekAdresy1 != null && this.RadekAdresy1.Length > 255) {
                // Each line may be up to 255 characters inclusive. Null or empty lines pass, so an
                // address with all three lines empty validates without error.
                yield return new ValidationResult("Invalid value for RadekAdresy1, length must be less than 255.", new[] { "RadekAdresy1" });
            }

            // RadekAdresy2 (string) maxLength
            if (this.RadekAdresy2 != null && this.RadekAdresy2.Length > 255) {
                yield return new ValidationResult("Invalid value for RadekAdresy2, length must be less than 255.", new[] { "RadekAdresy2" });
            }

            // RadekAdresy3 (string) maxLength
            if (this.RadekAdresy3 != null && this.RadekAdresy3.Length > 255) {
                yield return new ValidationResult("Invalid value for RadekAdresy3, length must be less than 255.", new[] { "RadekAdresy3" });
            }

            // Each line is checked on its own, so up to three results can be produced, in line
            // order.
            yield break;
        }
    }
}
