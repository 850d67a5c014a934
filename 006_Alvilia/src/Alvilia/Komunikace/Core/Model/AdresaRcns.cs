/*
 * Holds a flat record of 32 values as a data contract that Newtonsoft.Json serializes under the
 * camelCase names in each DataMember attribute. The values are twelve int codes and numbers,
 * seventeen strings, one bool and two DateTime values. They enter unchecked through the
 * optional-argument constructor or the setters. ToString and ToJson render the current values,
 * with the two DateTime properties routed through OpenAPIDateConverter for JSON only. The explicit
 * IValidatableObject.Validate walks 27 of the fields in a fixed order and lazily yields one
 * ValidationResult per length or range bound broken.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Reprezentace adresy v RCNS
    /// </summary>
    [DataContract(Name = "AdresaRcns")]
    public class AdresaRcns : IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="AdresaRcns" /> class.
        /// </summary>
        public AdresaRcns(string kodStatu = default, string nazevStatu = default, int kodKraje = default, string nazevKraje = default, int kodOkresu = default, string nazevOkresu = default, int kodObce = default, string nazevObce = default, int kodSpravnihoObvodu = default, string nazevSpravnihoObvodu = default, int kodMestskehoObvodu = default, string nazevMestskehoObvodu = default, int kodMestskeCastiObvodu = default, int kodUlice = default, string nazevMestskeCastiObvodu = default, string nazevUlice = default, int cisloDomovni = default, string doplnekAdresy = default, int kodCastiObce = default, int cisloOrientacni = default, string cisloOrientacniPismeno = default, string nazevCastiObce = default, int kodAdresnihoMista = default, int psc = default, string textovaAdresa = default, string cisloDoAdresy = default, string typCisloDomovni = default, bool standardizaceAdresy = default, string pscTxt = default, DateTime platnostOd = default, DateTime platnostDo = default, string typAdresy = default)
        {
            // Each argument lands in the same-named property unchanged. DateTime parameters
            // default to DateTime.MinValue and the bool to false, and because EmitDefaultValue is
            // true these defaults still appear in JSON. KodStatu defaults to null, which Validate
            // skips, whereas an empty string would be rejected. Adjacent int parameters such as
            // kodMestskeCastiObvodu and kodUlice make a positional swap compile silently, so named
            // arguments are the reliable way to call this.
            this.KodStatu = kodStatu;
            this.NazevStatu = nazevStatu;
            this.KodKraje = kodKraje;
            this.NazevKraje = nazevKraje;
            this.KodOkresu = kodOkresu;
            this.NazevOkresu = nazevOkresu;
            this.KodObce = kodObce;
            this.NazevObce = nazevObce;
            this.KodSpravnihoObvodu = kodSpravnihoObvodu;
            this.NazevSpravnihoObvodu = nazevSpravnihoObvodu;
            this.KodMestskehoObvodu = kodMestskehoObvodu;
            this.NazevMestskehoObvodu = nazevMestskehoObvodu;
            this.KodMestskeCastiObvodu = kodMestskeCastiObvodu;
            this.KodUlice = kodUlice;
            this.NazevMestskeCastiObvodu = nazevMestskeCastiObvodu;
            this.NazevUlice = nazevUlice;
            this.CisloDomovni = cisloDomovni;
            this.DoplnekAdresy = doplnekAdresy;
            this.KodCastiObce = kodCastiObce;
            this.CisloOrientacni = cisloOrientacni;
            this.CisloOrientacniPismeno = cisloOrientacniPismeno;
            this.NazevCastiObce = nazevCastiObce;
            this.KodAdresnihoMista = kodAdresnihoMista;
            this.Psc = psc;
            this.TextovaAdresa = textovaAdresa;
            this.CisloDoAdresy = cisloDoAdresy;
            this.TypCisloDomovni = typCisloDomovni;
            this.StandardizaceAdresy = standardizaceAdresy;
            this.PscTxt = pscTxt;
            this.PlatnostOd = platnostOd;
            this.PlatnostDo = platnostDo;
            this.TypAdresy = typAdresy;
        }

        /// <summary>
        /// Gets or Sets KodStatu
        /// </summary>
        [DataMember(Name = "kodStatu", EmitDefaultValue = true)]
        public string KodStatu { get; set; }

        /// <summary>
        /// Gets or Sets NazevStatu
        /// </summary>
        [DataMember(Name = "nazevStatu", EmitDefaultValue = true)]
        public string NazevStatu { get; set; }

        /// <summary>
        /// Gets or Sets KodKraje
        /// </summary>
        [DataMember(Name = "kodKraje", EmitDefaultValue = true)]
        public int KodKraje { get; set; }

        /// <summary>
        /// Gets or Sets NazevKraje
        /// </summary>
        [DataMember(Name = "nazevKraje", EmitDefaultValue = true)]
        public string NazevKraje { get; set; }

        /// <summary>
        /// Gets or Sets KodOkresu
        /// </summary>
        [DataMember(Name = "kodOkresu", EmitDefaultValue = true)]
        public int KodOkresu { get; set; }

        /// <summary>
        /// Gets or Sets NazevOkresu
        /// </summary>
        [DataMember(Name = "nazevOkresu", EmitDefaultValue = true)]
        public string NazevOkresu { get; set; }

        /// <summary>
        /// Gets or Sets KodObce
        /// </summary>
        [DataMember(Name = "kodObce", EmitDefaultValue = true)]
        public int KodObce { get; set; }

        /// <summary>
        /// Gets or Sets NazevObce
        /// </summary>
        [DataMember(Name = "nazevObce", EmitDefaultValue = true)]
        public string NazevObce { get; set; }

        /// <summary>
        /// Gets or Sets KodSpravnihoObvodu
        /// </summary>
        [DataMember(Name = "kodSpravnihoObvodu", EmitDefaultValue = true)]
        public int KodSpravnihoObvodu { get; set; }

        /// <summary>
        /// Gets or Sets NazevSpravnihoObvodu
        /// </summary>
        [DataMember(Name = "nazevSpravnihoObvodu", EmitDefaultValue = true)]
        public string NazevSpravnihoObvodu { get; set; }

        /// <summary>
        /// Gets or Sets KodMestskehoObvodu
        /// </summary>
        [DataMember(Name = "kodMestskehoObvodu", EmitDefaultValue = true)]
        public int KodMestskehoObvodu { get; set; }

        /// <summary>
        /// Gets or Sets NazevMestskehoObvodu
        /// </summary>
        [DataMember(Name = "nazevMestskehoObvodu", EmitDefaultValue = true)]
        public string NazevMestskehoObvodu { get; set; }

        /// <summary>
        /// Gets or Sets KodMestskeCastiObvodu
        /// </summary>
        [DataMember(Name = "kodMestskeCastiObvodu", EmitDefaultValue = true)]
        public int KodMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Gets or Sets KodUlice
        /// </summary>
        [DataMember(Name = "kodUlice", EmitDefaultValue = true)]
        public int KodUlice { get; set; }

        /// <summary>
        /// Gets or Sets NazevMestskeCastiObvodu
        /// </summary>
        [DataMember(Name = "nazevMestskeCastiObvodu", EmitDefaultValue = true)]
        public string NazevMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Gets or Sets NazevUlice
        /// </summary>
        [DataMember(Name = "nazevUlice", EmitDefaultValue = true)]
        public string NazevUlice { get; set; }

        /// <summary>
        /// Gets or Sets CisloDomovni
        /// </summary>
        [DataMember(Name = "cisloDomovni", EmitDefaultValue = true)]
        public int CisloDomovni { get; set; }

        /// <summary>
        /// Gets or Sets DoplnekAdresy
        /// </summary>
        [DataMember(Name = "doplnekAdresy", EmitDefaultValue = true)]
        public string DoplnekAdresy { get; set; }

        /// <summary>
        /// Gets or Sets KodCastiObce
        /// </summary>
        [DataMember(Name = "kodCastiObce", EmitDefaultValue = true)]
        public int KodCastiObce { get; set; }

        /// <summary>
        /// Gets or Sets CisloOrientacni
        /// </summary>
        [DataMember(Name = "cisloOrientacni", EmitDefaultValue = true)]
        public int CisloOrientacni { get; set; }

        /// <summary>
        /// Gets or Sets CisloOrientacniPismeno
        /// </summary>
        [DataMember(Name = "cisloOrientacniPismeno", EmitDefaultValue = true)]
        public string CisloOrientacniPismeno { get; set; }

        /// <summary>
        /// Gets or Sets NazevCastiObce
        /// </summary>
        [DataMember(Name = "nazevCastiObce", EmitDefaultValue = true)]
        public string NazevCastiObce { get; set; }

        /// <summary>
        /// Gets or Sets KodAdresnihoMista
        /// </summary>
        [DataMember(Name = "kodAdresnihoMista", EmitDefaultValue = true)]
        public int KodAdresnihoMista { get; set; }

        /// <summary>
        /// Gets or Sets Psc
        /// </summary>
        [DataMember(Name = "psc", EmitDefaultValue = true)]
        public int Psc { get; set; }

        /// <summary>
        /// Gets or Sets TextovaAdresa
        /// </summary>
        [DataMember(Name = "textovaAdresa", EmitDefaultValue = true)]
        public string TextovaAdresa { get; set; }

        /// <summary>
        /// Gets or Sets CisloDoAdresy
        /// </summary>
        [DataMember(Name = "cisloDoAdresy", EmitDefaultValue = true)]
        public string CisloDoAdresy { get; set; }

        /// <summary>
        /// Gets or Sets TypCisloDomovni
        /// </summary>
        [DataMember(Name = "typCisloDomovni", EmitDefaultValue = true)]
        public string TypCisloDomovni { get; set; }

        /// <summary>
        /// Gets or Sets StandardizaceAdresy
        /// </summary>
        [DataMember(Name = "standardizaceAdresy", EmitDefaultValue = true)]
        public bool StandardizaceAdresy { get; set; }

        /// <summary>
        /// Gets or Sets PscTxt
        /// </summary>
        [DataMember(Name = "pscTxt", EmitDefaultValue = true)]
        public string PscTxt { get; set; }

        /// <summary>
        /// Gets or Sets PlatnostOd
        /// </summary>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Gets or Sets PlatnostDo
        /// </summary>
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime PlatnostDo { get; set; }

        /// <summary>
        /// Gets or Sets TypAdresy
        /// </summary>
        [DataMember(Name = "typAdresy", EmitDefaultValue = true)]
        public string TypAdresy { get; set; }


        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Lists every property in declaration order. Null strings show as an empty value and
            // the bool as True or False. The two DateTime values use their own ToString, which
            // follows the current culture, so this text differs between machines and suits logging
            // rather than parsing. OpenAPIDateConverter plays no part here.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AdresaRcns {\n");
            sb.Append("  KodStatu: ").Append(KodStatu).Append("\n");
            sb.Append("  NazevStatu: ").Append(NazevStatu).Append("\n");
            sb.Append("  KodKraje: ").Append(KodKraje).Append("\n");
            sb.Append("  NazevKraje: ").Append(NazevKraje).Append("\n");
            sb.Append("  KodOkresu: ").Append(KodOkresu).Append("\n");
            sb.Append("  NazevOkresu: ").Append(NazevOkresu).Append("\n");
            sb.Append("  KodObce: ").Append(KodObce).Append("\n");
            sb.Append("  NazevObce: ").Append(NazevObce).Append("\n");
            sb.Append("  KodSpravnihoObvodu: ").Append(KodSpravnihoObvodu).Append("\n");
            sb.Append("  NazevSpravnihoObvodu: ").Append(NazevSpravnihoObvodu).Append("\n");
            sb.Append("  KodMestskehoObvodu: ").Append(KodMestskehoObvodu).Append("\n");
            sb.Append("  NazevMestskehoObvodu: ").Append(NazevMestskehoObvodu).Append("\n");
            sb.Append("  KodMestskeCastiObvodu: ").Append(KodMestskeCastiObvodu).Append("\n");
            sb.Append("  KodUlice: ").Append(KodUlice).Append("\n");
            sb.Append("  NazevMestskeCastiObvodu: ").Append(NazevMestskeCastiObvodu).Append("\n");
            sb.Append("  NazevUlice: ").Append(NazevUlice).Append("\n");
            sb.Append("  CisloDomovni: ").Append(CisloDomovni).Append("\n");
            sb.Append("  DoplnekAdresy: ").Append(DoplnekAdresy).Append("\n");
            sb.Append("  KodCastiObce: ").Append(KodCastiObce).Append("\n");
            sb.Append("  CisloOrientacni: ").Append(CisloOrientacni).Append("\n");
            sb.Append("  CisloOrientacniPismeno: ").Append(CisloOrientacniPismeno).Append("\n");
            sb.Append("  NazevCastiObce: ").Append(NazevCastiObce).Append("\n");
            sb.Append("  KodAdresnihoMista: ").Append(KodAdresnihoMista).Append("\n");
            sb.Append("  Psc: ").Append(Psc).Append("\n");
            sb.Append("  TextovaAdresa: ").Append(TextovaAdresa).Append("\n");
            sb.Append("  CisloDoAdresy: ").Append(CisloDoAdresy).Append("\n");
            sb.Append("  TypCisloDomovni: ").Append(TypCisloDomovni).Append("\n");
            sb.Append("  StandardizaceAdresy: ").Append(StandardizaceAdresy).Append("\n");
            sb.Append("  PscTxt: ").Append(PscTxt).Append("\n");
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  TypAdresy: ").Append(TypAdresy).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Newtonsoft.Json writes only DataMember properties, because the class is a
            // DataContract. PlatnostOd and PlatnostDo pass through the converter named in their
            // JsonConverter attributes, and the other fields use default formatting.
            // Formatting.Indented spreads the output over several lines.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // KodStatu (string) maxLength
            if (this.KodStatu != null && this.KodStatu.Length > 3)
            {
                // KodStatu has both a maximum and a minimum length of 3, so any non-null value
                // must be exactly three characters: "ABCD" fails here, "AB" fails the next check,
                // and no value fails both. Since Validate is an iterator, these checks run only as
                // results are enumerated and run again on every new enumeration.
                yield return new ValidationResult("Invalid value for KodStatu, length must be less than 3.", new[] { "KodStatu" });
            }

            // KodStatu (string) minLength
            if (this.KodStatu != null && this.KodStatu.Length < 3)
            {
                // An empty string has length 0 and lands here, while null skips both KodStatu
                // checks.
                yield return new ValidationResult("Invalid value for KodStatu, length must be greater than 3.", new[] { "KodStatu" });
            }

            // NazevStatu (string) maxLength
            if (this.NazevStatu != null && this.NazevStatu.Length > 32)
            {
                // Length caps are inclusive: a 32-character NazevStatu passes, and 33 characters
                // yields this result.
                yield return new ValidationResult("Invalid value for NazevStatu, length must be less than 32.", new[] { "NazevStatu" });
            }

            // KodKraje (int) maximum
            if(this.KodKraje > (int)999)
            {
                // Numeric bounds are inclusive at both ends, 0 to 999 for KodKraje. The default 0
                // passes, and for any single value at most one of the pair fires.
                yield return new ValidationResult("Invalid value for KodKraje, must be a value less than or equal to 999.", new[] { "KodKraje" });
            }

            // KodKraje (int) minimum
            if(this.KodKraje < (int)0)
            {
                // KodKraje = -1 yields only this result, because the preceding upper-bound check
                // cannot also be true.
                yield return new ValidationResult("Invalid value for KodKraje, must be a value greater than or equal to 0.", new[] { "KodKraje" });
            }

            // NazevKraje (string) maxLength
            if (this.NazevKraje != null && this.NazevKraje.Length > 32)
            {
                yield return new ValidationResult("Invalid value for NazevKraje, length must be less than 32.", new[] { "NazevKraje" });
            }

            // KodOkresu (int) maximum
            if(this.KodOkresu > (int)9999)
            {
                // KodOkresu allows four digits, up to 9999, which is a wider range than KodKraje
                // above.
                yield return new ValidationResult("Invalid value for KodOkresu, must be a value less than or equal to 9999.", new[] { "KodOkresu" });
            }

            // KodOkresu (int) minimum
            if(this.KodOkresu < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodOkresu, must be a value greater than or equal to 0.", new[] { "KodOkresu" });
            }

            // NazevOkresu (string) maxLength
            if (this.NazevOkresu != null && this.NazevOkresu.Length > 32)
            {
                yield return new ValidationResult("Invalid value for NazevOkresu, length must be less than 32.", new[] { "NazevOkresu" });
            }

            // KodObce (int) maximum
            if(this.KodObce > (int)999999)
            {
                // KodObce uses the same 0 to 999999 range as in the filter model, so a value
                // accepted there is also accepted here.
                yield return new ValidationResult("Invalid value for KodObce, must be a value less than or equal to 999999.", new[] { "KodObce" });
            }

            // KodObce (int) minimum
            if(this.KodObce < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodObce, must be a value greater than or equal to 0.", new[] { "KodObce" });
            }

            // NazevObce (string) maxLength
            if (this.NazevObce != null && this.NazevObce.Length > 48)
            {
                // NazevObce gets the larger 48-character cap, as do NazevMestskeCastiObvodu,
                // NazevUlice and NazevCastiObce. The other name fields stop at 32.
                yield return new ValidationResult("Invalid value for NazevObce, length must be less than 48.", new[] { "NazevObce" });
            }

            // KodSpravnihoObvodu (int) maximum
            if(this.KodSpravnihoObvodu > (int)999)
            {
                yield return new ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value less than or equal to 999.", new[] { "KodSpravnihoObvodu" });
            }

            // KodSpravnihoObvodu (int) minimum
            if(this.KodSpravnihoObvodu < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value greater than or equal to 0.", new[] { "KodSpravnihoObvodu" });
            }

            // NazevSpravnihoObvodu (string) maxLength
            if (this.NazevSpravnihoObvodu != null && this.NazevSpravnihoObvodu.Length > 32)
            {
                yield return new ValidationResult("Invalid value for NazevSpravnihoObvodu, length must be less than 32.", new[] { "NazevSpravnihoObvodu" });
            }

            // KodMestskehoObvodu (int) maximum
            if(this.KodMestskehoObvodu > (int)999)
            {
                // KodMestskehoObvodu is capped at 999, while KodMestskeCastiObvodu, checked next,
                // allows up to 999999. The two similar names carry different limits, so check
                // which one you are editing before changing a bound.
                yield return new ValidationResult("Invalid value for KodMestskehoObvodu, must be a value less than or equal to 999.", new[] { "KodMestskehoObvodu" });
            }

            // KodMestskehoObvodu (int) minimum
            if(this.KodMestskehoObvodu < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodMestskehoObvodu, must be a value greater than or equal to 0.", new[] { "KodMestskehoObvodu" });
            }

            // NazevMestskehoObvodu (string) maxLength
            if (this.NazevMestskehoObvodu != null && this.NazevMestskehoObvodu.Length > 32)
            {
                yield return new ValidationResult("Invalid value for NazevMestskehoObvodu, length must be less than 32.", new[] { "NazevMestskehoObvodu" });
            }

            // KodMestskeCastiObvodu (int) maximum
            if(this.KodMestskeCastiObvodu > (int)999999)
            {
                yield return new ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value less than or equal to 999999.", new[] { "KodMestskeCastiObvodu" });
            }

            // KodMestskeCastiObvodu (int) minimum
            if(this.KodMestskeCastiObvodu < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value greater than or equal to 0.", new[] { "KodMestskeCastiObvodu" });
            }

            // KodUlice (int) maximum
            if(this.KodUlice > (int)9999999)
            {
                // KodUlice allows seven digits, up to 9999999, and 10000000 yields this result.
                yield return new ValidationResult("Invalid value for KodUlice, must be a value less than or equal to 9999999.", new[] { "KodUlice" });
            }

            // KodUlice (int) minimum
            if(this.KodUlice < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodUlice, must be a value greater than or equal to 0.", new[] { "KodUlice" });
            }

            // NazevMestskeCastiObvodu (string) maxLength
            if (this.NazevMestskeCastiObvodu != null && this.NazevMestskeCastiObvodu.Length > 48)
            {
                yield return new ValidationResult("Invalid value for NazevMestskeCastiObvodu, length must be less than 48.", new[] { "NazevMestskeCastiObvodu" });
            }

            // NazevUlice (string) maxLength
            if (this.NazevUlice != null && this.NazevUlice.Length > 48)
            {
                // A NazevUlice of 49 characters yields this, while one of exactly 48 passes.
                yield return new ValidationResult("Invalid value for NazevUlice, length must be less than 48.", new[] { "NazevUlice" });
            }

            // CisloDomovni (int) maximum
            if(this.CisloDomovni > (int)9999)
            {
                // CisloDomovni has only an upper bound, so negative values yield nothing.
                // CisloOrientacni below follows the same pattern with a limit of 999.
                yield return new ValidationResult("Invalid value for CisloDomovni, must be a value less than or equal to 9999.", new[] { "CisloDomovni" });
            }

            // DoplnekAdresy (string) maxLength
            if (this.DoplnekAdresy != null && this.DoplnekAdresy.Length > 1500)
            {
                // DoplnekAdresy and TextovaAdresa share the 1500-character cap, while
                // CisloDoAdresy further down allows 255.
                yield return new ValidationResult("Invalid value for DoplnekAdresy, length must be less than 1500.", new[] { "DoplnekAdresy" });
            }

            // KodCastiObce (int) maximum
            if(this.KodCastiObce > (int)999999)
            {
                yield return new ValidationResult("Invalid value for KodCastiObce, must be a value less than or equal to 999999.", new[] { "KodCastiObce" });
            }

            // KodCastiObce (int) minimum
            if(this.KodCastiObce < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodCastiObce, must be a value greater than or equal to 0.", new[] { "KodCastiObce" });
            }

            // CisloOrientacni (int) maximum
            if(this.CisloOrientacni > (int)999)
            {
                yield return new ValidationResult("Invalid value for CisloOrientacni, must be a value less than or equal to 999.", new[] { "CisloOrientacni" });
            }

            // CisloOrientacniPismeno (string) maxLength
            if (this.CisloOrientacniPismeno != null && this.CisloOrientacniPismeno.Length > 1)
            {
                // Null, empty and one-character strings pass, while "ab" yields this result.
                yield return new ValidationResult("Invalid value for CisloOrientacniPismeno, length must be less than 1.", new[] { "CisloOrientacniPismeno" });
            }

            // NazevCastiObce (string) maxLength
            if (this.NazevCastiObce != null && this.NazevCastiObce.Length > 48)
            {
                yield return new ValidationResult("Invalid value for NazevCastiObce, length must be less than 48.", new[] { "NazevCastiObce" });
            }

            // KodAdresnihoMista (int) maximum
            if(this.KodAdresnihoMista > (int)999999999)
            {
                // The upper bound 999999999 lies below int.MaxValue, so it can actually be
                // reached. 1000000000 yields this result and any negative value yields the next
                // one.
                yield return new ValidationResult("Invalid value for KodAdresnihoMista, must be a value less than or equal to 999999999.", new[] { "KodAdresnihoMista" });
            }

            // KodAdresnihoMista (int) minimum
            if(this.KodAdresnihoMista < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodAdresnihoMista, must be a value greater than or equal to 0.", new[] { "KodAdresnihoMista" });
            }

            // TextovaAdresa (string) maxLength
            if (this.TextovaAdresa != null && this.TextovaAdresa.Length > 1500)
            {
                yield return new ValidationResult("Invalid value for TextovaAdresa, length must be less than 1500.", new[] { "TextovaAdresa" });
            }

            // CisloDoAdresy (string) maxLength
            if (this.CisloDoAdresy != null && this.CisloDoAdresy.Length > 255)
            {
                // A 256-character CisloDoAdresy yields this, while null, empty and up to 255
                // characters pass.
                yield return new ValidationResult("Invalid value for CisloDoAdresy, length must be less than 255.", new[] { "CisloDoAdresy" });
            }

            // TypCisloDomovni (string) maxLength
            if (this.TypCisloDomovni != null && this.TypCisloDomovni.Length > 64)
            {
                // When not null, TypCisloDomovni and TypAdresy each accept 1 to 64 characters
                // inclusive.
                yield return new ValidationResult("Invalid value for TypCisloDomovni, length must be less than 64.", new[] { "TypCisloDomovni" });
            }

            // TypCisloDomovni (string) minLength
            if (this.TypCisloDomovni != null && this.TypCisloDomovni.Length < 1)
            {
                // Only the empty string reaches this, since it is the one non-null string shorter
                // than one character; null is not checked.
                yield return new ValidationResult("Invalid value for TypCisloDomovni, length must be greater than 1.", new[] { "TypCisloDomovni" });
            }

            // TypAdresy (string) maxLength
            if (this.TypAdresy != null && this.TypAdresy.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypAdresy, length must be less than 64.", new[] { "TypAdresy" });
            }

            // TypAdresy (string) minLength
            if (this.TypAdresy != null && this.TypAdresy.Length < 1)
            {
                // An empty TypAdresy lands here, as with TypCisloDomovni. Psc, PscTxt,
                // StandardizaceAdresy, PlatnostOd and PlatnostDo have no checks, so any value of
                // them passes and nothing relates the two dates to each other.
                yield return new ValidationResult("Invalid value for TypAdresy, length must be greater than 1.", new[] { "TypAdresy" });
            }

            // Ends the sequence, so an instance with every field at its default yields an empty
            // enumeration rather than null.
            yield break;
        }
    }
}
