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
    [DataContract(Name="EkonomickeSubjektyResSeznam")]
    public class EkonomickeSubjektyResSeznam : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyResSeznam" /> class.
        /// </summary>
        /// <param name="pocetCelkem">pocetCelkem.</param>
        /// <param name="ekonomickeSubjekty">ekonomickeSubjekty.</param>
        public EkonomickeSubjektyResSeznam(int pocetCelkem = default, List<EkonomickySubjektRes> ekonomickeSubjekty = default)
        {
            PocetCelkem = pocetCelkem;
            // The list reference is kept as passed; leaving it out leaves it null.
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
        public List<EkonomickySubjektRes> EkonomickeSubjekty { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickeSubjektyResSeznam {\n");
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
            // EmitDefaultValue is true, so a null list appears as null in the JSON.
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
            // A total of 0 passes. The list length is not checked against this total.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PocetCelkem, must be a value greater than or equal to 0.", new [] { "PocetCelkem" });
          }

            yield break;
        }
    }

}
