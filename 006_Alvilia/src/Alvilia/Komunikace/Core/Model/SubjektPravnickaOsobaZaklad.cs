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
    /// SubjektPravnickaOsobaZaklad
    /// </summary>
    [System.Runtime.Serialization.DataContract(Name = "SubjektPravnickaOsobaZaklad")]
    public class SubjektPravnickaOsobaZaklad : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubjektPravnickaOsobaZaklad" /> class.
        /// </summary>
        /// <param name="icoZrizovatel">icoZrizovatel.</param>
        /// <param name="icoNastupce">icoNastupce.</param>
        /// <param name="zpusobZruseniRegistrace">zpusobZruseniRegistrace (required).</param>
        public SubjektPravnickaOsobaZaklad(string icoZrizovatel = default(string), string icoNastupce = default(string), int zpusobZruseniRegistrace = default(int))
        {
            // This class has the same two identifier fields and the same rules as
            // SubjektPravnickaOsoba, without Organy. Omitting zpusobZruseniRegistrace leaves 0.
            this.IcoZrizovatel = icoZrizovatel;
            this.IcoNastupce = icoNastupce;
            this.ZpusobZruseniRegistrace = zpusobZruseniRegistrace;
        }
        
        /// <summary>
        /// Gets or Sets IcoZrizovatel
        /// </summary>
        [DataMember(Name="icoZrizovatel", EmitDefaultValue=true)]
        public string IcoZrizovatel { get; set; }
        /// <summary>
        /// Gets or Sets IcoNastupce
        /// </summary>
        [DataMember(Name="icoNastupce", EmitDefaultValue=true)]
        public string IcoNastupce { get; set; }
        /// <summary>
        /// Gets or Sets ZpusobZruseniRegistrace
        /// </summary>
        [DataMember(Name="zpusobZruseniRegistrace", EmitDefaultValue=true)]
        public int ZpusobZruseniRegistrace { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SubjektPravnickaOsobaZaklad {\n");
            sb.Append("  IcoZrizovatel: ").Append(IcoZrizovatel).Append("\n");
            sb.Append("  IcoNastupce: ").Append(IcoNastupce).Append("\n");
            // The int is appended in the current culture's number format.
            sb.Append("  ZpusobZruseniRegistrace: ").Append(ZpusobZruseniRegistrace).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Both null identifiers serialize as JSON nulls, not as missing keys.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // IcoZrizovatel (string) maxLength
            if(this.IcoZrizovatel != null && this.IcoZrizovatel.Length > 8)
            {
                // The rules here run lazily on enumeration. Null skips a field entirely, while ""
                // fails both the min-length and pattern checks.
                yield return new ValidationResult("Invalid value for IcoZrizovatel, length must be less than 8.", new [] { "IcoZrizovatel" });
            }

            // IcoZrizovatel (string) minLength
            if(this.IcoZrizovatel != null && this.IcoZrizovatel.Length < 8)
            {
                yield return new ValidationResult("Invalid value for IcoZrizovatel, length must be greater than 8.", new [] { "IcoZrizovatel" });
            }

            // IcoZrizovatel (string) pattern
            if (this.IcoZrizovatel != null)
            {
                // \d matches any Unicode decimal digit, so the pattern does not restrict input to
                // ASCII 0-9.
                Regex regexIcoZrizovatel = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
                if (false == regexIcoZrizovatel.Match(this.IcoZrizovatel).Success)
                {
                    yield return new ValidationResult("Invalid value for IcoZrizovatel, must match a pattern of " + regexIcoZrizovatel, new [] { "IcoZrizovatel" });
                }
            }

            // IcoNastupce (string) maxLength
            if(this.IcoNastupce != null && this.IcoNastupce.Length > 8)
            {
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
                // For example, "1234567A" has the right length and fails only this pattern check.
                Regex regexIcoNastupce = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
                if (false == regexIcoNastupce.Match(this.IcoNastupce).Success)
                {
                    yield return new ValidationResult("Invalid value for IcoNastupce, must match a pattern of " + regexIcoNastupce, new [] { "IcoNastupce" });
                }
            }
        }
    }

}
