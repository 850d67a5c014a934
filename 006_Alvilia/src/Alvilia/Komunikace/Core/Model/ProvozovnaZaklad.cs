using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// ProvozovnaZaklad
    /// </summary>
    [DataContract(Name = "ProvozovnaZaklad")]
    public class ProvozovnaZaklad : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProvozovnaZaklad" /> class.
        /// </summary>
        /// <param name="sidloProvozovny">sidloProvozovny.</param>
        /// <param name="umisteniProvozovny">umisteniProvozovny.</param>
        /// <param name="platnostOd">platnostOd.</param>
        /// <param name="platnostDo">platnostDo.</param>
        /// <param name="pozastaveniProvozovny">pozastaveniProvozovny.</param>
        /// <param name="typProvozovny">typProvozovny.</param>
        /// <param name="nazev">nazev.</param>
        public ProvozovnaZaklad(Adresa sidloProvozovny = default(Adresa), string umisteniProvozovny = default(string), DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), List<ZivnostProvozovnaPozastaveni> pozastaveniProvozovny = default(List<ZivnostProvozovnaPozastaveni>), string typProvozovny = default(string), string nazev = default(string))
        {
            // Unlike Provozovna, this class has no OboryCinnosti, so it carries no activity
            // fields.
            this.SidloProvozovny = sidloProvozovny;
            this.UmisteniProvozovny = umisteniProvozovny;
            this.PlatnostOd = platnostOd;
            this.PlatnostDo = platnostDo;
            this.PozastaveniProvozovny = pozastaveniProvozovny;
            this.TypProvozovny = typProvozovny;
            this.Nazev = nazev;
        }
        
        /// <summary>
        /// Gets or Sets SidloProvozovny
        /// </summary>
        [DataMember(Name = "sidloProvozovny", EmitDefaultValue = true)]
        public Adresa SidloProvozovny { get; set; }

        /// <summary>
        /// Gets or Sets UmisteniProvozovny
        /// </summary>
        [DataMember(Name = "umisteniProvozovny", EmitDefaultValue = true)]
        public string UmisteniProvozovny { get; set; }

        /// <summary>
        /// Gets or Sets PlatnostOd
        /// </summary>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Gets or Sets PlatnostDo
        /// </summary>
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostDo { get; set; }

        /// <summary>
        /// Gets or Sets PozastaveniProvozovny
        /// </summary>
        [DataMember(Name = "pozastaveniProvozovny", EmitDefaultValue = true)]
        public List<ZivnostProvozovnaPozastaveni> PozastaveniProvozovny { get; set; }

        /// <summary>
        /// Gets or Sets TypProvozovny
        /// </summary>
        [DataMember(Name = "typProvozovny", EmitDefaultValue = true)]
        public string TypProvozovny { get; set; }

        /// <summary>
        /// Gets or Sets Nazev
        /// </summary>
        [DataMember(Name = "nazev", EmitDefaultValue = true)]
        public string Nazev { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ProvozovnaZaklad {\n");
            sb.Append("  SidloProvozovny: ").Append(SidloProvozovny).Append("\n");
            sb.Append("  UmisteniProvozovny: ").Append(UmisteniProvozovny).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  PozastaveniProvozovny: ").Append(PozastaveniProvozovny).Append("\n");
            sb.Append("  TypProvozovny: ").Append(TypProvozovny).Append("\n");
            sb.Append("  Nazev: ").Append(Nazev).Append("\n");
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
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // UmisteniProvozovny (string) maxLength
            if (this.UmisteniProvozovny != null && this.UmisteniProvozovny.Length > 254)
            {
                // UmisteniProvozovny has the same 254-character limit as in Provozovna. Keep the
                // two in step if either changes.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for UmisteniProvozovny, length must be less than 254.", new [] { "UmisteniProvozovny" });
            }

            // TypProvozovny (string) maxLength
            if (this.TypProvozovny != null && this.TypProvozovny.Length > 1)
            {
                // A length above 1 fails here and also fails the pattern below, so two results are
                // returned.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypProvozovny, length must be less than 1.", new [] { "TypProvozovny" });
            }

            // TypProvozovny (string) minLength
            if (this.TypProvozovny != null && this.TypProvozovny.Length < 1)
            {
                // Only "" can reach this check; null skips every TypProvozovny check.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypProvozovny, length must be greater than 1.", new [] { "TypProvozovny" });
            }

            // TypProvozovny (string) pattern
            if (this.TypProvozovny != null)
            {
                // A single decimal digit is required, for example "1". The Regex is rebuilt on
                // each call.
                Regex regexTypProvozovny = new Regex(@"^\d{1}$", RegexOptions.CultureInvariant);
                if (false == regexTypProvozovny.Match(this.TypProvozovny).Success)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypProvozovny, must match a pattern of " + regexTypProvozovny, new [] { "TypProvozovny" });
                }
            }

            // Nazev (string) maxLength
            if (this.Nazev != null && this.Nazev.Length > 254)
            {
                // Nazev has a 254-character maximum and no minimum, so "" is valid.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Nazev, length must be less than 254.", new [] { "Nazev" });
            }

            // The dates and PozastaveniProvozovny are not checked.
            yield break;
        }
    }

}
