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
    /// SubjektSvazCirkvi
    /// </summary>
    [System.Runtime.Serialization.DataContract(Name = "SubjektSvazCirkvi")]
    public class SubjektSvazCirkvi : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubjektSvazCirkvi" /> class.
        /// </summary>
        /// <param name="clenoveSvazu">clenoveSvazu.</param>
        /// <param name="icoNastupce">icoNastupce.</param>
        /// <param name="organy">organy.</param>
        public SubjektSvazCirkvi(List<ClenSvazu> clenoveSvazu = default(List<ClenSvazu>), string icoNastupce = default(string), List<AngazovanySubjektRcns> organy = default(List<AngazovanySubjektRcns>))
        {
            // ClenoveSvazu and Organy are stored by reference, may be null, and are never
            // validated here.
            this.ClenoveSvazu = clenoveSvazu;
            this.IcoNastupce = icoNastupce;
            this.Organy = organy;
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
        /// Gets or Sets Organy
        /// </summary>
        [DataMember(Name="organy", EmitDefaultValue=true)]
        public List<AngazovanySubjektRcns> Organy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SubjektSvazCirkvi {\n");
            // Lists print their generic type name rather than their members. Null prints empty.
            sb.Append("  ClenoveSvazu: ").Append(ClenoveSvazu).Append("\n");
            sb.Append("  IcoNastupce: ").Append(IcoNastupce).Append("\n");
            sb.Append("  Organy: ").Append(Organy).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Nested ClenSvazu and AngazovanySubjektRcns items are serialized with their own
            // attributes.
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
                // Only IcoNastupce is checked. Null passes; otherwise it must be exactly eight
                // digits, and a wrong value can give two results.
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
                // \d also accepts non-ASCII Unicode digits. A new Regex is built on each
                // enumeration.
                Regex regexIcoNastupce = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
                if (false == regexIcoNastupce.Match(this.IcoNastupce).Success)
                {
                    yield return new ValidationResult("Invalid value for IcoNastupce, must match a pattern of " + regexIcoNastupce, new [] { "IcoNastupce" });
                }
            }
        }
    }

}
