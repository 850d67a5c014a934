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
    /// EmiseAkcieVr
    /// </summary>
    [DataContract(Name = "EmiseAkcieVr")]
    public class EmiseAkcieVr : IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="EmiseAkcieVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum zápisu hodnoty do základního registru..</param>
        /// <param name="datumVymazu">Datum výmazu hodnoty ze základního registru.</param>
        /// <param name="typAkcie">Typ akcie.</param>
        /// <param name="podobaAkcie">Podoba akcie.</param>
        /// <param name="pocet">Celkový počet emitovaných akcií (povinný).</param>
        /// <param name="text">Textový popis hodnoty.</param>
        /// <param name="hodnota">hodnota.</param>
        public EmiseAkcieVr(DateTime datumZapisu = default, DateTime datumVymazu = default, string? typAkcie = default, string? podobaAkcie = default, int pocet = default, string? text = default, ObnosVr? hodnota = default)
        {
            // Pocet is an int, so an absent count arrives as 0, which passes the non-negative
            // check below.
            DatumZapisu = datumZapisu;
            DatumVymazu = datumVymazu;
            TypAkcie = typAkcie;
            PodobaAkcie = podobaAkcie;
            Pocet = pocet;
            Text = text;
            Hodnota = hodnota;
        }

        /// <summary>
        /// Datum zápisu hodnoty do základního registru.
        /// </summary>
        /// <value>Datum zápisu hodnoty do základního registru.</value>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Datum výmazu hodnoty ze základního registru
        /// </summary>
        /// <value>Datum výmazu hodnoty ze základního registru</value>
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Typ akcie
        /// </summary>
        /// <value>Typ akcie</value>
        [DataMember(Name = "typAkcie", EmitDefaultValue = true)]
        public string?TypAkcie { get; set; }

        /// <summary>
        /// Podoba akcie
        /// </summary>
        /// <value>Podoba akcie</value>
        [DataMember(Name = "podobaAkcie", EmitDefaultValue = true)]
        public string?PodobaAkcie { get; set; }

        /// <summary>
        /// Celkový počet emitovaných akcií (povinný)
        /// </summary>
        /// <value>Celkový počet emitovaných akcií (povinný)</value>
        [DataMember(Name = "pocet", EmitDefaultValue = true)]
        public int Pocet { get; set; }

        /// <summary>
        /// Textový popis hodnoty
        /// </summary>
        /// <value>Textový popis hodnoty</value>
        [DataMember(Name = "text", EmitDefaultValue = true)]
        public string?Text { get; set; }

        /// <summary>
        /// Gets or Sets Hodnota
        /// </summary>
        [DataMember(Name = "hodnota", EmitDefaultValue = true)]
        public ObnosVr? Hodnota { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Hodnota is appended through ObnosVr's own ToString; null prints empty.
            var sb = new StringBuilder();
            sb.Append("class EmiseAkcieVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  TypAkcie: ").Append(TypAkcie).Append("\n");
            sb.Append("  PodobaAkcie: ").Append(PodobaAkcie).Append("\n");
            sb.Append("  Pocet: ").Append(Pocet).Append("\n");
            sb.Append("  Text: ").Append(Text).Append("\n");
            sb.Append("  Hodnota: ").Append(Hodnota).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serialisation uses the Newtonsoft attributes, and the dates go through
            // OpenAPIDateConverter.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // TypAkcie (string) maxLength
            if (this.TypAkcie != null && this.TypAkcie.Length > 50)
            {
                // TypAkcie and PodobaAkcie are only capped at 50 characters. Empty strings and
                // null pass.
                yield return new ValidationResult("Invalid value for TypAkcie, length must be less than 50.", new [] { "TypAkcie" });
            }

            // PodobaAkcie (string) maxLength
            if (this.PodobaAkcie != null && this.PodobaAkcie.Length > 50)
            {
                yield return new ValidationResult("Invalid value for PodobaAkcie, length must be less than 50.", new [] { "PodobaAkcie" });
            }

            // Pocet (int) minimum
            if (this.Pocet < 0)
            {
                // Zero is accepted, so this check can't tell an unset count from a real issue of
                // zero shares.
                yield return new ValidationResult("Invalid value for Pocet, must be a value greater than or equal to 0.", new [] { "Pocet" });
            }
        }
    }

}
