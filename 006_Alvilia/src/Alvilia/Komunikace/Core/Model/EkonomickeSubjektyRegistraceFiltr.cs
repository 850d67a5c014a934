using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Registration filter: Start and Pocet page the results, Razeni holds sort clauses, and Ico
    /// narrows the match.
    /// </summary>
    [DataContract(Name="EkonomickeSubjektyRegistraceFiltr")]
    public class EkonomickeSubjektyRegistraceFiltr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRegistraceFiltr" /> class.
        /// </summary>
        /// <param name="start">start.</param>
        /// <param name="pocet">pocet.</param>
        /// <param name="razeni">Field name and descent or ascent (e.q. &#x27;odNetvrDat asc&#x27;).</param>
        /// <param name="ico">ico.</param>
        public EkonomickeSubjektyRegistraceFiltr(int start = default, int pocet = default, List<string> razeni = default, List<string> ico = default)
        {
            // Values are stored without checks; range errors come only from Validate.
            Start = start;
            Pocet = pocet;
            // The sort clauses are not parsed or checked, so any strings are stored.
            Razeni = razeni;
            // The Ico list is stored by reference. A null list and an empty list are both
            // accepted.
            Ico = ico;
        }
        
        /// <summary>
        /// Gets or Sets Start
        /// </summary>
        [DataMember(Name="start", EmitDefaultValue=true)]
        public int Start { get; set; }

        /// <summary>
        /// Gets or Sets Pocet
        /// </summary>
        [DataMember(Name="pocet", EmitDefaultValue=true)]
        public int Pocet { get; set; }

        /// <summary>
        /// Field name and descent or ascent (e.q. &#x27;odNetvrDat asc&#x27;)
        /// </summary>
        /// <value>Field name and descent or ascent (e.q. &#x27;odNetvrDat asc&#x27;)</value>
        [DataMember(Name="razeni", EmitDefaultValue=true)]
        public List<string> Razeni { get; set; }

        /// <summary>
        /// Gets or Sets Ico
        /// </summary>
        [DataMember(Name="ico", EmitDefaultValue=true)]
        public List<string> Ico { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickeSubjektyRegistraceFiltr {\n");
            sb.Append("  Start: ").Append(Start).Append("\n");
            sb.Append("  Pocet: ").Append(Pocet).Append("\n");
            // List members print as their type name, not their contents.
            sb.Append("  Razeni: ").Append(Razeni).Append("\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Unset lists serialise as null and unset numbers as 0.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> System.ComponentModel.DataAnnotations.IValidatableObject.Validate(ValidationContext validationContext)
        {
          // Start (int) minimum
          if (Start < (int)0)
          {
            // Start may be 0; negative values fail.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Start, must be a value greater than or equal to 0.", new [] { "Start" });
          }

          // Pocet (int) minimum
          if (Pocet < (int)0)
          {
            // Zero is accepted. This check and the Start check can both report for the same
            // instance.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Pocet, must be a value greater than or equal to 0.", new [] { "Pocet" });
          }

            yield break;
        }
    }

}
