using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Detail podnikání
    /// </summary>
    [DataContract(Name = "EkonomickySubjektEzpZaklad")]
    public class EkonomickySubjektEzpZaklad : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickySubjektEzpZaklad" /> class.
        /// </summary>
        /// <param name="ico">Identifikační číslo subjektu.</param>
        /// <param name="obchodniJmeno">Úplné obchodní jmeno subjektu.</param>
        /// <param name="sidlo">sidlo.</param>
        /// <param name="pravniForma">Kód právní formy subjektu.</param>
        /// <param name="financniUrad">Kód finančního úřadu.</param>
        /// <param name="datumVzniku">Datum vzniku subjektu ve formátu RRRR-MM-DD.</param>
        /// <param name="datumZaniku">Datum zániku subjektu ve formátu RRRR-MM-DD.</param>
        /// <param name="datumAktualizace">Datum poslední aktualizace údaje ve formátu RRRR-MM-DD.</param>
        /// <param name="dic">Daňové identifikační číslo.</param>
        /// <param name="odkaz">Odkaz na veřejný podnik.</param>
        public EkonomickySubjektEzpZaklad(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), string odkaz = default(string))
        {
            // Every argument is optional. Unset strings stay null, and any date left out becomes
            // DateTime's default value of 0001-01-01 00:00:00 rather than null.
            this.Ico = ico;
            this.ObchodniJmeno = obchodniJmeno;
            this.Sidlo = sidlo;
            this.PravniForma = pravniForma;
            this.FinancniUrad = financniUrad;
            // The DateTime date fields cannot hold null, so an absent date cannot be told apart
            // from the minimum date once the object is built. Validate does not check them.
            this.DatumVzniku = datumVzniku;
            this.DatumZaniku = datumZaniku;
            this.DatumAktualizace = datumAktualizace;
            this.Dic = dic;
            this.Odkaz = odkaz;
        }
        
        /// <summary>
        /// Identifikační číslo subjektu
        /// </summary>
        /// <value>Identifikační číslo subjektu</value>
        [DataMember(Name = "ico", EmitDefaultValue = true)]
        public string Ico { get; set; }

        /// <summary>
        /// Úplné obchodní jmeno subjektu
        /// </summary>
        /// <value>Úplné obchodní jmeno subjektu</value>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name = "sidlo", EmitDefaultValue = true)]
        public Adresa Sidlo { get; set; }

        /// <summary>
        /// Kód právní formy subjektu
        /// </summary>
        /// <value>Kód právní formy subjektu</value>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// Kód finančního úřadu
        /// </summary>
        /// <value>Kód finančního úřadu</value>
        [DataMember(Name = "financniUrad", EmitDefaultValue = true)]
        public string FinancniUrad { get; set; }

        /// <summary>
        /// Datum vzniku subjektu ve formátu RRRR-MM-DD
        /// </summary>
        /// <value>Datum vzniku subjektu ve formátu RRRR-MM-DD</value>
        [DataMember(Name = "datumVzniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVzniku { get; set; }

        /// <summary>
        /// Datum zániku subjektu ve formátu RRRR-MM-DD
        /// </summary>
        /// <value>Datum zániku subjektu ve formátu RRRR-MM-DD</value>
        [DataMember(Name = "datumZaniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZaniku { get; set; }

        /// <summary>
        /// Datum poslední aktualizace údaje ve formátu RRRR-MM-DD
        /// </summary>
        /// <value>Datum poslední aktualizace údaje ve formátu RRRR-MM-DD</value>
        [DataMember(Name = "datumAktualizace", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumAktualizace { get; set; }

        /// <summary>
        /// Daňové identifikační číslo
        /// </summary>
        /// <value>Daňové identifikační číslo</value>
        [DataMember(Name = "dic", EmitDefaultValue = true)]
        public string Dic { get; set; }

        /// <summary>
        /// Odkaz na veřejný podnik
        /// </summary>
        /// <value>Odkaz na veřejný podnik</value>
        [DataMember(Name = "odkaz", EmitDefaultValue = true)]
        public string Odkaz { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Dates are appended through DateTime.ToString, so their text here depends on the
            // current culture and includes a time part. This differs from the JSON output.
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickySubjektEzpZaklad {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            // Sidlo is appended with its own ToString, so its layout is set by the Adresa type and
            // a null Sidlo prints nothing.
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("  Odkaz: ").Append(Odkaz).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Dates go through OpenAPIDateConverter per their attribute, and a null Sidlo is
            // written as null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Ico must be exactly eight characters when present. Null skips every Ico check.
            if (this.Ico != null && this.Ico.Length > 8)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // A seven-digit value such as "1234567" fails here and also fails the pattern below,
            // so it yields two results for Ico.
            if (this.Ico != null && this.Ico.Length < 8)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // Only ASCII-free digit checking is relaxed: \d in .NET accepts any Unicode decimal
            // digit. "1234567A" passes the length checks but fails here.
            if (Ico != null && !regexIco.Match(this.Ico).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno may be 1 to 2000 characters long. A value of exactly 2000 passes.
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // An empty name fails here. A null name is not reported.
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma must be exactly three digits, with the same null skip and double
            // reporting as Ico.
            if (this.PravniForma != null && this.PravniForma.Length > 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            if (this.PravniForma != null && this.PravniForma.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (PravniForma != null && !regexPravniForma.Match(this.PravniForma).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad follows the same three-digit rule as PravniForma. For example, "45"
            // gives a length result and a pattern result.
            if (this.FinancniUrad != null && this.FinancniUrad.Length > 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            if (this.FinancniUrad != null && this.FinancniUrad.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (FinancniUrad != null && !regexFinancniUrad.Match(this.FinancniUrad).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // Odkaz has only an upper bound of 255 characters, with no format check. Dic is not
            // validated at all.
            if (this.Odkaz != null && this.Odkaz.Length > 255)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Odkaz, length must be less than 255.", new [] { "Odkaz" });
            }

            // The results are produced lazily, so nothing is checked until the caller enumerates
            // them.
            yield break;
        }
    }

}
