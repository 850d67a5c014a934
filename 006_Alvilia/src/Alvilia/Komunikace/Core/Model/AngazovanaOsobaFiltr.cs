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
    /// Filtr na angažovanou osobu
    /// </summary>
    [DataContract(Name = "AngazovanaOsobaFiltr")]
    public class AngazovanaOsobaFiltr : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngazovanaOsobaFiltr" /> class.
        /// </summary>
        /// <param name="jmeno">jmeno.</param>
        /// <param name="rodneCislo">rodneCislo.</param>
        /// <param name="prijmeni">prijmeni.</param>
        /// <param name="datumNarozeni">datumNarozeni.</param>
        public AngazovanaOsobaFiltr(string jmeno = default, string rodneCislo = default, string prijmeni = default, DateTime datumNarozeni = default) {
            // Any criterion may be left out. An omitted DatumNarozeni stays DateTime.MinValue and
            // is still serialised.
            this.Jmeno = jmeno;
            this.RodneCislo = rodneCislo;
            this.Prijmeni = prijmeni;
            this.DatumNarozeni = datumNarozeni;
        }
        
        /// <summary>
        /// Gets or Sets Jmeno
        /// </summary>
        [DataMember(Name = "jmeno", EmitDefaultValue = true)]
        public string Jmeno { get; set; }

        /// <summary>
        /// Gets or Sets RodneCislo
        /// </summary>
        [DataMember(Name = "rodneCislo", EmitDefaultValue = true)]
        public string RodneCislo { get; set; }

        /// <summary>
        /// Gets or Sets Prijmeni
        /// </summary>
        [DataMember(Name = "prijmeni", EmitDefaultValue = true)]
        public string Prijmeni { get; set; }

        /// <summary>
        /// Gets or Sets DatumNarozeni
        /// </summary>
        [DataMember(Name = "datumNarozeni", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumNarozeni { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // RodneCislo is printed verbatim here, like every other member.
            var sb = new System.Text.StringBuilder();
            sb.Append("class AngazovanaOsobaFiltr {\n");
            sb.Append("  Jmeno: ").Append(Jmeno).Append("\n");
            sb.Append("  RodneCislo: ").Append(RodneCislo).Append("\n");
            sb.Append("  Prijmeni: ").Append(Prijmeni).Append("\n");
            sb.Append("  DatumNarozeni: ").Append(DatumNarozeni).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Every criterion is written, including nulls and the default date, because
            // EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Jmeno and Prijmeni accept up to 100 characters inclusive. Null and empty values
            // pass.
            if (this.Jmeno != null && this.Jmeno.Length > 100) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Jmeno, length must be less than 100.", new [] { "Jmeno" });
            }

            // A present RodneCislo must have 9 or 10 characters, e.g. 9 and 10 pass while 8 and 11
            // fail. A null value skips both checks.
            if (this.RodneCislo != null && this.RodneCislo.Length > 10) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for RodneCislo, length must be less than 10.", new [] { "RodneCislo" });
            }

            // Together with the check above, this gives a length range of 9 to 10. An empty string
            // fails here.
            if (this.RodneCislo != null && this.RodneCislo.Length < 9) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for RodneCislo, length must be greater than 9.", new [] { "RodneCislo" });
            }

            if (this.Prijmeni != null && this.Prijmeni.Length > 100) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Prijmeni, length must be less than 100.", new [] { "Prijmeni" });
            }

            // Only lengths are checked. The content of RodneCislo and the date are not examined.
            yield break;
        }
    }
}
