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
    /// Provozovna
    /// </summary>
    [DataContract(Name = "Provozovna")]
    public class Provozovna : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Provozovna" /> class.
        /// </summary>
        /// <param name="sidloProvozovny">sidloProvozovny.</param>
        /// <param name="umisteniProvozovny">umisteniProvozovny.</param>
        /// <param name="platnostOd">platnostOd.</param>
        /// <param name="platnostDo">platnostDo.</param>
        /// <param name="pozastaveniProvozovny">pozastaveniProvozovny.</param>
        /// <param name="typProvozovny">typProvozovny.</param>
        /// <param name="nazev">nazev.</param>
        /// <param name="oboryCinnosti">oboryCinnosti.</param>
        public Provozovna(Adresa sidloProvozovny = default(Adresa), string umisteniProvozovny = default(string), DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), List<ZivnostProvozovnaPozastaveni> pozastaveniProvozovny = default(List<ZivnostProvozovnaPozastaveni>), string typProvozovny = default(string), string nazev = default(string), List<ZivnostOborCinnosti> oboryCinnosti = default(List<ZivnostOborCinnosti>))
        {
            // OboryCinnosti is the only member this class has that ProvozovnaZaklad lacks. The
            // other members match it name for name.
            this.SidloProvozovny = sidloProvozovny;
            this.UmisteniProvozovny = umisteniProvozovny;
            this.PlatnostOd = platnostOd;
            this.PlatnostDo = platnostDo;
            this.PozastaveniProvozovny = pozastaveniProvozovny;
            this.TypProvozovny = typProvozovny;
            this.Nazev = nazev;
            this.OboryCinnosti = oboryCinnosti;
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
        /// Gets or Sets OboryCinnosti
        /// </summary>
        [DataMember(Name = "oboryCinnosti", EmitDefaultValue = true)]
        public List<ZivnostOborCinnosti> OboryCinnosti { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class Provozovna {\n");
            sb.Append("  SidloProvozovny: ").Append(SidloProvozovny).Append("\n");
            sb.Append("  UmisteniProvozovny: ").Append(UmisteniProvozovny).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            // The lists print as type names, so suspensions and activity fields are not visible
            // here.
            sb.Append("  PozastaveniProvozovny: ").Append(PozastaveniProvozovny).Append("\n");
            sb.Append("  TypProvozovny: ").Append(TypProvozovny).Append("\n");
            sb.Append("  Nazev: ").Append(Nazev).Append("\n");
            sb.Append("  OboryCinnosti: ").Append(OboryCinnosti).Append("\n");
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
                // UmisteniProvozovny allows up to 254 characters inclusive. It has no minimum, so
                // "" passes.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for UmisteniProvozovny, length must be less than 254.", new [] { "UmisteniProvozovny" });
            }

            // TypProvozovny (string) maxLength
            if (this.TypProvozovny != null && this.TypProvozovny.Length > 1)
            {
                // TypProvozovny must be exactly one character, so "" and "12" each fail one length
                // check and also the pattern.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypProvozovny, length must be less than 1.", new [] { "TypProvozovny" });
            }

            // TypProvozovny (string) minLength
            if (this.TypProvozovny != null && this.TypProvozovny.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypProvozovny, length must be greater than 1.", new [] { "TypProvozovny" });
            }

            // TypProvozovny (string) pattern
            if (this.TypProvozovny != null)
            {
                // ^\d{1}$ accepts a single digit, for example "3". Since .NET's \d matches any
                // Unicode decimal digit, a non-ASCII digit also passes.
                Regex regexTypProvozovny = new Regex(@"^\d{1}$", RegexOptions.CultureInvariant);
                if (false == regexTypProvozovny.Match(this.TypProvozovny).Success)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypProvozovny, must match a pattern of " + regexTypProvozovny, new [] { "TypProvozovny" });
                }
            }

            // Nazev (string) maxLength
            if (this.Nazev != null && this.Nazev.Length > 254)
            {
                // Nazev has only a 254-character maximum. Null and empty names both pass.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Nazev, length must be less than 254.", new [] { "Nazev" });
            }

            // The nested Adresa and list items are not validated here.
            yield break;
        }
    }

}
