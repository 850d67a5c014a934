using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// FyzickaOsobaVr
    /// </summary>
    [DataContract(Name = "FyzickaOsobaVr")]
    public class FyzickaOsobaVr : IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="FyzickaOsobaVr" /> class.
        /// </summary>
        /// <param name="textOsoba">Slovní vyjádření údaje o bydlišti při vzniku údaje (povinný).</param>
        /// <param name="textOsobaOd">Slovní vyjádření datumu vzniku údaje.</param>
        /// <param name="adresa">adresa.</param>
        /// <param name="textOsobaDo">Slovní vyjádření datumu skončení údaje.</param>
        /// <param name="bydliste">bydliste.</param>
        /// <param name="datumNarozeni">Datum narození při vzniku údaje (povinný).</param>
        /// <param name="jmeno">Jméno při vzniku údaje (povinný).</param>
        /// <param name="prijmeni">Příjmení při vzniku údaje (povinný).</param>
        /// <param name="statniObcanstvi">Kód státu občanství (povinný). Zde bude vždy hodnota CZE (Česká republika)..</param>
        /// <param name="titulPredJmenem">Akademické a vědecké tituly před jménem.</param>
        /// <param name="titulZaJmenem">Akademické a vědecké tituly za jménem.</param>
        public FyzickaOsobaVr(string? textOsoba = default, DateTime textOsobaOd = default, Adresa? adresa = default, DateTime textOsobaDo = default, Adresa? bydliste = default, DateTime datumNarozeni = default, string? jmeno = default, string? prijmeni = default, string? statniObcanstvi = default, string? titulPredJmenem = default, string? titulZaJmenem = default)
        {
            // Dates default to DateTime.MinValue, so a record without a birth date still
            // constructs and validates.
            TextOsoba = textOsoba;
            TextOsobaOd = textOsobaOd;
            // this. is needed because the property Adresa shares its name with its type.
            this.Adresa = adresa;
            TextOsobaDo = textOsobaDo;
            Bydliste = bydliste;
            DatumNarozeni = datumNarozeni;
            Jmeno = jmeno;
            Prijmeni = prijmeni;
            StatniObcanstvi = statniObcanstvi;
            TitulPredJmenem = titulPredJmenem;
            TitulZaJmenem = titulZaJmenem;
        }

        /// <summary>
        /// Slovní vyjádření údaje o bydlišti při vzniku údaje (povinný)
        /// </summary>
        /// <value>Slovní vyjádření údaje o bydlišti při vzniku údaje (povinný)</value>
        [DataMember(Name = "textOsoba", EmitDefaultValue = true)]
        public string?TextOsoba { get; set; }

        /// <summary>
        /// Slovní vyjádření datumu vzniku údaje
        /// </summary>
        /// <value>Slovní vyjádření datumu vzniku údaje</value>
        [DataMember(Name = "textOsobaOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime TextOsobaOd { get; set; }

        /// <summary>
        /// Gets or Sets Adresa
        /// </summary>
        [DataMember(Name = "adresa", EmitDefaultValue = true)]
        public Adresa? Adresa { get; set; }

        /// <summary>
        /// Slovní vyjádření datumu skončení údaje
        /// </summary>
        /// <value>Slovní vyjádření datumu skončení údaje</value>
        [DataMember(Name = "textOsobaDo", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime TextOsobaDo { get; set; }

        /// <summary>
        /// Gets or Sets Bydliste
        /// </summary>
        [DataMember(Name = "bydliste", EmitDefaultValue = true)]
        public Adresa? Bydliste { get; set; }

        /// <summary>
        /// Datum narození při vzniku údaje (povinný)
        /// </summary>
        /// <value>Datum narození při vzniku údaje (povinný)</value>
        [DataMember(Name = "datumNarozeni", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumNarozeni { get; set; }

        /// <summary>
        /// Jméno při vzniku údaje (povinný)
        /// </summary>
        /// <value>Jméno při vzniku údaje (povinný)</value>
        [DataMember(Name = "jmeno", EmitDefaultValue = true)]
        public string?Jmeno { get; set; }

        /// <summary>
        /// Příjmení při vzniku údaje (povinný)
        /// </summary>
        /// <value>Příjmení při vzniku údaje (povinný)</value>
        [DataMember(Name = "prijmeni", EmitDefaultValue = true)]
        public string?Prijmeni { get; set; }

        /// <summary>
        /// Kód státu občanství (povinný). Zde bude vždy hodnota CZE (Česká republika).
        /// </summary>
        /// <value>Kód státu občanství (povinný). Zde bude vždy hodnota CZE (Česká republika).</value>
        [DataMember(Name = "statniObcanstvi", EmitDefaultValue = true)]
        public string?StatniObcanstvi { get; set; }

        /// <summary>
        /// Akademické a vědecké tituly před jménem
        /// </summary>
        /// <value>Akademické a vědecké tituly před jménem</value>
        [DataMember(Name = "titulPredJmenem", EmitDefaultValue = true)]
        public string?TitulPredJmenem { get; set; }

        /// <summary>
        /// Akademické a vědecké tituly za jménem
        /// </summary>
        /// <value>Akademické a vědecké tituly za jménem</value>
        [DataMember(Name = "titulZaJmenem", EmitDefaultValue = true)]
        public string?TitulZaJmenem { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class FyzickaOsobaVr {\n");
            sb.Append("  TextOsoba: ").Append(TextOsoba).Append("\n");
            sb.Append("  TextOsobaOd: ").Append(TextOsobaOd).Append("\n");
            // Adresa and Bydliste both print through Adresa's ToString and may differ.
            sb.Append("  Adresa: ").Append(Adresa).Append("\n");
            sb.Append("  TextOsobaDo: ").Append(TextOsobaDo).Append("\n");
            sb.Append("  Bydliste: ").Append(Bydliste).Append("\n");
            sb.Append("  DatumNarozeni: ").Append(DatumNarozeni).Append("\n");
            sb.Append("  Jmeno: ").Append(Jmeno).Append("\n");
            sb.Append("  Prijmeni: ").Append(Prijmeni).Append("\n");
            sb.Append("  StatniObcanstvi: ").Append(StatniObcanstvi).Append("\n");
            sb.Append("  TitulPredJmenem: ").Append(TitulPredJmenem).Append("\n");
            sb.Append("  TitulZaJmenem: ").Append(TitulZaJmenem).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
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
                // Jmeno and Prijmeni are marked as required, but only their length is capped here;
                // null and empty values pass.
                yield return new ValidationResult("Invalid value for Jmeno, length must be less than 100.", new [] { "Jmeno" });
            }

            // Prijmeni (string) maxLength
            if (this.Prijmeni != null && this.Prijmeni.Length > 100)
            {
                yield return new ValidationResult("Invalid value for Prijmeni, length must be less than 100.", new [] { "Prijmeni" });
            }

            // StatniObcanstvi (string) maxLength
            if (this.StatniObcanstvi != null && this.StatniObcanstvi.Length > 3)
            {
                // With the check below, the code must be exactly 3 characters long. Letters are
                // not checked, so e.g. "CZE" or "123" both pass.
                yield return new ValidationResult("Invalid value for StatniObcanstvi, length must be less than 3.", new [] { "StatniObcanstvi" });
            }

            // StatniObcanstvi (string) minLength
            if (this.StatniObcanstvi != null && this.StatniObcanstvi.Length < 3)
            {
                yield return new ValidationResult("Invalid value for StatniObcanstvi, length must be greater than 3.", new [] { "StatniObcanstvi" });
            }

            // TitulPredJmenem (string) maxLength
            if (this.TitulPredJmenem != null && this.TitulPredJmenem.Length > 32)
            {
                // Titles are capped at 32 characters each and may be null or empty.
                yield return new ValidationResult("Invalid value for TitulPredJmenem, length must be less than 32.", new [] { "TitulPredJmenem" });
            }

            // TitulZaJmenem (string) maxLength
            if (this.TitulZaJmenem != null && this.TitulZaJmenem.Length > 32)
            {
                yield return new ValidationResult("Invalid value for TitulZaJmenem, length must be less than 32.", new [] { "TitulZaJmenem" });
            }
        }
    }

}
