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
    /// Adresa včetně data zápisu a data výmazu
    /// </summary>
    [DataContract(Name = "AdresaVr")]
    public class AdresaVr : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdresaVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">datumZapisu.</param>
        /// <param name="datumVymazu">datumVymazu.</param>
        /// <param name="adresa">adresa.</param>
        /// <param name="typAdresy">typAdresy.</param>
        public AdresaVr(DateTime datumZapisu = default, DateTime datumVymazu = default, Adresa adresa = default, string typAdresy = default) {
            // Every parameter is optional. An omitted date keeps DateTime.MinValue, so an unset
            // date looks the same as one that was given as that value.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            this.Adresa = adresa;
            this.TypAdresy = typAdresy;
        }
        
        /// <summary>
        /// Gets or Sets DatumZapisu
        /// </summary>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Gets or Sets DatumVymazu
        /// </summary>
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Gets or Sets Adresa
        /// </summary>
        [DataMember(Name = "adresa", EmitDefaultValue = true)]
        public Adresa Adresa { get; set; }

        /// <summary>
        /// Gets or Sets TypAdresy
        /// </summary>
        [DataMember(Name = "typAdresy", EmitDefaultValue = true)]
        public string TypAdresy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // A null Adresa or TypAdresy appends nothing, so it prints as an empty value after the
            // label. A nested Adresa is printed through its own ToString.
            var sb = new System.Text.StringBuilder();
            sb.Append("class AdresaVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  Adresa: ").Append(Adresa).Append("\n");
            sb.Append("  TypAdresy: ").Append(TypAdresy).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // The output is indented JSON. Because EmitDefaultValue is true, null members are
            // still written out.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Null skips both length checks, so a missing TypAdresy passes. A length of up to 64
            // is accepted, e.g. 64 characters passes and 65 fails.
            if (this.TypAdresy != null && this.TypAdresy.Length > 64) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAdresy, length must be less than 64.", new [] { "TypAdresy" });
            }

            // This check can only fail for the empty string. Any non-null TypAdresy of at least
            // one character passes.
            if (this.TypAdresy != null && this.TypAdresy.Length < 1) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAdresy, length must be greater than 1.", new [] { "TypAdresy" });
            }

            // The method is an iterator, so the checks run only when the caller enumerates the
            // results. Each failed rule yields its own result.
            yield break;
        }
    }
}
