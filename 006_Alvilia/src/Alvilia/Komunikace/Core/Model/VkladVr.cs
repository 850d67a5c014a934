using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// VkladVr
    /// </summary>
    [DataContract(Name = "VkladVr")]
    public class VkladVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VkladVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">datumZapisu</param>
        /// <param name="datumVymazu">datumVymazu</param>
        /// <param name="vklad">vklad</param>
        /// <param name="text">text</param>
        /// <param name="typVkladu">typVkladu</param>
        public VkladVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), ObnosVr vklad = default(ObnosVr), string text = default(string), string typVkladu = default(string))
        {
            // Dates left out become DateTime.MinValue and are serialized, not omitted.
            DatumZapisu = datumZapisu;
            DatumVymazu = datumVymazu;
            // Vklad is stored by reference. Any change to that ObnosVr after construction also
            // shows through this object.
            Vklad = vklad;
            Text = text;
            TypVkladu = typVkladu;
        }
        
        /// <summary>
        /// Gets or Sets DatumZapisu
        /// </summary>
        [DataMember(Name="datumZapisu", EmitDefaultValue=true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Gets or Sets DatumVymazu
        /// </summary>
        [DataMember(Name="datumVymazu", EmitDefaultValue=true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Gets or Sets Vklad
        /// </summary>
        [DataMember(Name="vklad", EmitDefaultValue=true)]
        public ObnosVr Vklad { get; set; }

        /// <summary>
        /// Gets or Sets Text
        /// </summary>
        [DataMember(Name="text", EmitDefaultValue=true)]
        public string Text { get; set; }

        /// <summary>
        /// Gets or Sets TypVkladu
        /// </summary>
        [DataMember(Name="typVkladu", EmitDefaultValue=true)]
        public string TypVkladu { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Text and TypVkladu may be null; Append turns null into empty output rather than
            // throwing.
            StringBuilder sb = new StringBuilder();
            sb.Append("class VkladVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  Vklad: ").Append(Vklad).Append("\n");
            sb.Append("  Text: ").Append(Text).Append("\n");
            sb.Append("  TypVkladu: ").Append(TypVkladu).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The whole object, including the nested Vklad, is serialized. Null members appear as
            // JSON null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {

            // TypVkladu (string) maxLength
            if(this.TypVkladu != null && this.TypVkladu.Length > 50)
            {
                // TypVkladu is the only field with a rule. It must be at most 50 characters, and
                // null passes. Text has no length limit at all, and neither does Vklad.
                yield return new ValidationResult("Invalid value for TypVkladu, length must be less than 50.", new [] { "TypVkladu" });
            }

            // An object with TypVkladu null or up to 50 characters yields no results.
            yield break;
        }
    }
}
