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
    /// One field of activity with its validity period and name.
    /// </summary>
    [DataContract(Name = "ZivnostOborCinnosti")]
    public class ZivnostOborCinnosti : IValidatableObject
    {
        /// <summary>
        /// Omitted dates become DateTime.MinValue, and an omitted name stays null.
        /// </summary>
        public ZivnostOborCinnosti(DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), string? oborNazev = default(string?))
        {
            PlatnostOd = platnostOd;
            PlatnostDo = platnostDo;
            OborNazev = oborNazev;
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
        /// Gets or Sets OborNazev
        /// </summary>
        [DataMember(Name = "oborNazev", EmitDefaultValue = true)]
        public string? OborNazev { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZivnostOborCinnosti {\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  OborNazev: ").Append(OborNazev).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // A null OborNazev is still written, as JSON null, because EmitDefaultValue is true.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // The name rule applies only when OborNazev is set. Null is accepted. Lengths 5 to 750
            // inclusive pass, for example 4 fails and 751 fails.
            if (this.OborNazev != null && this.OborNazev.Length > 750)
            {
                yield return new ValidationResult("Invalid value for OborNazev, length must be less than 750.", [
                    "OborNazev"
                ]);
            }

            // This is an independent check. Its message comes after any upper-bound message,
            // although both cannot fire at once.
            if (this.OborNazev != null && this.OborNazev.Length < 5)
            {
                yield return new ValidationResult("Invalid value for OborNazev, length must be greater than 5.", [
                    "OborNazev"
                ]);
            }

        }
    }

}
