using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Result page of standardised addresses. Request carries the filter that produced it, so the
    /// JSON nests the whole filter under "request".
    /// </summary>
    [DataContract(Name = "StandardizovaneAdresySeznam")]
    public class StandardizovaneAdresySeznam : IValidatableObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StandardizovaneAdresySeznam(int pocetCelkem = default, List<StandardizovanaAdresa> standardizovaneAdresy = default, string stavStandardizace = default, StandardizovanaAdresaFiltr request = default)
        {
            // PocetCelkem is not compared with the number of entries in StandardizovaneAdresy. A
            // page can hold fewer entries than the total.
            PocetCelkem = pocetCelkem;
            StandardizovaneAdresy = standardizovaneAdresy;
            StavStandardizace = stavStandardizace;
            Request = request;
        }

        /// <summary>
        /// Gets or Sets PocetCelkem
        /// </summary>
        [DataMember(Name = "pocetCelkem", EmitDefaultValue = true)]
        public int PocetCelkem { get; set; }

        /// <summary>
        /// Gets or Sets StandardizovaneAdresy
        /// </summary>
        [DataMember(Name = "standardizovaneAdresy", EmitDefaultValue = true)]
        public List<StandardizovanaAdresa> StandardizovaneAdresy { get; set; }

        /// <summary>
        /// Gets or Sets StavStandardizace
        /// </summary>
        [DataMember(Name = "stavStandardizace", EmitDefaultValue = true)]
        public string StavStandardizace { get; set; }

        /// <summary>
        /// Gets or Sets Request
        /// </summary>
        [DataMember(Name = "request", EmitDefaultValue = true)]
        public StandardizovanaAdresaFiltr Request { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class StandardizovaneAdresySeznam {\n");
            sb.Append("  PocetCelkem: ").Append(PocetCelkem).Append("\n");
            // The list prints as its type name. Request prints through the filter's own ToString,
            // with its fields on separate lines.
            sb.Append("  StandardizovaneAdresy: ").Append(StandardizovaneAdresy).Append("\n");
            sb.Append("  StavStandardizace: ").Append(StavStandardizace).Append("\n");
            sb.Append("  Request: ").Append(Request).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Null members are still written, as "standardizovaneAdresy": null or "request": null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Only the total is checked here. The nested Request and the address entries are not
            // validated by this method.
            if (PocetCelkem < 0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PocetCelkem, must be a value greater than or equal to 0.", new [] { "PocetCelkem" });
            }

            yield break;
        }
    }
}
