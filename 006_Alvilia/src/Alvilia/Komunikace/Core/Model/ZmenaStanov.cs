using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Date of one change to the articles.
    /// </summary>
    [DataContract(Name = "ZmenaStanov")]
    public class ZmenaStanov : IValidatableObject
    {
        /// <summary>
        /// An omitted date becomes DateTime.MinValue.
        /// </summary>
        public ZmenaStanov(DateTime datumZmeny = default(DateTime))
        {
            DatumZmeny = datumZmeny;
        }

        /// <summary>
        /// Gets or Sets DatumZmeny
        /// </summary>
        [DataMember(Name = "datumZmeny", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZmeny { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The date prints in the current culture's format.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZmenaStanov {\n");
            sb.Append("  DatumZmeny: ").Append(DatumZmeny).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // There is nothing to validate: any date, including MinValue, is accepted.
            yield break;
        }
    }

}
