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
    /// Spisová značka vedená u rejstříkového soudu. Udává odkaz do spisovny, kde jsou uloženy soudní spisy.
    /// </summary>
    [DataContract(Name = "SpisovaZnackaVr")]
    public class SpisovaZnackaVr : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpisovaZnackaVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum zápisu do veřejného rejstříku. (default to 0001-01-01T00:00:00.000Z).</param>
        /// <param name="datumVymazu">Datum výmazu z veřejného rejstříku. (default to 0001-01-01T00:00:00.000Z).</param>
        /// <param name="soud">Kód rejstříkového soudu..</param>
        /// <param name="oddil">Označení oddílu rejstříku..</param>
        /// <param name="vlozka">Číslo vložky rejstříku..</param>
        public SpisovaZnackaVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), string soud = default(string), string oddil = default(string), int vlozka = default(int)) {
            // Dates are value types, so an omitted date stays DateTime.MinValue rather than null,
            // and is still serialized because EmitDefaultValue is true.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            // Soud and Oddil are stored as given, including null or over-long values; length
            // limits are only reported by Validate, never enforced here.
            this.Soud = soud;
            this.Oddil = oddil;
            // Vlozka defaults to 0, which cannot be told apart from an explicit 0 once serialized.
            this.Vlozka = vlozka;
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
        /// Kód rejstříkového soudu.
        /// </summary>
        /// <value>Kód rejstříkového soudu.</value>
        [DataMember(Name = "soud", EmitDefaultValue = true)]
        public string Soud { get; set; }

        /// <summary>
        /// Označení oddílu rejstříku.
        /// </summary>
        /// <value>Označení oddílu rejstříku.</value>
        [DataMember(Name = "oddil", EmitDefaultValue = true)]
        public string Oddil { get; set; }

        /// <summary>
        /// Číslo vložky rejstříku.
        /// </summary>
        /// <value>Číslo vložky rejstříku.</value>
        [DataMember(Name = "vlozka", EmitDefaultValue = true)]
        public int Vlozka { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append("class SpisovaZnackaVr {\n");
            // DateTime is appended with the current culture's format, so this text differs between
            // machines and is not meant for parsing.
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  Soud: ").Append(Soud).Append("\n");
            sb.Append("  Oddil: ").Append(Oddil).Append("\n");
            sb.Append("  Vlozka: ").Append(Vlozka).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Virtual so a derived model can change its JSON; the date properties go through
            // OpenAPIDateConverter rather than the serializer's default date format.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Soud (string) maxLength
            if (this.Soud != null && this.Soud.Length > 15) {
                // The check rejects only lengths above 15, so exactly 15 characters passes despite
                // the "less than" wording; null is skipped and never reported.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Soud, length must be less than 15.", new[] { "Soud" });
            }

            // Oddil (string) maxLength
            if (this.Oddil != null && this.Oddil.Length > 20) {
                // Same inclusive rule: 20 characters passes, 21 fails. Both checks run, so one
                // call can yield two results.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Oddil, length must be less than 20.", new[] { "Oddil" });
            }

            // No rule touches the dates or Vlozka, so a zero, negative or default value passes
            // validation.
            yield break;
        }
    }

}
