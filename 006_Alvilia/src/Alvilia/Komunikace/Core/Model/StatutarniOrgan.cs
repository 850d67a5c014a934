using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Statutory body with the date its description applies from.
    /// </summary>
    [DataContract(Name = "StatutarniOrgan")]
    public class StatutarniOrgan : IValidatableObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StatutarniOrgan(DateTime platnostOd = default, string popis = default)
        {
            // An omitted date becomes DateTime.MinValue. It is serialized too, because
            // EmitDefaultValue is true.
            PlatnostOd = platnostOd;
            Popis = popis;
        }

        /// <summary>
        /// Gets or Sets PlatnostOd
        /// </summary>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Gets or Sets Popis
        /// </summary>
        [DataMember(Name = "popis", EmitDefaultValue = true)]
        public string Popis { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class StatutarniOrgan {\n");
            // The date prints through DateTime.ToString, which follows the current culture. The
            // JSON form comes from OpenAPIDateConverter instead.
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  Popis: ").Append(Popis).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Popis (string) maxLength
            if (this.Popis != null && this.Popis.Length > 1000)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Popis, length must be less than 1000.", new [] { "Popis" });
            }

            yield break;
        }
    }
}
