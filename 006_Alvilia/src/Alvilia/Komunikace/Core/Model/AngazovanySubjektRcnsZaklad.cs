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
    /// Angažovaná osoba v obchodním rejstříku - základní info.
    /// </summary>
                [DataContract(Name = "AngazovanySubjektRcnsZaklad")]
        public class AngazovanySubjektRcnsZaklad : IValidatableObject
        {

        /// <summary>
        /// Initializes a new instance of the <see cref="AngazovanySubjektRcnsZaklad" /> class.
        /// </summary>
        /// <param name="ico">IČ subjektu. (default to null).</param>
        /// <param name="dic">DIČ subjektu. (default to null).</param>
        /// <param name="platnostOd">Platnost od (datum). (default to null).</param>
        /// <param name="platnostDo">Platnost do (datum). (default to null).</param>
        /// <param name="sidlo">sidlo (default to null).</param>
        /// <param name="obchodniJmeno">Obchodní jméno. (default to null).</param>
        /// <param name="kodStatu">Kód státu registrace. (default to null).</param>
        /// <param name="pravniForma">Kód aplikace &lt;a href&#x3D;&#39;https://ares.gov.cz/stranky/ciselniky&#39;&gt;číselníku&lt;/a&gt;. (default to null).</param>
        public AngazovanySubjektRcnsZaklad(string ico = default(string), string dic = default(string), DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), AdresaRcns sidlo = default(AdresaRcns), string obchodniJmeno = default(string), string kodStatu = default(string), string pravniForma = default(string))
        {
            // This is the same field set as AngazovanySubjektRcns without the statutory bodies.
            // Values are stored unchecked until Validate runs.
            Ico = ico;
            Dic = dic;
            // An omitted date stays 0001-01-01 rather than null, and it is serialized because
            // EmitDefaultValue is true.
            PlatnostOd = platnostOd;
            PlatnostDo = platnostDo;
            Sidlo = sidlo;
            ObchodniJmeno = obchodniJmeno;
            KodStatu = kodStatu;
            PravniForma = pravniForma;
        }

        /// <summary>
        /// IČ subjektu.
        /// </summary>
        /// <value>IČ subjektu.</value>
        [DataMember(Name = "ico", EmitDefaultValue = true)]
        public string Ico { get; set; }

        /// <summary>
        /// DIČ subjektu.
        /// </summary>
        /// <value>DIČ subjektu.</value>
        [DataMember(Name = "dic", EmitDefaultValue = true)]
        public string Dic { get; set; }

        /// <summary>
        /// Platnost od (datum)
        /// </summary>
        /// <value>Platnost od (datum)</value>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(Client.OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Platnost do (datum)
        /// </summary>
        /// <value>Platnost do (datum)</value>
        /// <example>1994-04-12</example>
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
        [JsonConverter(typeof(Client.OpenAPIDateConverter))]
        public DateTime PlatnostDo { get; set; }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name = "sidlo", EmitDefaultValue = true)]
        public AdresaRcns Sidlo { get; set; }

        /// <summary>
        /// Obchodní jméno.
        /// </summary>
        /// <value>Obchodní jméno.</value>
        /// <example>ARES ČR s.r.o.</example>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Kód státu registrace.
        /// </summary>
        /// <value>Kód státu registrace.</value>
        /// <example>CZE</example>
        [DataMember(Name = "kodStatu", EmitDefaultValue = true)]
        public string KodStatu { get; set; }

        /// <summary>
        /// Kód aplikace &lt;a href&#x3D;&#39;https://ares.gov.cz/stranky/ciselniky&#39;&gt;číselníku&lt;/a&gt;.
        /// </summary>
        /// <value>Kód aplikace &lt;a href&#x3D;&#39;https://ares.gov.cz/stranky/ciselniky&#39;&gt;číselníku&lt;/a&gt;.</value>
        /// <example>421</example>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null strings print as an empty value after the label, and dates use the current
            // culture's format.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AngazovanySubjektRcnsZaklad {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  KodStatu: ").Append(KodStatu).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The output is indented JSON of all data members, including default dates.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Every failing check is yielded, and evaluation is lazy: nothing runs until the
            // caller enumerates. A null field skips its checks.
            if (Ico != null && Ico.Length > 8)
            {
                yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // With the check above, the length must be exactly 8. For example, "123456789" fails
            // the length check and the pattern, giving two results.
            if (Ico != null && Ico.Length < 8)
            {
                yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            if (Ico != null)
            {
                // \d here accepts any Unicode decimal digit, not only 0-9.
                Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
                if (!regexIco.Match(Ico).Success)
                {
                    yield return new ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
                }
            }

            if (ObchodniJmeno != null && ObchodniJmeno.Length > 2000)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // This catches only the empty string, since null is already excluded.
            if (ObchodniJmeno != null && ObchodniJmeno.Length < 1)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            if (KodStatu != null && KodStatu.Length > 3)
            {
                yield return new ValidationResult("Invalid value for KodStatu, length must be less than 3.", new [] { "KodStatu" });
            }

            // KodStatu must be exactly 3 characters of any kind.
            if (KodStatu != null && KodStatu.Length < 3)
            {
                yield return new ValidationResult("Invalid value for KodStatu, length must be greater than 3.", new [] { "KodStatu" });
            }

            if (PravniForma != null && PravniForma.Length > 3)
            {
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma must be exactly 3 characters and, per the pattern, 3 digits. For
            // example, "421" passes.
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

            yield break;
        }
    }
}
