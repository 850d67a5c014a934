using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Object z ARES: zaznam VR
    /// </summary>
    [DataContract(Name = "EkonomickySubjektVr")]
    public class EkonomickySubjektVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickySubjektVr" /> class.
        /// </summary>
        /// <param name="icoId">Jedinečný identifikátor ve tvaru 8 cifer. U některých zdrojů je ID spojeno s podřízeným zdrojem identifikovaným pomocí prefixu.</param>
        /// <param name="zaznamy">zaznamy.</param>
        public EkonomickySubjektVr(string icoId = default(string), List<ZaznamVr> zaznamy = default(List<ZaznamVr>))
        {
            // The list reference is stored as given. Null is allowed, and the ZaznamVr items are
            // never validated by this class.
            IcoId = icoId;
            Zaznamy = zaznamy;
        }

        /// <summary>
        /// Jedinečný identifikátor ve tvaru 8 cifer. U některých zdrojů je ID spojeno s podřízeným zdrojem identifikovaným pomocí prefixu
        /// </summary>
        /// <value>Jedinečný identifikátor ve tvaru 8 cifer. U některých zdrojů je ID spojeno s podřízeným zdrojem identifikovaným pomocí prefixu</value>
        [DataMember(Name = "icoId", EmitDefaultValue = true)]
        public string IcoId { get; set; }

        /// <summary>
        /// Gets or Sets Zaznamy
        /// </summary>
        [DataMember(Name = "zaznamy", EmitDefaultValue = true)]
        public List<ZaznamVr> Zaznamy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class EkonomickySubjektVr {\n");
            sb.Append("  IcoId: ").Append(IcoId).Append("\n");
            // StringBuilder.Append(object) calls the list's own ToString, which writes the list's
            // type name, not the records inside it.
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
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // IcoId (string) maxLength
            if (this.IcoId != null && this.IcoId.Length > 32)
            {
                // Any string that matches the pattern below is at most 13 characters long, so this
                // length limit of 32 never decides the outcome.
                yield return new ValidationResult("Invalid value for IcoId, length must be less than 32.", new [] { "IcoId" });
            }

            // A null IcoId passes all checks. A non-null value must be exactly eight digits,
            // optionally preceded by the prefix "ARES_".
            if (this.IcoId != null)
            {
                // IcoId (string) pattern
                Regex regexIcoId = new Regex(@"^(ARES_)?\d{8}$", RegexOptions.CultureInvariant);
                // A new Regex is built on each call. Examples: "00012345" matches, while
                // "ares_00012345" fails because the pattern is case-sensitive.
                if (false == regexIcoId.Match(this.IcoId).Success)
                {
                    yield return new ValidationResult("Invalid value for IcoId, must match a pattern of " + regexIcoId, new [] { "IcoId" });
                }
            }

            yield break;
        }
    }
}
