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
    /// Společný podíl.
    /// </summary>
    [DataContract(Name = "SpolecnyPodilVr")]
    public class SpolecnyPodilVr : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpolecnyPodilVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum zápisu do veřejného rejstříku. (default to 0001-01-01T00:00:00.000Z).</param>
        /// <param name="datumVymazu">Datum výmazu z veřejného rejstříku. (default to 0001-01-01T00:00:00.000Z).</param>
        /// <param name="podilnik">podilnik.</param>
        /// <param name="podil">podil.</param>
        public SpolecnyPodilVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), List<AngazmaOsobaVr> podilnik = default(List<AngazmaOsobaVr>), PodilVr podil = default(PodilVr)) {
            // Omitted dates are stored as DateTime.MinValue, which is a value and is serialized,
            // never null.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            // The co-owner list is assigned by reference; it may be null or empty and nothing
            // checks it holds at least one person.
            this.Podilnik = podilnik;
            // Podil describes the share held jointly by everyone in Podilnik, not one share per
            // person.
            this.Podil = podil;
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
        /// Gets or Sets Podilnik
        /// </summary>
        [DataMember(Name = "podilnik", EmitDefaultValue = true)]
        public List<AngazmaOsobaVr> Podilnik { get; set; }

        /// <summary>
        /// Gets or Sets Podil
        /// </summary>
        [DataMember(Name = "podil", EmitDefaultValue = true)]
        public PodilVr Podil { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append("class SpolecnyPodilVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            // Prints the list's type name rather than its members, and nothing when the list is
            // null.
            sb.Append("  Podilnik: ").Append(Podilnik).Append("\n");
            sb.Append("  Podil: ").Append(Podil).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Each AngazmaOsobaVr in Podilnik is serialized with its own contract.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // No rules: an empty or null Podilnik and a null Podil both pass.
            yield break;
        }
    }

}
