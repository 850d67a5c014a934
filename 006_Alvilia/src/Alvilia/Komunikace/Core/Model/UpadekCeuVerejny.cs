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
    /// UpadekCeuVerejny
    /// </summary>
    [DataContract(Name = "UpadekCeuVerejny")]
    public class UpadekCeuVerejny : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpadekCeuVerejny" /> class.
        /// </summary>
        /// <param name="podnet">podnet</param>
        /// <param name="spisZn">spisZn</param>
        /// <param name="datum">datum</param>
        /// <param name="detail">detail</param>
        /// <param name="usneseni">usneseni</param>
        /// <param name="akceUpadek">akceUpadek</param>
        /// <param name="typUpadek">typUpadek</param>
        /// <param name="soudUpadek">soudUpadek</param>
        /// <param name="spravceUpadku">spravceUpadku</param>
        public UpadekCeuVerejny(string podnet = default(string), string spisZn = default(string), DateTime datum = default(DateTime), string detail = default(string), string usneseni = default(string), string akceUpadek = default(string), string typUpadek = default(string), string soudUpadek = default(string), AngazovanaOsobaCeu spravceUpadku = default(AngazovanaOsobaCeu))
        {
            // The constructor copies arguments as given and checks nothing. Length rules apply
            // only when Validate is enumerated, so an object built here may still be invalid.
            Podnet = podnet;
            SpisZn = spisZn;
            // Datum is a non-nullable DateTime. When no date is passed it holds DateTime.MinValue,
            // and because EmitDefaultValue is true that value is still written to JSON.
            Datum = datum;
            Detail = detail;
            Usneseni = usneseni;
            AkceUpadek = akceUpadek;
            TypUpadek = typUpadek;
            SoudUpadek = soudUpadek;
            // The reference is stored as is. A caller that keeps and changes the same
            // AngazovanaOsobaCeu instance also changes what this record shows.
            SpravceUpadku = spravceUpadku;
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
        /// Gets or Sets SpravceUpadku
        /// </summary>
        [DataMember(Name="spravceUpadku", EmitDefaultValue=true)]
        public AngazovanaOsobaCeu SpravceUpadku { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null properties are written as empty text, because StringBuilder.Append writes
            // nothing for a null string or object. SpravceUpadku is written through its own
            // ToString override.
            StringBuilder sb = new StringBuilder();
            sb.Append("class UpadekCeuVerejny {\n");
            sb.Append("  Podnet: ").Append(Podnet).Append("\n");
            sb.Append("  SpisZn: ").Append(SpisZn).Append("\n");
            // The date is formatted with the current culture here, so this text can differ between
            // machines. ToJson instead goes through OpenAPIDateConverter.
            sb.Append("  Datum: ").Append(Datum).Append("\n");
            sb.Append("  Detail: ").Append(Detail).Append("\n");
            sb.Append("  Usneseni: ").Append(Usneseni).Append("\n");
            sb.Append("  AkceUpadek: ").Append(AkceUpadek).Append("\n");
            sb.Append("  TypUpadek: ").Append(TypUpadek).Append("\n");
            sb.Append("  SoudUpadek: ").Append(SoudUpadek).Append("\n");
            sb.Append("  SpravceUpadku: ").Append(SpravceUpadku).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented output is meant for reading and logging. Every member is written, including
            // nulls, because each DataMember sets EmitDefaultValue to true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {

            // Detail (string) maxLength
            if(this.Detail != null && this.Detail.Length > 255)
            {
                // Each rule is skipped for a null string, so a missing Detail passes. Only the
                // text's length is limited, and a string of exactly 255 characters passes.
                yield return new ValidationResult("Invalid value for Detail, length must be less than 255.", new [] { "Detail" });
            }

            // Detail (string) minLength
            if(this.Detail != null && this.Detail.Length < 1)
            {
                // Length below 1 means only the empty string is reported here. It is kept apart
                // from null, which passes.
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
                // AkceUpadek, TypUpadek and SoudUpadek share the limit of 1 to 64 characters,
                // counted in UTF-16 code units.
                yield return new ValidationResult("Invalid value for AkceUpadek, length must be less than 64.", new [] { "AkceUpadek" });
            }

            // AkceUpadek (string) minLength
            if(this.AkceUpadek != null && this.AkceUpadek.Length < 1)
            {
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
                yield return new ValidationResult("Invalid value for SoudUpadek, length must be less than 64.", new [] { "SoudUpadek" });
            }

            // SoudUpadek (string) minLength
            if(this.SoudUpadek != null && this.SoudUpadek.Length < 1)
            {
                yield return new ValidationResult("Invalid value for SoudUpadek, length must be greater than 1.", new [] { "SoudUpadek" });
            }

            // This is an iterator, so checks run only as the caller enumerates. Several results
            // can come back for the same object, one per rule it breaks.
            yield break;
        }
    }
}
