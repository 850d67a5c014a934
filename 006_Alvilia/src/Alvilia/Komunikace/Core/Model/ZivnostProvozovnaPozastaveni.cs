using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// One suspension, with its period and a text describing its scope. It is used in the
    /// PozastaveniZivnosti lists.
    /// </summary>
    [DataContract(Name = "ZivnostProvozovnaPozastaveni")]
    public class ZivnostProvozovnaPozastaveni : IValidatableObject
    {
        /// <summary>
        /// Omitted dates become DateTime.MinValue, and an omitted scope text stays null.
        /// </summary>
        public ZivnostProvozovnaPozastaveni(DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), string? rozsahPozastaveni = default(string?))
        {
            PlatnostOd = platnostOd;
            PlatnostDo = platnostDo;
            RozsahPozastaveni = rozsahPozastaveni;
        }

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
        /// Gets or Sets RozsahPozastaveni
        /// </summary>
        [DataMember(Name = "rozsahPozastaveni", EmitDefaultValue = true)]
        public string? RozsahPozastaveni { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZivnostProvozovnaPozastaveni {\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  RozsahPozastaveni: ").Append(RozsahPozastaveni).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Dates are serialised through OpenAPIDateConverter.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Only an upper bound is checked. Null and empty scope texts pass, as does exactly
            // 1024 characters, while 1025 fails.
            if (this.RozsahPozastaveni != null && this.RozsahPozastaveni.Length > 1024)
            {
                yield return new ValidationResult("Invalid value for RozsahPozastaveni, length must be less than 1024.", [
                    "RozsahPozastaveni"
                ]);
            }

        }
    }

}
