using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// AdresaAres
    /// </summary>
    [DataContract(Name = "AdresaAres")]
    public class AdresaAres : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdresaAres" /> class.
        /// </summary>
        /// <param name="sidlo">sidlo.</param>
        /// <param name="primarniZaznam">Identifikace primárního záznamu..</param>
        /// <param name="platnostOd">Začátek platnosti údajů..</param>
        /// <param name="platnostDo">Konec platnosti údajů - 9999-12-31 v případě nezměněného datumu..</param>
        public AdresaAres(Adresa sidlo = default(Adresa), bool primarniZaznam = default(bool), DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime))
        {
            // Sidlo may be null. Validate in this class does not descend into it, so the Adresa
            // rules are not applied through this object.
            this.Sidlo = sidlo;
            this.PrimarniZaznam = primarniZaznam;
            this.PlatnostOd = platnostOd;
            // An omitted date defaults to DateTime.MinValue, not to the 9999-12-31 end-of-validity
            // value described for PlatnostDo. Nothing here requires PlatnostOd to be on or before
            // PlatnostDo.
            this.PlatnostDo = platnostDo;
        }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name = "sidlo", EmitDefaultValue = true)]
        public Adresa Sidlo { get; set; }

        /// <summary>
        /// Identifikace primárního záznamu.
        /// </summary>
        /// <value>Identifikace primárního záznamu.</value>
        [DataMember(Name = "primarniZaznam", EmitDefaultValue = true)]
        public bool PrimarniZaznam { get; set; }

        /// <summary>
        /// Začátek platnosti údajů.
        /// </summary>
        /// <value>Začátek platnosti údajů.</value>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Konec platnosti údajů - 9999-12-31 v případě nezměněného datumu.
        /// </summary>
        /// <value>Konec platnosti údajů - 9999-12-31 v případě nezměněného datumu.</value>
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostDo { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class AdresaAres {\n");
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            // Sidlo contributes its own multi-line ToString output inside this block. The dates
            // are formatted by StringBuilder.Append, so they include a time part.
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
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
            // Returns no results for any field, including the nested Sidlo and the two dates.
            yield break;
        }
    }
}
