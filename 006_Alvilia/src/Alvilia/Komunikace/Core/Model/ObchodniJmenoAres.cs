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
    /// Z&#xE1;znam obchodn&#xED;ho jm&#xE9;na ARES.
    /// </summary>
    [DataContract(Name = "ObchodniJmenoAres")]
    public class ObchodniJmenoAres : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObchodniJmenoAres" /> class.
        /// </summary>
        /// <param name="platnostOd">Platnost od.</param>
        /// <param name="platnostDo">Platnost do.</param>
        /// <param name="obchodniJmeno">Obchodn&#xED; jm&#xE9;no.</param>
        /// <param name="primarniZaznam">Prim&#xE1;rn&#xED; z&#xE1;znam.</param>
        public ObchodniJmenoAres(DateTime platnostOd = default, DateTime platnostDo = default, string obchodniJmeno = default, bool primarniZaznam = default)
        {
            // PlatnostDo defaults to DateTime.MinValue when unset, and that value is serialized.
            // Nothing here checks it against PlatnostOd.
            this.PlatnostOd = platnostOd;
            this.PlatnostDo = platnostDo;
            this.ObchodniJmeno = obchodniJmeno;
            this.PrimarniZaznam = primarniZaznam;
        }

        /// <summary>
        /// Platnost od
        /// </summary>
        /// <value>Platnost od</value>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Platnost do
        /// </summary>
        /// <value>Platnost do</value>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
        public DateTime PlatnostDo { get; set; }

        /// <summary>
        /// Obchodn&#xED; jm&#xE9;no
        /// </summary>
        /// <value>Obchodn&#xED; jm&#xE9;no</value>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Prim&#xE1;rn&#xED; z&#xE1;znam
        /// </summary>
        /// <value>Prim&#xE1;rn&#xED; z&#xE1;znam</value>
        [DataMember(Name = "primarniZaznam", EmitDefaultValue = true)]
        public bool PrimarniZaznam { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ObchodniJmenoAres {\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            // The bool prints as "True" or "False", while JSON writes true or false.
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // PrimarniZaznam false is still written, because EmitDefaultValue is true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // ObchodniJmeno (string) maxLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                // ObchodniJmeno passes at 1 through 2000 characters, and exactly 2000 is allowed.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                // Only an empty string fails here. A null ObchodniJmeno skips both checks and is
                // valid.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // The validity dates and PrimarniZaznam are not checked, so several primary records or
            // reversed dates are not detected here.
            yield break;
        }
    }
}
