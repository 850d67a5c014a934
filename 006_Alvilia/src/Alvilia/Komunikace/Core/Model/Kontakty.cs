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
    /// Kontakty
    /// </summary>
    [DataContract(Name = "Kontakty")]
    public class Kontakty : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Kontakty" /> class.
        /// </summary>
        /// <param name="email">Email.</param>
        /// <param name="fax">Fax.</param>
        /// <param name="telefon">Telefon.</param>
        /// <param name="www">Internetov&#xE1; str&#xE1;nka.</param>
        public Kontakty(string email = default, string fax = default, string telefon = default, string www = default)
        {
            // All contact fields are optional. Null skips every check in Validate, but an empty
            // string fails some of them.
            this.Email = email;
            this.Fax = fax;
            this.Telefon = telefon;
            this.Www = www;
        }

        /// <summary>
        /// Email
        /// </summary>
        /// <value>Email</value>
        [DataMember(Name = "email", EmitDefaultValue = true)]
        public string Email { get; set; }

        /// <summary>
        /// Fax
        /// </summary>
        /// <value>Fax</value>
        [DataMember(Name = "fax", EmitDefaultValue = true)]
        public string Fax { get; set; }

        /// <summary>
        /// Telefon
        /// </summary>
        /// <value>Telefon</value>
        [DataMember(Name = "telefon", EmitDefaultValue = true)]
        public string Telefon { get; set; }

        /// <summary>
        /// Internetov&#xE1; str&#xE1;nka
        /// </summary>
        /// <value>Internetov&#xE1; str&#xE1;nka</value>
        [DataMember(Name = "www", EmitDefaultValue = true)]
        public string Www { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class Kontakty {\n");
            sb.Append("  Email: ").Append(Email).Append("\n");
            sb.Append("  Fax: ").Append(Fax).Append("\n");
            sb.Append("  Telefon: ").Append(Telefon).Append("\n");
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
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Email (string) maxLength
            if (this.Email != null && this.Email.Length > 50)
            {
                // Email is checked only for length, with up to 50 characters passing. It has no
                // minimum, so an empty Email passes while an empty Fax, Telefon or Www fails.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Email, length must be less than 50.", new [] { "Email" });
            }

            // Fax (string) maxLength
            if (this.Fax != null && this.Fax.Length > 25)
            {
                // Fax has two separate checks. A length from 1 through 25 passes, and exactly 25
                // is allowed.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Fax, length must be less than 25.", new [] { "Fax" });
            }

            // Fax (string) minLength
            if (this.Fax != null && this.Fax.Length < 1)
            {
                // Only the empty string trips this check, since Length < 1 means Length == 0. A
                // one-character value passes.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Fax, length must be greater than 1.", new [] { "Fax" });
            }

            // Telefon (string) maxLength
            if (this.Telefon != null && this.Telefon.Length > 25)
            {
                // Telefon passes at 1 through 25 characters. Content is not checked, so letters
                // pass too.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Telefon, length must be less than 25.", new [] { "Telefon" });
            }

            // Telefon (string) minLength
            if (this.Telefon != null && this.Telefon.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Telefon, length must be greater than 1.", new [] { "Telefon" });
            }

            // Www (string) maxLength
            if (this.Www != null && this.Www.Length > 255)
            {
                // Www passes at 1 through 255 characters, and its format is not checked.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Www, length must be less than 255.", new [] { "Www" });
            }

            // Www (string) minLength
            if (this.Www != null && this.Www.Length < 1)
            {
                // An empty Www yields a result, while a null Www yields none.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Www, length must be greater than 1.", new [] { "Www" });
            }

            // Several fields can fail at once, and each failure is a separate result naming its
            // member.
            yield break;
        }
    }
}
