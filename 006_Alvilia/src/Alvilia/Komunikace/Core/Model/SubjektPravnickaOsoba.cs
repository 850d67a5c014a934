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
    /// SubjektPravnickaOsoba
    /// </summary>
    [System.Runtime.Serialization.DataContract(Name = "SubjektPravnickaOsoba")]
    public class SubjektPravnickaOsoba : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubjektPravnickaOsoba" /> class.
        /// </summary>
        /// <param name="icoZrizovatel">icoZrizovatel.</param>
        /// <param name="icoNastupce">icoNastupce.</param>
        /// <param name="zpusobZruseniRegistrace">zpusobZruseniRegistrace (required).</param>
        /// <param name="organy">organy.</param>
        public SubjektPravnickaOsoba(string icoZrizovatel = default(string), string icoNastupce = default(string), int zpusobZruseniRegistrace = default(int), List<AngazovanaOsobaRcns> organy = default(List<AngazovanaOsobaRcns>))
        {
            // ZpusobZruseniRegistrace is an int, so an omitted argument and an explicit 0 cannot
            // be told apart. Both are stored and serialized as 0.
            this.IcoZrizovatel = icoZrizovatel;
            this.IcoNastupce = icoNastupce;
            this.ZpusobZruseniRegistrace = zpusobZruseniRegistrace;
            // Organy is kept by reference and may be null. Validate never checks its items, so a
            // nested AngazovanaOsobaRcns is validated only if the caller does that separately.
            this.Organy = organy;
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
        /// Gets or Sets Organy
        /// </summary>
        [DataMember(Name="organy", EmitDefaultValue=true)]
        public List<AngazovanaOsobaRcns> Organy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SubjektPravnickaOsoba {\n");
            sb.Append("  IcoZrizovatel: ").Append(IcoZrizovatel).Append("\n");
            sb.Append("  IcoNastupce: ").Append(IcoNastupce).Append("\n");
            sb.Append("  ZpusobZruseniRegistrace: ").Append(ZpusobZruseniRegistrace).Append("\n");
            // A list appends its type name, not its items. A null list appends nothing.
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
            // Null members are written as explicit JSON nulls because EmitDefaultValue is true.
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
                // IcoZrizovatel and IcoNastupce follow the same rules: null is accepted, otherwise
                // exactly eight digits. A wrong value can yield up to two results per field.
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
                // \d accepts any Unicode decimal digit, not only ASCII 0-9. A new Regex is created
                // each time validation is enumerated.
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
                Regex regexIcoNastupce = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
                // Results for IcoZrizovatel always come before those for IcoNastupce, in the order
                // of these checks.
                if (false == regexIcoNastupce.Match(this.IcoNastupce).Success)
                {
                    yield return new ValidationResult("Invalid value for IcoNastupce, must match a pattern of " + regexIcoNastupce, new [] { "IcoNastupce" });
                }
            }
        }
    }

}
