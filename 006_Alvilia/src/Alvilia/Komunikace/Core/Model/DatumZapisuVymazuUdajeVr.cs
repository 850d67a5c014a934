using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Alvilia.Komunikace.Core.Client;
using Newtonsoft.Json;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Datum zápisu/výmazu údaje v&#x27;  Váže se na údaj v nadřazené struktuře. 
    /// </summary>
    [DataContract(Name="DatumZapisuVymazuUdajeVr")]
    public class DatumZapisuVymazuUdajeVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatumZapisuVymazuUdajeVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">datumZapisu.</param>
        /// <param name="datumVymazu">datumVymazu.</param>
        public DatumZapisuVymazuUdajeVr(DateTime datumZapisu = default, DateTime datumVymazu = default)
        {
            // Both dates default to DateTime.MinValue when omitted, and the constructor does not
            // reject that value.
            DatumZapisu = datumZapisu;
            // Neither date is checked against the other, so a removal date earlier than the entry
            // date is stored as given.
            DatumVymazu = datumVymazu;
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
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // DateTime is appended with the current culture's format, so this text differs between
            // machines and is not meant for parsing.
            StringBuilder sb = new StringBuilder();
            sb.Append("class DatumZapisuVymazuUdajeVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // EmitDefaultValue is true, so an unset date is still written as DateTime.MinValue and
            // is not left out. Both dates pass through OpenAPIDateConverter.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rule applies to either date, so validation always succeeds, including for default
            // values.
            yield break;
        }
    }

}
