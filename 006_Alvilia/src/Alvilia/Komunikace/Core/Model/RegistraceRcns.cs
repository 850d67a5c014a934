using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Registration, liquidation and bankruptcy data from one source. The two numbers are optional
    /// strings. The four dates are non-nullable DateTime, so an absent date is held as
    /// DateTime.MinValue and not as null.
    /// </summary>
    [DataContract(Name = "RegistraceRcns")]
    public class RegistraceRcns : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistraceRcns" /> class.
        /// </summary>
        public RegistraceRcns(string cisloRegistrace = default, string cisloZruseniRegistrace = default, DateTime datumLikvidace = default, DateTime datumKonkurzu = default, DateTime datumOpatrovnik = default, DateTime datumZruseniRegistrace = default)
        {
            // Omitted date arguments default to DateTime.MinValue. EmitDefaultValue is true, so
            // those values are still serialized, through OpenAPIDateConverter.
            CisloRegistrace = cisloRegistrace;
            CisloZruseniRegistrace = cisloZruseniRegistrace;
            DatumLikvidace = datumLikvidace;
            DatumKonkurzu = datumKonkurzu;
            DatumOpatrovnik = datumOpatrovnik;
            DatumZruseniRegistrace = datumZruseniRegistrace;
        }

        /// <summary>
        /// Gets or Sets CisloRegistrace
        /// </summary>
        [DataMember(Name = "cisloRegistrace", EmitDefaultValue = true)]
        public string CisloRegistrace { get; set; }

        /// <summary>
        /// Gets or Sets CisloZruseniRegistrace
        /// </summary>
        [DataMember(Name = "cisloZruseniRegistrace", EmitDefaultValue = true)]
        public string CisloZruseniRegistrace { get; set; }

        /// <summary>
        /// Gets or Sets DatumLikvidace
        /// </summary>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumLikvidace", EmitDefaultValue = true)]
        public DateTime DatumLikvidace { get; set; }

        /// <summary>
        /// Gets or Sets DatumKonkurzu
        /// </summary>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumKonkurzu", EmitDefaultValue = true)]
        public DateTime DatumKonkurzu { get; set; }

        /// <summary>
        /// Gets or Sets DatumOpatrovnik
        /// </summary>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumOpatrovnik", EmitDefaultValue = true)]
        public DateTime DatumOpatrovnik { get; set; }

        /// <summary>
        /// Gets or Sets DatumZruseniRegistrace
        /// </summary>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumZruseniRegistrace", EmitDefaultValue = true)]
        public DateTime DatumZruseniRegistrace { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null number appends nothing and leaves "CisloRegistrace: " empty. Dates print with
            // DateTime.ToString in the current culture, so this text is not a stable format to
            // parse.
            StringBuilder sb = new StringBuilder();
            sb.Append("class RegistraceRcns {\n");
            sb.Append("  CisloRegistrace: ").Append(CisloRegistrace).Append("\n");
            sb.Append("  CisloZruseniRegistrace: ").Append(CisloZruseniRegistrace).Append("\n");
            sb.Append("  DatumLikvidace: ").Append(DatumLikvidace).Append("\n");
            sb.Append("  DatumKonkurzu: ").Append(DatumKonkurzu).Append("\n");
            sb.Append("  DatumOpatrovnik: ").Append(DatumOpatrovnik).Append("\n");
            sb.Append("  DatumZruseniRegistrace: ").Append(DatumZruseniRegistrace).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Date fields pass through OpenAPIDateConverter here because Newtonsoft honours the
            // JsonConverter attribute on each property.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Null passes, and so does any length from 0 to 30. Only 31 or more characters fail,
            // e.g. a 30-character number is accepted.
            if (this.CisloRegistrace != null && this.CisloRegistrace.Length > 30)
            {
                yield return new ValidationResult("Invalid value for CisloRegistrace, length must be less than 30.", new [] { "CisloRegistrace" });
            }

            // Same bound as CisloRegistrace: null or up to 30 characters is valid. An empty string
            // is not rejected here.
            if (this.CisloZruseniRegistrace != null && this.CisloZruseniRegistrace.Length > 30)
            {
                yield return new ValidationResult("Invalid value for CisloZruseniRegistrace, length must be less than 30.", new [] { "CisloZruseniRegistrace" });
            }

            // The dates are never checked, so MinValue, or a cancellation date earlier than a
            // registration date, still counts as valid.
            yield break;
        }
    }
}
