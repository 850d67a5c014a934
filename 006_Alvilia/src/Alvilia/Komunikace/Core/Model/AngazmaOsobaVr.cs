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
    /// Angažmá osoby
    /// </summary>
    [DataContract(Name = "AngazmaOsobaVr")]
    public class AngazmaOsobaVr : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngazmaOsobaVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">datumZapisu.</param>
        /// <param name="datumVymazu">datumVymazu.</param>
        /// <param name="skrytyUdaj">skrytyUdaj.</param>
        /// <param name="typAngazma">typAngazma.</param>
        /// <param name="clenstvi">clenstvi.</param>
        /// <param name="nazevAngazma">nazevAngazma.</param>
        /// <param name="pravnickaOsoba">pravnickaOsoba.</param>
        /// <param name="fyzickaOsoba">fyzickaOsoba.</param>
        public AngazmaOsobaVr(DateTime datumZapisu = default, DateTime datumVymazu = default, ObecnyTextVr skrytyUdaj = default, string typAngazma = default, AngazmaClenstviVr clenstvi = default, string nazevAngazma = default, PravnickaOsobaVr pravnickaOsoba = default, FyzickaOsobaVr fyzickaOsoba = default) {
            // PravnickaOsoba and FyzickaOsoba are independent members. Nothing here requires
            // exactly one of them, so both or neither may be set.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            this.SkrytyUdaj = skrytyUdaj;
            this.TypAngazma = typAngazma;
            this.Clenstvi = clenstvi;
            this.NazevAngazma = nazevAngazma;
            this.PravnickaOsoba = pravnickaOsoba;
            this.FyzickaOsoba = fyzickaOsoba;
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
        /// Gets or Sets SkrytyUdaj
        /// </summary>
        [DataMember(Name = "skrytyUdaj", EmitDefaultValue = true)]
        public ObecnyTextVr SkrytyUdaj { get; set; }

        /// <summary>
        /// Gets or Sets TypAngazma
        /// </summary>
        [DataMember(Name = "typAngazma", EmitDefaultValue = true)]
        public string TypAngazma { get; set; }

        /// <summary>
        /// Gets or Sets Clenstvi
        /// </summary>
        [DataMember(Name = "clenstvi", EmitDefaultValue = true)]
        public AngazmaClenstviVr Clenstvi { get; set; }

        /// <summary>
        /// Gets or Sets NazevAngazma
        /// </summary>
        [DataMember(Name = "nazevAngazma", EmitDefaultValue = true)]
        public string NazevAngazma { get; set; }

        /// <summary>
        /// Gets or Sets PravnickaOsoba
        /// </summary>
        [DataMember(Name = "pravnickaOsoba", EmitDefaultValue = true)]
        public PravnickaOsobaVr PravnickaOsoba { get; set; }

        /// <summary>
        /// Gets or Sets FyzickaOsoba
        /// </summary>
        [DataMember(Name = "fyzickaOsoba", EmitDefaultValue = true)]
        public FyzickaOsobaVr FyzickaOsoba { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // Each nested object is printed through its own ToString. A null one prints as an
            // empty value after its label.
            var sb = new System.Text.StringBuilder();
            sb.Append("class AngazmaOsobaVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  SkrytyUdaj: ").Append(SkrytyUdaj).Append("\n");
            sb.Append("  TypAngazma: ").Append(TypAngazma).Append("\n");
            sb.Append("  Clenstvi: ").Append(Clenstvi).Append("\n");
            sb.Append("  NazevAngazma: ").Append(NazevAngazma).Append("\n");
            sb.Append("  PravnickaOsoba: ").Append(PravnickaOsoba).Append("\n");
            sb.Append("  FyzickaOsoba: ").Append(FyzickaOsoba).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Both person members are always written. A null one is serialised as null because
            // EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // TypAngazma may be null. If it is present, it must have 1 to 64 characters, e.g. 64
            // passes and 65 fails.
            if (this.TypAngazma != null && this.TypAngazma.Length > 64) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // This check fails only for the empty string.
            if (this.TypAngazma != null && this.TypAngazma.Length < 1) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // NazevAngazma may be empty or null. Its upper limit is 255 characters inclusive.
            if (this.NazevAngazma != null && this.NazevAngazma.Length > 255) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevAngazma, length must be less than 255.", new [] { "NazevAngazma" });
            }

            // Nested SkrytyUdaj, Clenstvi and the person objects are not checked by this method.
            // The checks also run only when the results are enumerated.
            yield break;
        }
    }
}
