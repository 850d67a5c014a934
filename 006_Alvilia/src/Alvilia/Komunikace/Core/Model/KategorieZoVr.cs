#nullable enable
using System;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Kategorie ZO
    /// </summary>
    [DataContract(Name = "KategorieZoVr")]
    public class KategorieZoVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KategorieZoVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum a &#x10D;as z&#xE1;pisu.</param>
        /// <param name="datumVymazu">Datum a &#x10D;as v&#xFD;mazu.</param>
        /// <param name="typKategorieZo">Typ kategorie ZO.</param>
        public KategorieZoVr(DateTime datumZapisu = default, DateTime datumVymazu = default, string typKategorieZo = default)
        {
            // Unset dates stay DateTime.MinValue and are still serialized, so "no date" cannot be
            // told apart from an explicit minimum date.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            this.TypKategorieZo = typKategorieZo;
        }

        /// <summary>
        /// Datum a &#x10D;as z&#xE1;pisu
        /// </summary>
        /// <value>Datum a &#x10D;as z&#xE1;pisu</value>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Datum a &#x10D;as v&#xFD;mazu
        /// </summary>
        /// <value>Datum a &#x10D;as v&#xFD;mazu</value>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Typ kategorie ZO
        /// </summary>
        /// <value>Typ kategorie ZO</value>
        [DataMember(Name = "typKategorieZo", EmitDefaultValue = true)]
        public string TypKategorieZo { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class KategorieZoVr {\n");
            // Dates are printed in the current culture's format, so this text is not stable across
            // locales.
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  TypKategorieZo: ").Append(TypKategorieZo).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Member names come from the DataMember attributes, and both dates pass through
            // OpenAPIDateConverter.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // TypKategorieZo (string) maxLength
            if (this.TypKategorieZo != null && this.TypKategorieZo.Length > 50)
            {
                // Lengths 0 through 50 pass, so exactly 50 characters is allowed. Null is never
                // checked.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypKategorieZo, length must be less than 50.", new [] { "TypKategorieZo" });
            }

            // Nothing runs until the result is enumerated, and an empty result means the object is
            // valid.
            yield break;
        }
    }
}
