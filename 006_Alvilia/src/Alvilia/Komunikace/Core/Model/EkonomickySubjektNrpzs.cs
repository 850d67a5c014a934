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
    /// EkonomickySubjektNrpzs
    /// </summary>
    [DataContract(Name = "EkonomickySubjektNrpzs")]
    public class EkonomickySubjektNrpzs : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickySubjektNrpzs" /> class.
        /// </summary>
        /// <param name="icoId">Identifikační číslo subjektu bez předpony ARES.</param>
        /// <param name="zaznamy">zaznamy.</param>
        public EkonomickySubjektNrpzs(string icoId = default(string), List<ZaznamNrpzs> zaznamy = default(List<ZaznamNrpzs>))
        {
            // Both values are stored as given. The Zaznamy list and its records are not checked by
            // Validate.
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
        public List<ZaznamNrpzs> Zaznamy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickySubjektNrpzs {\n");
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
            // The 32-character bound is looser than the pattern below, which allows only 8
            // characters ("12345678") or 13 ("ARES_12345678"). Any value over 32 therefore fails
            // both checks.
            if (this.IcoId != null && this.IcoId.Length > 32)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for IcoId, length must be less than 32.", new [] { "IcoId" });
            }

            // IcoId (string) pattern
            Regex regexIcoId = new Regex(@"^(ARES_)?\d{8}$", RegexOptions.CultureInvariant);
            // The "ARES_" prefix is optional and case-sensitive, so "ares_12345678" fails. Null
            // IcoId skips both checks.
            if (IcoId != null && !regexIcoId.Match(this.IcoId).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for IcoId, must match a pattern of " + regexIcoId, new [] { "IcoId" });
            }

            // Because of the yield, validation happens only when the result is enumerated.
            yield break;
        }
    }

}
