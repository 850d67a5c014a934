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
    /// Členství angažmá osoby
    /// </summary>
    [DataContract(Name = "AngazmaClenstviVr")]
    public class AngazmaClenstviVr : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngazmaClenstviVr" /> class.
        /// </summary>
        /// <param name="textZaOsobu">Text předávaný za jménem angažované osoby.</param>
        /// <param name="clenstvi">clenstvi.</param>
        /// <param name="funkce">funkce.</param>
        /// <param name="textZruseni">Text v případě, že bylo angažmá zrušeno.</param>
        public AngazmaClenstviVr(string textZaOsobu = default, ClenstviVr clenstvi = default, FunkceVr funkce = default, string textZruseni = default) {
            // All four members may stay null. Neither the constructor nor Validate requires any of
            // them.
            this.TextZaOsobu = textZaOsobu;
            this.Clenstvi = clenstvi;
            this.Funkce = funkce;
            this.TextZruseni = textZruseni;
        }
        
        /// <summary>
        /// Text předávaný za jménem angažované osoby
        /// </summary>
        /// <value>Text předávaný za jménem angažované osoby</value>
        [DataMember(Name = "textZaOsobu", EmitDefaultValue = true)]
        public string TextZaOsobu { get; set; }

        /// <summary>
        /// Gets or Sets Clenstvi
        /// </summary>
        [DataMember(Name = "clenstvi", EmitDefaultValue = true)]
        public ClenstviVr Clenstvi { get; set; }

        /// <summary>
        /// Gets or Sets Funkce
        /// </summary>
        [DataMember(Name = "funkce", EmitDefaultValue = true)]
        public FunkceVr Funkce { get; set; }

        /// <summary>
        /// Text v případě, že bylo angažmá zrušeno
        /// </summary>
        /// <value>Text v případě, že bylo angažmá zrušeno</value>
        [DataMember(Name = "textZruseni", EmitDefaultValue = true)]
        public string TextZruseni { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new System.Text.StringBuilder();
            sb.Append("class AngazmaClenstviVr {\n");
            // Null text members print as an empty value after their label.
            sb.Append("  TextZaOsobu: ").Append(TextZaOsobu).Append("\n");
            // Clenstvi and Funkce are printed through their own ToString. A null one prints as an
            // empty value.
            sb.Append("  Clenstvi: ").Append(Clenstvi).Append("\n");
            sb.Append("  Funkce: ").Append(Funkce).Append("\n");
            sb.Append("  TextZruseni: ").Append(TextZruseni).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Nested Clenstvi and Funkce are serialised inline. Null members are still written as
            // null because EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Nothing is checked here: text length is not limited. Nested Clenstvi and Funkce are
            // not validated from this method either, so the caller must validate them separately.
            yield break;
        }
    }
}
