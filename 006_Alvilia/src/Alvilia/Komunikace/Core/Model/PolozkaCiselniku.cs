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
    /// PolozkaCiselniku
    /// </summary>
    [DataContract(Name = "PolozkaCiselniku")]
    public class PolozkaCiselniku : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PolozkaCiselniku" /> class.
        /// </summary>
        /// <param name="kod">kod.</param>
        /// <param name="nazev">nazev.</param>
        /// <param name="platnostOd">platnostOd.</param>
        /// <param name="platnostDo">platnostDo.</param>
        /// <param name="kodNadrizeny">kodNadrizeny.</param>
        public PolozkaCiselniku(string kod = default(string), List<NazevPolozky> nazev = default(List<NazevPolozky>), DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), string kodNadrizeny = default(string))
        {
            // PlatnostOd and PlatnostDo are not compared anywhere in this class, so an end date
            // before the start date is accepted.
            this.Kod = kod;
            this.Nazev = nazev;
            this.PlatnostOd = platnostOd;
            this.PlatnostDo = platnostDo;
            this.KodNadrizeny = kodNadrizeny;
        }
        
        /// <summary>
        /// Gets or Sets Kod
        /// </summary>
        [DataMember(Name = "kod", EmitDefaultValue = true)]
        public string Kod { get; set; }

        /// <summary>
        /// Gets or Sets Nazev
        /// </summary>
        [DataMember(Name = "nazev", EmitDefaultValue = true)]
        public List<NazevPolozky> Nazev { get; set; }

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
        /// Gets or Sets KodNadrizeny
        /// </summary>
        [DataMember(Name = "kodNadrizeny", EmitDefaultValue = true)]
        public string KodNadrizeny { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class PolozkaCiselniku {\n");
            sb.Append("  Kod: ").Append(Kod).Append("\n");
            // Nazev is a list, so only its type name is printed and not the item names.
            sb.Append("  Nazev: ").Append(Nazev).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  KodNadrizeny: ").Append(KodNadrizeny).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // EmitDefaultValue = true makes null Kod, Nazev and KodNadrizeny appear in the JSON as
            // explicit nulls.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Kod (string) maxLength
            if (this.Kod != null && this.Kod.Length > 64)
            {
                // Exactly 64 characters is allowed, because the comparison is strict greater-than.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Kod, length must be less than 64.", new [] { "Kod" });
            }

            // Kod (string) minLength
            if (this.Kod != null && this.Kod.Length < 1)
            {
                // This rejects only the empty string. A null Kod produces no result at all.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Kod, length must be greater than 1.", new [] { "Kod" });
            }

            // KodNadrizeny (string) maxLength
            if (this.KodNadrizeny != null && this.KodNadrizeny.Length > 64)
            {
                // KodNadrizeny follows the same 1–64 length rule as Kod, with null treated as
                // absent.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodNadrizeny, length must be less than 64.", new [] { "KodNadrizeny" });
            }

            // KodNadrizeny (string) minLength
            if (this.KodNadrizeny != null && this.KodNadrizeny.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodNadrizeny, length must be greater than 1.", new [] { "KodNadrizeny" });
            }

            // Nazev and the two dates are never checked, so any list, including an empty one, is
            // accepted.
            yield break;
        }
    }

}
