using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Paged result: PocetCelkem is the total number of matches, and EkonomickeSubjekty holds only
    /// this page.
    /// </summary>
    [DataContract(Name="EkonomickeSubjektyVrSeznam")]
    public class EkonomickeSubjektyVrSeznam : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyVrSeznam" /> class.
        /// </summary>
        /// <param name="pocetCelkem">pocetCelkem.</param>
        /// <param name="ekonomickeSubjekty">ekonomickeSubjekty.</param>
        public EkonomickeSubjektyVrSeznam(int pocetCelkem = default, List<EkonomickySubjektVr> ekonomickeSubjekty = default)
        {
            PocetCelkem = pocetCelkem;
            // The list reference is stored as passed, and the default is null.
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
        public List<EkonomickySubjektVr> EkonomickeSubjekty { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickeSubjektyVrSeznam {\n");
            sb.Append("  PocetCelkem: ").Append(PocetCelkem).Append("\n");
            // Appending the List prints its type name, not its items.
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
            // A null list is written as null because EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> System.ComponentModel.DataAnnotations.IValidatableObject.Validate(ValidationContext validationContext)
        {
          // PocetCelkem (int) minimum
          if (PocetCelkem < (int)0)
          {
            // Zero passes. The total is never compared with the list length.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PocetCelkem, must be a value greater than or equal to 0.", new [] { "PocetCelkem" });
          }

            yield break;
        }
    }

}
