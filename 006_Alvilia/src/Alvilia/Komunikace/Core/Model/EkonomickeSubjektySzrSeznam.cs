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
    [DataContract(Name="EkonomickeSubjektySzrSeznam")]
    public class EkonomickeSubjektySzrSeznam : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektySzrSeznam" /> class.
        /// </summary>
        /// <param name="pocetCelkem">pocetCelkem.</param>
        /// <param name="ekonomickeSubjekty">ekonomickeSubjekty.</param>
        public EkonomickeSubjektySzrSeznam(int pocetCelkem = default, List<EkonomickySubjektSzr> ekonomickeSubjekty = default)
        {
            PocetCelkem = pocetCelkem;
            // The list reference is stored as passed, so it is null when omitted.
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
        public List<EkonomickySubjektSzr> EkonomickeSubjekty { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickeSubjektySzrSeznam {\n");
            sb.Append("  PocetCelkem: ").Append(PocetCelkem).Append("\n");
            // Only the list's type name is printed here.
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
            // Null and zero members are still written, because EmitDefaultValue is true.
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
            // Zero is valid. The list size is not compared with the total.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PocetCelkem, must be a value greater than or equal to 0.", new [] { "PocetCelkem" });
          }

            yield break;
        }
    }

}
