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
    /// Ezp
    /// </summary>
    [DataContract(Name = "Ezp")]
    public class Ezp : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Ezp" /> class.
        /// </summary>
        /// <param name="osobaEzp">osobaEzp.</param>
        /// <param name="subjektEzp">subjektEzp.</param>
        public Ezp(AngazovanaOsobaSzrZaklad? osobaEzp = default, EkonomickySubjektEzpZaklad? subjektEzp = default)
        {
            // Either side may be null. Nothing here requires a person or a subject to be present.
            OsobaEzp = osobaEzp;
            SubjektEzp = subjektEzp;
        }

        /// <summary>
        /// Gets or Sets OsobaEzp
        /// </summary>
        [DataMember(Name = "osobaEzp", EmitDefaultValue = true)]
        public AngazovanaOsobaSzrZaklad? OsobaEzp { get; set; }

        /// <summary>
        /// Gets or Sets SubjektEzp
        /// </summary>
        [DataMember(Name = "subjektEzp", EmitDefaultValue = true)]
        public EkonomickySubjektEzpZaklad? SubjektEzp { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class Ezp {\n");
            sb.Append("  OsobaEzp: ").Append(OsobaEzp).Append("\n");
            sb.Append("  SubjektEzp: ").Append(SubjektEzp).Append("\n");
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
            // This type has no rules of its own, and nested objects are not validated from here.
            yield break;
        }
    }

}
