/*
 * Holds one ZaznamRcns record as a data contract that Newtonsoft.Json writes as JSON. Each
 * property is written under its camelCase DataMember name, even when it is null or default. The
 * constructor fills every property from optional arguments, ToString gives a debug dump with one
 * line per property, and ToJson gives indented JSON in which the four DateTime properties pass
 * through OpenAPIDateConverter. Validation runs only through the IValidatableObject interface and
 * checks the lengths of some string properties, plus digit patterns for Ico, PravniForma and
 * FinancniUrad. Dic, the dates, the flag, Sidlo, Registrace, StatutarniOrgan and the five lists
 * are not checked here.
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
    /// DataContract makes serialization opt-in: only DataMember properties reach the JSON, under
    /// their Name values. A property added without DataMember is silently omitted from ToJson.
    /// </summary>
    [DataContract(Name = "ZaznamRcns")]
    public class ZaznamRcns : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZaznamRcns" /> class.
        /// </summary>
        /// <param name="ico">ico.</param>
        /// <param name="obchodniJmeno">obchodniJmeno.</param>
        /// <param name="sidlo">sidlo.</param>
        /// <param name="pravniForma">pravniForma.</param>
        /// <param name="financniUrad">financniUrad.</param>
        /// <param name="datumVzniku">datumVzniku.</param>
        /// <param name="datumZaniku">datumZaniku.</param>
        /// <param name="datumAktualizace">datumAktualizace.</param>
        /// <param name="dic">dic.</param>
        /// <param name="typSubjektu">typSubjektu.</param>
        /// <param name="stat">stat.</param>
        /// <param name="primarniZaznam">primarniZaznam.</param>
        /// <param name="registrace">registrace.</param>
        /// <param name="zpusobJednani">zpusobJednani.</param>
        /// <param name="adresySubjektu">adresySubjektu.</param>
        /// <param name="zdrojId">zdrojId.</param>
        /// <param name="platnostOd">platnostOd.</param>
        /// <param name="statutarniOrgan">statutarniOrgan.</param>
        /// <param name="likvidatori">likvidatori.</param>
        /// <param name="konkurzniSpravci">konkurzniSpravci.</param>
        /// <param name="opatrovnici">opatrovnici.</param>
        public ZaznamRcns(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), string typSubjektu = default(string), string stat = default(string), bool primarniZaznam = default(bool), RegistraceRcns registrace = default(RegistraceRcns), List<ZpusobJednani> zpusobJednani = default(List<ZpusobJednani>), List<AdresaRcns> adresySubjektu = default(List<AdresaRcns>), string zdrojId = default(string), DateTime platnostOd = default(DateTime), StatutatniOrganRcns statutarniOrgan = default(StatutatniOrganRcns), List<AngazmaRcns> likvidatori = default(List<AngazmaRcns>), List<AngazmaRcns> konkurzniSpravci = default(List<AngazmaRcns>), List<AngazmaRcns> opatrovnici = default(List<AngazmaRcns>))
        {
            // All arguments are optional and are assigned as given, with no checks. Omitted
            // strings and objects stay null, PrimarniZaznam stays false and the four dates stay
            // DateTime.MinValue until the caller sets them.
            this.Ico = ico;
            this.ObchodniJmeno = obchodniJmeno;
            this.Sidlo = sidlo;
            this.PravniForma = pravniForma;
            this.FinancniUrad = financniUrad;
            // DatumVzniku, DatumZaniku, DatumAktualizace and PlatnostOd are non-nullable, so an
            // omitted date is DateTime.MinValue. With EmitDefaultValue true, that value is still
            // written through OpenAPIDateConverter.
            this.DatumVzniku = datumVzniku;
            this.DatumZaniku = datumZaniku;
            this.DatumAktualizace = datumAktualizace;
            this.Dic = dic;
            this.TypSubjektu = typSubjektu;
            // Stat is validated only as exactly three characters of any kind; no pattern limits it
            // to letters or digits.
            this.Stat = stat;
            this.PrimarniZaznam = primarniZaznam;
            this.Registrace = registrace;
            // This and the other four list arguments are stored by reference, so the record and
            // the caller share the same list objects. A later change through either reference is
            // visible to both.
            this.ZpusobJednani = zpusobJednani;
            this.AdresySubjektu = adresySubjektu;
            // ZdrojId has only an upper bound of 100 characters in Validate, so an empty string is
            // accepted.
            this.ZdrojId = zdrojId;
            this.PlatnostOd = platnostOd;
            this.StatutarniOrgan = statutarniOrgan;
            this.Likvidatori = likvidatori;
            this.KonkurzniSpravci = konkurzniSpravci;
            this.Opatrovnici = opatrovnici;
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
        [Newtonsoft.Json.JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Gets or Sets StatutarniOrgan
        /// </summary>
        [DataMember(Name = "statutarniOrgan", EmitDefaultValue = true)]
        public StatutatniOrganRcns StatutarniOrgan { get; set; }

        /// <summary>
        /// Gets or Sets Likvidatori
        /// </summary>
        [DataMember(Name = "likvidatori", EmitDefaultValue = true)]
        public List<AngazmaRcns> Likvidatori { get; set; }

        /// <summary>
        /// Gets or Sets KonkurzniSpravci
        /// </summary>
        [DataMember(Name = "konkurzniSpravci", EmitDefaultValue = true)]
        public List<AngazmaRcns> KonkurzniSpravci { get; set; }

        /// <summary>
        /// Gets or Sets Opatrovnici
        /// </summary>
        [DataMember(Name = "opatrovnici", EmitDefaultValue = true)]
        public List<AngazmaRcns> Opatrovnici { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Produces a multi-line debug text enclosed in "class ZaznamRcns { ... }", with one
            // "Name: value" line per property in declaration order. The output is not JSON.
            var sb = new StringBuilder();
            sb.Append("class ZaznamRcns {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            // Nested values such as Sidlo and Registrace are rendered through their own ToString,
            // and a null value appends nothing after the label.
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            // Dates use the current culture's default DateTime format here, so the text can differ
            // by machine, unlike ToJson, whose date text is set by OpenAPIDateConverter.
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("  TypSubjektu: ").Append(TypSubjektu).Append("\n");
            sb.Append("  Stat: ").Append(Stat).Append("\n");
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            sb.Append("  Registrace: ").Append(Registrace).Append("\n");
            // List.ToString returns the list's type name, so this line and the other list lines
            // show no entries; ToJson shows them.
            sb.Append("  ZpusobJednani: ").Append(ZpusobJednani).Append("\n");
            sb.Append("  AdresySubjektu: ").Append(AdresySubjektu).Append("\n");
            sb.Append("  ZdrojId: ").Append(ZdrojId).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            // StatutarniOrgan appears through its own ToString output, or as an empty value when
            // it is null.
            sb.Append("  StatutarniOrgan: ").Append(StatutarniOrgan).Append("\n");
            sb.Append("  Likvidatori: ").Append(Likvidatori).Append("\n");
            sb.Append("  KonkurzniSpravci: ").Append(KonkurzniSpravci).Append("\n");
            sb.Append("  Opatrovnici: ").Append(Opatrovnici).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented Newtonsoft.Json output shaped by the DataMember names and the date
            // converter attributes; nested objects and list entries follow their own contracts.
            // Being virtual, it can be replaced by a derived type.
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
                // Each rule is its own if block, so a single value can fail several rules and
                // yield several results. Results are created only as the caller enumerates, in
                // field order, and a null property is skipped. With the next check, Ico must be
                // exactly 8 characters long.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Ico (string) minLength
            if(this.Ico != null && this.Ico.Length < 8)
            {
                // Example: "123" yields this result and, from the pattern check below, a second
                // result for the same property.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // Anchored pattern of exactly eight digits. "12345A78" has the right length and fails
            // only here, and .NET \d accepts any Unicode decimal digit.
            if (this.Ico != null && false == regexIco.Match(this.Ico).Success)
            {
                // The Regex's ToString returns its pattern text, which is what appears in the
                // message.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno (string) maxLength
            if(this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                // ObchodniJmeno accepts any characters from 1 to 2000 in length.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if(this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                // Reached only by the empty string, because Length < 1 means a length of 0.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma (string) maxLength
            if(this.PravniForma != null && this.PravniForma.Length > 3)
            {
                // PravniForma must be exactly 3 characters long by this and the next check, and
                // must also be three digits by the pattern below.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) minLength
            if(this.PravniForma != null && this.PravniForma.Length < 3)
            {
                // Example: "1" yields this result and the pattern result, two entries for
                // PravniForma.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            // Because .NET $ also matches before a trailing newline, "123\n" passes this pattern
            // and is caught only by the max-length check above.
            if (this.PravniForma != null && false == regexPravniForma.Match(this.PravniForma).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad (string) maxLength
            if(this.FinancniUrad != null && this.FinancniUrad.Length > 3)
            {
                // FinancniUrad follows the same exactly-three-digit rule as PravniForma. "1234"
                // yields a max-length result and a pattern result.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) minLength
            if(this.FinancniUrad != null && this.FinancniUrad.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            // A 3-character non-digit value such as "x1y" passes both length checks and is
            // rejected only here.
            if (this.FinancniUrad != null && false == regexFinancniUrad.Match(this.FinancniUrad).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // TypSubjektu (string) maxLength
            if(this.TypSubjektu != null && this.TypSubjektu.Length > 64)
            {
                // TypSubjektu here is free text of 1 to 64 characters with no pattern.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypSubjektu, length must be less than 64.", new [] { "TypSubjektu" });
            }

            // TypSubjektu (string) minLength
            if(this.TypSubjektu != null && this.TypSubjektu.Length < 1)
            {
                // Only an empty TypSubjektu reaches this branch.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypSubjektu, length must be greater than 1.", new [] { "TypSubjektu" });
            }

            // Stat (string) maxLength
            if(this.Stat != null && this.Stat.Length > 3)
            {
                // Stat must be exactly three characters by this and the next check. "CZ" yields
                // the min-length result and "ABCD" yields this one.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Stat, length must be less than 3.", new [] { "Stat" });
            }

            // Stat (string) minLength
            if(this.Stat != null && this.Stat.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Stat, length must be greater than 3.", new [] { "Stat" });
            }

            // ZdrojId (string) maxLength
            if(this.ZdrojId != null && this.ZdrojId.Length > 100)
            {
                // ZdrojId has no minimum length rule, so only values longer than 100 characters
                // fail.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ZdrojId, length must be less than 100.", new [] { "ZdrojId" });
            }

            // Ends the sequence. A record whose checked strings all pass, or are all null, yields
            // nothing.
            yield break;
        }
    }
}
