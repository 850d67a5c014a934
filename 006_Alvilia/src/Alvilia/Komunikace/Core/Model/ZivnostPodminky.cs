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
    /// One condition attached to running the trade, with the period it applies to.
    /// </summary>
    [DataContract(Name = "ZivnostPodminky")]
    public class ZivnostPodminky : IValidatableObject
    {
        /// <summary>
        /// Omitted dates become DateTime.MinValue, and an omitted condition text stays null.
        /// </summary>
        public ZivnostPodminky(DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), string? podminka = default(string?))
        {
            PlatnostOd = platnostOd;
            PlatnostDo = platnostDo;
            Podminka = podminka;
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
        /// Gets or Sets Podminka
        /// </summary>
        [DataMember(Name = "podminka", EmitDefaultValue = true)]
        public string? Podminka { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null Podminka prints as an empty value after the label.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZivnostPodminky {\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  Podminka: ").Append(Podminka).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No constraints are enforced here. Podminka may be null, empty or of any length, and
            // the dates are not compared.
            yield break;
        }
    }

}
