using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// AngazovanaOsobaRs
    /// </summary>
    [DataContract(Name = "AngazovanaOsobaRs")]
    public class AngazovanaOsobaRs : IValidatableObject
    {
            /// <summary>
            /// This type has no validity dates: only the name, titles, birth date and role type. An
            /// omitted birth date becomes DateTime.MinValue, and omitted strings stay null.
            /// </summary>
            public AngazovanaOsobaRs(string jmeno = default(string), string prijmeni = default(string), string titulPredJmenem = default(string), string titulZaJmenem = default(string), DateTime datumNarozeni = default(DateTime), string typAngazma = default(string))
            {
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
        /// U existujících záznamů může být bez data narození, není povinné.
        /// </summary>
        /// <value>U existujících záznamů může být bez data narození, není povinné.</value>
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
        public override string ToString()
        {
            // Null strings print as empty values. The birth date is formatted with the current
            // culture.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AngazovanaOsobaRs {\n");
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
        public virtual string ToJson()
        {
            // Keys follow the DataMember names, and null or MinValue values are still written.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Jmeno (string) maxLength
            if (this.Jmeno != null && this.Jmeno.Length > 100)
            {
                // Null always passes. A length of 100 passes, 101 fails. Each failure yields a
                // separate result naming the property.
                yield return new ValidationResult("Invalid value for Jmeno, length must be less than 100.", new [] { "Jmeno" });
            }

            // Prijmeni (string) maxLength
            if (this.Prijmeni != null && this.Prijmeni.Length > 100)
            {
                yield return new ValidationResult("Invalid value for Prijmeni, length must be less than 100.", new [] { "Prijmeni" });
            }

            // TitulPredJmenem (string) maxLength
            if (this.TitulPredJmenem != null && this.TitulPredJmenem.Length > 32)
            {
                yield return new ValidationResult("Invalid value for TitulPredJmenem, length must be less than 32.", new [] { "TitulPredJmenem" });
            }

            // TitulZaJmenem (string) maxLength
            if (this.TitulZaJmenem != null && this.TitulZaJmenem.Length > 32)
            {
                yield return new ValidationResult("Invalid value for TitulZaJmenem, length must be less than 32.", new [] { "TitulZaJmenem" });
            }

            // TypAngazma (string) maxLength
            if (this.TypAngazma != null && this.TypAngazma.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // TypAngazma (string) minLength
            if (this.TypAngazma != null && this.TypAngazma.Length < 1)
            {
                // Only the empty string triggers this, because null is skipped.
                yield return new ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // An empty result sequence means every rule passed.
            yield break;
        }
    }

}
