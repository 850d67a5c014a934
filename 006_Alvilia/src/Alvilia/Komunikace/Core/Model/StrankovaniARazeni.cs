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
    /// Plain paging and sorting settings, with the same Start, Pocet and Razeni members and rules
    /// as StandardizovanaAdresaFiltr.
    /// </summary>
    [DataContract(Name = "StrankovaniARazeni")]
    public class StrankovaniARazeni : IValidatableObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StrankovaniARazeni(int start = default, int pocet = default, List<string> razeni = default)
        {
            // No range check here. Negative values survive until Validate is enumerated.
            Start = start;
            Pocet = pocet;
            Razeni = razeni;
        }

        /// <summary>
        /// Gets or Sets Start
        /// </summary>
        [DataMember(Name = "start", EmitDefaultValue = true)]
        public int Start { get; set; }

        /// <summary>
        /// Gets or Sets Pocet
        /// </summary>
        [DataMember(Name = "pocet", EmitDefaultValue = true)]
        public int Pocet { get; set; }

        /// <summary>
        /// Gets or Sets Razeni
        /// </summary>
        [DataMember(Name = "razeni", EmitDefaultValue = true)]
        public List<string> Razeni { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class StrankovaniARazeni {\n");
            sb.Append("  Start: ").Append(Start).Append("\n");
            sb.Append("  Pocet: ").Append(Pocet).Append("\n");
            // The list prints as its type name, not as the sort keys.
            sb.Append("  Razeni: ").Append(Razeni).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Zero is valid for both values. Pocet 0 is not rejected, and the entries of Razeni
            // are not checked.
            if (Start < 0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Start, must be a value greater than or equal to 0.", new [] { "Start" });
            }

            if (Pocet < 0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Pocet, must be a value greater than or equal to 0.", new [] { "Pocet" });
            }

            yield break;
        }
    }
}
