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
    /// Angažovaná osoba s nechráněnými udaji
    /// </summary>
    [DataContract(Name = "AngazovanaOsoba")]
    public class AngazovanaOsoba : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngazovanaOsoba" /> class.
        /// </summary>
        /// <param name="jmeno">jmeno.</param>
        /// <param name="prijmeni">prijmeni.</param>
        /// <param name="titulPredJmenem">titulPredJmenem.</param>
        /// <param name="titulZaJmenem">titulZaJmenem.</param>
        /// <param name="datumNarozeni">datumNarozeni.</param>
        public AngazovanaOsoba(string jmeno = default, string prijmeni = default, string titulPredJmenem = default, string titulZaJmenem = default, DateTime datumNarozeni = default) {
            // All members are optional. An omitted DatumNarozeni stays DateTime.MinValue rather
            // than null.
            this.Jmeno = jmeno;
            this.Prijmeni = prijmeni;
            this.TitulPredJmenem = titulPredJmenem;
            this.TitulZaJmenem = titulZaJmenem;
            this.DatumNarozeni = datumNarozeni;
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
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // Null name or title parts print as empty values. The date prints through DateTime's
            // own formatting, which depends on the current culture.
            var sb = new System.Text.StringBuilder();
            sb.Append("class AngazovanaOsoba {\n");
            sb.Append("  Jmeno: ").Append(Jmeno).Append("\n");
            sb.Append("  Prijmeni: ").Append(Prijmeni).Append("\n");
            sb.Append("  TitulPredJmenem: ").Append(TitulPredJmenem).Append("\n");
            sb.Append("  TitulZaJmenem: ").Append(TitulZaJmenem).Append("\n");
            sb.Append("  DatumNarozeni: ").Append(DatumNarozeni).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // DatumNarozeni is written through OpenAPIDateConverter. An unset date is still
            // written because EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Names allow up to 100 characters inclusive, e.g. 100 passes and 101 fails. Null and
            // empty names both pass.
            if (this.Jmeno != null && this.Jmeno.Length > 100) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Jmeno, length must be less than 100.", new [] { "Jmeno" });
            }

            if (this.Prijmeni != null && this.Prijmeni.Length > 100) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Prijmeni, length must be less than 100.", new [] { "Prijmeni" });
            }

            // Titles allow up to 32 characters inclusive. Null and empty titles both pass.
            if (this.TitulPredJmenem != null && this.TitulPredJmenem.Length > 32) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TitulPredJmenem, length must be less than 32.", new [] { "TitulPredJmenem" });
            }

            if (this.TitulZaJmenem != null && this.TitulZaJmenem.Length > 32) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TitulZaJmenem, length must be less than 32.", new [] { "TitulZaJmenem" });
            }

            // Each failed rule yields a separate result, so several can come back together.
            // DatumNarozeni is not checked.
            yield break;
        }
    }
}
