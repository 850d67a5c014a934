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
    /// InsolvencniRizeniVr
    /// </summary>
    [DataContract(Name = "InsolvencniRizeniVr")]
    public class InsolvencniRizeniVr : IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="InsolvencniRizeniVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum zápisu hodnoty do základního registru..</param>
        /// <param name="datumVymazu">Datum výmazu hodnoty ze základního registru.</param>
        /// <param name="spravce">Ve smyslu § 4 odst. 1 zákona č. 182/2006 Sb., o úpadku a způsobech jeho řešení (insolvenční zákon).</param>
        /// <param name="insolvencniZapis">insolvencniZapis.</param>
        public InsolvencniRizeniVr(DateTime datumZapisu = default, DateTime datumVymazu = default, List<AngazmaOsobaVr>? spravce = default, List<InsolvencniZapisVr>? insolvencniZapis = default)
        {
            // The lists are stored as given, not copied, so changes made by the caller afterwards
            // show up in this record. Null and empty lists are both allowed.
            DatumZapisu = datumZapisu;
            DatumVymazu = datumVymazu;
            Spravce = spravce;
            InsolvencniZapis = insolvencniZapis;
        }

        /// <summary>
        /// Datum zápisu hodnoty do základního registru.
        /// </summary>
        /// <value>Datum zápisu hodnoty do základního registru.</value>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Datum výmazu hodnoty ze základního registru
        /// </summary>
        /// <value>Datum výmazu hodnoty ze základního registru</value>
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Ve smyslu § 4 odst. 1 zákona č. 182/2006 Sb., o úpadku a způsobech jeho řešení (insolvenční zákon)
        /// </summary>
        /// <value>Ve smyslu § 4 odst. 1 zákona č. 182/2006 Sb., o úpadku a způsobech jeho řešení (insolvenční zákon)</value>
        [DataMember(Name = "spravce", EmitDefaultValue = true)]
        public List<AngazmaOsobaVr>? Spravce { get; set; }

        /// <summary>
        /// Gets or Sets InsolvencniZapis
        /// </summary>
        [DataMember(Name = "insolvencniZapis", EmitDefaultValue = true)]
        public List<InsolvencniZapisVr>? InsolvencniZapis { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InsolvencniRizeniVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            // A List prints its type name, not its items, so the entries of Spravce and
            // InsolvencniZapis don't appear in this summary.
            sb.Append("  Spravce: ").Append(Spravce).Append("\n");
            sb.Append("  InsolvencniZapis: ").Append(InsolvencniZapis).Append("\n");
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
            // Entries in Spravce and InsolvencniZapis are not validated from here.
            yield break;
        }
    }

}
