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
    [DataContract(Name="EkonomickeSubjektyNrpzsSeznam")]
    public class EkonomickeSubjektyNrpzsSeznam : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyNrpzsSeznam" /> class.
        /// </summary>
        /// <param name="pocetCelkem">pocetCelkem.</param>
        /// <param name="ekonomickeSubjekty">ekonomickeSubjekty.</param>
        public EkonomickeSubjektyNrpzsSeznam(int pocetCelkem = default, List<EkonomickySubjektNrpzs> ekonomickeSubjekty = default)
        {
            PocetCelkem = pocetCelkem;
            // The list reference is stored as passed. When the argument is left out, it is null
            // rather than empty.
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
        public List<EkonomickySubjektNrpzs> EkonomickeSubjekty { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickeSubjektyNrpzsSeznam {\n");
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
            // With EmitDefaultValue true, a null list is written explicitly as null.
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
            // A total of 0 is valid. The size of the list is not compared with PocetCelkem.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PocetCelkem, must be a value greater than or equal to 0.", new [] { "PocetCelkem" });
          }

            yield break;
        }
    }

}
