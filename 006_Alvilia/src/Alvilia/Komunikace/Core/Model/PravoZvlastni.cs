using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// PravoZvlastni
    /// </summary>
    [DataContract(Name = "PravoZvlastni")]
    public class PravoZvlastni : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PravoZvlastni" /> class.
        /// </summary>
        /// <param name="platnostOd">platnost pravo OD.</param>
        /// <param name="platnostDo">platnost pravo DO.</param>
        /// <param name="kodPravo">kodPravo.</param>
        public PravoZvlastni(DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), int kodPravo = default(int))
        {
            // KodPravo is an int, so when it is omitted it is 0, and that 0 is serialized like any
            // real code.
            this.PlatnostOd = platnostOd;
            this.PlatnostDo = platnostDo;
            this.KodPravo = kodPravo;
        }
        
        /// <summary>
        /// platnost pravo OD
        /// </summary>
        /// <value>platnost pravo OD</value>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// platnost pravo DO
        /// </summary>
        /// <value>platnost pravo DO</value>
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostDo { get; set; }

        /// <summary>
        /// Gets or Sets KodPravo
        /// </summary>
        [DataMember(Name = "kodPravo", EmitDefaultValue = true)]
        public int KodPravo { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class PravoZvlastni {\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            // Unlike the date lines, the int is appended as a plain number and does not depend on
            // the culture's date format.
            sb.Append("  KodPravo: ").Append(KodPravo).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The dates go through OpenAPIDateConverter. KodPravo is written as a JSON number.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // There are no constraints, so this always yields an empty sequence. Any instance
            // passes validation.
            yield break;
        }
    }

}
