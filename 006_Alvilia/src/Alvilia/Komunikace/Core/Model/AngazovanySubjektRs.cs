using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model 
{
    /// <summary>
    /// Angažovaná osoba v ostatních rejstřících.
    /// </summary>
                [DataContract(Name = "AngazovanySubjektRs")]
        public class AngazovanySubjektRs : IValidatableObject
        {

        /// <summary>
        /// Initializes a new instance of the <see cref="AngazovanySubjektRs" /> class.
        /// </summary>
        /// <param name="ico">IČ subjektu. (default to null).</param>
        /// <param name="obchodniJmeno">Název subjektu v rejstříku. (default to null).</param>
        /// <param name="obchodniJmenoZkracene">Zkrácený obchodní název. (default to null).</param>
        /// <param name="typAngazma">Typ angažmá. (default to null).</param>
        /// <param name="adresa">adresa (default to null).</param>
        /// <param name="pravniForma">Kód aplikace &lt;a href&#x3D;&#39;https://ares.gov.cz/stranky/ciselniky&#39;&gt;číselníku&lt;/a&gt;. (default to null).</param>
        /// <param name="datumVzniku">Datum vzniku. (default to null).</param>
        /// <param name="datumZaniku">Datum zániku. (default to null).</param>
        public AngazovanySubjektRs(string ico = default(string), string obchodniJmeno = default(string), string obchodniJmenoZkracene = default(string), string typAngazma = default(string), Adresa adresa = default(Adresa), string pravniForma = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime))
        {
            // Adresa here is of type Adresa, unlike the AdresaRcns used by the commercial-register
            // models. Values are not checked until Validate runs.
            Ico = ico;
            ObchodniJmeno = obchodniJmeno;
            ObchodniJmenoZkracene = obchodniJmenoZkracene;
            TypAngazma = typAngazma;
            Adresa = adresa;
            PravniForma = pravniForma;
            // Omitted dates remain 0001-01-01 rather than null, and they are serialized because
            // EmitDefaultValue is true.
            DatumVzniku = datumVzniku;
            DatumZaniku = datumZaniku;
        }

        /// <summary>
        /// IČ subjektu.
        /// </summary>
        /// <value>IČ subjektu.</value>
        [DataMember(Name = "ico", EmitDefaultValue = true)]
        public string Ico { get; set; }

        /// <summary>
        /// Název subjektu v rejstříku.
        /// </summary>
        /// <value>Název subjektu v rejstříku.</value>
        /// <example>ARES ČR s.r.o.</example>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Zkrácený obchodní název.
        /// </summary>
        /// <value>Zkrácený obchodní název.</value>
        /// <example>ARES ČR</example>
        [DataMember(Name = "obchodniJmenoZkracene", EmitDefaultValue = true)]
        public string ObchodniJmenoZkracene { get; set; }

        /// <summary>
        /// Typ angažmá.
        /// </summary>
        /// <value>Typ angažmá.</value>
        [DataMember(Name = "typAngazma", EmitDefaultValue = true)]
        public string TypAngazma { get; set; }

        /// <summary>
        /// Gets or Sets Adresa
        /// </summary>
        [DataMember(Name = "adresa", EmitDefaultValue = true)]
        public Adresa Adresa { get; set; }

        /// <summary>
        /// Kód aplikace &lt;a href&#x3D;&#39;https://ares.gov.cz/stranky/ciselniky&#39;&gt;číselníku&lt;/a&gt;.
        /// </summary>
        /// <value>Kód aplikace &lt;a href&#x3D;&#39;https://ares.gov.cz/stranky/ciselniky&#39;&gt;číselníku&lt;/a&gt;.</value>
        /// <example>421</example>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// Datum vzniku.
        /// </summary>
        /// <value>Datum vzniku.</value>
        /// <example>1994-01-04</example>
        [DataMember(Name = "datumVzniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(Client.OpenAPIDateConverter))]
        public DateTime DatumVzniku { get; set; }

        /// <summary>
        /// Datum zániku.
        /// </summary>
        /// <value>Datum zániku.</value>
        /// <example>1994-01-04</example>
        [DataMember(Name = "datumZaniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(Client.OpenAPIDateConverter))]
        public DateTime DatumZaniku { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null strings print as an empty value after the label, and dates are formatted with
            // the current culture.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AngazovanySubjektRs {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  ObchodniJmenoZkracene: ").Append(ObchodniJmenoZkracene).Append("\n");
            sb.Append("  TypAngazma: ").Append(TypAngazma).Append("\n");
            sb.Append("  Adresa: ").Append(Adresa).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // This serializes every data member, indented, including default dates.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // There is only an upper bound here, with no minimum. The pattern below is the real
            // limit: 8 digits, or "ARES_" plus 8 digits. For example, "ARES_12345678" is 13
            // characters and passes both checks.
            if (Ico != null && Ico.Length > 32)
            {
                yield return new ValidationResult("Invalid value for Ico, length must be less than 32.", new [] { "Ico" });
            }

            // Ico (string) pattern
            if (Ico != null)
            {
                // The optional prefix is literal and case-sensitive, so "ares_12345678" fails. \d
                // accepts any Unicode decimal digit.
                Regex regexIco = new Regex(@"^(ARES_)?\d{8}$", RegexOptions.CultureInvariant);
                if (!regexIco.Match(Ico).Success)
                {
                    yield return new ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
                }
            }

            if (ObchodniJmeno != null && ObchodniJmeno.Length > 2000)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // An empty string fails here, while null skips the check.
            if (ObchodniJmeno != null && ObchodniJmeno.Length < 1)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // With the next check, the short name must be 1 to 40 characters when present.
            if (ObchodniJmenoZkracene != null && ObchodniJmenoZkracene.Length > 40)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmenoZkracene, length must be less than 40.", new [] { "ObchodniJmenoZkracene" });
            }

            if (ObchodniJmenoZkracene != null && ObchodniJmenoZkracene.Length < 1)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmenoZkracene, length must be greater than 1.", new [] { "ObchodniJmenoZkracene" });
            }

            // TypAngazma is free text of 1 to 64 characters. Its content is not checked.
            if (TypAngazma != null && TypAngazma.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            if (TypAngazma != null && TypAngazma.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // PravniForma must be exactly 3 characters and 3 digits, such as "421".
            if (PravniForma != null && PravniForma.Length > 3)
            {
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            if (PravniForma != null && PravniForma.Length < 3)
            {
                yield return new ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            if (PravniForma != null)
            {
                Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
                if (!regexPravniForma.Match(PravniForma).Success)
                {
                    yield return new ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
                }
            }

            // Results are produced lazily, so none of these checks run until the caller
            // enumerates.
            yield break;
        }
    }
}
