using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// InsolvencniRizeni
    /// </summary>
    [DataContract(Name = "InsolvencniRizeni")]
    public class InsolvencniRizeni : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InsolvencniRizeni" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum zápisu insolvence..</param>
        /// <param name="platnostOd">Datum zahájení insolvenčního řízení.</param>
        public InsolvencniRizeni(DateTime datumZapisu = default, DateTime platnostOd = default)
        {
            // Both dates default to MinValue, and nothing checks whether PlatnostOd comes after
            // DatumZapisu.
            DatumZapisu = datumZapisu;
            PlatnostOd = platnostOd;
        }

        /// <summary>
        /// Datum zápisu insolvence.
        /// </summary>
        /// <value>Datum zápisu insolvence.</value>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Datum zahájení insolvenčního řízení
        /// </summary>
        /// <value>Datum zahájení insolvenčního řízení</value>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Dates print with the current culture's DateTime formatting, not the JSON date
            // format.
            var sb = new StringBuilder();
            sb.Append("class InsolvencniRizeni {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Nothing is validated here; any dates, including unset ones, are accepted.
            yield break;
        }
    }

}
