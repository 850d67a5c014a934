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
    /// Angažovaná osoba v registru osob.
    /// </summary>
                [DataContract(Name = "AngazovanySubjektRzp")]
        public class AngazovanySubjektRzp : IValidatableObject
        {

        /// <summary>
        /// Initializes a new instance of the <see cref="AngazovanySubjektRzp" /> class.
        /// </summary>
        /// <param name="typAngazma">Typ angažmá. (default to null).</param>
        /// <param name="platnostOd">Platnost od (datum). (default to null).</param>
        /// <param name="platnostDo">Platnost do (datum). (default to null).</param>
        /// <param name="ico">IČ subjektu. (default to null).</param>
        /// <param name="obchodniJmeno">Obchodní jméno. (default to null).</param>
        /// <param name="sidlo">sidlo (default to null).</param>
        /// <param name="typSubjektu">Typ subjektu. (default to null).</param>
        /// <param name="pravniForma">Kód aplikace &lt;a href&#x3D;&#39;https://ares.gov.cz/stranky/ciselniky&#39;&gt;číselníku&lt;/a&gt;. (default to null).</param>
        /// <param name="kodStatu">Kód státu registrace. (default to null).</param>
        /// <param name="osobyZastupce">Osoby zástupce.</param>
        public AngazovanySubjektRzp(string typAngazma = default(string), DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), string ico = default(string), string obchodniJmeno = default(string), AngazovanySubjektAdresa sidlo = default(AngazovanySubjektAdresa), string typSubjektu = default(string), string pravniForma = default(string), string kodStatu = default(string), List<AngazovanaOsobaRzp> osobyZastupce = default(List<AngazovanaOsobaRzp>))
        {
            // Sidlo here is of type AngazovanySubjektAdresa, not AdresaRcns. Nothing is checked
            // until Validate runs.
            TypAngazma = typAngazma;
            // Omitted dates stay 0001-01-01 rather than null, and they are serialized because
            // EmitDefaultValue is true. No ordering between PlatnostOd and PlatnostDo is checked.
            PlatnostOd = platnostOd;
            PlatnostDo = platnostDo;
            Ico = ico;
            ObchodniJmeno = obchodniJmeno;
            Sidlo = sidlo;
            TypSubjektu = typSubjektu;
            PravniForma = pravniForma;
            KodStatu = kodStatu;
            // The given list reference is kept as is, not copied.
            OsobyZastupce = osobyZastupce;
        }

        /// <summary>
        /// Typ angažmá.
        /// </summary>
        /// <value>Typ angažmá.</value>
        /// <example>1</example>
        [DataMember(Name = "typAngazma", EmitDefaultValue = true)]
        public string TypAngazma { get; set; }

        /// <summary>
        /// Platnost od (datum)
        /// </summary>
        /// <value>Platnost od (datum)</value>
        /// <example>2000-01-01</example>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(Client.OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Platnost do (datum)
        /// </summary>
        /// <value>Platnost do (datum)</value>
        /// <example>2001-01-01</example>
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
        [JsonConverter(typeof(Client.OpenAPIDateConverter))]
        public DateTime PlatnostDo { get; set; }

        /// <summary>
        /// IČ subjektu.
        /// </summary>
        /// <value>IČ subjektu.</value>
        /// <example>00000019</example>
        [DataMember(Name = "ico", EmitDefaultValue = true)]
        public string Ico { get; set; }

        /// <summary>
        /// Obchodní jméno.
        /// </summary>
        /// <value>Obchodní jméno.</value>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name = "sidlo", EmitDefaultValue = true)]
        public AngazovanySubjektAdresa Sidlo { get; set; }

        /// <summary>
        /// Typ subjektu.
        /// </summary>
        /// <value>Typ subjektu.</value>
        /// <example>2</example>
        [DataMember(Name = "typSubjektu", EmitDefaultValue = true)]
        public string TypSubjektu { get; set; }

        /// <summary>
        /// Kód aplikace &lt;a href&#x3D;&#39;https://ares.gov.cz/stranky/ciselniky&#39;&gt;číselníku&lt;/a&gt;.
        /// </summary>
        /// <value>Kód aplikace &lt;a href&#x3D;&#39;https://ares.gov.cz/stranky/ciselniky&#39;&gt;číselníku&lt;/a&gt;.</value>
        /// <example>421</example>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// Kód státu registrace.
        /// </summary>
        /// <value>Kód státu registrace.</value>
        /// <example>CZE</example>
        [DataMember(Name = "kodStatu", EmitDefaultValue = true)]
        public string KodStatu { get; set; }

        /// <summary>
        /// Osoby zástupce
        /// </summary>
        /// <value>Osoby zástupce</value>
        [DataMember(Name = "osobyZastupce", EmitDefaultValue = true)]
        public List<AngazovanaOsobaRzp> OsobyZastupce { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null strings print as an empty value after the label, and dates use current-culture
            // formatting.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AngazovanySubjektRzp {\n");
            sb.Append("  TypAngazma: ").Append(TypAngazma).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  TypSubjektu: ").Append(TypSubjektu).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  KodStatu: ").Append(KodStatu).Append("\n");
            // Appending the list prints its type name, not the representatives it contains.
            sb.Append("  OsobyZastupce: ").Append(OsobyZastupce).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // This serializes all data members as indented JSON, including default dates and null
            // collections.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Every failure is yielded, in field order, lazily as the caller enumerates. A null
            // field skips its checks.
            if (TypAngazma != null && TypAngazma.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // TypAngazma, such as "1", must be 1 to 64 characters. Its content is not checked.
            if (TypAngazma != null && TypAngazma.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            if (Ico != null && Ico.Length > 8)
            {
                yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Unlike AngazovanySubjektRs, no "ARES_" prefix is allowed here, so Ico must be
            // exactly 8 characters. For example, "1234567" yields both a length result and a
            // pattern result.
            if (Ico != null && Ico.Length < 8)
            {
                yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            if (Ico != null)
            {
                // \d also matches non-ASCII Unicode digits.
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

            if (TypSubjektu != null && TypSubjektu.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be less than 64.", new [] { "TypSubjektu" });
            }

            // TypSubjektu, such as "2", must be 1 to 64 characters.
            if (TypSubjektu != null && TypSubjektu.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be greater than 1.", new [] { "TypSubjektu" });
            }

            if (PravniForma != null && PravniForma.Length > 3)
            {
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma must be exactly 3 characters and, per the pattern, 3 digits, such as
            // "421".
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

            // In this class the country code is checked after the legal form, so its results come
            // last. It must be exactly 3 characters, such as "CZE".
            if (KodStatu != null && KodStatu.Length > 3)
            {
                yield return new ValidationResult("Invalid value for KodStatu, length must be less than 3.", new [] { "KodStatu" });
            }

            if (KodStatu != null && KodStatu.Length < 3)
            {
                yield return new ValidationResult("Invalid value for KodStatu, length must be greater than 3.", new [] { "KodStatu" });
            }

            yield break;
        }
    }
}
