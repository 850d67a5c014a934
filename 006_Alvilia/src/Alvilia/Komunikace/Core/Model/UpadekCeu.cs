using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// UpadekCeu
    /// </summary>
    [System.Runtime.Serialization.DataContract(Name = "UpadekCeu")]
    public class UpadekCeu : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpadekCeu" /> class.
        /// </summary>
        /// <param name="podnet">podnet.</param>
        /// <param name="spisZn">spisZn.</param>
        /// <param name="datum">datum (required).</param>
        /// <param name="detail">detail.</param>
        /// <param name="usneseni">usneseni.</param>
        /// <param name="akceUpadek">akceUpadek.</param>
        /// <param name="typUpadek">typUpadek.</param>
        /// <param name="soudUpadek">soudUpadek.</param>
        public UpadekCeu(string podnet = default(string), string spisZn = default(string), DateTime datum = default(DateTime), string detail = default(string), string usneseni = default(string), string akceUpadek = default(string), string typUpadek = default(string), string soudUpadek = default(string))
        {
            // Only Datum has a non-null default: DateTime.MinValue when omitted. Every string may
            // be null, and null skips its checks.
            this.Podnet = podnet;
            this.SpisZn = spisZn;
            // An omitted Datum cannot be told apart from an explicit DateTime.MinValue.
            this.Datum = datum;
            this.Detail = detail;
            this.Usneseni = usneseni;
            this.AkceUpadek = akceUpadek;
            this.TypUpadek = typUpadek;
            this.SoudUpadek = soudUpadek;
        }
        
        /// <summary>
        /// Gets or Sets Podnet
        /// </summary>
        [DataMember(Name="podnet", EmitDefaultValue=true)]
        public string Podnet { get; set; }
        /// <summary>
        /// Gets or Sets SpisZn
        /// </summary>
        [DataMember(Name="spisZn", EmitDefaultValue=true)]
        public string SpisZn { get; set; }
        /// <summary>
        /// Gets or Sets Datum
        /// </summary>
        [DataMember(Name="datum", EmitDefaultValue=true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime Datum { get; set; }
        /// <summary>
        /// Gets or Sets Detail
        /// </summary>
        [DataMember(Name="detail", EmitDefaultValue=true)]
        public string Detail { get; set; }
        /// <summary>
        /// Gets or Sets Usneseni
        /// </summary>
        [DataMember(Name="usneseni", EmitDefaultValue=true)]
        public string Usneseni { get; set; }
        /// <summary>
        /// Gets or Sets AkceUpadek
        /// </summary>
        [DataMember(Name="akceUpadek", EmitDefaultValue=true)]
        public string AkceUpadek { get; set; }
        /// <summary>
        /// Gets or Sets TypUpadek
        /// </summary>
        [DataMember(Name="typUpadek", EmitDefaultValue=true)]
        public string TypUpadek { get; set; }
        /// <summary>
        /// Gets or Sets SoudUpadek
        /// </summary>
        [DataMember(Name="soudUpadek", EmitDefaultValue=true)]
        public string SoudUpadek { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UpadekCeu {\n");
            sb.Append("  Podnet: ").Append(Podnet).Append("\n");
            sb.Append("  SpisZn: ").Append(SpisZn).Append("\n");
            // The date is formatted with the current culture, so this output varies by machine.
            sb.Append("  Datum: ").Append(Datum).Append("\n");
            sb.Append("  Detail: ").Append(Detail).Append("\n");
            sb.Append("  Usneseni: ").Append(Usneseni).Append("\n");
            sb.Append("  AkceUpadek: ").Append(AkceUpadek).Append("\n");
            sb.Append("  TypUpadek: ").Append(TypUpadek).Append("\n");
            sb.Append("  SoudUpadek: ").Append(SoudUpadek).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Datum is written through OpenAPIDateConverter. Null strings are emitted as explicit
            // nulls.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Detail (string) maxLength
            if(this.Detail != null && this.Detail.Length > 255)
            {
                // Detail and Usneseni may be 1 to 255 characters. Length counts UTF-16 code units,
                // so a character outside the BMP counts as 2.
                yield return new ValidationResult("Invalid value for Detail, length must be less than 255.", new [] { "Detail" });
            }

            // Detail (string) minLength
            if(this.Detail != null && this.Detail.Length < 1)
            {
                // Null is accepted, but an empty string is rejected. A min length of 1 means "" is
                // the only value that fails here.
                yield return new ValidationResult("Invalid value for Detail, length must be greater than 1.", new [] { "Detail" });
            }

            // Usneseni (string) maxLength
            if(this.Usneseni != null && this.Usneseni.Length > 255)
            {
                yield return new ValidationResult("Invalid value for Usneseni, length must be less than 255.", new [] { "Usneseni" });
            }

            // Usneseni (string) minLength
            if(this.Usneseni != null && this.Usneseni.Length < 1)
            {
                yield return new ValidationResult("Invalid value for Usneseni, length must be greater than 1.", new [] { "Usneseni" });
            }

            // AkceUpadek (string) maxLength
            if(this.AkceUpadek != null && this.AkceUpadek.Length > 64)
            {
                // AkceUpadek, TypUpadek and SoudUpadek share a range of 1 to 64 characters. For
                // example, 64 passes and 65 fails.
                yield return new ValidationResult("Invalid value for AkceUpadek, length must be less than 64.", new [] { "AkceUpadek" });
            }

            // AkceUpadek (string) minLength
            if(this.AkceUpadek != null && this.AkceUpadek.Length < 1)
            {
                // Length checks can never both fail for one value, so each of these fields yields
                // at most one result.
                yield return new ValidationResult("Invalid value for AkceUpadek, length must be greater than 1.", new [] { "AkceUpadek" });
            }

            // TypUpadek (string) maxLength
            if(this.TypUpadek != null && this.TypUpadek.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypUpadek, length must be less than 64.", new [] { "TypUpadek" });
            }

            // TypUpadek (string) minLength
            if(this.TypUpadek != null && this.TypUpadek.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypUpadek, length must be greater than 1.", new [] { "TypUpadek" });
            }

            // SoudUpadek (string) maxLength
            if(this.SoudUpadek != null && this.SoudUpadek.Length > 64)
            {
                // Podnet, SpisZn and Datum have no rules at all in this method.
                yield return new ValidationResult("Invalid value for SoudUpadek, length must be less than 64.", new [] { "SoudUpadek" });
            }

            // SoudUpadek (string) minLength
            if(this.SoudUpadek != null && this.SoudUpadek.Length < 1)
            {
                yield return new ValidationResult("Invalid value for SoudUpadek, length must be greater than 1.", new [] { "SoudUpadek" });
            }
        }
    }

}
