/*
 * Holds one record as a data contract: plain strings and dates, a nested Adresa, and lists of
 * AdresaCeu and UpadekCeuVerejny entries. The constructor copies its arguments into settable
 * properties, ToString renders one line per property, and ToJson serializes through
 * Newtonsoft.Json, with the three dates going through OpenAPIDateConverter. Validate is an
 * iterator, so none of its checks run until a caller enumerates the results. The checks are
 * independent, skip null strings, and can report several problems for one property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// ZaznamCeu
    /// </summary>
    [DataContract(Name = "ZaznamCeu")]
    public class ZaznamCeu : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZaznamCeu" /> class.
        /// </summary>
        /// <param name="ico">ico</param>
        /// <param name="obchodniJmeno">obchodniJmeno</param>
        /// <param name="sidlo">sidlo</param>
        /// <param name="pravniForma">pravniForma</param>
        /// <param name="financniUrad">financniUrad</param>
        /// <param name="datumVzniku">datumVzniku</param>
        /// <param name="datumZaniku">datumZaniku</param>
        /// <param name="datumAktualizace">datumAktualizace</param>
        /// <param name="dic">dic</param>
        /// <param name="typSubjektu">typSubjektu</param>
        /// <param name="adresy">adresy</param>
        /// <param name="jmenoPrijmeni">jmenoPrijmeni</param>
        /// <param name="upadek">upadek</param>
        public ZaznamCeu(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), string typSubjektu = default(string), List<AdresaCeu> adresy = default(List<AdresaCeu>), string jmenoPrijmeni = default(string), List<UpadekCeuVerejny> upadek = default(List<UpadekCeuVerejny>))
        {
            // Arguments are stored as given with no checks, so an instance can hold values that
            // Validate later rejects.
            Ico = ico;
            ObchodniJmeno = obchodniJmeno;
            Sidlo = sidlo;
            PravniForma = pravniForma;
            FinancniUrad = financniUrad;
            // An omitted date is DateTime's default (DateTime.MinValue), not null, because
            // DateTime is a struct; EmitDefaultValue=true still writes it out.
            DatumVzniku = datumVzniku;
            DatumZaniku = datumZaniku;
            DatumAktualizace = datumAktualizace;
            Dic = dic;
            TypSubjektu = typSubjektu;
            // The caller's list instance is stored by reference, so adding to or removing from it
            // afterwards changes this record too; an omitted list stays null.
            Adresy = adresy;
            JmenoPrijmeni = jmenoPrijmeni;
            // Upadek entries carry their own Validate, which this class never calls.
            Upadek = upadek;
        }
        
        /// <summary>
        /// Gets or Sets Ico
        /// </summary>
        [DataMember(Name="ico", EmitDefaultValue=true)]
        public string Ico { get; set; }

        /// <summary>
        /// Gets or Sets ObchodniJmeno
        /// </summary>
        [DataMember(Name="obchodniJmeno", EmitDefaultValue=true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name="sidlo", EmitDefaultValue=true)]
        public Adresa Sidlo { get; set; }

        /// <summary>
        /// Gets or Sets PravniForma
        /// </summary>
        [DataMember(Name="pravniForma", EmitDefaultValue=true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// Gets or Sets FinancniUrad
        /// </summary>
        [DataMember(Name="financniUrad", EmitDefaultValue=true)]
        public string FinancniUrad { get; set; }

        /// <summary>
        /// Gets or Sets DatumVzniku
        /// </summary>
        [DataMember(Name="datumVzniku", EmitDefaultValue=true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVzniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumZaniku
        /// </summary>
        [DataMember(Name="datumZaniku", EmitDefaultValue=true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZaniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumAktualizace
        /// </summary>
        [DataMember(Name="datumAktualizace", EmitDefaultValue=true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumAktualizace { get; set; }

        /// <summary>
        /// Gets or Sets Dic
        /// </summary>
        [DataMember(Name="dic", EmitDefaultValue=true)]
        public string Dic { get; set; }

        /// <summary>
        /// Gets or Sets TypSubjektu
        /// </summary>
        [DataMember(Name="typSubjektu", EmitDefaultValue=true)]
        public string TypSubjektu { get; set; }

        /// <summary>
        /// Gets or Sets Adresy
        /// </summary>
        [DataMember(Name="adresy", EmitDefaultValue=true)]
        public List<AdresaCeu> Adresy { get; set; }

        /// <summary>
        /// Gets or Sets JmenoPrijmeni
        /// </summary>
        [DataMember(Name="jmenoPrijmeni", EmitDefaultValue=true)]
        public string JmenoPrijmeni { get; set; }

        /// <summary>
        /// Gets or Sets Upadek
        /// </summary>
        [DataMember(Name="upadek", EmitDefaultValue=true)]
        public List<UpadekCeuVerejny> Upadek { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each property is written on its own line with two-space indentation between the
            // class header and the closing brace.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamCeu {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            // The nested Adresa is appended through its own ToString; a null value appends
            // nothing, leaving just the label.
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            // DateTime values are formatted with the current culture here, unlike the converter
            // used for JSON.
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("  TypSubjektu: ").Append(TypSubjektu).Append("\n");
            // Appending a List uses List<T>.ToString, which prints the list's type name rather
            // than its entries; ToJson shows the entries.
            sb.Append("  Adresy: ").Append(Adresy).Append("\n");
            sb.Append("  JmenoPrijmeni: ").Append(JmenoPrijmeni).Append("\n");
            sb.Append("  Upadek: ").Append(Upadek).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Every DataMember property is written under its declared name, for example Ico as
            // "ico", and indented formatting puts each on its own line.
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
                // Together with the next check, a non-null Ico passes only at exactly 8
                // characters.
                yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Ico (string) minLength
            if(this.Ico != null && this.Ico.Length < 8)
            {
                // An empty Ico fails here, since 0 is below 8.
                yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // The pattern demands exactly eight digits from start to end. "1234567A" passes both
            // length checks but fails here, giving one result; "123" fails both the length and
            // pattern checks, giving two. Without RegexOptions.ECMAScript, \d also matches
            // non-ASCII Unicode decimal digits.
            if (this.Ico != null && false == regexIco.Match(this.Ico).Success)
            {
                // Concatenating the Regex inserts its pattern text, because Regex.ToString returns
                // the pattern.
                yield return new ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno (string) maxLength
            if(this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                // ObchodniJmeno may be 1 to 2000 characters when present.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if(this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                // An empty ObchodniJmeno is the only case caught here; null is skipped entirely.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma (string) maxLength
            if(this.PravniForma != null && this.PravniForma.Length > 3)
            {
                // With the check below, a non-null PravniForma must be exactly 3 characters long.
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) minLength
            if(this.PravniForma != null && this.PravniForma.Length < 3)
            {
                // "12" fails here and again on the pattern, so it produces two results.
                yield return new ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            // Exactly three digits are required; "1234" fails the length-above-3 check and this
            // one, while "12A" fails only this one.
            if (this.PravniForma != null && false == regexPravniForma.Match(this.PravniForma).Success)
            {
                // The message embeds the pattern text the same way as the Ico message.
                yield return new ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad (string) maxLength
            if(this.FinancniUrad != null && this.FinancniUrad.Length > 3)
            {
                // FinancniUrad follows the same three-character rule as PravniForma.
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) minLength
            if(this.FinancniUrad != null && this.FinancniUrad.Length < 3)
            {
                // An empty FinancniUrad fails here and also on the pattern below.
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            // Only three digits from start to end match, so "01A" or " 01" are rejected.
            if (this.FinancniUrad != null && false == regexFinancniUrad.Match(this.FinancniUrad).Success)
            {
                // The message embeds the pattern text through Regex.ToString.
                yield return new ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // TypSubjektu (string) maxLength
            if(this.TypSubjektu != null && this.TypSubjektu.Length > 64)
            {
                // TypSubjektu must be 1 to 64 characters when present.
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be less than 64.", new [] { "TypSubjektu" });
            }

            // TypSubjektu (string) minLength
            if(this.TypSubjektu != null && this.TypSubjektu.Length < 1)
            {
                // Only an empty TypSubjektu reaches this branch, since null is skipped.
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be greater than 1.", new [] { "TypSubjektu" });
            }

            // JmenoPrijmeni (string) maxLength
            if(this.JmenoPrijmeni != null && this.JmenoPrijmeni.Length > 100)
            {
                // JmenoPrijmeni has only an upper bound, so an empty string passes; Dic, Sidlo,
                // the dates and both lists have no checks at all.
                yield return new ValidationResult("Invalid value for JmenoPrijmeni, length must be less than 100.", new [] { "JmenoPrijmeni" });
            }

            // Ends the sequence; a record with every string null or within its limits yields no
            // results.
            yield break;
        }
    }
}
