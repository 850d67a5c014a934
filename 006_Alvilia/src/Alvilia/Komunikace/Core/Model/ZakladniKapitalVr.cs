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
    /// ZakladniKapitalVr
    /// </summary>
    [DataContract(Name = "ZakladniKapitalVr")]
    public class ZakladniKapitalVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZakladniKapitalVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">datumZapisu</param>
        /// <param name="datumVymazu">datumVymazu</param>
        /// <param name="typJmeni">typJmeni</param>
        /// <param name="text">text</param>
        /// <param name="vklad">vklad</param>
        /// <param name="splaceni">splaceni</param>
        public ZakladniKapitalVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), string typJmeni = default(string), string text = default(string), ObnosVr vklad = default(ObnosVr), ObnosVr splaceni = default(ObnosVr))
        {
            // Nothing links Vklad and Splaceni here. A paid-up amount larger than the contribution
            // is accepted, because neither the constructor nor Validate compares them.
            DatumZapisu = datumZapisu;
            DatumVymazu = datumVymazu;
            TypJmeni = typJmeni;
            // Text and TypJmeni are stored without trimming, so surrounding spaces count toward
            // length.
            Text = text;
            Vklad = vklad;
            Splaceni = splaceni;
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
        /// Gets or Sets TypJmeni
        /// </summary>
        [DataMember(Name="typJmeni", EmitDefaultValue=true)]
        public string TypJmeni { get; set; }

        /// <summary>
        /// Gets or Sets Text
        /// </summary>
        [DataMember(Name="text", EmitDefaultValue=true)]
        public string Text { get; set; }

        /// <summary>
        /// Gets or Sets Vklad
        /// </summary>
        [DataMember(Name="vklad", EmitDefaultValue=true)]
        public ObnosVr Vklad { get; set; }

        /// <summary>
        /// Gets or Sets Splaceni
        /// </summary>
        [DataMember(Name="splaceni", EmitDefaultValue=true)]
        public ObnosVr Splaceni { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // DateTime fields print in the current culture, and an unset one shows the MinValue
            // date.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZakladniKapitalVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  TypJmeni: ").Append(TypJmeni).Append("\n");
            sb.Append("  Text: ").Append(Text).Append("\n");
            // Both ObnosVr members print via their own ToString, and null prints as empty.
            sb.Append("  Vklad: ").Append(Vklad).Append("\n");
            sb.Append("  Splaceni: ").Append(Splaceni).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Dates go through OpenAPIDateConverter; the ObnosVr members are serialized with their
            // own contracts.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {

            // TypJmeni (string) maxLength
            if(this.TypJmeni != null && this.TypJmeni.Length > 50)
            {
                // TypJmeni may be null or up to 50 characters. The nested ObnosVr values are not
                // validated from here.
                yield return new ValidationResult("Invalid value for TypJmeni, length must be less than 50.", new [] { "TypJmeni" });
            }

            yield break;
        }
    }
}
