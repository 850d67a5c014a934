using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections;

using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;
namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// ZaznamRejstriku
    /// </summary>
    [DataContract(Name = "ZaznamSzr")]
    public class ZaznamSzr : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZaznamSzr" /> class.
        /// </summary>
        /// <param name="ezp">ezp.</param>
        public ZaznamSzr(Ezp ezp = default(Ezp)) {
            // Ezp is held as given and may be null. A default-constructed record carries nothing
            // else.
            this.Ezp = ezp;
        }

        /// <summary>
        /// Gets or Sets Ezp
        /// </summary>
        [DataMember(Name = "ezp", EmitDefaultValue = true)]
        public Ezp Ezp { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // A null Ezp prints as an empty value after its label. Otherwise the line shows Ezp's
            // own ToString text, which may span several lines inside the braces.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamSzr {\n");
            sb.Append("  Ezp: ").Append(this.Ezp).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Serialization uses the DataMember name "ezp". Because EmitDefaultValue is true, a
            // null Ezp is still written as "ezp": null rather than left out.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // This record has no rules of its own, so it always validates with no results. Nothing
            // here looks inside Ezp.
            yield break;
        }
    }
}
