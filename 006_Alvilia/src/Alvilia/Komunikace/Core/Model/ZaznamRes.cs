/*
 * Carries one subject record as a mutable data contract. It shares its first nine properties, and
 * the rules for them, with ZaznamRcnsZaklad, and adds PravniFormaRos, the CzNace and
 * DoplnkovePravniFormy string lists, StatistickeUdaje and ZakladniUzemniJednotka. The constructor
 * copies fifteen optional arguments into properties, which serializers read and write under their
 * DataMember names, with the three DateTime properties routed through OpenAPIDateConverter for
 * Newtonsoft. Rules are applied only when IValidatableObject.Validate is enumerated; it yields one
 * ValidationResult per broken rule and ignores null strings. ToString and ToJson give text and
 * indented JSON forms.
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
    /// Informace o záznamu subjektu z RES
    /// </summary>
    [DataContract(Name = "ZaznamRes")]
    public class ZaznamRes : IValidatableObject
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ZaznamRes(string ico = default, string obchodniJmeno = default, Adresa sidlo = default, string pravniForma = default, string financniUrad = default, DateTime datumVzniku = default, DateTime datumZaniku = default, DateTime datumAktualizace = default, string dic = default, string pravniFormaRos = default, List<string> czNace = default, List<string> doplnkovePravniFormy = default, StatistickeUdaje statistickeUdaje = default, string zakladniUzemniJednotka = default, bool primarniZaznam = default)
        {
            // All fifteen arguments are optional, so new ZaznamRes() produces null strings, lists
            // and StatistickeUdaje, PrimarniZaznam false, and DateTime.MinValue (0001-01-01) for
            // each date. These defaults are still serialized because of EmitDefaultValue = true.
            // Assignment performs no validation.
            Ico = ico;
            ObchodniJmeno = obchodniJmeno;
            Sidlo = sidlo;
            PravniForma = pravniForma;
            FinancniUrad = financniUrad;
            DatumVzniku = datumVzniku;
            DatumZaniku = datumZaniku;
            DatumAktualizace = datumAktualizace;
            Dic = dic;
            PravniFormaRos = pravniFormaRos;
            // CzNace and DoplnkovePravniFormy are stored by reference, so the record and the
            // caller share the same list instances.
            CzNace = czNace;
            DoplnkovePravniFormy = doplnkovePravniFormy;
            StatistickeUdaje = statistickeUdaje;
            ZakladniUzemniJednotka = zakladniUzemniJednotka;
            PrimarniZaznam = primarniZaznam;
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
        /// Gets or Sets PravniFormaRos
        /// </summary>
        [DataMember(Name = "pravniFormaRos", EmitDefaultValue = true)]
        public string PravniFormaRos { get; set; }

        /// <summary>
        /// Gets or Sets CzNace
        /// </summary>
        [DataMember(Name = "czNace", EmitDefaultValue = true)]
        public List<string> CzNace { get; set; }

        /// <summary>
        /// Gets or Sets DoplnkovePravniFormy
        /// </summary>
        [DataMember(Name = "doplnkovePravniFormy", EmitDefaultValue = true)]
        public List<string> DoplnkovePravniFormy { get; set; }

        /// <summary>
        /// Gets or Sets StatistickeUdaje
        /// </summary>
        [DataMember(Name = "statistickeUdaje", EmitDefaultValue = true)]
        public StatistickeUdaje StatistickeUdaje { get; set; }

        /// <summary>
        /// Gets or Sets ZakladniUzemniJednotka
        /// </summary>
        [DataMember(Name = "zakladniUzemniJednotka", EmitDefaultValue = true)]
        public string ZakladniUzemniJednotka { get; set; }

        /// <summary>
        /// Gets or Sets PrimarniZaznam
        /// </summary>
        [DataMember(Name = "primarniZaznam", EmitDefaultValue = true)]
        public bool PrimarniZaznam { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Append(object) with null adds nothing, so a missing value shows as an empty label
            // line such as "  Dic: ".
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamRes {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            // Sidlo, and StatistickeUdaje further down, print whatever their own ToString returns.
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            // Dates use the current culture's format, and an unset date prints as the MinValue
            // date.
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("  PravniFormaRos: ").Append(PravniFormaRos).Append("\n");
            // List<T>.ToString gives the type name, so CzNace and DoplnkovePravniFormy show a List
            // type name here, not their codes.
            sb.Append("  CzNace: ").Append(CzNace).Append("\n");
            sb.Append("  DoplnkovePravniFormy: ").Append(DoplnkovePravniFormy).Append("\n");
            sb.Append("  StatistickeUdaje: ").Append(StatistickeUdaje).Append("\n");
            sb.Append("  ZakladniUzemniJednotka: ").Append(ZakladniUzemniJednotka).Append("\n");
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Newtonsoft honours the DataContract attributes, so keys are the DataMember names
            // (ico, czNace, zakladniUzemniJednotka, ...) and dates go through
            // OpenAPIDateConverter. The method is virtual and can be replaced in a derived type.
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
                // Enumeration is lazy, and each rule reports on its own, so a wrong-length Ico
                // gives two results. "123456789" hits this check and the pattern check; "1234567"
                // hits the minLength check and the pattern check.
                yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Ico (string) minLength
            if (Ico != null && Ico.Length < 8)
            {
                // Combined with the maximum check, only a length of exactly 8 passes.
                yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // A new Regex is created each time enumeration gets here, whether or not Ico is null.
            // .NET's $ also matches before a trailing newline, so "12345678\n" passes this pattern
            // but fails the maxLength check with length 9. Without RegexOptions.ECMAScript, \d
            // also accepts non-ASCII Unicode digits.
            if (Ico != null && !regexIco.Match(Ico).Success)
            {
                // The Regex's ToString returns its pattern, which is appended to the message. An
                // 8-character value with a letter, e.g. "1234567A", fails only this check.
                yield return new ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno (string) maxLength
            if (ObchodniJmeno != null && ObchodniJmeno.Length > 2000)
            {
                // There is no pattern for ObchodniJmeno; 1 to 2000 characters of any kind pass.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if (ObchodniJmeno != null && ObchodniJmeno.Length < 1)
            {
                // Only "" can reach this branch, because null skips it.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma (string) maxLength
            if (PravniForma != null && PravniForma.Length > 3)
            {
                // PravniForma must be exactly three digits; "1234" yields this result and the
                // pattern result.
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) minLength
            if (PravniForma != null && PravniForma.Length < 3)
            {
                // "12" yields this result and the pattern result.
                yield return new ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (PravniForma != null && !regexPravniForma.Match(PravniForma).Success)
            {
                // A value like "12A" has the right length and is reported only here.
                yield return new ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad (string) maxLength
            if (FinancniUrad != null && FinancniUrad.Length > 3)
            {
                // FinancniUrad repeats the three-digit rule independently, so it and PravniForma
                // can each add their own results in one run.
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) minLength
            if (FinancniUrad != null && FinancniUrad.Length < 3)
            {
                // The empty string lands here and also fails the pattern below.
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (FinancniUrad != null && !regexFinancniUrad.Match(FinancniUrad).Success)
            {
                // Three characters with a non-digit fail only at this point.
                yield return new ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // PravniFormaRos (string) maxLength
            if (PravniFormaRos != null && PravniFormaRos.Length > 3)
            {
                // PravniFormaRos is a third, separate three-digit code, with results tagged with
                // its own member name.
                yield return new ValidationResult("Invalid value for PravniFormaRos, length must be less than 3.", new [] { "PravniFormaRos" });
            }

            // PravniFormaRos (string) minLength
            if (PravniFormaRos != null && PravniFormaRos.Length < 3)
            {
                // A code written without leading zeros, e.g. "7" instead of "007", yields this
                // result and the pattern result.
                yield return new ValidationResult("Invalid value for PravniFormaRos, length must be greater than 3.", new [] { "PravniFormaRos" });
            }

            // PravniFormaRos (string) pattern
            Regex regexPravniFormaRos = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (PravniFormaRos != null && !regexPravniFormaRos.Match(PravniFormaRos).Success)
            {
                // "07A" passes both length checks and is reported only here.
                yield return new ValidationResult("Invalid value for PravniFormaRos, must match a pattern of " + regexPravniFormaRos, new [] { "PravniFormaRos" });
            }

            // ZakladniUzemniJednotka (string) maxLength
            if (ZakladniUzemniJednotka != null && ZakladniUzemniJednotka.Length > 6)
            {
                // ZakladniUzemniJednotka must be exactly six digits; "1234567" yields this result
                // and the pattern result.
                yield return new ValidationResult("Invalid value for ZakladniUzemniJednotka, length must be less than 6.", new [] { "ZakladniUzemniJednotka" });
            }

            // ZakladniUzemniJednotka (string) minLength
            if (ZakladniUzemniJednotka != null && ZakladniUzemniJednotka.Length < 6)
            {
                // "12345" yields this result and the pattern result; only length 6 passes the pair
                // of length checks.
                yield return new ValidationResult("Invalid value for ZakladniUzemniJednotka, length must be greater than 6.", new [] { "ZakladniUzemniJednotka" });
            }

            // ZakladniUzemniJednotka (string) pattern
            Regex regexZakladniUzemniJednotka = new Regex(@"^\d{6}$", RegexOptions.CultureInvariant);
            if (ZakladniUzemniJednotka != null && !regexZakladniUzemniJednotka.Match(ZakladniUzemniJednotka).Success)
            {
                // "12345X" is reported only here. CzNace and DoplnkovePravniFormy items,
                // StatistickeUdaje, Dic, the dates and PrimarniZaznam have no rules in this
                // method.
                yield return new ValidationResult("Invalid value for ZakladniUzemniJednotka, must match a pattern of " + regexZakladniUzemniJednotka, new [] { "ZakladniUzemniJednotka" });
            }
        }
    }
}
