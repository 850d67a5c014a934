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
    /// ZastavniPravoVr
    /// </summary>
    [DataContract(Name = "ZastavniPravoVr")]
    public class ZastavniPravoVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZastavniPravoVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">datumZapisu</param>
        /// <param name="datumVymazu">datumVymazu</param>
        /// <param name="text">text</param>
        /// <param name="vznikZastavnihoPrava">vznikZastavnihoPrava</param>
        /// <param name="zanikZastavnihoPrava">zanikZastavnihoPrava</param>
        public ZastavniPravoVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), string text = default(string), DateTime vznikZastavnihoPrava = default(DateTime), DateTime zanikZastavnihoPrava = default(DateTime))
        {
            // All four dates are non-nullable, so a lien that has not ended still carries
            // DateTime.MinValue in ZanikZastavnihoPrava.
            DatumZapisu = datumZapisu;
            DatumVymazu = datumVymazu;
            Text = text;
            // No order between the dates is enforced. The start of the lien may fall after its
            // end, or after the deletion date, and still be accepted.
            VznikZastavnihoPrava = vznikZastavnihoPrava;
            ZanikZastavnihoPrava = zanikZastavnihoPrava;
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
        /// Gets or Sets Text
        /// </summary>
        [DataMember(Name="text", EmitDefaultValue=true)]
        public string Text { get; set; }

        /// <summary>
        /// Gets or Sets VznikZastavnihoPrava
        /// </summary>
        [DataMember(Name="vznikZastavnihoPrava", EmitDefaultValue=true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime VznikZastavnihoPrava { get; set; }

        /// <summary>
        /// Gets or Sets ZanikZastavnihoPrava
        /// </summary>
        [DataMember(Name="zanikZastavnihoPrava", EmitDefaultValue=true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime ZanikZastavnihoPrava { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Every date line is formatted with the current culture.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZastavniPravoVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  Text: ").Append(Text).Append("\n");
            sb.Append("  VznikZastavnihoPrava: ").Append(VznikZastavnihoPrava).Append("\n");
            sb.Append("  ZanikZastavnihoPrava: ").Append(ZanikZastavnihoPrava).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Unset dates are written as the MinValue date, not left out.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // There are no rules, so Text of any length and any date combination pass validation.
            yield break;
        }
    }
}
