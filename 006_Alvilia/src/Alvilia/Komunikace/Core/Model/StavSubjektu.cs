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
    /// Registration state of a subject, with a description and the date it applies from.
    /// </summary>
    [DataContract(Name = "StavSubjektu")]
    public class StavSubjektu : IValidatableObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StavSubjektu(string popis = default, DateTime platnostOd = default, string varStavSubjektu = default)
        {
            Popis = popis;
            PlatnostOd = platnostOd;
            // The property is named VarStavSubjektu, but its DataMember name is "stavSubjektu", so
            // the JSON key differs from the property name.
            VarStavSubjektu = varStavSubjektu;
        }

        /// <summary>
        /// Gets or Sets Popis
        /// </summary>
        [DataMember(Name = "popis", EmitDefaultValue = true)]
        public string Popis { get; set; }

        /// <summary>
        /// Gets or Sets PlatnostOd
        /// </summary>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Gets or Sets VarStavSubjektu
        /// </summary>
        [DataMember(Name = "stavSubjektu", EmitDefaultValue = true)]
        public string VarStavSubjektu { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class StavSubjektu {\n");
            sb.Append("  Popis: ").Append(Popis).Append("\n");
            // This prints in the current culture. In JSON, the date goes through
            // OpenAPIDateConverter.
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  VarStavSubjektu: ").Append(VarStavSubjektu).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Uses the DataMember names, so VarStavSubjektu appears as "stavSubjektu".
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

            // VarStavSubjektu (string) maxLength
            if (this.VarStavSubjektu != null && this.VarStavSubjektu.Length > 64)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for VarStavSubjektu, length must be less than 64.", new [] { "VarStavSubjektu" });
            }

            // VarStavSubjektu (string) minLength
            if (this.VarStavSubjektu != null && this.VarStavSubjektu.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for VarStavSubjektu, length must be greater than 1.", new [] { "VarStavSubjektu" });
            }

            yield break;
        }
    }
}
