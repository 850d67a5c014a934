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
    /// Kontaktn&#xED; &#xFA;daje
    /// </summary>
    [DataContract(Name = "KontaktyRs")]
    public class KontaktyRs : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KontaktyRs" /> class.
        /// </summary>
        /// <param name="telefon">telefon.</param>
        /// <param name="fax">Fax.</param>
        /// <param name="email">Email.</param>
        /// <param name="www">www.</param>
        public KontaktyRs(string telefon = default, string fax = default, List<string> email = default, string www = default)
        {
            // Email here is a list, unlike Kontakty.Email, and it is stored by reference as
            // passed.
            this.Telefon = telefon;
            this.Fax = fax;
            this.Email = email;
            this.Www = www;
        }

        /// <summary>
        /// telefon
        /// </summary>
        /// <value>telefon</value>
        [DataMember(Name = "telefon", EmitDefaultValue = true)]
        public string Telefon { get; set; }

        /// <summary>
        /// Fax
        /// </summary>
        /// <value>Fax</value>
        [DataMember(Name = "fax", EmitDefaultValue = true)]
        public string Fax { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        /// <value>Email</value>
        [DataMember(Name = "email", EmitDefaultValue = true)]
        public List<string> Email { get; set; }

        /// <summary>
        /// www
        /// </summary>
        /// <value>www</value>
        [DataMember(Name = "www", EmitDefaultValue = true)]
        public string Www { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class KontaktyRs {\n");
            sb.Append("  Telefon: ").Append(Telefon).Append("\n");
            sb.Append("  Fax: ").Append(Fax).Append("\n");
            // Email is a List, so this prints the list's type name, not the addresses.
            sb.Append("  Email: ").Append(Email).Append("\n");
            sb.Append("  Www: ").Append(Www).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Email serializes as a JSON array of strings, or as null when unset.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Telefon (string) maxLength
            if (this.Telefon != null && this.Telefon.Length > 25)
            {
                // Telefon passes at 1 through 25 characters. Null skips both Telefon checks.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Telefon, length must be less than 25.", new [] { "Telefon" });
            }

            // Telefon (string) minLength
            if (this.Telefon != null && this.Telefon.Length < 1)
            {
                // Only an empty string fails here.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Telefon, length must be greater than 1.", new [] { "Telefon" });
            }

            // Fax (string) maxLength
            if (this.Fax != null && this.Fax.Length > 25)
            {
                // Fax has the same 1 to 25 range as Telefon, and exactly 25 is accepted.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Fax, length must be less than 25.", new [] { "Fax" });
            }

            // Fax (string) minLength
            if (this.Fax != null && this.Fax.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Fax, length must be greater than 1.", new [] { "Fax" });
            }

            // Www (string) maxLength
            if (this.Www != null && this.Www.Length > 255)
            {
                // Www passes at 1 through 255 characters.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Www, length must be less than 255.", new [] { "Www" });
            }

            // Www (string) minLength
            if (this.Www != null && this.Www.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Www, length must be greater than 1.", new [] { "Www" });
            }

            // The Email list is not checked at all, including its count and each entry's length.
            yield break;
        }
    }
}
