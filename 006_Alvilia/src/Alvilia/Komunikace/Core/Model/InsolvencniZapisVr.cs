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
    /// Evidovan&#xE9; informace o z&#xE1;pisu
    /// </summary>
    [DataContract(Name = "InsolvencniZapisVr")]
    public class InsolvencniZapisVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InsolvencniZapisVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum a &#x10D;as z&#xE1;pisu.</param>
        /// <param name="datumVymazu">Datum a &#x10D;as v&#xFD;mazu.</param>
        /// <param name="text">Text.</param>
        /// <param name="typZapisu">Typ z&#xE1;pisu.</param>
        public InsolvencniZapisVr(DateTime datumZapisu = default, DateTime datumVymazu = default, string text = default, string typZapisu = default)
        {
            // DateTime parameters default to DateTime.MinValue, so an unset date is
            // indistinguishable from a real one and is still written out, because EmitDefaultValue
            // is true.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            // Text has no length check in Validate, so any length is accepted here.
            this.Text = text;
            this.TypZapisu = typZapisu;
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
        /// Text
        /// </summary>
        /// <value>Text</value>
        [DataMember(Name = "text", EmitDefaultValue = true)]
        public string Text { get; set; }

        /// <summary>
        /// Typ z&#xE1;pisu
        /// </summary>
        /// <value>Typ z&#xE1;pisu</value>
        [DataMember(Name = "typZapisu", EmitDefaultValue = true)]
        public string TypZapisu { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class InsolvencniZapisVr {\n");
            // DateTime is appended with the current culture's format, so this output differs
            // between machines and is for reading, not parsing.
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  Text: ").Append(Text).Append("\n");
            sb.Append("  TypZapisu: ").Append(TypZapisu).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Members are written with their DataMember names, and DatumZapisu and DatumVymazu go
            // through OpenAPIDateConverter. Null strings are written as explicit nulls.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // TypZapisu (string) maxLength
            if (this.TypZapisu != null && this.TypZapisu.Length > 50)
            {
                // The check uses "> 50", so a value of exactly 50 characters passes. Null is
                // skipped, and an empty string passes because there is no minimum length.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypZapisu, length must be less than 50.", new [] { "TypZapisu" });
            }

            // Validate is an iterator, so no check runs until the caller enumerates the result. An
            // empty sequence means the object is valid.
            yield break;
        }
    }
}
