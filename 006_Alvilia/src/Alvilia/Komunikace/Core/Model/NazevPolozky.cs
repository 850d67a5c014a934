#nullable enable
using System;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// N&#xE1;zev &#x10D;&#xED;seln&#xED;kov&#xE9; polo&#x17E;ky
    /// </summary>
    [DataContract(Name = "NazevPolozky")]
    public class NazevPolozky : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NazevPolozky" /> class.
        /// </summary>
        /// <param name="kodJazyka">K&#xF3;d jazyka.</param>
        /// <param name="nazev">N&#xE1;zev.</param>
        public NazevPolozky(string kodJazyka = default, string nazev = default)
        {
            // KodJazyka is not validated, so any value, including null or empty, is accepted.
            this.KodJazyka = kodJazyka;
            this.Nazev = nazev;
        }

        /// <summary>
        /// K&#xF3;d jazyka
        /// </summary>
        /// <value>K&#xF3;d jazyka</value>
        [DataMember(Name = "kodJazyka", EmitDefaultValue = true)]
        public string KodJazyka { get; set; }

        /// <summary>
        /// N&#xE1;zev
        /// </summary>
        /// <value>N&#xE1;zev</value>
        [DataMember(Name = "nazev", EmitDefaultValue = true)]
        public string Nazev { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class NazevPolozky {\n");
            // Null fields append nothing, so a missing value shows as an empty field after the
            // colon.
            sb.Append("  KodJazyka: ").Append(KodJazyka).Append("\n");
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
            // Null members are still written as JSON null because EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Nazev (string) maxLength
            if (this.Nazev != null && this.Nazev.Length > 255)
            {
                // Nazev passes at up to 255 characters, and exactly 255 is allowed. An empty Nazev
                // passes.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Nazev, length must be less than 255.", new [] { "Nazev" });
            }

            // The result is lazy, and enumerating it twice runs the check twice.
            yield break;
        }
    }
}
