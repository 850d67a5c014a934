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
    /// AngazovanaOsobaRzp
    /// </summary>
    [DataContract(Name = "AngazovanaOsobaRzp")]
    public class AngazovanaOsobaRzp : IValidatableObject
    {
            /// <summary>
            /// Every parameter is optional. Omitted dates become DateTime.MinValue and omitted
            /// strings stay null. No checks run until Validate.
            /// </summary>
            public AngazovanaOsobaRzp(string jmeno = default(string), string prijmeni = default(string), string titulPredJmenem = default(string), string titulZaJmenem = default(string), DateTime datumNarozeni = default(DateTime), DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), string statniObcanstvi = default(string), string typAngazma = default(string))
            {
                this.Jmeno = jmeno;
                this.Prijmeni = prijmeni;
                this.TitulPredJmenem = titulPredJmenem;
                this.TitulZaJmenem = titulZaJmenem;
                this.DatumNarozeni = datumNarozeni;
                this.PlatnostOd = platnostOd;
                this.PlatnostDo = platnostDo;
                this.StatniObcanstvi = statniObcanstvi;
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
        /// Gets or Sets PlatnostOd
        /// </summary>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
            [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }
        /// <summary>
        /// Gets or Sets PlatnostDo
        /// </summary>
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
            [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostDo { get; set; }
        /// <summary>
        /// Gets or Sets StatniObcanstvi
        /// </summary>
        [DataMember(Name = "statniObcanstvi", EmitDefaultValue = true)]
        public string StatniObcanstvi { get; set; }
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
            // Null strings show as empty values, and dates use the current culture.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AngazovanaOsobaRzp {\n");
            sb.Append("  Jmeno: ").Append(Jmeno).Append("\n");
            sb.Append("  Prijmeni: ").Append(Prijmeni).Append("\n");
            sb.Append("  TitulPredJmenem: ").Append(TitulPredJmenem).Append("\n");
            sb.Append("  TitulZaJmenem: ").Append(TitulZaJmenem).Append("\n");
            sb.Append("  DatumNarozeni: ").Append(DatumNarozeni).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  StatniObcanstvi: ").Append(StatniObcanstvi).Append("\n");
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
            // Keys are taken from the DataMember names. Nulls and MinValue dates are emitted, and
            // dates go through OpenAPIDateConverter.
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
                // Null always passes. Lengths are inclusive: 100 passes, 101 fails.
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

            // StatniObcanstvi (string) maxLength
            if (this.StatniObcanstvi != null && this.StatniObcanstvi.Length > 3)
            {
                // With the next check, a non-null StatniObcanstvi must be exactly 3 characters.
                // Unlike PravniForma, its content is not checked against any pattern. "AB" fails
                // the minimum and "ABCD" fails the maximum, never both.
                yield return new ValidationResult("Invalid value for StatniObcanstvi, length must be less than 3.", new [] { "StatniObcanstvi" });
            }

            // StatniObcanstvi (string) minLength
            if (this.StatniObcanstvi != null && this.StatniObcanstvi.Length < 3)
            {
                yield return new ValidationResult("Invalid value for StatniObcanstvi, length must be greater than 3.", new [] { "StatniObcanstvi" });
            }

            // TypAngazma (string) maxLength
            if (this.TypAngazma != null && this.TypAngazma.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // TypAngazma (string) minLength
            if (this.TypAngazma != null && this.TypAngazma.Length < 1)
            {
                // Fires only for "", since null is skipped.
                yield return new ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // No results means valid. Evaluation is lazy.
            yield break;
        }
    }

}
