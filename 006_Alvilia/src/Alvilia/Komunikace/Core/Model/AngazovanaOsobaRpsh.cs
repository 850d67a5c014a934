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
    /// AngazovanaOsobaRpsh
    /// </summary>
    [DataContract(Name = "AngazovanaOsobaRpsh")]
    public class AngazovanaOsobaRpsh : IValidatableObject
    {
            /// <summary>
            /// Every parameter is optional. Omitted strings stay null and omitted dates become
            /// DateTime.MinValue. Adresa is stored as the given reference, with no check at
            /// construction.
            /// </summary>
            public AngazovanaOsobaRpsh(string jmeno = default(string), string prijmeni = default(string), string titulPredJmenem = default(string), string titulZaJmenem = default(string), DateTime datumNarozeni = default(DateTime), string funkce = default(string), DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), Adresa adresa = default(Adresa), string kod = default(string), string typAngazma = default(string))
            {
                this.Jmeno = jmeno;
                this.Prijmeni = prijmeni;
                this.TitulPredJmenem = titulPredJmenem;
                this.TitulZaJmenem = titulZaJmenem;
                this.DatumNarozeni = datumNarozeni;
                this.Funkce = funkce;
                this.PlatnostOd = platnostOd;
                this.PlatnostDo = platnostDo;
                this.Adresa = adresa;
                this.Kod = kod;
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
        /// Gets or Sets Funkce
        /// </summary>
        [DataMember(Name = "funkce", EmitDefaultValue = true)]
        public string Funkce { get; set; }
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
        /// Gets or Sets Adresa
        /// </summary>
        [DataMember(Name = "adresa", EmitDefaultValue = true)]
        public Adresa Adresa { get; set; }
        /// <summary>
        /// číslo původního profilu, se kterým má být záznam spárovaný
        /// </summary>
        /// <value>číslo původního profilu, se kterým má být záznam spárovaný</value>
        [DataMember(Name = "kod", EmitDefaultValue = true)]
        public string Kod { get; set; }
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
            // Adresa is appended through its own ToString, and a null Adresa prints nothing.
            // Missing strings print as empty values, and dates use the current culture.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AngazovanaOsobaRpsh {\n");
            sb.Append("  Jmeno: ").Append(Jmeno).Append("\n");
            sb.Append("  Prijmeni: ").Append(Prijmeni).Append("\n");
            sb.Append("  TitulPredJmenem: ").Append(TitulPredJmenem).Append("\n");
            sb.Append("  TitulZaJmenem: ").Append(TitulZaJmenem).Append("\n");
            sb.Append("  DatumNarozeni: ").Append(DatumNarozeni).Append("\n");
            sb.Append("  Funkce: ").Append(Funkce).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  Adresa: ").Append(Adresa).Append("\n");
            sb.Append("  Kod: ").Append(Kod).Append("\n");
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
            // Serialised with the DataMember names in camelCase. Nulls and MinValue dates are
            // emitted. Adresa is serialised as a nested object, or null.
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
                // Null values are never rejected. Limits are inclusive: a length of 100 passes,
                // 101 fails. Adresa and the dates have no checks here.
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

            // Funkce (string) maxLength
            if (this.Funkce != null && this.Funkce.Length > 120)
            {
                // Funkce allows up to 120 characters, more than the other text fields.
                yield return new ValidationResult("Invalid value for Funkce, length must be less than 120.", new [] { "Funkce" });
            }

            // Kod (string) maxLength
            if (this.Kod != null && this.Kod.Length > 10)
            {
                // Kod accepts up to 10 characters. Its content is not checked for any format.
                yield return new ValidationResult("Invalid value for Kod, length must be less than 10.", new [] { "Kod" });
            }

            // TypAngazma (string) maxLength
            if (this.TypAngazma != null && this.TypAngazma.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // TypAngazma (string) minLength
            if (this.TypAngazma != null && this.TypAngazma.Length < 1)
            {
                // Reached only for "", since null is skipped.
                yield return new ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // No results means valid. Checks run lazily as the caller enumerates.
            yield break;
        }
    }

}
