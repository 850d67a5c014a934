using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Filter that holds only a data source code.
    /// </summary>
    [DataContract(Name="EkonomickeSubjektyNotifikaceFiltr")]
    public class EkonomickeSubjektyNotifikaceFiltr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyNotifikaceFiltr" /> class.
        /// </summary>
        /// <param name="datovyZdroj">datovyZdroj.</param>
        public EkonomickeSubjektyNotifikaceFiltr(string datovyZdroj = default)
        {
            // Stored as given. Null means no value, and the length check skips it.
            DatovyZdroj = datovyZdroj;
        }
        
        /// <summary>
        /// Gets or Sets DatovyZdroj
        /// </summary>
        [DataMember(Name="datovyZdroj", EmitDefaultValue=true)]
        public string DatovyZdroj { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickeSubjektyNotifikaceFiltr {\n");
            // A null value is appended as nothing, so the line ends right after the label.
            sb.Append("  DatovyZdroj: ").Append(DatovyZdroj).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // A null DatovyZdroj is still written, as null, because EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          // DatovyZdroj (string) maxLength
          if (this.DatovyZdroj != null && this.DatovyZdroj.Length > 30)
          {
            // Up to 30 characters pass; 31 or more fail. The content of the code is not checked.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for DatovyZdroj, length must be less than 30.", new [] { "DatovyZdroj" });
          }
            yield break;
        }
    }

}
