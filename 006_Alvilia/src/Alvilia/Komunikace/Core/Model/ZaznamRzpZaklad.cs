/*
 * Holds one ZaznamRzpZaklad data-contract record and turns it into a text dump, JSON or a list of
 * validation results. The constructor copies its twenty optional arguments straight into public
 * auto-properties, which callers and serializers can also set afterwards. Each property carries a
 * DataMember name, and Newtonsoft.Json uses these names when ToJson serializes the object. The
 * DateTime properties go through OpenAPIDateConverter. Validate is a lazy iterator that checks
 * only the string properties Ico, ObchodniJmeno, PravniForma, FinancniUrad, TypSubjektu,
 * ZivnostenskyUrad, OrganizacniSlozka and KodStatu against length and digit-pattern rules, and it
 * skips any of them that are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections;

using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;
namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// ZaznamRejstriku
    /// </summary>
    [DataContract(Name = "ZaznamRzpZaklad")]
    public class ZaznamRzpZaklad : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZaznamRzpZaklad" /> class.
        /// </summary>
        /// <param name="ico">ICO.</param>
        /// <param name="obchodniJmeno">OBCHODNI_JMENO.</param>
        /// <param name="sidlo">sidlo.</param>
        /// <param name="pravniForma">PRAVNI_FORMA.</param>
        /// <param name="financniUrad">FINANCNI_URAD.</param>
        /// <param name="datumVzniku">DatumVzniku.</param>
        /// <param name="datumZaniku">DatumZaniku.</param>
        /// <param name="datumAktualizace">DatumAktualizace.</param>
        /// <param name="dic">DIC.</param>
        /// <param name="insolvencniRizeni">insolvencniRizeni.</param>
        /// <param name="datumDoruceniVypisu">Datum doručení výpisu do jiných registrů (ISIN).</param>
        /// <param name="adresySubjektu">adresySubjektu.</param>
        /// <param name="typSubjektu">typSubjektu.</param>
        /// <param name="zivnostenskyUrad">zivnostenskyUrad.</param>
        /// <param name="organizacniSlozka">organizacniSlozka.</param>
        /// <param name="zivnostiStav">zivnostiStav.</param>
        /// <param name="datumZapisuVr">Datum zápisu do VR (ISIN2).</param>
        /// <param name="provozovnyStav">provozovnyStav.</param>
        /// <param name="primarniZaznam">PrimarniZaznam.</param>
        /// <param name="kodStatu">KodStatu.</param>
        public ZaznamRzpZaklad(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), InsolvencniRizeni insolvencniRizeni = default(InsolvencniRizeni), DateTime datumDoruceniVypisu = default(DateTime), List<EkonomickySubjektRzpAdresa> adresySubjektu = default(List<EkonomickySubjektRzpAdresa>), string typSubjektu = default(string), string zivnostenskyUrad = default(string), string organizacniSlozka = default(string), ZivnostiRzpStav zivnostiStav = default(ZivnostiRzpStav), DateTime datumZapisuVr = default(DateTime), ProvozovnyRzpStav provozovnyStav = default(ProvozovnyRzpStav), bool primarniZaznam = default(bool), string kodStatu = default(string)) {
            // No argument is checked here, so a value such as a seven-character Ico is accepted
            // and is only reported later, when Validate is enumerated; omitted reference arguments
            // stay null.
            this.Ico = ico;
            this.ObchodniJmeno = obchodniJmeno;
            this.Sidlo = sidlo;
            this.PravniForma = pravniForma;
            this.FinancniUrad = financniUrad;
            // An omitted date argument becomes default(DateTime), which is DateTime.MinValue
            // (0001-01-01 00:00:00). Because EmitDefaultValue is true, that value is still written
            // out when serialized rather than left out.
            this.DatumVzniku = datumVzniku;
            this.DatumZaniku = datumZaniku;
            this.DatumAktualizace = datumAktualizace;
            this.Dic = dic;
            // Nested objects such as InsolvencniRizeni, Sidlo, ZivnostiStav and ProvozovnyStav are
            // stored as given and are not validated by this class's Validate.
            this.InsolvencniRizeni = insolvencniRizeni;
            this.DatumDoruceniVypisu = datumDoruceniVypisu;
            // The list reference is stored as given, so the caller and this object share one List
            // instance, and items added through either are visible to both.
            this.AdresySubjektu = adresySubjektu;
            this.TypSubjektu = typSubjektu;
            this.ZivnostenskyUrad = zivnostenskyUrad;
            this.OrganizacniSlozka = organizacniSlozka;
            this.ZivnostiStav = zivnostiStav;
            this.DatumZapisuVr = datumZapisuVr;
            this.ProvozovnyStav = provozovnyStav;
            // bool defaults to false, so a record built without this argument has PrimarniZaznam
            // false, which cannot be told apart from an explicit false.
            this.PrimarniZaznam = primarniZaznam;
            this.KodStatu = kodStatu;
        }

        /// <summary>
        /// ICO
        /// </summary>
        /// <value>ICO</value>
        [DataMember(Name = "ico", EmitDefaultValue = true)]
        public string Ico { get; set; }

        /// <summary>
        /// OBCHODNI_JMENO
        /// </summary>
        /// <value>OBCHODNI_JMENO</value>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name = "sidlo", EmitDefaultValue = true)]
        public Adresa Sidlo { get; set; }

        /// <summary>
        /// PRAVNI_FORMA
        /// </summary>
        /// <value>PRAVNI_FORMA</value>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// FINANCNI_URAD
        /// </summary>
        /// <value>FINANCNI_URAD</value>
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
        /// DIC
        /// </summary>
        /// <value>DIC</value>
        [DataMember(Name = "dic", EmitDefaultValue = true)]
        public string Dic { get; set; }

        /// <summary>
        /// Gets or Sets InsolvencniRizeni
        /// </summary>
        [DataMember(Name = "insolvencniRizeni", EmitDefaultValue = true)]
        public InsolvencniRizeni InsolvencniRizeni { get; set; }

        /// <summary>
        /// Datum doručení výpisu do jiných registrů (ISIN)
        /// </summary>
        /// <value>Datum doručení výpisu do jiných registrů (ISIN)</value>
        [DataMember(Name = "datumDoruceniVypisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumDoruceniVypisu { get; set; }

        /// <summary>
        /// Gets or Sets AdresySubjektu
        /// </summary>
        [DataMember(Name = "adresySubjektu", EmitDefaultValue = true)]
        public List<EkonomickySubjektRzpAdresa> AdresySubjektu { get; set; }

        /// <summary>
        /// Gets or Sets TypSubjektu
        /// </summary>
        [DataMember(Name = "typSubjektu", EmitDefaultValue = true)]
        public string TypSubjektu { get; set; }

        /// <summary>
        /// Gets or Sets ZivnostenskyUrad
        /// </summary>
        [DataMember(Name = "zivnostenskyUrad", EmitDefaultValue = true)]
        public string ZivnostenskyUrad { get; set; }

        /// <summary>
        /// Gets or Sets OrganizacniSlozka
        /// </summary>
        [DataMember(Name = "organizacniSlozka", EmitDefaultValue = true)]
        public string OrganizacniSlozka { get; set; }

        /// <summary>
        /// Gets or Sets ZivnostiStav
        /// </summary>
        [DataMember(Name = "zivnostiStav", EmitDefaultValue = true)]
        public ZivnostiRzpStav ZivnostiStav { get; set; }

        /// <summary>
        /// Datum zápisu do VR (ISIN2)
        /// </summary>
        /// <value>Datum zápisu do VR (ISIN2)</value>
        [DataMember(Name = "datumZapisuVr", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZapisuVr { get; set; }

        /// <summary>
        /// Gets or Sets ProvozovnyStav
        /// </summary>
        [DataMember(Name = "provozovnyStav", EmitDefaultValue = true)]
        public ProvozovnyRzpStav ProvozovnyStav { get; set; }

        /// <summary>
        /// Gets or Sets PrimarniZaznam
        /// </summary>
        [DataMember(Name = "primarniZaznam", EmitDefaultValue = true)]
        public bool PrimarniZaznam { get; set; }

        /// <summary>
        /// Gets or Sets KodStatu
        /// </summary>
        [DataMember(Name = "kodStatu", EmitDefaultValue = true)]
        public string KodStatu { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // Builds a multi-line debug dump with one "  Name: value" line per property, in the
            // same order as the constructor parameters, wrapped in "class ZaznamRzpZaklad {" and
            // "}".
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamRzpZaklad {\n");
            sb.Append("  Ico: ").Append(this.Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(this.ObchodniJmeno).Append("\n");
            // StringBuilder.Append(object) calls the nested object's own ToString and appends
            // nothing for null, so a missing Sidlo shows as "  Sidlo: " with an empty value.
            sb.Append("  Sidlo: ").Append(this.Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(this.PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(this.FinancniUrad).Append("\n");
            // A DateTime is appended in the current culture's default format, so the same value
            // can print differently under different culture settings; an unset date prints as
            // DateTime.MinValue.
            sb.Append("  DatumVzniku: ").Append(this.DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(this.DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(this.DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(this.Dic).Append("\n");
            sb.Append("  InsolvencniRizeni: ").Append(this.InsolvencniRizeni).Append("\n");
            sb.Append("  DatumDoruceniVypisu: ").Append(this.DatumDoruceniVypisu).Append("\n");
            // List<T> does not override ToString, so this line shows the list's type name, not the
            // addresses it holds.
            sb.Append("  AdresySubjektu: ").Append(this.AdresySubjektu).Append("\n");
            sb.Append("  TypSubjektu: ").Append(this.TypSubjektu).Append("\n");
            sb.Append("  ZivnostenskyUrad: ").Append(this.ZivnostenskyUrad).Append("\n");
            sb.Append("  OrganizacniSlozka: ").Append(this.OrganizacniSlozka).Append("\n");
            sb.Append("  ZivnostiStav: ").Append(this.ZivnostiStav).Append("\n");
            sb.Append("  DatumZapisuVr: ").Append(this.DatumZapisuVr).Append("\n");
            sb.Append("  ProvozovnyStav: ").Append(this.ProvozovnyStav).Append("\n");
            // A bool prints as "True" or "False".
            sb.Append("  PrimarniZaznam: ").Append(this.PrimarniZaznam).Append("\n");
            sb.Append("  KodStatu: ").Append(this.KodStatu).Append("\n");
            sb.Append("}\n");
            // The text always ends with "}\n", so the result finishes with a newline.
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Serializes with indentation and otherwise default Newtonsoft.Json settings. Property
            // names come from the DataMember attributes, for example "ico" and "obchodniJmeno",
            // and null properties are written as null. Because the method is virtual, a derived
            // class can replace the JSON output.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Ico (string) maxLength
            if (this.Ico != null && this.Ico.Length > 8) {
                // Because of yield return, no check runs until a caller enumerates the result, and
                // the checks then run in the order written; a caller that stops after the first
                // result never reaches the rest. Together with the minLength check below, a length
                // of exactly 8 passes both checks.
                yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }
            // Ico (string) minLength
            if (this.Ico != null && this.Ico.Length < 8) {
                // Each check is independent, so one bad value can yield several results. "1234567"
                // (length 7) yields this result and then the pattern result below, while
                // "123456789" yields the maxLength result and the pattern result.
                yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }
            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // The pattern requires exactly eight digits, so "1234567a" passes both length checks
            // but fails here, yielding a single result. A new Regex is created each time
            // enumeration reaches this line.
            if (this.Ico != null && !regexIco.Match(this.Ico).Success) {
                // Concatenating a Regex calls its ToString, which returns the pattern text, so the
                // message ends with ^\d{8}$.
                yield return new ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno (string) maxLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000) {
                // ObchodniJmeno must be 1 to 2000 characters long, with 2000 itself passing; it
                // has no pattern check.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1) {
                // Only an empty string fails this check. A null ObchodniJmeno skips both length
                // checks and produces no result.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma (string) maxLength
            if (this.PravniForma != null && this.PravniForma.Length > 3) {
                // PravniForma, FinancniUrad and KodStatu follow the same pairing as Ico but with
                // length 3, so each pair of checks accepts only a length of exactly 3.
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }
            // PravniForma (string) minLength
            if (this.PravniForma != null && this.PravniForma.Length < 3) {
                yield return new ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }
            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            // With the pattern, PravniForma must be three digits. "12" yields both the minLength
            // result and the pattern result, while "12a" yields only the pattern result.
            if (this.PravniForma != null && !regexPravniForma.Match(this.PravniForma).Success) {
                yield return new ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad (string) maxLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length > 3) {
                // FinancniUrad has the same shape as PravniForma and is accepted only as exactly
                // three digits; for example, "1234" yields the maxLength result and the pattern
                // result.
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }
            // FinancniUrad (string) minLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length < 3) {
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }
            // FinancniUrad (string) pattern
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (this.FinancniUrad != null && !regexFinancniUrad.Match(this.FinancniUrad).Success) {
                yield return new ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // TypSubjektu (string) maxLength
            if (this.TypSubjektu != null && this.TypSubjektu.Length > 64) {
                // TypSubjektu has no pattern, so any text from 1 to 64 characters passes, 64
                // included.
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be less than 64.", new [] { "TypSubjektu" });
            }

            // TypSubjektu (string) minLength
            if (this.TypSubjektu != null && this.TypSubjektu.Length < 1) {
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be greater than 1.", new [] { "TypSubjektu" });
            }

            // ZivnostenskyUrad (string) pattern
            Regex regexZivnostenskyUrad = new Regex(@"^\d{6}$", RegexOptions.CultureInvariant);
            // ZivnostenskyUrad has no separate length checks; the pattern alone requires exactly
            // six digits. An empty string or "12345" yields one result here, while null is
            // skipped.
            if (this.ZivnostenskyUrad != null && !regexZivnostenskyUrad.Match(this.ZivnostenskyUrad).Success) {
                yield return new ValidationResult("Invalid value for ZivnostenskyUrad, must match a pattern of " + regexZivnostenskyUrad, new [] { "ZivnostenskyUrad" });
            }

            // OrganizacniSlozka (string) maxLength
            if (this.OrganizacniSlozka != null && this.OrganizacniSlozka.Length > 2000) {
                // OrganizacniSlozka has the same 1 to 2000 range as ObchodniJmeno and no pattern.
                yield return new ValidationResult("Invalid value for OrganizacniSlozka, length must be less than 2000.", new [] { "OrganizacniSlozka" });
            }

            // OrganizacniSlozka (string) minLength
            if (this.OrganizacniSlozka != null && this.OrganizacniSlozka.Length < 1) {
                yield return new ValidationResult("Invalid value for OrganizacniSlozka, length must be greater than 1.", new [] { "OrganizacniSlozka" });
            }

            // KodStatu (string) maxLength
            if (this.KodStatu != null && this.KodStatu.Length > 3) {
                // KodStatu gets only the length pair and no pattern, so any three characters pass,
                // letters included.
                yield return new ValidationResult("Invalid value for KodStatu, length must be less than 3.", new [] { "KodStatu" });
            }
            // KodStatu (string) minLength
            if (this.KodStatu != null && this.KodStatu.Length < 3) {
                // A two-character KodStatu yields only this result, because no pattern check
                // follows for this property.
                yield return new ValidationResult("Invalid value for KodStatu, length must be greater than 3.", new [] { "KodStatu" });
            }

            // Ends the iterator. Dic and the date, bool and nested-object properties are never
            // checked here, so an object whose strings are all null yields no results at all.
            yield break;
        }
    }
}
