using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Holds only the total number of records in a listing result. The items themselves are carried
    /// elsewhere.
    /// </summary>
    [DataContract(Name = "Seznam")]
    public class Seznam : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Seznam" /> class.
        /// </summary>
        public Seznam(int pocetCelkem = default)
        {
            // The default total is 0, and it is serialized as 0 because EmitDefaultValue is true.
            PocetCelkem = pocetCelkem;
        }

        /// <summary>
        /// Celkový počet záznamů ve výstupu
        /// </summary>
        /// <value>Celkový počet záznamů ve výstupu</value>
        [DataMember(Name = "pocetCelkem", EmitDefaultValue = true)]
        public int PocetCelkem { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Single-field text form, in the same "class Name { ... }" layout used by the other
            // records.
            StringBuilder sb = new StringBuilder();
            sb.Append("class Seznam {\n");
            sb.Append("  PocetCelkem: ").Append(PocetCelkem).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Produces {"pocetCelkem": n} with indentation, using the DataMember key name.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Zero is allowed, for an empty listing. Only a negative total yields a result.
            if (this.PocetCelkem < (int)0)
            {
                yield return new ValidationResult("Invalid value for PocetCelkem, must be a value greater than or equal to 0.", new [] { "PocetCelkem" });
            }

            yield break;
        }
    }
}
