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
    /// Holds three subject variants side by side. Nothing here requires exactly one of them to be
    /// set: all three may be null, or all may be filled.
    /// </summary>
    [DataContract(Name = "StatutatniOrganRcns")]
    public class StatutatniOrganRcns : IValidatableObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StatutatniOrganRcns(SubjektCirkev subjektCirkev = default, SubjektSvazCirkvi subjektSvazCirkvi = default, SubjektPravnickaOsoba subjektPravnickaOsoba = default)
        {
            // The references are stored as passed. The nested objects are not copied.
            this.SubjektCirkev = subjektCirkev;
            this.SubjektSvazCirkvi = subjektSvazCirkvi;
            this.SubjektPravnickaOsoba = subjektPravnickaOsoba;
        }

        /// <summary>
        /// Gets or Sets SubjektCirkev
        /// </summary>
        [DataMember(Name = "subjektCirkev", EmitDefaultValue = true)]
        public SubjektCirkev SubjektCirkev { get; set; }

        /// <summary>
        /// Gets or Sets SubjektSvazCirkvi
        /// </summary>
        [DataMember(Name = "subjektSvazCirkvi", EmitDefaultValue = true)]
        public SubjektSvazCirkvi SubjektSvazCirkvi { get; set; }

        /// <summary>
        /// Gets or Sets SubjektPravnickaOsoba
        /// </summary>
        [DataMember(Name = "subjektPravnickaOsoba", EmitDefaultValue = true)]
        public SubjektPravnickaOsoba SubjektPravnickaOsoba { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class StatutatniOrganRcns {\n");
            // Each subject prints through its own ToString. A null subject appends nothing after
            // the label.
            sb.Append("  SubjektCirkev: ").Append(this.SubjektCirkev).Append("\n");
            sb.Append("  SubjektSvazCirkvi: ").Append(this.SubjektSvazCirkvi).Append("\n");
            sb.Append("  SubjektPravnickaOsoba: ").Append(this.SubjektPravnickaOsoba).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Unset subjects appear as null properties in the JSON.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Nothing is checked, and the nested subjects are not validated either. A caller
            // wanting their checks must validate each one separately.
            yield break;
        }
    }
}
