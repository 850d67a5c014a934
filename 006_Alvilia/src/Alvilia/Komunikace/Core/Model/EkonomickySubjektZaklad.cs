using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// EkonomickySubjektZaklad
    /// </summary>
    [DataContract(Name = "EkonomickySubjektZaklad")]
    public class EkonomickySubjektZaklad : IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickySubjektZaklad" /> class.
        /// </summary>
        /// <param name="ico">Identifikační číslo osoby v Informačním systému základních registrů (IČO, povinné).</param>
        /// <param name="obchodniJmeno">Obchodní jméno ekonomického subjektu (povinné).</param>
        /// <param name="sidlo">sidlo.</param>
        /// <param name="pravniForma">Kód právní formy (povinný, 3-místný číselník).</param>
        /// <param name="financniUrad">financniUrad.</param>
        /// <param name="datumVzniku">Datum vzniku</param>
        /// <param name="datumZaniku">Datum zániku.</param>
        /// <param name="datumAktualizace">Datum aktualizace.</param>
        /// <param name="dic">Daňové identifikační číslo (v případě právnické osoby ID datové schránky.</param>
        public EkonomickySubjektZaklad(string? ico = default, string? obchodniJmeno = default, Adresa? sidlo = default, string? pravniForma = default, string? financniUrad = default, DateTime datumVzniku = default, DateTime datumZaniku = default, DateTime datumAktualizace = default, string? dic = default)
        {
            // Every parameter is optional, so a record built with no arguments has null strings
            // and DateTime.MinValue dates, and nothing here rejects that until validation runs.
            Ico = ico;
            ObchodniJmeno = obchodniJmeno;
            Sidlo = sidlo;
            PravniForma = pravniForma;
            FinancniUrad = financniUrad;
            // Dates are non-nullable, so a missing date can't be told apart from
            // DateTime.MinValue; code reading these must treat that value as "not given".
            DatumVzniku = datumVzniku;
            DatumZaniku = datumZaniku;
            DatumAktualizace = datumAktualizace;
            Dic = dic;
        }

        /// <summary>
        /// Identifikační číslo osoby v Informačním systému základních registrů (IČO, povinné)
        /// </summary>
        /// <value>Identifikační číslo osoby v Informačním systému základních registrů (IČO, povinné)</value>
        [DataMember(Name = "ico", EmitDefaultValue = true)]
        public string? Ico { get; set; }

        /// <summary>
        /// Obchodní jméno ekonomického subjektu (povinné)
        /// </summary>
        /// <value>Obchodní jméno ekonomického subjektu (povinné)</value>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public string? ObchodniJmeno { get; set; }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name = "sidlo", EmitDefaultValue = true)]
        public Adresa? Sidlo { get; set; }

        /// <summary>
        /// Kód právní formy (povinný, 3-místný číselník)
        /// </summary>
        /// <value>Kód právní formy (povinný, 3-místný číselník)</value>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string? PravniForma { get; set; }

        /// <summary>
        /// Gets or Sets FinancniUrad
        /// </summary>
        [DataMember(Name = "financniUrad", EmitDefaultValue = true)]
        public string? FinancniUrad { get; set; }

        /// <summary>
        /// Datum vzniku
        /// </summary>
        /// <value>Datum vzniku</value>
        [DataMember(Name = "datumVzniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumVzniku { get; set; }

        /// <summary>
        /// Datum zániku
        /// </summary>
        /// <value>Datum zániku</value>
        [DataMember(Name = "datumZaniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumZaniku { get; set; }

        /// <summary>
        /// Datum aktualizace
        /// </summary>
        /// <value>Datum aktualizace</value>
        [DataMember(Name = "datumAktualizace", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumAktualizace { get; set; }

        /// <summary>
        /// Daňové identifikační číslo (v případě právnické osoby ID datové schránky
        /// </summary>
        /// <value>Daňové identifikační číslo (v případě právnické osoby ID datové schránky</value>
        [DataMember(Name = "dic", EmitDefaultValue = true)]
        public string? Dic { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null members append nothing, so a missing value prints as an empty field after its
            // label. Sidlo prints through its own ToString.
            var sb = new StringBuilder();
            sb.Append("class EkonomickySubjektZaklad {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // EmitDefaultValue is true on every member, so nulls and MinValue dates still appear
            // as JSON keys rather than being dropped.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Ico (string) maxLength
            if (this.Ico != null && this.Ico.Length > 8)
            {
                // Lengths over 8 are reported here. A 9-digit value also fails the pattern check
                // below, so one bad Ico can yield two results.
                yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Ico (string) minLength
            if (this.Ico != null && this.Ico.Length < 8)
            {
                // Together with the check above, only exactly 8 characters pass. A null Ico skips
                // all three checks, so the required field is not enforced here.
                yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            if (this.Ico != null) {
                // Ico (string) pattern
                Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
                // A new Regex is built on every call. The pattern allows only digits, so
                // "1234567A" passes both length checks but fails here.
                if (false == regexIco.Match(this.Ico).Success)
                {
                    yield return new ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
                }
            }

            // ObchodniJmeno (string) maxLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                // A length below 1 only happens for the empty string; null is skipped, so an
                // absent name still validates.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma (string) maxLength
            if (this.PravniForma != null && this.PravniForma.Length > 3)
            {
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) minLength
            if (this.PravniForma != null && this.PravniForma.Length < 3)
            {
                // Min and max of 3 together mean exactly 3 characters. The pattern below then also
                // requires digits, e.g. "112".
                yield return new ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            if (this.PravniForma != null) {
                // PravniForma (string) pattern
                Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
                if (false == regexPravniForma.Match(this.PravniForma).Success)
                {
                    yield return new ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
                }
            }

            // FinancniUrad (string) maxLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length > 3)
            {
                // FinancniUrad follows the same rule as PravniForma: exactly three digits when
                // present, no check when null.
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) minLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length < 3)
            {
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            if (this.FinancniUrad != null) {
                // FinancniUrad (string) pattern
                Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
                if (false == regexFinancniUrad.Match(this.FinancniUrad).Success)
                {
                    yield return new ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
                }
            }
        }
    }

}
