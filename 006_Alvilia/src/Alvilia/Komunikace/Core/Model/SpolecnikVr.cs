using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// Údaje o členovi orgánu, společníkovi.
    /// </summary>
    [DataContract(Name = "SpolecnikVr")]
    public class SpolecnikVr : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpolecnikVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum zápisu do veřejného rejstříku. (default to 0001-01-01T00:00:00.000Z).</param>
        /// <param name="datumVymazu">Datum výmazu z veřejného rejstříku. (default to 0001-01-01T00:00:00.000Z).</param>
        /// <param name="podil">podil.</param>
        /// <param name="osoba">osoba.</param>
        public SpolecnikVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), PodilVr podil = default(PodilVr), AngazmaOsobaVr osoba = default(AngazmaOsobaVr)) {
            // An omitted date becomes DateTime.MinValue and is emitted in JSON, so readers must
            // treat that value as "not set".
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            // Podil and Osoba are kept by reference and may be null; nothing here requires either.
            this.Podil = podil;
            this.Osoba = osoba;
        }

        /// <summary>
        /// Datum zápisu do veřejného rejstříku.
        /// </summary>
        /// <value>Datum zápisu do veřejného rejstříku.</value>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Datum výmazu z veřejného rejstříku.
        /// </summary>
        /// <value>Datum výmazu z veřejného rejstříku.</value>
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Gets or Sets Podil
        /// </summary>
        [DataMember(Name = "podil", EmitDefaultValue = true)]
        public PodilVr Podil { get; set; }

        /// <summary>
        /// Gets or Sets Osoba
        /// </summary>
        [DataMember(Name = "osoba", EmitDefaultValue = true)]
        public AngazmaOsobaVr Osoba { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append("class SpolecnikVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            // Relies on the ToString of PodilVr and AngazmaOsobaVr; a null reference appends only
            // the label.
            sb.Append("  Podil: ").Append(Podil).Append("\n");
            sb.Append("  Osoba: ").Append(Osoba).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Null Podil or Osoba is written as JSON null because EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // This model has no rules of its own and never yields a result; Podil and Osoba are
            // not validated through it.
            yield break;
        }
    }

}
