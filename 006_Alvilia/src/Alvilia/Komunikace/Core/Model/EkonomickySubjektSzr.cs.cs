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
    /// Ekonomický subjekt ze zdroje SZR
    /// </summary>
    [DataContract(Name = "EkonomickySubjektSzr")]
    public class EkonomickySubjektSzr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickySubjektSzr" /> class.
        /// </summary>
        /// <param name="icoId">Jedinečný identifikátor ve tvaru 8 cifer. U některých rejstříků je ID spojeno s podřízeným zdrojem identifikovaným pomocí prefixu.</param>
        /// <param name="zaznamy">zaznamy.</param>
        public EkonomickySubjektSzr(string icoId = default(string), List<ZaznamSzr> zaznamy = default(List<ZaznamSzr>))
        {
            // The list reference is stored as given. Null is allowed, and the items themselves are
            // never validated by this class.
            IcoId = icoId;
            Zaznamy = zaznamy;
        }

        /// <summary>
        /// Jedinečný identifikátor ve tvaru 8 cifer. U některých rejstříků je ID spojeno s podřízeným zdrojem identifikovaným pomocí prefixu
        /// </summary>
        /// <value>Jedinečný identifikátor ve tvaru 8 cifer. U některých rejstříků je ID spojeno s podřízeným zdrojem identifikovaným pomocí prefixu</value>
        [DataMember(Name = "icoId", EmitDefaultValue = true)]
        public string IcoId { get; set; }

        /// <summary>
        /// Gets or Sets Zaznamy
        /// </summary>
        [DataMember(Name = "zaznamy", EmitDefaultValue = true)]
        public List<ZaznamSzr> Zaznamy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class EkonomickySubjektSzr {\n");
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
            // Serialization uses Newtonsoft.Json and includes a null IcoId and a null Zaznamy.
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
                // limit of 32 never rejects a value the pattern would accept.
                yield return new ValidationResult("Invalid value for IcoId, length must be less than 32.", new [] { "IcoId" });
            }

            // A null IcoId passes all checks. A non-null value must match the whole pattern,
            // because of the anchors ^ and $.
            if (this.IcoId != null)
            {
                // IcoId (string) pattern
                Regex regexIcoId = new Regex(@"^(ARES_)?\d{8}$", RegexOptions.CultureInvariant);
                // "12345678" and "ARES_12345678" match. "1234567", "123456789" and " 12345678" do
                // not.
                if (false == regexIcoId.Match(this.IcoId).Success)
                {
                    yield return new ValidationResult("Invalid value for IcoId, must match a pattern of " + regexIcoId, new [] { "IcoId" });
                }
            }

            yield break;
        }
    }
}
