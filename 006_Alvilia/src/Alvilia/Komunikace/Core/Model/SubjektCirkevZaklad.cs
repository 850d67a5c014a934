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
    /// SubjektCirkevZaklad
    /// </summary>
    [System.Runtime.Serialization.DataContract(Name = "SubjektCirkevZaklad")]
    public class SubjektCirkevZaklad : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubjektCirkevZaklad" /> class.
        /// </summary>
        /// <param name="datumRegistracePrav">datumRegistracePrav (required).</param>
        /// <param name="cisloRegistracePrav">cisloRegistracePrav.</param>
        /// <param name="icoNastupce">icoNastupce.</param>
        /// <param name="datumZruseniRegistracePrav">datumZruseniRegistracePrav (required).</param>
        /// <param name="pravoZvlastni">pravoZvlastni.</param>
        /// <param name="cisloZruseniRegistracePrav">cisloZruseniRegistracePrav.</param>
        public SubjektCirkevZaklad(DateTime datumRegistracePrav = default(DateTime), string cisloRegistracePrav = default(string), string icoNastupce = default(string), DateTime datumZruseniRegistracePrav = default(DateTime), List<PravoZvlastni> pravoZvlastni = default(List<PravoZvlastni>), string cisloZruseniRegistracePrav = default(string))
        {
            // When the caller omits it, DatumRegistracePrav stays DateTime.MinValue rather than
            // null. Nothing in Validate checks the two dates, so that value passes through to
            // ToString and ToJson unchanged.
            this.DatumRegistracePrav = datumRegistracePrav;
            this.CisloRegistracePrav = cisloRegistracePrav;
            // The list and strings are stored as given, with no copy and no null replacement.
            // Later changes to the caller's list show up in this object.
            this.IcoNastupce = icoNastupce;
            this.DatumZruseniRegistracePrav = datumZruseniRegistracePrav;
            this.PravoZvlastni = pravoZvlastni;
            this.CisloZruseniRegistracePrav = cisloZruseniRegistracePrav;
        }
        
        /// <summary>
        /// Gets or Sets DatumRegistracePrav
        /// </summary>
        [DataMember(Name="datumRegistracePrav", EmitDefaultValue=true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumRegistracePrav { get; set; }
        /// <summary>
        /// Gets or Sets CisloRegistracePrav
        /// </summary>
        [DataMember(Name="cisloRegistracePrav", EmitDefaultValue=true)]
        public string CisloRegistracePrav { get; set; }
        /// <summary>
        /// Gets or Sets IcoNastupce
        /// </summary>
        [DataMember(Name="icoNastupce", EmitDefaultValue=true)]
        public string IcoNastupce { get; set; }
        /// <summary>
        /// Gets or Sets DatumZruseniRegistracePrav
        /// </summary>
        [DataMember(Name="datumZruseniRegistracePrav", EmitDefaultValue=true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZruseniRegistracePrav { get; set; }
        /// <summary>
        /// Gets or Sets PravoZvlastni
        /// </summary>
        [DataMember(Name="pravoZvlastni", EmitDefaultValue=true)]
        public List<PravoZvlastni> PravoZvlastni { get; set; }
        /// <summary>
        /// Gets or Sets CisloZruseniRegistracePrav
        /// </summary>
        [DataMember(Name="cisloZruseniRegistracePrav", EmitDefaultValue=true)]
        public string CisloZruseniRegistracePrav { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SubjektCirkevZaklad {\n");
            // DateTime is appended using the current culture's format, so this text can differ
            // between machines. Use ToJson for a stable form.
            sb.Append("  DatumRegistracePrav: ").Append(DatumRegistracePrav).Append("\n");
            sb.Append("  CisloRegistracePrav: ").Append(CisloRegistracePrav).Append("\n");
            sb.Append("  IcoNastupce: ").Append(IcoNastupce).Append("\n");
            sb.Append("  DatumZruseniRegistracePrav: ").Append(DatumZruseniRegistracePrav).Append("\n");
            // StringBuilder.Append(object) calls List.ToString, which prints the generic type name
            // and not the items. A null list prints nothing after the colon.
            sb.Append("  PravoZvlastni: ").Append(PravoZvlastni).Append("\n");
            sb.Append("  CisloZruseniRegistracePrav: ").Append(CisloZruseniRegistracePrav).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Every member uses EmitDefaultValue=true, so null strings appear as explicit nulls.
            // Unset dates appear as their MinValue, passed through OpenAPIDateConverter.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // CisloRegistracePrav (string) maxLength
            if(this.CisloRegistracePrav != null && this.CisloRegistracePrav.Length > 30)
            {
                // This is an iterator, so no check runs until the caller enumerates the results.
                // Each failed rule yields its own result and checking continues. A null field
                // skips every rule for that field.
                yield return new ValidationResult("Invalid value for CisloRegistracePrav, length must be less than 30.", new [] { "CisloRegistracePrav" });
            }

            // IcoNastupce (string) maxLength
            if(this.IcoNastupce != null && this.IcoNastupce.Length > 8)
            {
                // Exactly 8 characters passes both length checks. For example, "123456789" fails
                // here and also fails the pattern below, so one bad value can give two results.
                yield return new ValidationResult("Invalid value for IcoNastupce, length must be less than 8.", new [] { "IcoNastupce" });
            }

            // IcoNastupce (string) minLength
            if(this.IcoNastupce != null && this.IcoNastupce.Length < 8)
            {
                // An empty string is not skipped like null: it fails here and again on the
                // pattern.
                yield return new ValidationResult("Invalid value for IcoNastupce, length must be greater than 8.", new [] { "IcoNastupce" });
            }

            // IcoNastupce (string) pattern
            if (this.IcoNastupce != null)
            {
                // In .NET, \d matches any Unicode decimal digit, not only 0-9, so eight
                // Arabic-Indic digits also pass. CultureInvariant does not change this. A new
                // Regex is built on every call.
                Regex regexIcoNastupce = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
                if (false == regexIcoNastupce.Match(this.IcoNastupce).Success)
                {
                    // Concatenating the Regex object calls its ToString, which returns the pattern
                    // text ^\d{8}$.
                    yield return new ValidationResult("Invalid value for IcoNastupce, must match a pattern of " + regexIcoNastupce, new [] { "IcoNastupce" });
                }
            }

            // CisloZruseniRegistracePrav (string) maxLength
            if(this.CisloZruseniRegistracePrav != null && this.CisloZruseniRegistracePrav.Length > 30)
            {
                yield return new ValidationResult("Invalid value for CisloZruseniRegistracePrav, length must be less than 30.", new [] { "CisloZruseniRegistracePrav" });
            }
        }
    }

}
