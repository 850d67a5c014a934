using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Paged result: PocetCelkem is the total number of matches, and EkonomickeSubjekty holds only
    /// the items on this page.
    /// </summary>
    [DataContract(Name="EkonomickeSubjektyCeuSeznam")]
    public class EkonomickeSubjektyCeuSeznam : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyCeuSeznam" /> class.
        /// </summary>
        /// <param name="pocetCelkem">pocetCelkem.</param>
        /// <param name="ekonomickeSubjekty">ekonomickeSubjekty.</param>
        public EkonomickeSubjektyCeuSeznam(int pocetCelkem = default, List<EkonomickySubjektCeu> ekonomickeSubjekty = default)
        {
            PocetCelkem = pocetCelkem;
            // The list reference is stored as passed, not copied. Leaving the argument out gives
            // null, not an empty list.
            EkonomickeSubjekty = ekonomickeSubjekty;
        }
        
        /// <summary>
        /// Gets or Sets PocetCelkem
        /// </summary>
        [DataMember(Name="pocetCelkem", EmitDefaultValue=true)]
        public int PocetCelkem { get; set; }

        /// <summary>
        /// Gets or Sets EkonomickeSubjekty
        /// </summary>
        [DataMember(Name="ekonomickeSubjekty", EmitDefaultValue=true)]
        public List<EkonomickySubjektCeu> EkonomickeSubjekty { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickeSubjektyCeuSeznam {\n");
            sb.Append("  PocetCelkem: ").Append(PocetCelkem).Append("\n");
            // Appending a List calls its ToString, which prints the type name rather than the
            // items.
            sb.Append("  EkonomickeSubjekty: ").Append(EkonomickeSubjekty).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // EmitDefaultValue is true, so a null list is written as null and a zero total as 0.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          // PocetCelkem (int) minimum
          if (PocetCelkem < (int)0)
          {
            // Zero is allowed, so an empty result with PocetCelkem 0 passes. Any negative total
            // fails.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PocetCelkem, must be a value greater than or equal to 0.", new [] { "PocetCelkem" });
          }

            yield break;
        }
    }

}
