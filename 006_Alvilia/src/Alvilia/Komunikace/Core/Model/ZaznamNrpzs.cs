/*
 * Holds one ZaznamNrpzs record as a data contract that Newtonsoft.Json writes as JSON. Each
 * property is written under its camelCase DataMember name, even when it is null or default. The
 * constructor fills every property from optional arguments, ToString gives a debug dump with one
 * line per property, and ToJson gives indented JSON in which the three DateTime properties pass
 * through OpenAPIDateConverter. Validation runs only through the IValidatableObject interface and
 * checks the lengths and digit patterns of some string properties. Null strings, Dic, the dates,
 * the flag, Sidlo, Kontakty and AngazovaneOsoby are not checked here.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Because the class carries DataContract, Newtonsoft.Json serializes only members marked
    /// DataMember and writes them under their Name values. A new property added without DataMember
    /// is left out of the ToJson output.
    /// </summary>
    [DataContract(Name = "ZaznamNrpzs")]
    public class ZaznamNrpzs : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZaznamNrpzs" /> class.
        /// </summary>
        public ZaznamNrpzs(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), string poradoveCisloZar = default(string), string poradoveCisloPrac = default(string), string typSubjektu = default(string), string druhZarizeni = default(string), bool primarniZaznam = default(bool), string typZrizovatele = default(string), List<AngazovanaOsobaNrpzs> angazovaneOsoby = default(List<AngazovanaOsobaNrpzs>), Kontakty kontakty = default(Kontakty))
        {
            // Every argument is optional and is stored unchanged, with no null or range check. So
            // new ZaznamNrpzs() gives null strings, false for PrimarniZaznam and DateTime.MinValue
            // for all three dates. Rules on values are applied only when Validate is enumerated.
            this.Ico = ico;
            this.ObchodniJmeno = obchodniJmeno;
            this.Sidlo = sidlo;
            this.PravniForma = pravniForma;
            this.FinancniUrad = financniUrad;
            // An omitted date stays DateTime.MinValue rather than null. Because EmitDefaultValue
            // is true it is still written to JSON through OpenAPIDateConverter, so an absent date
            // and that value look the same to a reader of the JSON.
            this.DatumVzniku = datumVzniku;
            this.DatumZaniku = datumZaniku;
            this.DatumAktualizace = datumAktualizace;
            this.Dic = dic;
            this.PoradoveCisloZar = poradoveCisloZar;
            this.PoradoveCisloPrac = poradoveCisloPrac;
            this.TypSubjektu = typSubjektu;
            this.DruhZarizeni = druhZarizeni;
            // PrimarniZaznam is a plain bool, so an omitted argument gives false and the JSON
            // always carries a value for it.
            this.PrimarniZaznam = primarniZaznam;
            this.TypZrizovatele = typZrizovatele;
            // The caller's list reference is kept, not a copy. Adding or removing entries through
            // that reference later changes this record too, and a null argument stays null.
            this.AngazovaneOsoby = angazovaneOsoby;
            this.Kontakty = kontakty;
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
        [Newtonsoft.Json.JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVzniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumZaniku
        /// </summary>
        [DataMember(Name = "datumZaniku", EmitDefaultValue = true)]
        [Newtonsoft.Json.JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZaniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumAktualizace
        /// </summary>
        [DataMember(Name = "datumAktualizace", EmitDefaultValue = true)]
        [Newtonsoft.Json.JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumAktualizace { get; set; }

        /// <summary>
        /// Gets or Sets Dic
        /// </summary>
        [DataMember(Name = "dic", EmitDefaultValue = true)]
        public string Dic { get; set; }

        /// <summary>
        /// Gets or Sets PoradoveCisloZar
        /// </summary>
        [DataMember(Name = "poradoveCisloZar", EmitDefaultValue = true)]
        public string PoradoveCisloZar { get; set; }

        /// <summary>
        /// Gets or Sets PoradoveCisloPrac
        /// </summary>
        [DataMember(Name = "poradoveCisloPrac", EmitDefaultValue = true)]
        public string PoradoveCisloPrac { get; set; }

        /// <summary>
        /// Gets or Sets TypSubjektu
        /// </summary>
        [DataMember(Name = "typSubjektu", EmitDefaultValue = true)]
        public string TypSubjektu { get; set; }

        /// <summary>
        /// Gets or Sets DruhZarizeni
        /// </summary>
        [DataMember(Name = "druhZarizeni", EmitDefaultValue = true)]
        public string DruhZarizeni { get; set; }

        /// <summary>
        /// Gets or Sets PrimarniZaznam
        /// </summary>
        [DataMember(Name = "primarniZaznam", EmitDefaultValue = true)]
        public bool PrimarniZaznam { get; set; }

        /// <summary>
        /// Gets or Sets TypZrizovatele
        /// </summary>
        [DataMember(Name = "typZrizovatele", EmitDefaultValue = true)]
        public string TypZrizovatele { get; set; }

        /// <summary>
        /// Gets or Sets AngazovaneOsoby
        /// </summary>
        [DataMember(Name = "angazovaneOsoby", EmitDefaultValue = true)]
        public List<AngazovanaOsobaNrpzs> AngazovaneOsoby { get; set; }

        /// <summary>
        /// Gets or Sets Kontakty
        /// </summary>
        [DataMember(Name = "kontakty", EmitDefaultValue = true)]
        public Kontakty Kontakty { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a readable multi-line dump enclosed in "class ZaznamNrpzs { ... }", with one
            // indented "Name: value" line per property in declaration order. The output is not
            // JSON.
            var sb = new StringBuilder();
            sb.Append("class ZaznamNrpzs {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            // Nested objects are appended through their own ToString. A null Sidlo appends
            // nothing, which leaves just the label on the line.
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            // DateTime values here use the current culture's default format, so this text can
            // differ between machines, unlike ToJson, whose date text is set by
            // OpenAPIDateConverter.
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("  PoradoveCisloZar: ").Append(PoradoveCisloZar).Append("\n");
            sb.Append("  PoradoveCisloPrac: ").Append(PoradoveCisloPrac).Append("\n");
            sb.Append("  TypSubjektu: ").Append(TypSubjektu).Append("\n");
            sb.Append("  DruhZarizeni: ").Append(DruhZarizeni).Append("\n");
            // A bool appends as "True" or "False".
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            sb.Append("  TypZrizovatele: ").Append(TypZrizovatele).Append("\n");
            // StringBuilder.Append(object) calls List.ToString, which gives the list's type name,
            // not the contained persons; ToJson shows the entries.
            sb.Append("  AngazovaneOsoby: ").Append(AngazovaneOsoby).Append("\n");
            sb.Append("  Kontakty: ").Append(Kontakty).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serializes this instance with default Newtonsoft.Json settings plus indentation.
            // Names, the inclusion of nulls and the date format come from the DataMember and
            // JsonConverter attributes above, and nested values are written by their own
            // contracts. The method is virtual, so a derived type can replace the output.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Ico (string) maxLength
            if(this.Ico != null && this.Ico.Length > 8)
            {
                // Every check below is a separate if block, so one bad value can yield several
                // results. Results are produced lazily and in field order, only as the caller
                // enumerates, and a null property skips all of its checks. Together with the next
                // check, this requires Ico to be exactly 8 characters long.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Ico (string) minLength
            if(this.Ico != null && this.Ico.Length < 8)
            {
                // Example: Ico "1234567" has length 7, so this result is yielded and the pattern
                // check below yields a second one. "123456789" yields the max-length result and
                // the pattern result instead.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // The pattern requires exactly eight digits, so an 8-character value such as
            // "1234567A" passes both length checks but fails here. In .NET, \d matches any Unicode
            // decimal digit, not only 0-9.
            if (this.Ico != null && false == regexIco.Match(this.Ico).Success)
            {
                // Concatenating the Regex calls its ToString, which returns the pattern text, so
                // the message ends with ^\d{8}$.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno (string) maxLength
            if(this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                // ObchodniJmeno may be from 1 to 2000 characters and has no pattern, so any
                // characters are accepted within that range.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if(this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                // Only the empty string reaches this branch, since Length < 1 means 0; whitespace
                // such as " " passes.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma (string) maxLength
            if(this.PravniForma != null && this.PravniForma.Length > 3)
            {
                // By this check and the next, PravniForma must be exactly 3 characters long, and
                // it must also match ^\d{3}$. The other three-digit properties below follow the
                // same scheme.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) minLength
            if(this.PravniForma != null && this.PravniForma.Length < 3)
            {
                // Example: "12" has length 2, so it yields this result and also the pattern result
                // below, two results for one value.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            // The anchors make partial matches fail, so "1234" fails here as well as at the
            // max-length check. The .NET $ also matches before a final newline, so "123\n" passes
            // this pattern and is rejected only by the max-length check above.
            if (this.PravniForma != null && false == regexPravniForma.Match(this.PravniForma).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad (string) maxLength
            if(this.FinancniUrad != null && this.FinancniUrad.Length > 3)
            {
                // FinancniUrad uses the same exactly-three-digit rule as PravniForma. "12" gives a
                // min-length and a pattern result, while "ab1" gives only a pattern result.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) minLength
            if(this.FinancniUrad != null && this.FinancniUrad.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (this.FinancniUrad != null && false == regexFinancniUrad.Match(this.FinancniUrad).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // PoradoveCisloZar (string) maxLength
            if(this.PoradoveCisloZar != null && this.PoradoveCisloZar.Length > 3)
            {
                // PoradoveCisloZar must be exactly three digits. Because the value is a string,
                // leading zeros are kept, so "007" passes.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PoradoveCisloZar, length must be less than 3.", new [] { "PoradoveCisloZar" });
            }

            // PoradoveCisloZar (string) minLength
            if(this.PoradoveCisloZar != null && this.PoradoveCisloZar.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PoradoveCisloZar, length must be greater than 3.", new [] { "PoradoveCisloZar" });
            }

            // PoradoveCisloZar (string) pattern
            Regex regexPoradoveCisloZar = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (this.PoradoveCisloZar != null && false == regexPoradoveCisloZar.Match(this.PoradoveCisloZar).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PoradoveCisloZar, must match a pattern of " + regexPoradoveCisloZar, new [] { "PoradoveCisloZar" });
            }

            // PoradoveCisloPrac (string) maxLength
            if(this.PoradoveCisloPrac != null && this.PoradoveCisloPrac.Length > 3)
            {
                // PoradoveCisloPrac is checked the same way but independently of PoradoveCisloZar;
                // no rule here ties the two values together.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PoradoveCisloPrac, length must be less than 3.", new [] { "PoradoveCisloPrac" });
            }

            // PoradoveCisloPrac (string) minLength
            if(this.PoradoveCisloPrac != null && this.PoradoveCisloPrac.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PoradoveCisloPrac, length must be greater than 3.", new [] { "PoradoveCisloPrac" });
            }

            // PoradoveCisloPrac (string) pattern
            Regex regexPoradoveCisloPrac = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (this.PoradoveCisloPrac != null && false == regexPoradoveCisloPrac.Match(this.PoradoveCisloPrac).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PoradoveCisloPrac, must match a pattern of " + regexPoradoveCisloPrac, new [] { "PoradoveCisloPrac" });
            }

            // TypSubjektu (string) maxLength
            if(this.TypSubjektu != null && this.TypSubjektu.Length > 2)
            {
                // TypSubjektu must be exactly two characters but has no pattern, so letters,
                // digits or symbols such as "A1" all pass.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypSubjektu, length must be less than 2.", new [] { "TypSubjektu" });
            }

            // TypSubjektu (string) minLength
            if(this.TypSubjektu != null && this.TypSubjektu.Length < 2)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypSubjektu, length must be greater than 2.", new [] { "TypSubjektu" });
            }

            // DruhZarizeni (string) maxLength
            if(this.DruhZarizeni != null && this.DruhZarizeni.Length > 3)
            {
                // DruhZarizeni uses the same exactly-three-digit rule, so an empty string yields
                // both the min-length result and the pattern result.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for DruhZarizeni, length must be less than 3.", new [] { "DruhZarizeni" });
            }

            // DruhZarizeni (string) minLength
            if(this.DruhZarizeni != null && this.DruhZarizeni.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for DruhZarizeni, length must be greater than 3.", new [] { "DruhZarizeni" });
            }

            // DruhZarizeni (string) pattern
            Regex regexDruhZarizeni = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (this.DruhZarizeni != null && false == regexDruhZarizeni.Match(this.DruhZarizeni).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for DruhZarizeni, must match a pattern of " + regexDruhZarizeni, new [] { "DruhZarizeni" });
            }

            // TypZrizovatele (string) maxLength
            if(this.TypZrizovatele != null && this.TypZrizovatele.Length > 1)
            {
                // TypZrizovatele must be exactly one character of any kind. "AB" reaches this
                // branch, and an empty string reaches the min-length branch below.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypZrizovatele, length must be less than 1.", new [] { "TypZrizovatele" });
            }

            // TypZrizovatele (string) minLength
            if(this.TypZrizovatele != null && this.TypZrizovatele.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypZrizovatele, length must be greater than 1.", new [] { "TypZrizovatele" });
            }

            // Ends the sequence. A record whose checked strings all pass, or are all null, yields
            // no results at all.
            yield break;
        }
    }
}
