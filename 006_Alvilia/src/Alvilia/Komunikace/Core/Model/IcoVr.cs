using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// IcoVr
    /// </summary>
    [DataContract(Name = "IcoVr")]
    public class IcoVr : IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="IcoVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum zápisu hodnoty do základního registru..</param>
        /// <param name="datumVymazu">Datum výmazu hodnoty ze základního registru.</param>
        /// <param name="hodnota">Historická hodnota IČO.</param>
        public IcoVr(DateTime datumZapisu = default, DateTime datumVymazu = default, string? hodnota = default)
        {
            // Each record holds a historical IČO with the dates it was entered into and removed
            // from the register. MinValue means that date is not given.
            DatumZapisu = datumZapisu;
            DatumVymazu = datumVymazu;
            Hodnota = hodnota;
        }

        /// <summary>
        /// Datum zápisu hodnoty do základního registru.
        /// </summary>
        /// <value>Datum zápisu hodnoty do základního registru.</value>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Datum výmazu hodnoty ze základního registru
        /// </summary>
        /// <value>Datum výmazu hodnoty ze základního registru</value>
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Historická hodnota IČO
        /// </summary>
        /// <value>Historická hodnota IČO</value>
        [DataMember(Name = "hodnota", EmitDefaultValue = true)]
        public string?Hodnota { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class IcoVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  Hodnota: ").Append(Hodnota).Append("\n");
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
            // Hodnota (string) maxLength
            if (this.Hodnota != null && this.Hodnota.Length > 8)
            {
                // Lengths 9 and up fail here and also fail the pattern, so one value can yield two
                // results.
                yield return new ValidationResult("Invalid value for Hodnota, length must be less than 8.", new [] { "Hodnota" });
            }

            // Hodnota (string) minLength
            if (this.Hodnota != null && this.Hodnota.Length < 8)
            {
                // Exactly eight characters pass the length checks. The pattern then requires
                // digits, so "0012345X" is rejected.
                yield return new ValidationResult("Invalid value for Hodnota, length must be greater than 8.", new [] { "Hodnota" });
            }

            if (this.Hodnota != null) {
                // Hodnota (string) pattern
                Regex regexHodnota = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
                // A null Hodnota skips every check.
                if (false == regexHodnota.Match(this.Hodnota).Success)
                {
                    yield return new ValidationResult("Invalid value for Hodnota, must match a pattern of " + regexHodnota, new [] { "Hodnota" });
                }
            }
        }
    }

}
