using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// PravniFormaVr
    /// </summary>
    [DataContract(Name = "PravniFormaVr")]
    public class PravniFormaVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PravniFormaVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Platnost od; kód nabyl platnosti dne (required if).</param>
        /// <param name="datumVymazu">Konec platnosti; kód pozbyl platnosti dne (required if).</param>
        /// <param name="hodnota">Hodnota (required if).</param>
        public PravniFormaVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), string hodnota = default(string))
        {
            // Hodnota is stored as a string of digits, not a number, so leading zeros such as
            // "001" are kept.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            this.Hodnota = hodnota;
        }

        /// <summary>
        /// Platnost od; kód nabyl platnosti dne
        /// </summary>
        /// <value>Platnost od; kód nabyl platnosti dne</value>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Konec platnosti; kód pozbyl platnosti dne
        /// </summary>
        /// <value>Konec platnosti; kód pozbyl platnosti dne</value>
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Hodnota
        /// </summary>
        /// <value>Hodnota</value>
        [DataMember(Name = "hodnota", EmitDefaultValue = true)]
        public string Hodnota { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class PravniFormaVr {\n");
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
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Hodnota (string) maxLength
            if (this.Hodnota != null && this.Hodnota.Length > 3)
            {
                // Together with the next check, this enforces a length of exactly 3. Null passes
                // every check.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Hodnota, length must be less than 3.", new [] { "Hodnota" });
            }

            // Hodnota (string) minLength
            if (this.Hodnota != null && this.Hodnota.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Hodnota, length must be greater than 3.", new [] { "Hodnota" });
            }

            // Hodnota (string) pattern
            if (this.Hodnota != null)
            {
                // The same three-digit rule as PravnickaOsobaVr.PravniForma applies here, so a
                // value from this class fits that field.
                Regex regexHodnota = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
                if (false == regexHodnota.Match(this.Hodnota).Success)
                {
                    // The message prints the pattern text through Regex.ToString.
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Hodnota, must match a pattern of " + regexHodnota, new [] { "Hodnota" });
                }
            }

            // The two dates are not checked, and their order is not compared.
            yield break;
        }
    }

}
