#nullable enable
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using G = Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// Zakladni informace o angazovane osobe ze SZR.
    /// </summary>
    [DataContract(Name = "AngazovanaOsobaSzrZaklad")]
    public class AngazovanaOsobaSzrZaklad : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngazovanaOsobaSzrZaklad" /> class.
        /// </summary>
        /// <param name="jmeno">jmeno.</param>
        /// <param name="prijmeni">prijmeni.</param>
        /// <param name="titulPredJmenem">titulPredJmenem.</param>
        /// <param name="titulZaJmenem">titulZaJmenem.</param>
        /// <param name="datumNarozeni">datumNarozeni.</param>
        /// <param name="typAngazma">typAngazma.</param>
        public AngazovanaOsobaSzrZaklad(string? jmeno = default, string? prijmeni = default, string? titulPredJmenem = default, string? titulZaJmenem = default, DateTime datumNarozeni = default, string? typAngazma = default) {
            // The constructor only copies its arguments and checks nothing. Limits are enforced
            // only when a caller runs the IValidatableObject.Validate method, so an instance built
            // here can hold over-long strings until then.
            this.Jmeno = jmeno;
            this.Prijmeni = prijmeni;
            this.TitulPredJmenem = titulPredJmenem;
            this.TitulZaJmenem = titulZaJmenem;
            // DatumNarozeni is a non-nullable DateTime. When the argument is left out it becomes
            // default(DateTime), which is midnight, 1 January of year 1, and is not null. Nothing
            // below can tell a missing birth date from a real one.
            this.DatumNarozeni = datumNarozeni;
            this.TypAngazma = typAngazma;
        }
        
        /// <summary>
        /// Gets or Sets Jmeno
        /// </summary>
        [DataMember(Name = "jmeno", EmitDefaultValue = true)]
        public string? Jmeno { get; set; }
        
        /// <summary>
        /// Gets or Sets Prijmeni
        /// </summary>
        [DataMember(Name = "prijmeni", EmitDefaultValue = true)]
        public string? Prijmeni { get; set; }
        
        /// <summary>
        /// Gets or Sets TitulPredJmenem
        /// </summary>
        [DataMember(Name = "titulPredJmenem", EmitDefaultValue = true)]
        public string? TitulPredJmenem { get; set; }
        
        /// <summary>
        /// Gets or Sets TitulZaJmenem
        /// </summary>
        [DataMember(Name = "titulZaJmenem", EmitDefaultValue = true)]
        public string? TitulZaJmenem { get; set; }
        
        /// <summary>
        /// Gets or Sets DatumNarozeni
        /// </summary>
        [DataMember(Name = "datumNarozeni", EmitDefaultValue = true)]
        [Newtonsoft.Json.JsonConverter(typeof(G.OpenAPIDateConverter))]
        public DateTime DatumNarozeni { get; set; }
        
        /// <summary>
        /// Gets or Sets TypAngazma
        /// </summary>
        [DataMember(Name = "typAngazma", EmitDefaultValue = true)]
        public string? TypAngazma { get; set; }
    
 
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // Each field goes on its own line after two spaces of indent. A null string field
            // appends nothing, so it prints as an empty value after the colon.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AngazovanaOsobaSzrZaklad {\n");
            sb.Append("  Jmeno: ").Append(Jmeno).Append("\n");
            sb.Append("  Prijmeni: ").Append(Prijmeni).Append("\n");
            sb.Append("  TitulPredJmenem: ").Append(TitulPredJmenem).Append("\n");
            sb.Append("  TitulZaJmenem: ").Append(TitulZaJmenem).Append("\n");
            // The DateTime is appended through its default ToString, so the text follows the
            // current culture. A default date prints as the year-1 value rather than as blank.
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
            // Serialization goes through Newtonsoft.Json, not System.Text.Json. That is why the
            // Newtonsoft JsonConverter attribute on DatumNarozeni applies here. Output is
            // indented, and null strings are written per the serializer's default settings.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // A null value skips every length check in this method, so null always passes
            // validation. An empty string passes every check except the TypAngazma minimum. Jmeno
            // may be 100 characters long; 101 is the first length rejected.
            if (this.Jmeno != null && this.Jmeno.Length > 100) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Jmeno, length must be less than 100.", new [] { "Jmeno" });
            }

            // Prijmeni (string) maxLength
            if (this.Prijmeni != null && this.Prijmeni.Length > 100) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Prijmeni, length must be less than 100.", new [] { "Prijmeni" });
            }

            // TitulPredJmenem (string) maxLength
            if (this.TitulPredJmenem != null && this.TitulPredJmenem.Length > 32) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TitulPredJmenem, length must be less than 32.", new [] { "TitulPredJmenem" });
            }

            // TitulZaJmenem (string) maxLength
            if (this.TitulZaJmenem != null && this.TitulZaJmenem.Length > 32) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TitulZaJmenem, length must be less than 32.", new [] { "TitulZaJmenem" });
            }

            // TypAngazma (string) maxLength
            if (this.TypAngazma != null && this.TypAngazma.Length > 64) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // TypAngazma (string) minLength
            if (this.TypAngazma != null && this.TypAngazma.Length < 1) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // Reaching this point with nothing yielded means the object is valid. The caller
            // receives an empty sequence, not null.
            yield break;
        }
    }

}
