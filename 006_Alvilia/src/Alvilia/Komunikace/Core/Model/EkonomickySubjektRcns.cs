using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// EkonomickySubjektRcns
    /// </summary>
    [DataContract(Name = "EkonomickySubjektRcns")]
    public class EkonomickySubjektRcns : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickySubjektRcns" /> class.
        /// </summary>
        /// <param name="icoId">Identifikační číslo subjektu bez předpony ARES.</param>
        /// <param name="zaznamy">zaznamy.</param>
        public EkonomickySubjektRcns(string icoId = default(string), List<ZaznamRcns> zaznamy = default(List<ZaznamRcns>))
        {
            // Both values are stored as given. Zaznamy is never checked here, so null and empty
            // lists are both accepted.
            this.IcoId = icoId;
            this.Zaznamy = zaznamy;
        }
        
        /// <summary>
        /// Identifikační číslo subjektu bez předpony ARES
        /// </summary>
        /// <value>Identifikační číslo subjektu bez předpony ARES</value>
        [DataMember(Name = "icoId", EmitDefaultValue = true)]
        public string IcoId { get; set; }

        /// <summary>
        /// Gets or Sets Zaznamy
        /// </summary>
        [DataMember(Name = "zaznamy", EmitDefaultValue = true)]
        public List<ZaznamRcns> Zaznamy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickySubjektRcns {\n");
            sb.Append("  IcoId: ").Append(IcoId).Append("\n");
            sb.Append("  Zaznamy: ").Append(Zaznamy).Append("\n");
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
            // The pattern below allows only 8 or 13 characters, so this 32-character bound never
            // rejects a value that the pattern accepts.
            if (this.IcoId != null && this.IcoId.Length > 32)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for IcoId, length must be less than 32.", new [] { "IcoId" });
            }

            // IcoId (string) pattern
            Regex regexIcoId = new Regex(@"^(ARES_)?\d{8}$", RegexOptions.CultureInvariant);
            // Both "12345678" and "ARES_12345678" pass. "ARES_1234567" fails, as does any
            // lowercase prefix. Null skips this check.
            if (IcoId != null && !regexIcoId.Match(this.IcoId).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for IcoId, must match a pattern of " + regexIcoId, new [] { "IcoId" });
            }

            // The checks run lazily, only when a caller enumerates the results.
            yield break;
        }
    }

}
