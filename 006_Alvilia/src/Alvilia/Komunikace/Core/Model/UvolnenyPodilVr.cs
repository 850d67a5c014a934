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
    /// UvolnenyPodilVr
    /// </summary>
    [DataContract(Name = "UvolnenyPodilVr")]
    public class UvolnenyPodilVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UvolnenyPodilVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">datumZapisu</param>
        /// <param name="datumVymazu">datumVymazu</param>
        /// <param name="clenstvi">clenstvi</param>
        /// <param name="podil">podil</param>
        public UvolnenyPodilVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), AngazmaClenstviVr clenstvi = default(AngazmaClenstviVr), PodilVr podil = default(PodilVr))
        {
            // Both dates default to DateTime.MinValue when not given. A record with no deletion
            // date therefore cannot be told apart from one whose date was never set.
            DatumZapisu = datumZapisu;
            DatumVymazu = datumVymazu;
            // Clenstvi and Podil are kept by reference and may be null. ToString then prints an
            // empty value and ToJson writes null.
            Clenstvi = clenstvi;
            Podil = podil;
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
        /// Gets or Sets Clenstvi
        /// </summary>
        [DataMember(Name="clenstvi", EmitDefaultValue=true)]
        public AngazmaClenstviVr Clenstvi { get; set; }

        /// <summary>
        /// Gets or Sets Podil
        /// </summary>
        [DataMember(Name="podil", EmitDefaultValue=true)]
        public PodilVr Podil { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Nested objects are printed through their own ToString, so the layout of the nested
            // lines comes from those types.
            StringBuilder sb = new StringBuilder();
            sb.Append("class UvolnenyPodilVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  Clenstvi: ").Append(Clenstvi).Append("\n");
            sb.Append("  Podil: ").Append(Podil).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Dates in the output pass through OpenAPIDateConverter. Unset dates are still written
            // because EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules exist for this type, so validation always succeeds. The nested Clenstvi and
            // Podil objects are not validated from here.
            yield break;
        }
    }
}
