using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// PodnikatelVr
    /// </summary>
    [DataContract(Name = "PodnikatelVr")]
    public class PodnikatelVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PodnikatelVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">platnost od (required if).</param>
        /// <param name="datumVymazu">platnost do (required if).</param>
        /// <param name="bydliste">bydliste.</param>
        /// <param name="osobaPodnikatel">osobaPodnikatel.</param>
        /// <param name="pobyt">pobyt.</param>
        /// <param name="typAngazma">typAngazma.</param>
        /// <param name="nazevAngazma">nazevAngazma.</param>
        public PodnikatelVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), List<AdresaVr> bydliste = default(List<AdresaVr>), AngazmaFyzickaOsobaVr osobaPodnikatel = default(AngazmaFyzickaOsobaVr), List<AdresaVr> pobyt = default(List<AdresaVr>), string typAngazma = default(string), string nazevAngazma = default(string))
        {
            // Every argument is stored as given, with no null or range check. Omitted dates stay
            // DateTime.MinValue and omitted references stay null, so Validate only sees what the
            // caller actually passed.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            this.Bydliste = bydliste;
            this.OsobaPodnikatel = osobaPodnikatel;
            this.Pobyt = pobyt;
            this.TypAngazma = typAngazma;
            this.NazevAngazma = nazevAngazma;
        }
        
        /// <summary>
        /// platnost od
        /// </summary>
        /// <value>platnost od</value>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// platnost do
        /// </summary>
        /// <value>platnost do</value>
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Gets or Sets Bydliste
        /// </summary>
        [DataMember(Name = "bydliste", EmitDefaultValue = true)]
        public List<AdresaVr> Bydliste { get; set; }

        /// <summary>
        /// Gets or Sets OsobaPodnikatel
        /// </summary>
        [DataMember(Name = "osobaPodnikatel", EmitDefaultValue = true)]
        public AngazmaFyzickaOsobaVr OsobaPodnikatel { get; set; }

        /// <summary>
        /// Gets or Sets Pobyt
        /// </summary>
        [DataMember(Name = "pobyt", EmitDefaultValue = true)]
        public List<AdresaVr> Pobyt { get; set; }

        /// <summary>
        /// Gets or Sets TypAngazma
        /// </summary>
        [DataMember(Name = "typAngazma", EmitDefaultValue = true)]
        public string TypAngazma { get; set; }

        /// <summary>
        /// Gets or Sets NazevAngazma
        /// </summary>
        [DataMember(Name = "nazevAngazma", EmitDefaultValue = true)]
        public string NazevAngazma { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class PodnikatelVr {\n");
            // DateTime is appended in the current culture's format, so this text differs between
            // machines. It is for display only and is not the wire format that
            // OpenAPIDateConverter writes.
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            // A List appends its type name, not its items, so addresses never show here. Use
            // ToJson to see the contents.
            sb.Append("  Bydliste: ").Append(Bydliste).Append("\n");
            sb.Append("  OsobaPodnikatel: ").Append(OsobaPodnikatel).Append("\n");
            sb.Append("  Pobyt: ").Append(Pobyt).Append("\n");
            sb.Append("  TypAngazma: ").Append(TypAngazma).Append("\n");
            sb.Append("  NazevAngazma: ").Append(NazevAngazma).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // This serializes through Newtonsoft.Json, so the JsonConverter attributes apply.
            // EmitDefaultValue = true means null lists and unset dates are still written as null
            // or the minimum date, not left out.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // TypAngazma (string) maxLength
            if (this.TypAngazma != null && this.TypAngazma.Length > 64)
            {
                // The check is strict, so exactly 64 characters still passes. The message says
                // "less than", but the limit is inclusive.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // TypAngazma (string) minLength
            if (this.TypAngazma != null && this.TypAngazma.Length < 1)
            {
                // Length below 1 can only mean an empty string, because null is skipped above. So
                // "" is rejected while null passes as absent.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // NazevAngazma (string) maxLength
            if (this.NazevAngazma != null && this.NazevAngazma.Length > 255)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevAngazma, length must be less than 255.", new [] { "NazevAngazma" });
            }

            // The checks are independent, so several results for the same member can be returned
            // from one call.
            yield break;
        }
    }

}
