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
    /// Informace o notifikaci
    /// </summary>
    [DataContract(Name = "Notifikace")]
    public class Notifikace : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Notifikace" /> class.
        /// </summary>
        /// <param name="typZmeny">Typ zm&#x11B;ny.</param>
        /// <param name="icoId">I&#x10C;O subjektu.</param>
        public Notifikace(string typZmeny = default, string icoId = default)
        {
            // Both values are optional. Null skips every IcoId check, so a notification without an
            // ICO is valid.
            this.TypZmeny = typZmeny;
            this.IcoId = icoId;
        }

        /// <summary>
        /// Typ zm&#x11B;ny
        /// </summary>
        /// <value>Typ zm&#x11B;ny</value>
        [DataMember(Name = "typZmeny", EmitDefaultValue = true)]
        public string TypZmeny { get; set; }

        /// <summary>
        /// I&#x10C;O subjektu
        /// </summary>
        /// <value>I&#x10C;O subjektu</value>
        [DataMember(Name = "icoId", EmitDefaultValue = true)]
        public string IcoId { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class Notifikace {\n");
            sb.Append("  TypZmeny: ").Append(TypZmeny).Append("\n");
            sb.Append("  IcoId: ").Append(IcoId).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // TypZmeny (string) maxLength
            if (this.TypZmeny != null && this.TypZmeny.Length > 50)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypZmeny, length must be less than 50.", new [] { "TypZmeny" });
            }

            // IcoId (string) maxLength
            if (this.IcoId != null && this.IcoId.Length > 32)
            {
                // With the pattern below, only 8 or 13 characters can ever pass, for example
                // "12345678" or "ARES_12345678", so this limit of 32 never decides the outcome
                // alone.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for IcoId, length must be less than 32.", new [] { "IcoId" });
            }

            // IcoId (string) pattern
            if (this.IcoId != null)
            {
                // The optional "ARES_" prefix is followed by exactly eight digits. \d without
                // ECMAScript also matches non-ASCII Unicode digits, and $ also matches before one
                // trailing "\n". The Regex is rebuilt on every call.
                System.Text.RegularExpressions.Regex regexIcoId = new System.Text.RegularExpressions.Regex(@"^(ARES_)?\d{8}$", System.Text.RegularExpressions.RegexOptions.CultureInvariant);
                // A value over 32 characters fails both checks and yields two results for IcoId.
                if (!regexIcoId.Match(this.IcoId).Success)
                {
                    // The message includes the pattern through Regex.ToString.
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for IcoId, must match a pattern of " + regexIcoId, new [] { "IcoId" });
                }
            }

            // TypZmeny passes at up to 50 characters, and its content is not checked.
            yield break;
        }
    }
}
