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
    /// Angažovaná osoba v NRPZS
    /// </summary>
    [DataContract(Name = "AngazovanaOsobaNrpzs")]
    public class AngazovanaOsobaNrpzs : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngazovanaOsobaNrpzs" /> class.
        /// </summary>
        /// <param name="jmeno">jmeno.</param>
        /// <param name="prijmeni">prijmeni.</param>
        /// <param name="titulPredJmenem">titulPredJmenem.</param>
        /// <param name="titulZaJmenem">titulZaJmenem.</param>
        /// <param name="datumNarozeni">datumNarozeni.</param>
        /// <param name="typAngazma">typAngazma.</param>
        public AngazovanaOsobaNrpzs(string jmeno = default, string prijmeni = default, string titulPredJmenem = default, string titulZaJmenem = default, DateTime datumNarozeni = default, string typAngazma = default) {
            // All members are optional. An omitted date stays DateTime.MinValue, and the text
            // members stay null.
            this.Jmeno = jmeno;
            this.Prijmeni = prijmeni;
            this.TitulPredJmenem = titulPredJmenem;
            this.TitulZaJmenem = titulZaJmenem;
            this.DatumNarozeni = datumNarozeni;
            this.TypAngazma = typAngazma;
        }
        
        /// <summary>
        /// Gets or Sets Jmeno
        /// </summary>
        [DataMember(Name = "jmeno", EmitDefaultValue = true)]
        public string Jmeno { get; set; }

        /// <summary>
        /// Gets or Sets Prijmeni
        /// </summary>
        [DataMember(Name = "prijmeni", EmitDefaultValue = true)]
        public string Prijmeni { get; set; }

        /// <summary>
        /// Gets or Sets TitulPredJmenem
        /// </summary>
        [DataMember(Name = "titulPredJmenem", EmitDefaultValue = true)]
        public string TitulPredJmenem { get; set; }

        /// <summary>
        /// Gets or Sets TitulZaJmenem
        /// </summary>
        [DataMember(Name = "titulZaJmenem", EmitDefaultValue = true)]
        public string TitulZaJmenem { get; set; }

        /// <summary>
        /// Gets or Sets DatumNarozeni
        /// </summary>
        [DataMember(Name = "datumNarozeni", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumNarozeni { get; set; }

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
            // Null members print as empty values after their labels.
            var sb = new System.Text.StringBuilder();
            sb.Append("class AngazovanaOsobaNrpzs {\n");
            sb.Append("  Jmeno: ").Append(Jmeno).Append("\n");
            sb.Append("  Prijmeni: ").Append(Prijmeni).Append("\n");
            sb.Append("  TitulPredJmenem: ").Append(TitulPredJmenem).Append("\n");
            sb.Append("  TitulZaJmenem: ").Append(TitulZaJmenem).Append("\n");
            sb.Append("  DatumNarozeni: ").Append(DatumNarozeni).Append("\n");
            sb.Append("  TypAngazma: ").Append(TypAngazma).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Every member is written, including nulls and the default date.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Names accept up to 100 characters inclusive. Null and empty values pass.
            if (this.Jmeno != null && this.Jmeno.Length > 100) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Jmeno, length must be less than 100.", new [] { "Jmeno" });
            }

            if (this.Prijmeni != null && this.Prijmeni.Length > 100) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Prijmeni, length must be less than 100.", new [] { "Prijmeni" });
            }

            // Titles accept up to 32 characters inclusive. Null and empty values pass.
            if (this.TitulPredJmenem != null && this.TitulPredJmenem.Length > 32) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TitulPredJmenem, length must be less than 32.", new [] { "TitulPredJmenem" });
            }

            if (this.TitulZaJmenem != null && this.TitulZaJmenem.Length > 32) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TitulZaJmenem, length must be less than 32.", new [] { "TitulZaJmenem" });
            }

            // TypAngazma, when present, must have 1 to 64 characters, e.g. 64 passes and 65 fails.
            if (this.TypAngazma != null && this.TypAngazma.Length > 64) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // This check fails only for the empty string. Null skips it.
            if (this.TypAngazma != null && this.TypAngazma.Length < 1) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // Results are produced lazily, one per failed rule. DatumNarozeni is not validated.
            yield break;
        }
    }
}
