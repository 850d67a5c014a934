using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// Angažmá osoby v RCNS
    /// </summary>
    [DataContract(Name = "AngazmaRcns")]
    public class AngazmaRcns : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngazmaRcns" /> class.
        /// </summary>
        /// <param name="osobaPravnicka">osobaPravnicka.</param>
        /// <param name="osobaFyzicka">osobaFyzicka.</param>
        public AngazmaRcns(AngazovanySubjektRcns osobaPravnicka = default, AngazovanaOsobaRcns osobaFyzicka = default) {
            // Either member, both or neither may be set. The type does not enforce a choice
            // between them.
            this.OsobaPravnicka = osobaPravnicka;
            this.OsobaFyzicka = osobaFyzicka;
        }
        
        /// <summary>
        /// Gets or Sets OsobaPravnicka
        /// </summary>
        [DataMember(Name = "osobaPravnicka", EmitDefaultValue = true)]
        public AngazovanySubjektRcns OsobaPravnicka { get; set; }

        /// <summary>
        /// Gets or Sets OsobaFyzicka
        /// </summary>
        [DataMember(Name = "osobaFyzicka", EmitDefaultValue = true)]
        public AngazovanaOsobaRcns OsobaFyzicka { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new System.Text.StringBuilder();
            sb.Append("class AngazmaRcns {\n");
            // Each member is printed through its own ToString. A null one prints as an empty
            // value.
            sb.Append("  OsobaPravnicka: ").Append(OsobaPravnicka).Append("\n");
            sb.Append("  OsobaFyzicka: ").Append(OsobaFyzicka).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Both members are always written. A null one is serialised as null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Nothing is checked here. Nested OsobaPravnicka and OsobaFyzicka must be validated
            // separately if needed.
            yield break;
        }
    }
}
