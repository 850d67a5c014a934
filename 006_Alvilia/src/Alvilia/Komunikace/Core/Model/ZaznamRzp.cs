/*
 * Carries one record with identifying strings, dates, nested objects and several lists, all
 * exposed as settable properties filled by an all-optional constructor. ToString gives a readable
 * line-per-property dump, and ToJson gives indented JSON keyed by the DataMember names. Validation
 * runs separately through IValidatableObject: it lazily yields one ValidationResult per failed
 * length or digit-pattern rule on some string properties and never throws. No rule runs on
 * construction or assignment, so callers must enumerate Validate themselves to learn whether the
 * record meets these rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Alvilia.Komunikace.Core.Client;
using Newtonsoft.Json.Linq;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Because of DataContract, serializers that honour it, Newtonsoft.Json among them, read and
    /// write only DataMember properties under their Name values. EmitDefaultValue is true on every
    /// member, so null, false and default dates still appear in the output.
    /// </summary>
    [DataContract(Name = "ZaznamRzp")]
    public class ZaznamRzp : IValidatableObject
    {
        /// <summary>
        /// All 24 parameters are optional, so any subset can be given. Many share a type: most are
        /// strings and five are DateTime. Swapping two positional arguments still compiles and
        /// silently stores values in the wrong properties, and named arguments avoid that. Lists
        /// and nested objects are stored by reference, not copied.
        /// </summary>
        public ZaznamRzp(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), InsolvencniRizeni insolvencniRizeni = default(InsolvencniRizeni), DateTime datumDoruceniVypisu = default(DateTime), List<EkonomickySubjektRzpAdresa> adresySubjektu = default(List<EkonomickySubjektRzpAdresa>), string typSubjektu = default(string), string zivnostenskyUrad = default(string), string organizacniSlozka = default(string), ZivnostiRzpStav zivnostiStav = default(ZivnostiRzpStav), DateTime datumZapisuVr = default(DateTime), ProvozovnyRzpStav provozovnyStav = default(ProvozovnyRzpStav), bool primarniZaznam = default(bool), string kodStatu = default(string), List<AngazovanySubjektRzp> souvisejiciSubjekty = default(List<AngazovanySubjektRzp>), AngazovanaOsobaRzp osobaPodnikatel = default(AngazovanaOsobaRzp), List<AngazovanaOsobaRzp> angazovaneOsoby = default(List<AngazovanaOsobaRzp>), List<Zivnost> zivnosti = default(List<Zivnost>))
        {
            // Each value is assigned straight through its setter with no null check or validation.
            // An omitted DateTime stays DateTime.MinValue, and an omitted list stays null rather
            // than empty.
            this.Ico = ico;
            this.ObchodniJmeno = obchodniJmeno;
            this.Sidlo = sidlo;
            this.PravniForma = pravniForma;
            this.FinancniUrad = financniUrad;
            this.DatumVzniku = datumVzniku;
            this.DatumZaniku = datumZaniku;
            this.DatumAktualizace = datumAktualizace;
            this.Dic = dic;
            this.InsolvencniRizeni = insolvencniRizeni;
            this.DatumDoruceniVypisu = datumDoruceniVypisu;
            this.AdresySubjektu = adresySubjektu;
            this.TypSubjektu = typSubjektu;
            this.ZivnostenskyUrad = zivnostenskyUrad;
            this.OrganizacniSlozka = organizacniSlozka;
            this.ZivnostiStav = zivnostiStav;
            this.DatumZapisuVr = datumZapisuVr;
            this.ProvozovnyStav = provozovnyStav;
            this.PrimarniZaznam = primarniZaznam;
            this.KodStatu = kodStatu;
            this.SouvisejiciSubjekty = souvisejiciSubjekty;
            this.OsobaPodnikatel = osobaPodnikatel;
            this.AngazovaneOsoby = angazovaneOsoby;
            this.Zivnosti = zivnosti;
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
        /// Gets or Sets InsolvencniRizeni
        /// </summary>
        [DataMember(Name = "insolvencniRizeni", EmitDefaultValue = true)]
        public InsolvencniRizeni InsolvencniRizeni { get; set; }

        /// <summary>
        /// Gets or Sets DatumDoruceniVypisu
        /// </summary>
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
        /// Gets or Sets DatumZapisuVr
        /// </summary>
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
        /// Gets or Sets SouvisejiciSubjekty
        /// </summary>
        [DataMember(Name = "souvisejiciSubjekty", EmitDefaultValue = true)]
        public List<AngazovanySubjektRzp> SouvisejiciSubjekty { get; set; }

        /// <summary>
        /// Gets or Sets OsobaPodnikatel
        /// </summary>
        [DataMember(Name = "osobaPodnikatel", EmitDefaultValue = true)]
        public AngazovanaOsobaRzp OsobaPodnikatel { get; set; }

        /// <summary>
        /// Gets or Sets AngazovaneOsoby
        /// </summary>
        [DataMember(Name = "angazovaneOsoby", EmitDefaultValue = true)]
        public List<AngazovanaOsobaRzp> AngazovaneOsoby { get; set; }

        /// <summary>
        /// Gets or Sets Zivnosti
        /// </summary>
        [DataMember(Name = "zivnosti", EmitDefaultValue = true)]
        public List<Zivnost> Zivnosti { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Properties are written one per line in declaration order, each indented two spaces.
            // Append(object) uses the value's own ToString and writes nothing for null, so a
            // missing value leaves just the label.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZaznamRzp {\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            // All five DateTime properties print through the culture-dependent DateTime.ToString,
            // so the text varies with the thread culture; an unset date shows DateTime.MinValue.
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  Dic: ").Append(Dic).Append("\n");
            // InsolvencniRizeni, ZivnostiStav, ProvozovnyStav and OsobaPodnikatel print whatever
            // their own ToString returns.
            sb.Append("  InsolvencniRizeni: ").Append(InsolvencniRizeni).Append("\n");
            sb.Append("  DatumDoruceniVypisu: ").Append(DatumDoruceniVypisu).Append("\n");
            // AdresySubjektu, SouvisejiciSubjekty, AngazovaneOsoby and Zivnosti are lists, and
            // appending a List writes its type name rather than its entries; ToJson shows the
            // entries.
            sb.Append("  AdresySubjektu: ").Append(AdresySubjektu).Append("\n");
            sb.Append("  TypSubjektu: ").Append(TypSubjektu).Append("\n");
            sb.Append("  ZivnostenskyUrad: ").Append(ZivnostenskyUrad).Append("\n");
            sb.Append("  OrganizacniSlozka: ").Append(OrganizacniSlozka).Append("\n");
            sb.Append("  ZivnostiStav: ").Append(ZivnostiStav).Append("\n");
            sb.Append("  DatumZapisuVr: ").Append(DatumZapisuVr).Append("\n");
            sb.Append("  ProvozovnyStav: ").Append(ProvozovnyStav).Append("\n");
            // A bool appends as True or False.
            sb.Append("  PrimarniZaznam: ").Append(PrimarniZaznam).Append("\n");
            sb.Append("  KodStatu: ").Append(KodStatu).Append("\n");
            sb.Append("  SouvisejiciSubjekty: ").Append(SouvisejiciSubjekty).Append("\n");
            sb.Append("  OsobaPodnikatel: ").Append(OsobaPodnikatel).Append("\n");
            sb.Append("  AngazovaneOsoby: ").Append(AngazovaneOsoby).Append("\n");
            sb.Append("  Zivnosti: ").Append(Zivnosti).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Newtonsoft.Json follows the DataMember names here and applies the
            // OpenAPIDateConverter named on each of the five date properties. Nested objects and
            // lists are written out in full, unlike in ToString. The method is virtual, so
            // subclasses may replace it.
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
            if (this.Ico != null && this.Ico.Length > 8)
            {
                // Validate is a lazy iterator: checks run only as the caller enumerates, and every
                // failed rule yields its own result naming the property. A null Ico skips all
                // three Ico rules. "123456789" yields this result and the pattern result, two in
                // all.
                yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
            }

            // Ico (string) minLength
            if (this.Ico != null && this.Ico.Length < 8)
            {
                // Only exactly 8 characters clears both length rules. "1234567" yields this result
                // and the pattern result.
                yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
            }

            // Ico (string) pattern
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            // The pattern demands exactly eight \d characters, so "1234567a" passes both length
            // rules and fails only here. In .NET, \d matches any Unicode decimal digit. A new
            // Regex object is built on each enumeration.
            if (this.Ico != null && !regexIco.Match(this.Ico).Success)
            {
                // Concatenating the Regex appends its ToString, the pattern text ^\d{8}$.
                yield return new ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }

            // ObchodniJmeno (string) maxLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                // ObchodniJmeno must be 1 to 2000 characters inclusive and has no content rule;
                // 2001 characters yields this single result.
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            // ObchodniJmeno (string) minLength
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // PravniForma (string) maxLength
            if (this.PravniForma != null && this.PravniForma.Length > 3)
            {
                // PravniForma must be exactly three digits. "1234" fails here and at the pattern,
                // giving two results; "12a" fails only the pattern.
                yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) minLength
            if (this.PravniForma != null && this.PravniForma.Length < 3)
            {
                yield return new ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (this.PravniForma != null && !regexPravniForma.Match(this.PravniForma).Success)
            {
                yield return new ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // FinancniUrad (string) maxLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length > 3)
            {
                // FinancniUrad is held to the same exact-three-digit rules as PravniForma, with
                // one result per failed rule.
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) minLength
            if (this.FinancniUrad != null && this.FinancniUrad.Length < 3)
            {
                yield return new ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
            }

            // FinancniUrad (string) pattern
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            // "$" also matches before a final newline, so for "123\n" the pattern alone would
            // succeed; the length rule above catches its length of 4.
            if (this.FinancniUrad != null && !regexFinancniUrad.Match(this.FinancniUrad).Success)
            {
                yield return new ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }

            // TypSubjektu (string) maxLength
            if (this.TypSubjektu != null && this.TypSubjektu.Length > 64)
            {
                // TypSubjektu accepts 1 to 64 characters with no content rule; 65 characters
                // yields this result.
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be less than 64.", new [] { "TypSubjektu" });
            }

            // TypSubjektu (string) minLength
            if (this.TypSubjektu != null && this.TypSubjektu.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypSubjektu, length must be greater than 1.", new [] { "TypSubjektu" });
            }

            // ZivnostenskyUrad (string) pattern
            Regex regexZivnostenskyUrad = new Regex(@"^\d{6}$", RegexOptions.CultureInvariant);
            // ZivnostenskyUrad has only this pattern rule and no separate length rules: it must be
            // exactly six \d characters. Both "12345" and "1234567" yield just this one result,
            // and null passes.
            if (this.ZivnostenskyUrad != null && !regexZivnostenskyUrad.Match(this.ZivnostenskyUrad).Success)
            {
                yield return new ValidationResult("Invalid value for ZivnostenskyUrad, must match a pattern of " + regexZivnostenskyUrad, new [] { "ZivnostenskyUrad" });
            }

            // OrganizacniSlozka (string) maxLength
            if (this.OrganizacniSlozka != null && this.OrganizacniSlozka.Length > 2000)
            {
                // OrganizacniSlozka accepts 1 to 2000 characters of any kind.
                yield return new ValidationResult("Invalid value for OrganizacniSlozka, length must be less than 2000.", new [] { "OrganizacniSlozka" });
            }

            // OrganizacniSlozka (string) minLength
            if (this.OrganizacniSlozka != null && this.OrganizacniSlozka.Length < 1)
            {
                yield return new ValidationResult("Invalid value for OrganizacniSlozka, length must be greater than 1.", new [] { "OrganizacniSlozka" });
            }

            // KodStatu (string) maxLength
            if (this.KodStatu != null && this.KodStatu.Length > 3)
            {
                // KodStatu must be exactly three characters, but no pattern applies, so letters,
                // digits or spaces all pass. "ABCD" yields this result, and "AB" yields the
                // minimum-length one.
                yield return new ValidationResult("Invalid value for KodStatu, length must be less than 3.", new [] { "KodStatu" });
            }

            // KodStatu (string) minLength
            if (this.KodStatu != null && this.KodStatu.Length < 3)
            {
                yield return new ValidationResult("Invalid value for KodStatu, length must be greater than 3.", new [] { "KodStatu" });
            }

            // Ends the sequence; an empty sequence means every checked rule passed. Dic, Sidlo,
            // the five dates, PrimarniZaznam and every nested object and list, including
            // OsobaPodnikatel and Zivnosti, are not inspected here, so their contents are never
            // validated by this method.
            yield break;
        }
    }

}
