/*
 * Holds an engagement record made of ten string values and three dates, with JSON names set by
 * DataContract and DataMember attributes. It can be printed as a readable dump or as indented
 * JSON. Its length and pattern rules run only when a caller enumerates
 * IValidatableObject.Validate. Neither the constructor nor the setters check anything, so an
 * instance can hold values that break those rules until it is validated.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// AngazovanaOsobaRcns
    /// </summary>
    [DataContract(Name = "AngazovanaOsobaRcns")]
    public class AngazovanaOsobaRcns : IValidatableObject
    {
            /// <summary>
            /// Every parameter is optional. Omitted strings stay null. Omitted dates become
            /// default(DateTime), which is DateTime.MinValue, because the three date properties are
            /// non-nullable and cannot mean "no date".
            /// </summary>
            public AngazovanaOsobaRcns(string jmeno = default(string), string prijmeni = default(string), string titulPredJmenem = default(string), string titulZaJmenem = default(string), DateTime datumNarozeni = default(DateTime), DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), string nazevAngazma = default(string), string poznamka = default(string), string typAngazma = default(string), string nazevOrganu = default(string), string kodStatu = default(string), string pravniForma = default(string))
            {
                // Values are stored exactly as passed, with no trimming, defaulting or copying. A
                // value that breaks a validation rule is accepted here and only reported later by
                // Validate.
                this.Jmeno = jmeno;
                this.Prijmeni = prijmeni;
                this.TitulPredJmenem = titulPredJmenem;
                this.TitulZaJmenem = titulZaJmenem;
                // A record without a birth date has DateTime.MinValue here, and both ToString and
                // ToJson still write that value out.
                this.DatumNarozeni = datumNarozeni;
                this.PlatnostOd = platnostOd;
                this.PlatnostDo = platnostDo;
                this.NazevAngazma = nazevAngazma;
                this.Poznamka = poznamka;
                this.TypAngazma = typAngazma;
                this.NazevOrganu = nazevOrganu;
                this.KodStatu = kodStatu;
                this.PravniForma = pravniForma;
            }

        /// <summary>
        /// Gets or Sets Jmeno
        /// </summary>
        [DataMember(Name = "jmeno", EmitDefaultValue = true)]
        public string Jmeno { get; set; }
        /// <summary>
        /// Gets or Sets Prijmeni
        /// </summary>
        [DataMember(Name = "prijmeni", EmitDefaultValue = true)]
        public string Prijmeni { get; set; }
        /// <summary>
        /// Gets or Sets TitulPredJmenem
        /// </summary>
        [DataMember(Name = "titulPredJmenem", EmitDefaultValue = true)]
        public string TitulPredJmenem { get; set; }
        /// <summary>
        /// Gets or Sets TitulZaJmenem
        /// </summary>
        [DataMember(Name = "titulZaJmenem", EmitDefaultValue = true)]
        public string TitulZaJmenem { get; set; }
        /// <summary>
        /// U existujících záznamů může být bez data narození, není povinné.
        /// </summary>
        /// <value>U existujících záznamů může být bez data narození, není povinné.</value>
        [DataMember(Name = "datumNarozeni", EmitDefaultValue = true)]
            [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumNarozeni { get; set; }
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
        /// Gets or Sets NazevAngazma
        /// </summary>
        [DataMember(Name = "nazevAngazma", EmitDefaultValue = true)]
        public string NazevAngazma { get; set; }
        /// <summary>
        /// Gets or Sets Poznamka
        /// </summary>
        [DataMember(Name = "poznamka", EmitDefaultValue = true)]
        public string Poznamka { get; set; }
        /// <summary>
        /// Gets or Sets TypAngazma
        /// </summary>
        [DataMember(Name = "typAngazma", EmitDefaultValue = true)]
        public string TypAngazma { get; set; }
        /// <summary>
        /// Gets or Sets NazevOrganu
        /// </summary>
        [DataMember(Name = "nazevOrganu", EmitDefaultValue = true)]
        public string NazevOrganu { get; set; }
        /// <summary>
        /// Gets or Sets KodStatu
        /// </summary>
        [DataMember(Name = "kodStatu", EmitDefaultValue = true)]
        public string KodStatu { get; set; }
        /// <summary>
        /// Gets or Sets PravniForma
        /// </summary>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a multi-line dump with one "Name: value" line per property, in declaration
            // order. A null string appends nothing, so its line ends right after the colon and
            // space.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AngazovanaOsobaRcns {\n");
            sb.Append("  Jmeno: ").Append(Jmeno).Append("\n");
            sb.Append("  Prijmeni: ").Append(Prijmeni).Append("\n");
            sb.Append("  TitulPredJmenem: ").Append(TitulPredJmenem).Append("\n");
            sb.Append("  TitulZaJmenem: ").Append(TitulZaJmenem).Append("\n");
            // The DateTime overload of StringBuilder.Append formats with the current culture, so
            // this text can differ between machines, unlike the JSON path, which goes through the
            // converter attribute.
            sb.Append("  DatumNarozeni: ").Append(DatumNarozeni).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  NazevAngazma: ").Append(NazevAngazma).Append("\n");
            sb.Append("  Poznamka: ").Append(Poznamka).Append("\n");
            sb.Append("  TypAngazma: ").Append(TypAngazma).Append("\n");
            sb.Append("  NazevOrganu: ").Append(NazevOrganu).Append("\n");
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
            // Newtonsoft honours DataContract and DataMember, so the keys are the camel-case
            // member names such as "jmeno" rather than the property names. Null strings are
            // written as null under the default settings.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Jmeno (string) maxLength
            if (this.Jmeno != null && this.Jmeno.Length > 100)
            {
                // Validate is an iterator, so checks run lazily while the caller enumerates. Each
                // failing check yields one result, and later checks still run, so one property can
                // get several results. A null property skips all its checks. A length of exactly
                // 100 passes, and 101 yields this result.
                yield return new ValidationResult("Invalid value for Jmeno, length must be less than 100.", new [] { "Jmeno" });
            }

            // Prijmeni (string) maxLength
            if (this.Prijmeni != null && this.Prijmeni.Length > 100)
            {
                yield return new ValidationResult("Invalid value for Prijmeni, length must be less than 100.", new [] { "Prijmeni" });
            }

            // TitulPredJmenem (string) maxLength
            if (this.TitulPredJmenem != null && this.TitulPredJmenem.Length > 32)
            {
                // The limit for both title fields is 32 characters: 32 passes and 33 fails.
                yield return new ValidationResult("Invalid value for TitulPredJmenem, length must be less than 32.", new [] { "TitulPredJmenem" });
            }

            // TitulZaJmenem (string) maxLength
            if (this.TitulZaJmenem != null && this.TitulZaJmenem.Length > 32)
            {
                yield return new ValidationResult("Invalid value for TitulZaJmenem, length must be less than 32.", new [] { "TitulZaJmenem" });
            }

            // NazevAngazma (string) maxLength
            if (this.NazevAngazma != null && this.NazevAngazma.Length > 100)
            {
                yield return new ValidationResult("Invalid value for NazevAngazma, length must be less than 100.", new [] { "NazevAngazma" });
            }

            // Poznamka (string) maxLength
            if (this.Poznamka != null && this.Poznamka.Length > 100)
            {
                yield return new ValidationResult("Invalid value for Poznamka, length must be less than 100.", new [] { "Poznamka" });
            }

            // TypAngazma (string) maxLength
            if (this.TypAngazma != null && this.TypAngazma.Length > 64)
            {
                // A non-null TypAngazma must have between 1 and 64 characters.
                yield return new ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // TypAngazma (string) minLength
            if (this.TypAngazma != null && this.TypAngazma.Length < 1)
            {
                // On a non-null string, Length < 1 means the empty string, so only "" reaches this
                // branch. A null value is not reported.
                yield return new ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // NazevOrganu (string) maxLength
            if (this.NazevOrganu != null && this.NazevOrganu.Length > 100)
            {
                yield return new ValidationResult("Invalid value for NazevOrganu, length must be less than 100.", new [] { "NazevOrganu" });
            }

            // KodStatu (string) maxLength
            if (this.KodStatu != null && this.KodStatu.Length > 3)
            {
                // Together with the next check, a non-null KodStatu must be exactly three
                // characters long. "ABCD" yields this result, and "AB" yields the next one.
                yield return new ValidationResult("Invalid value for KodStatu, length must be less than 3.", new [] { "KodStatu" });
            }

            // KodStatu (string) minLength
            if (this.KodStatu != null && this.KodStatu.Length < 3)
            {
                yield return new ValidationResult("Invalid value for KodStatu, length must be greater than 3.", new [] { "KodStatu" });
            }

            // PravniForma (string) maxLength
            if (this.PravniForma != null && this.PravniForma.Length > 3)
            {
                // PravniForma follows the same exactly-three-characters rule as KodStatu and must
                // also match the digit pattern below.
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) minLength
            if (this.PravniForma != null && this.PravniForma.Length < 3)
            {
                yield return new ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // The pattern is tested only on non-null values, because Regex.Match throws
            // ArgumentNullException for a null input.
            if (this.PravniForma != null) {
                // PravniForma (string) pattern
                Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
                // The pattern ^\d{3}$ requires exactly three digits. Because
                // RegexOptions.ECMAScript is not set, \d also accepts non-ASCII Unicode decimal
                // digits. For example, "12" yields both the minimum-length result and this one,
                // "12A" passes both length checks but fails here, and "123" yields nothing.
                if (false == regexPravniForma.Match(this.PravniForma).Success)
                {
                    // Concatenating the Regex calls its ToString, which returns the pattern text,
                    // so the message ends with ^\d{3}$.
                    yield return new ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
                }
            }

            // Ends the sequence. When every value is null or within its limits, the caller gets an
            // empty enumeration, never null.
            yield break;
        }
    }

}
