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
    /// Angažmá osoby obsahující fyzickou osobu s nechráněnými udaji
    /// </summary>
    [DataContract(Name = "AngazmaFyzickaOsobaVr")]
    public class AngazmaFyzickaOsobaVr : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngazmaFyzickaOsobaVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">datumZapisu.</param>
        /// <param name="datumVymazu">datumVymazu.</param>
        /// <param name="clenstvi">clenstvi.</param>
        /// <param name="fyzickaOsoba">fyzickaOsoba.</param>
        /// <param name="nazevAngazma">nazevAngazma.</param>
        /// <param name="typAngazma">typAngazma.</param>
        public AngazmaFyzickaOsobaVr(DateTime datumZapisu = default, DateTime datumVymazu = default, AngazmaClenstviVr clenstvi = default, FyzickaOsobaVr fyzickaOsoba = default, string nazevAngazma = default, string typAngazma = default) {
            // All parameters are optional. Dates left out stay DateTime.MinValue, and the nested
            // objects stay null.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            this.Clenstvi = clenstvi;
            this.FyzickaOsoba = fyzickaOsoba;
            this.NazevAngazma = nazevAngazma;
            this.TypAngazma = typAngazma;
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
        /// Gets or Sets Clenstvi
        /// </summary>
        [DataMember(Name = "clenstvi", EmitDefaultValue = true)]
        public AngazmaClenstviVr Clenstvi { get; set; }

        /// <summary>
        /// Gets or Sets FyzickaOsoba
        /// </summary>
        [DataMember(Name = "fyzickaOsoba", EmitDefaultValue = true)]
        public FyzickaOsobaVr FyzickaOsoba { get; set; }

        /// <summary>
        /// Gets or Sets NazevAngazma
        /// </summary>
        [DataMember(Name = "nazevAngazma", EmitDefaultValue = true)]
        public string NazevAngazma { get; set; }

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
            // Nested Clenstvi and FyzickaOsoba are expanded through their own ToString. Their
            // multi-line text is embedded after the label without extra indentation.
            var sb = new System.Text.StringBuilder();
            sb.Append("class AngazmaFyzickaOsobaVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  Clenstvi: ").Append(Clenstvi).Append("\n");
            sb.Append("  FyzickaOsoba: ").Append(FyzickaOsoba).Append("\n");
            sb.Append("  NazevAngazma: ").Append(NazevAngazma).Append("\n");
            sb.Append("  TypAngazma: ").Append(TypAngazma).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Null nested objects are written as null rather than omitted, because
            // EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // A null NazevAngazma passes. Up to 255 characters is accepted, e.g. 255 passes and
            // 256 fails. There is no lower bound, so an empty name is allowed.
            if (this.NazevAngazma != null && this.NazevAngazma.Length > 255) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevAngazma, length must be less than 255.", new [] { "NazevAngazma" });
            }

            // TypAngazma is bounded at 64 characters inclusive. A null value skips both of its
            // checks.
            if (this.TypAngazma != null && this.TypAngazma.Length > 64) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // Only the empty string fails this check. Unlike NazevAngazma, TypAngazma may not be
            // empty when it is present.
            if (this.TypAngazma != null && this.TypAngazma.Length < 1) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // Results are produced lazily and one per failed rule. Nested Clenstvi and
            // FyzickaOsoba are not validated here.
            yield break;
        }
    }
}
