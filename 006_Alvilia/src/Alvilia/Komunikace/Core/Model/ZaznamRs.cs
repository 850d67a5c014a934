/*
 * Holds one subject record from the RS register as a mutable data object. It shares with
 * ZaznamRpsh the identity, address, legal-form and date fields, and adds Redizo, a shortened name,
 * a KontaktyRs object and lists of schools, engaged subjects and engaged persons. The constructor
 * assigns each optional argument to its property, Newtonsoft.Json maps the properties by
 * DataMember name with OpenAPIDateConverter on the dates, and ToString and ToJson render the
 * record as text or indented JSON. Validation checks only the lengths of certain string fields,
 * plus digit patterns for Ico, PravniForma and FinancniUrad, and skips null fields.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Subjekt byl nalezen v registru subjektů RS
    /// </summary>
    [DataContract(Name = "ZaznamRs")]
    public class ZaznamRs : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZaznamRs" /> class.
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
        /// <param name="redizo">redizo.</param>
        /// <param name="obchodniJmenoZkracene">obchodniJmenoZkracene.</param>
        /// <param name="kontakty">kontakty.</param>
        /// <param name="primarniZaznam">primarniZaznam.</param>
        /// <param name="skolyAZarizeni">skolyAZarizeni.</param>
        /// <param name="typSubjektu">typSubjektu.</param>
        /// <param name="angazovanySubjekt">angazovanySubjekt.</param>
        /// <param name="angazovanaOsoba">angazovanaOsoba.</param>
        public ZaznamRs(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), string redizo = default(string), string obchodniJmenoZkracene = default(string), KontaktyRs kontakty = default(KontaktyRs), bool primarniZaznam = default(bool), List<SkolaZarizeni> skolyAZarizeni = default(List<SkolaZarizeni>), string typSubjektu = default(string), List<AngazovanySubjektRs> angazovanySubjekt = default(List<AngazovanySubjektRs>), List<AngazovanaOsobaRs> angazovanaOsoba = default(List<AngazovanaOsobaRs>))
        {
            // All parameters are optional: omitted strings, Sidlo, Kontakty and the lists stay
            // null, PrimarniZaznam stays false, and each date becomes DateTime.MinValue. No value
            // is checked here, so a ten-character Redizo is stored as given and is reported only
            // when Validate is enumerated.
            this.Ico = ico;
            this.ObchodniJmeno = obchodniJmeno;
            this.Sidlo = sidlo;
            this.PravniForma = pravniForma;
            this.FinancniUrad = financniUrad;
            // The dates are non-nullable, so an unknown date is represented by DateTime.MinValue.
            // EmitDefaultValue = true asks the serialiser to write that value rather than drop the
            // member.
            this.DatumVzniku = datumVzniku;
            this.DatumZaniku = datumZaniku;
            this.DatumAktualizace = datumAktualizace;
            this.Dic = dic;
            this.Redizo = redizo;
            this.ObchodniJmenoZkracene = obchodniJmenoZkracene;
            // Kontakty and the three lists are stored as the references passed in, so the caller
            // and this record share them. Validate does not descend into these nested objects.
            this.Kontakty = kontakty;
            this.PrimarniZaznam = primarniZaznam;
            this.SkolyAZarizeni = skolyAZarizeni;
            this.TypSubjektu = typSubjektu;
            this.AngazovanySubjekt = angazovanySubjekt;
            this.AngazovanaOsoba = angazovanaOsoba;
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
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVzniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumZaniku
        /// </summary>
        [DataMember(Name = "datumZaniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZaniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumAktualizace
        /// </summary>
        [DataMember(Name = "datumAktualizace", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumAktualizace { get; set; }

        /// <summary>
        /// Gets or Sets Dic
        /// </summary>
        [DataMember(Name = "dic", EmitDefaultValue = true)]
        public string Dic { get; set; }

        /// <summary>
        /// Gets or Sets Redizo
        /// </summary>
        [DataMember(Name = "redizo", EmitDefaultValue = true)]
        public string Redizo { get; set; }

        /// <summary>
        /// Gets or Sets ObchodniJmenoZkracene
        /// </summary>
        [DataMember(Name = "obchodniJmenoZkracene", EmitDefaultValue = true)]
        public string ObchodniJmenoZkracene { get; set; }

        /// <summary>
        /// Gets or Sets Kontakty
        /// </summary>
        [DataMember(Name = "kontakty", EmitDefaultValue = true)]
        public KontaktyRs Kontakty { get; set; }

        /// <summary>
        /// Gets or Sets PrimarniZaznam
        /// </summary>
        [DataMember(Name = "primarniZaznam", EmitDefaultValue = true)]
        public bool PrimarniZaznam { get; set; }

        /// <summary>
        /// Gets or Sets SkolyAZarizeni
        /// </summary>
        [DataMember(Name = "skolyAZarizeni", EmitDefaultValue = true)]
        public List<SkolaZarizeni> SkolyAZarizeni { get; set; }

        /// <summary>
        /// Gets or Sets TypSubjektu
        /// </summary>
        [DataMember(Name = "typSubjektu", EmitDefaultValue = true)]
        public string TypSubjektu { get; set; }

        /// <summary>
        /// Gets or Sets AngazovanySubjekt
        /// </summary>
        [DataMember(Name = "angazovanySubjekt", EmitDefaultValue = true)]
        public List<AngazovanySubjektRs> AngazovanySubjekt { get; set; }

        /// <summary>
        /// Gets or Sets AngazovanaOsoba
        /// </summary>
        [DataMember(Name = "angazovanaOsoba", EmitDefaultValue = true)]
        public List<AngazovanaOsobaRs> AngazovanaOsoba { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Produces a fixed text dump with one line per property in declaration order, each
            // ending in a bare \n, wrapped in a "class ZaznamRs {" header and a closing brace.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamRs {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            // Sidlo here, and Kontakty below, print through their own ToString.
            // StringBuilder.Append(object) writes nothing for null, so an absent object leaves
            // only the label.
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            // Dates are formatted with the current culture, so output varies with regional
            // settings, and an unset date prints as DateTime.MinValue.
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            sb.Append("  Redizo: ").Append(Redizo).Append("\n");
            sb.Append("  ObchodniJmenoZkracene: ").Append(ObchodniJmenoZkracene).Append("\n");
            sb.Append("  Kontakty: ").Append(Kontakty).Append("\n");
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            // List<T> does not override ToString, so SkolyAZarizeni and the two other list lines
            // show the list's type name instead of its items. ToJson shows the items.
            sb.Append("  SkolyAZarizeni: ").Append(SkolyAZarizeni).Append("\n");
            sb.Append("  TypSubjektu: ").Append(TypSubjektu).Append("\n");
            sb.Append("  AngazovanySubjekt: ").Append(AngazovanySubjekt).Append("\n");
            sb.Append("  AngazovanaOsoba: ").Append(AngazovanaOsoba).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serialises through Newtonsoft.Json with Indented formatting, so JSON names come from
            // the DataMember attributes and the dates go through OpenAPIDateConverter. It is
            // virtual so a derived type can override it.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // As an explicit interface implementation, this is reached only through an
            // IValidatableObject reference, for example by DataAnnotations' Validator. The
            // yield-based body runs lazily on enumeration and reads the properties as they are
            // then. Each check is guarded by a null test, so null fields never produce a result,
            // and all failing checks are reported rather than only the first.
            if (this.Ico != null && this.Ico.Length > 8)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // The two length checks and the pattern overlap. "1234567" yields this result and the
            // pattern result, "123456789" yields the upper-bound result and the pattern result,
            // and "12345678" yields none.
            if (this.Ico != null && this.Ico.Length < 8)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // A fresh Regex is built on each enumeration, and its ToString supplies the pattern
            // text in the message. \d accepts any Unicode decimal digit unless
            // RegexOptions.ECMAScript is set. $ also matches before a final newline, so a trailing
            // \n passes the pattern but fails the length check.
            if (this.Ico != null && !regexIco.Match(this.Ico).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno must be 1 to 2000 UTF-16 code units long. 2001 yields this result, and
            // an empty string yields the lower-bound result that follows.
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma must be exactly three digits. A wrong length yields a length result and
            // the pattern result, while "1a2" yields only the pattern result.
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
            if (this.PravniForma != null && !regexPravniForma.Match(this.PravniForma).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad uses the same three-digit rule with a separate Regex, so "0001" yields
            // both the upper-bound result and the pattern result.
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
            if (this.FinancniUrad != null && !regexFinancniUrad.Match(this.FinancniUrad).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // Redizo is limited to 1 to 9 characters with no pattern, so letters pass. An empty
            // string yields the lower-bound result, and 10 characters yield this one.
            if (this.Redizo != null && this.Redizo.Length > 9)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Redizo, length must be less than 9.", new [] { "Redizo" });
            }

            if (this.Redizo != null && this.Redizo.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Redizo, length must be greater than 1.", new [] { "Redizo" });
            }

            // ObchodniJmenoZkracene must be 1 to 40 characters, so 41 yields this result and an
            // empty string the one below.
            if (this.ObchodniJmenoZkracene != null && this.ObchodniJmenoZkracene.Length > 40)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmenoZkracene, length must be less than 40.", new [] { "ObchodniJmenoZkracene" });
            }

            if (this.ObchodniJmenoZkracene != null && this.ObchodniJmenoZkracene.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmenoZkracene, length must be greater than 1.", new [] { "ObchodniJmenoZkracene" });
            }

            // TypSubjektu here is free text of 1 to 64 characters, not a single digit, so "12" or
            // a word passes and only an empty or over-long value is reported.
            if (this.TypSubjektu != null && this.TypSubjektu.Length > 64)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypSubjektu, length must be less than 64.", new [] { "TypSubjektu" });
            }

            if (this.TypSubjektu != null && this.TypSubjektu.Length < 1)
            {
                // Dic, Sidlo, Kontakty, the dates, PrimarniZaznam and the lists are not examined
                // by this method.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypSubjektu, length must be greater than 1.", new [] { "TypSubjektu" });
            }
        }
    }
}
