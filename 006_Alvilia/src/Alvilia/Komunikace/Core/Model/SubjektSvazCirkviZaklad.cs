using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// SubjektSvazCirkviZaklad
    /// </summary>
    [System.Runtime.Serialization.DataContract(Name = "SubjektSvazCirkviZaklad")]
    public class SubjektSvazCirkviZaklad : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubjektSvazCirkviZaklad" /> class.
        /// </summary>
        /// <param name="clenoveSvazu">clenoveSvazu.</param>
        /// <param name="icoNastupce">icoNastupce.</param>
        public SubjektSvazCirkviZaklad(List<ClenSvazu> clenoveSvazu = default(List<ClenSvazu>), string icoNastupce = default(string))
        {
            // The list is kept by reference and may be null. Its members are not validated by this
            // class.
            this.ClenoveSvazu = clenoveSvazu;
            this.IcoNastupce = icoNastupce;
        }
        
        /// <summary>
        /// Gets or Sets ClenoveSvazu
        /// </summary>
        [DataMember(Name="clenoveSvazu", EmitDefaultValue=true)]
        public List<ClenSvazu> ClenoveSvazu { get; set; }
        /// <summary>
        /// Gets or Sets IcoNastupce
        /// </summary>
        [DataMember(Name="icoNastupce", EmitDefaultValue=true)]
        public string IcoNastupce { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SubjektSvazCirkviZaklad {\n");
            // A List prints its type name, not its members.
            sb.Append("  ClenoveSvazu: ").Append(ClenoveSvazu).Append("\n");
            sb.Append("  IcoNastupce: ").Append(IcoNastupce).Append("\n");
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
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // IcoNastupce (string) maxLength
            if(this.IcoNastupce != null && this.IcoNastupce.Length > 8)
            {
                // A null IcoNastupce passes. A 9-character value yields both this result and the
                // pattern result.
                yield return new ValidationResult("Invalid value for IcoNastupce, length must be less than 8.", new [] { "IcoNastupce" });
            }

            // IcoNastupce (string) minLength
            if(this.IcoNastupce != null && this.IcoNastupce.Length < 8)
            {
                yield return new ValidationResult("Invalid value for IcoNastupce, length must be greater than 8.", new [] { "IcoNastupce" });
            }

            // IcoNastupce (string) pattern
            if (this.IcoNastupce != null)
            {
                // \d here matches any Unicode decimal digit, so an eight-digit value is not
                // guaranteed to be ASCII.
                Regex regexIcoNastupce = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
                if (false == regexIcoNastupce.Match(this.IcoNastupce).Success)
                {
                    yield return new ValidationResult("Invalid value for IcoNastupce, must match a pattern of " + regexIcoNastupce, new [] { "IcoNastupce" });
                }
            }
        }
    }

}
