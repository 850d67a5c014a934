using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// FunkceVr
    /// </summary>
    [DataContract(Name = "FunkceVr")]
    public class FunkceVr : IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="FunkceVr" /> class.
        /// </summary>
        /// <param name="vznikFunkce">Datum vzniku funkce.</param>
        /// <param name="zanikFunkce">Datum zániku funkce.</param>
        /// <param name="nazev">Název funkce.</param>
        public FunkceVr(DateTime vznikFunkce = default, DateTime zanikFunkce = default, string? nazev = default)
        {
            // An unset end date stays DateTime.MinValue, so it compares earlier than any start
            // date. Nothing checks the order of the two dates.
            VznikFunkce = vznikFunkce;
            ZanikFunkce = zanikFunkce;
            Nazev = nazev;
        }

        /// <summary>
        /// Datum vzniku funkce
        /// </summary>
        /// <value>Datum vzniku funkce</value>
        [DataMember(Name = "vznikFunkce", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime VznikFunkce { get; set; }

        /// <summary>
        /// Datum zániku funkce
        /// </summary>
        /// <value>Datum zániku funkce</value>
        [DataMember(Name = "zanikFunkce", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime ZanikFunkce { get; set; }

        /// <summary>
        /// Název funkce
        /// </summary>
        /// <value>Název funkce</value>
        [DataMember(Name = "nazev", EmitDefaultValue = true)]
        public string?Nazev { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class FunkceVr {\n");
            sb.Append("  VznikFunkce: ").Append(VznikFunkce).Append("\n");
            sb.Append("  ZanikFunkce: ").Append(ZanikFunkce).Append("\n");
            sb.Append("  Nazev: ").Append(Nazev).Append("\n");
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
            // Nazev (string) maxLength
            if (this.Nazev != null && this.Nazev.Length > 255)
            {
                // Only the upper bound of 255 is checked. An empty or null name passes.
                yield return new ValidationResult("Invalid value for Nazev, length must be less than 255.", new [] { "Nazev" });
            }
        }
    }

}
