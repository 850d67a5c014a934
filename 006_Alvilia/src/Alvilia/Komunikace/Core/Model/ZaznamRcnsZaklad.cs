/*
 * Carries one subject record as a mutable data contract. The constructor copies its seventeen
 * optional arguments into same-named properties, and serializers read and write them under the
 * lower-camel names given in the DataMember attributes. On the Newtonsoft path, the four DateTime
 * properties pass through OpenAPIDateConverter. Nothing is checked when a value is assigned: rules
 * run only when a caller enumerates IValidatableObject.Validate, which yields one ValidationResult
 * per broken rule and skips every rule whose string is null. ToString gives a labelled multi-line
 * dump, and ToJson gives indented JSON of the same properties.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Model = Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// Informace o záznamu subjektu z RCNS
    /// </summary>
    [DataContract(Name = "ZaznamRcnsZaklad")]
    public class ZaznamRcnsZaklad : IValidatableObject
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ZaznamRcnsZaklad(string ico = default, string obchodniJmeno = default, Adresa sidlo = default, string pravniForma = default, string financniUrad = default, DateTime datumVzniku = default, DateTime datumZaniku = default, DateTime datumAktualizace = default, string dic = default, string typSubjektu = default, string stat = default, bool primarniZaznam = default, RegistraceRcns registrace = default, List<ZpusobJednani> zpusobJednani = default, List<AdresaRcns> adresySubjektu = default, string zdrojId = default, DateTime platnostOd = default)
        {
            // Every argument has a default, so new ZaznamRcnsZaklad() is legal. In that case
            // strings, Sidlo, Registrace and the lists stay null, PrimarniZaznam stays false, and
            // each DateTime stays DateTime.MinValue (0001-01-01). EmitDefaultValue = true still
            // writes these defaults out when serializing. No argument is checked here.
            Ico = ico;
            ObchodniJmeno = obchodniJmeno;
            Sidlo = sidlo;
            PravniForma = pravniForma;
            FinancniUrad = financniUrad;
            DatumVzniku = datumVzniku;
            DatumZaniku = datumZaniku;
            DatumAktualizace = datumAktualizace;
            Dic = dic;
            TypSubjektu = typSubjektu;
            Stat = stat;
            PrimarniZaznam = primarniZaznam;
            Registrace = registrace;
            // The lists are assigned by reference, not copied, so items the caller adds to or
            // removes from them later show up in this record too.
            ZpusobJednani = zpusobJednani;
            AdresySubjektu = adresySubjektu;
            ZdrojId = zdrojId;
            PlatnostOd = platnostOd;
        }

        /// <summary>
        /// Gets or Sets Ico
        /// </summary>
        [DataMember(Name = "ico", EmitDefaultValue = true)]
        public string Ico { get; set; }

        /// <summary>
        /// Gets or Sets ObchodniJmeno
        /// </summary>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name = "sidlo", EmitDefaultValue = true)]
        public Adresa Sidlo { get; set; }

        /// <summary>
        /// Gets or Sets PravniForma
        /// </summary>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// Gets or Sets FinancniUrad
        /// </summary>
        [DataMember(Name = "financniUrad", EmitDefaultValue = true)]
        public string FinancniUrad { get; set; }

        /// <summary>
        /// Gets or Sets DatumVzniku
        /// </summary>
        [DataMember(Name = "datumVzniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumVzniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumZaniku
        /// </summary>
        [DataMember(Name = "datumZaniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumZaniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumAktualizace
        /// </summary>
        [DataMember(Name = "datumAktualizace", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumAktualizace { get; set; }

        /// <summary>
        /// Gets or Sets Dic
        /// </summary>
        [DataMember(Name = "dic", EmitDefaultValue = true)]
        public string Dic { get; set; }

        /// <summary>
        /// Gets or Sets TypSubjektu
        /// </summary>
        [DataMember(Name = "typSubjektu", EmitDefaultValue = true)]
        public string TypSubjektu { get; set; }

        /// <summary>
        /// Gets or Sets Stat
        /// </summary>
        [DataMember(Name = "stat", EmitDefaultValue = true)]
        public string Stat { get; set; }

        /// <summary>
        /// Gets or Sets PrimarniZaznam
        /// </summary>
        [DataMember(Name = "primarniZaznam", EmitDefaultValue = true)]
        public bool PrimarniZaznam { get; set; }

        /// <summary>
        /// Gets or Sets Registrace
        /// </summary>
        [DataMember(Name = "registrace", EmitDefaultValue = true)]
        public RegistraceRcns Registrace { get; set; }

        /// <summary>
        /// Gets or Sets ZpusobJednani
        /// </summary>
        [DataMember(Name = "zpusobJednani", EmitDefaultValue = true)]
        public List<ZpusobJednani> ZpusobJednani { get; set; }

        /// <summary>
        /// Gets or Sets AdresySubjektu
        /// </summary>
        [DataMember(Name = "adresySubjektu", EmitDefaultValue = true)]
        public List<AdresaRcns> AdresySubjektu { get; set; }

        /// <summary>
        /// Gets or Sets ZdrojId
        /// </summary>
        [DataMember(Name = "zdrojId", EmitDefaultValue = true)]
        public string ZdrojId { get; set; }

        /// <summary>
        /// Gets or Sets PlatnostOd
        /// </summary>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // StringBuilder.Append(object) writes nothing for null, so an unset string or object
            // appears as a bare label, e.g. a line reading "  Ico: " with nothing after it.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamRcnsZaklad {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            // Sidlo, and Registrace below, are printed through their own ToString, so their part
            // of the dump depends on those types.
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            // DateTime values are formatted with the current culture, so the same record can print
            // differently under different regional settings. An unset date prints as the MinValue
            // date rather than as empty.
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("  TypSubjektu: ").Append(TypSubjektu).Append("\n");
            sb.Append("  Stat: ").Append(Stat).Append("\n");
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            sb.Append("  Registrace: ").Append(Registrace).Append("\n");
            // List<T>.ToString returns the type name, so ZpusobJednani and AdresySubjektu show as
            // a generic List type name, not as their items or count.
            sb.Append("  ZpusobJednani: ").Append(ZpusobJednani).Append("\n");
            sb.Append("  AdresySubjektu: ").Append(AdresySubjektu).Append("\n");
            sb.Append("  ZdrojId: ").Append(ZdrojId).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Unlike ToString, this goes through Newtonsoft, so keys are the DataMember names
            // (ico, obchodniJmeno, sidlo, ...) and the four dates are written by
            // OpenAPIDateConverter. The method is virtual, so a derived type can replace the
            // output.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Ico (string) maxLength
            if (Ico != null && Ico.Length > 8)
            {
                // Validate is an iterator: no check runs until the caller enumerates it, and the
                // length and pattern rules are separate, so one bad Ico can yield two results.
                // "123456789" yields this result and the pattern result; "1234567" yields the
                // minLength result and the pattern result.
                yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Ico (string) minLength
            if (Ico != null && Ico.Length < 8)
            {
                // Together with the check above, exactly 8 characters is the only length that
                // passes.
                yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // The Regex is built anew on each enumeration that reaches this point, even when Ico
            // is null. In .NET, $ also matches before a final newline, so "12345678\n" matches
            // this pattern; it is still reported above because its length is 9. Without
            // RegexOptions.ECMAScript, \d also accepts non-ASCII Unicode decimal digits.
            if (Ico != null && !regexIco.Match(Ico).Success)
            {
                // Concatenating the Regex calls its ToString, which returns the pattern text, so
                // the message ends with the pattern itself. A value such as "1234567A" has the
                // right length and is reported only here.
                yield return new ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno (string) maxLength
            if (ObchodniJmeno != null && ObchodniJmeno.Length > 2000)
            {
                // ObchodniJmeno has no pattern, so any text of 1 to 2000 characters passes,
                // including whitespace only.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if (ObchodniJmeno != null && ObchodniJmeno.Length < 1)
            {
                // Only the empty string reaches this branch: null skips it, and any other string
                // is at least 1 long.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma (string) maxLength
            if (PravniForma != null && PravniForma.Length > 3)
            {
                // PravniForma follows the same scheme as Ico, with exactly three digits; "1234"
                // yields this result and the pattern result.
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) minLength
            if (PravniForma != null && PravniForma.Length < 3)
            {
                // "12" yields this result and the pattern result; only length 3 passes the pair of
                // length checks.
                yield return new ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (PravniForma != null && !regexPravniForma.Match(PravniForma).Success)
            {
                // A value such as "12A" passes both length checks and is reported only here.
                yield return new ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad (string) maxLength
            if (FinancniUrad != null && FinancniUrad.Length > 3)
            {
                // FinancniUrad has its own copy of the three-digit rule, checked independently of
                // PravniForma, so both can fail in one run.
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) minLength
            if (FinancniUrad != null && FinancniUrad.Length < 3)
            {
                // "" yields this result and the pattern result below, since the empty string is
                // not null.
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (FinancniUrad != null && !regexFinancniUrad.Match(FinancniUrad).Success)
            {
                // As with PravniForma, a three-character value containing a non-digit fails only
                // here.
                yield return new ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // TypSubjektu (string) maxLength
            if (TypSubjektu != null && TypSubjektu.Length > 64)
            {
                // TypSubjektu has length bounds of 1 to 64 and no pattern, so any characters are
                // accepted.
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be less than 64.", new [] { "TypSubjektu" });
            }

            // TypSubjektu (string) minLength
            if (TypSubjektu != null && TypSubjektu.Length < 1)
            {
                // Reached only by the empty string.
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be greater than 1.", new [] { "TypSubjektu" });
            }

            // Stat (string) maxLength
            if (Stat != null && Stat.Length > 3)
            {
                // Stat must be exactly 3 characters but has no pattern, so letters pass: "CZE"
                // passes, "CZ" yields only the minLength result below, and "CZEC" yields only this
                // one.
                yield return new ValidationResult("Invalid value for Stat, length must be less than 3.", new [] { "Stat" });
            }

            // Stat (string) minLength
            if (Stat != null && Stat.Length < 3)
            {
                yield return new ValidationResult("Invalid value for Stat, length must be greater than 3.", new [] { "Stat" });
            }

            // ZdrojId (string) maxLength
            if (ZdrojId != null && ZdrojId.Length > 100)
            {
                // ZdrojId has only an upper bound, so an empty string passes. Dic, the dates,
                // PrimarniZaznam, Sidlo, Registrace and the two lists have no rules here, and this
                // method does not validate the nested objects or list items.
                yield return new ValidationResult("Invalid value for ZdrojId, length must be less than 100.", new [] { "ZdrojId" });
            }
        }
    }
}
