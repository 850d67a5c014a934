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
    /// One interruption of a trade licence, given by its start and end dates.
    /// </summary>
    [DataContract(Name = "ZivnostPreruseni")]
    public class ZivnostPreruseni : IValidatableObject
    {
        /// <summary>
        /// Omitted dates become DateTime.MinValue. An open-ended interruption is indistinguishable
        /// from a missing end date.
        /// </summary>
        public ZivnostPreruseni(DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime))
        {
            PlatnostOd = platnostOd;
            PlatnostDo = platnostDo;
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
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Dates use the current culture's format.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZivnostPreruseni {\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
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
            // No rules: any pair of dates, in either order, validates.
            yield break;
        }
    }

}
