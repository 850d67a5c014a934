/*
 * Holds one address record as a mutable data object that is serialized by the names in its
 * DataMember attributes. The constructor copies every optional argument into a property without
 * checking it. ToString and ToJson then render the current values as debug text or as indented
 * JSON through Newtonsoft.Json, and the validity dates pass through G.OpenAPIDateConverter. The
 * length and range limits are kept only by IValidatableObject.Validate. That method must be run
 * separately, after the properties are set, and it yields one result for each rule that is broken.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using G = Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// Adresa angazovaneho subjektu ze SZR.
    /// </summary>
    [DataContract(Name = "AngazovanySubjektAdresa")]
    public class AngazovanySubjektAdresa : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngazovanySubjektAdresa" /> class.
        /// </summary>
        /// <param name="kodStatu">kodStatu.</param>
        /// <param name="nazevStatu">nazevStatu.</param>
        /// <param name="kodKraje">kodKraje.</param>
        /// <param name="nazevKraje">nazevKraje.</param>
        /// <param name="kodOkresu">kodOkresu.</param>
        /// <param name="nazevOkresu">nazevOkresu.</param>
        /// <param name="kodObce">kodObce.</param>
        /// <param name="nazevObce">nazevObce.</param>
        /// <param name="kodSpravnihoObvodu">kodSpravnihoObvodu.</param>
        /// <param name="nazevSpravnihoObvodu">nazevSpravnihoObvodu.</param>
        /// <param name="kodMestskehoObvodu">kodMestskehoObvodu.</param>
        /// <param name="nazevMestskehoObvodu">nazevMestskehoObvodu.</param>
        /// <param name="kodMestskeCastiObvodu">kodMestskeCastiObvodu.</param>
        /// <param name="kodUlice">kodUlice.</param>
        /// <param name="nazevMestskeCastiObvodu">nazevMestskeCastiObvodu.</param>
        /// <param name="nazevUlice">nazevUlice.</param>
        /// <param name="cisloDomovni">cisloDomovni.</param>
        /// <param name="doplnekAdresy">doplnekAdresy.</param>
        /// <param name="kodCastiObce">kodCastiObce.</param>
        /// <param name="cisloOrientacni">cisloOrientacni.</param>
        /// <param name="cisloOrientacniPismeno">cisloOrientacniPismeno.</param>
        /// <param name="nazevCastiObce">nazevCastiObce.</param>
        /// <param name="kodAdresnihoMista">kodAdresnihoMista.</param>
        /// <param name="psc">psc.</param>
        /// <param name="textovaAdresa">textovaAdresa.</param>
        /// <param name="cisloDoAdresy">cisloDoAdresy.</param>
        /// <param name="typCisloDomovni">typCisloDomovni.</param>
        /// <param name="standardizaceAdresy">standardizaceAdresy.</param>
        /// <param name="pscTxt">pscTxt.</param>
        /// <param name="platnostOd">platnostOd.</param>
        /// <param name="platnostDo">platnostDo.</param>
        public AngazovanySubjektAdresa(string? kodStatu = default, string? nazevStatu = default, int kodKraje = default, string? nazevKraje = default, int kodOkresu = default, string? nazevOkresu = default, int kodObce = default, string? nazevObce = default, int kodSpravnihoObvodu = default, string? nazevSpravnihoObvodu = default, int kodMestskehoObvodu = default, string? nazevMestskehoObvodu = default, int kodMestskeCastiObvodu = default, int kodUlice = default, string? nazevMestskeCastiObvodu = default, string? nazevUlice = default, int cisloDomovni = default, string? doplnekAdresy = default, int kodCastiObce = default, int cisloOrientacni = default, string? cisloOrientacniPismeno = default, string? nazevCastiObce = default, int kodAdresnihoMista = default, int psc = default, string? textovaAdresa = default, string? cisloDoAdresy = default, string? typCisloDomovni = default, bool standardizaceAdresy = false, string? pscTxt = default, DateTime platnostOd = default, DateTime platnostDo = default) {
            // Any argument left out keeps the C# default: null for strings, 0 for ints, false for
            // the flag and DateTime.MinValue for the dates. Nothing here compares the values with
            // the limits in Validate, so an object built here can be out of range until Validate
            // is called.
            this.KodStatu = kodStatu;
            this.NazevStatu = nazevStatu;
            this.KodKraje = kodKraje;
            this.NazevKraje = nazevKraje;
            this.KodOkresu = kodOkresu;
            this.NazevOkresu = nazevOkresu;
            this.KodObce = kodObce;
            this.NazevObce = nazevObce;
            // The integer codes are plain int, not nullable, so a missing code and an explicit 0
            // look the same. Both also pass the minimum checks in Validate.
            this.KodSpravnihoObvodu = kodSpravnihoObvodu;
            this.NazevSpravnihoObvodu = nazevSpravnihoObvodu;
            this.KodMestskehoObvodu = kodMestskehoObvodu;
            this.NazevMestskehoObvodu = nazevMestskehoObvodu;
            this.KodMestskeCastiObvodu = kodMestskeCastiObvodu;
            // In the parameter list, kodUlice sits between kodMestskeCastiObvodu and
            // nazevMestskeCastiObvodu, not next to nazevUlice. Callers that pass arguments by
            // position must follow that order, or values land in the wrong property.
            this.KodUlice = kodUlice;
            this.NazevMestskeCastiObvodu = nazevMestskeCastiObvodu;
            this.NazevUlice = nazevUlice;
            // CisloDomovni is an int that defaults to 0. Validate gives it an upper limit only,
            // unlike the code fields.
            this.CisloDomovni = cisloDomovni;
            this.DoplnekAdresy = doplnekAdresy;
            this.KodCastiObce = kodCastiObce;
            this.CisloOrientacni = cisloOrientacni;
            this.CisloOrientacniPismeno = cisloOrientacniPismeno;
            this.NazevCastiObce = nazevCastiObce;
            this.KodAdresnihoMista = kodAdresnihoMista;
            // Psc and PscTxt are assigned separately and nothing keeps them in step. One may hold
            // a value while the other stays at 0 or null.
            this.Psc = psc;
            this.TextovaAdresa = textovaAdresa;
            this.CisloDoAdresy = cisloDoAdresy;
            this.TypCisloDomovni = typCisloDomovni;
            // StandardizaceAdresy defaults to false when left out, and Validate has no rule for
            // it.
            this.StandardizaceAdresy = standardizaceAdresy;
            this.PscTxt = pscTxt;
            // An omitted PlatnostOd or PlatnostDo stays DateTime.MinValue. Nothing checks that
            // PlatnostOd comes before PlatnostDo.
            this.PlatnostOd = platnostOd;
            this.PlatnostDo = platnostDo;
        }
        
        /// <summary>
        /// Gets or Sets KodStatu
        /// </summary>
        [DataMember(Name = "kodStatu", EmitDefaultValue = true)]
        public string? KodStatu { get; set; }

        /// <summary>
        /// Gets or Sets NazevStatu
        /// </summary>
        [DataMember(Name = "nazevStatu", EmitDefaultValue = true)]
        public string? NazevStatu { get; set; }

        /// <summary>
        /// Gets or Sets KodKraje
        /// </summary>
        [DataMember(Name = "kodKraje", EmitDefaultValue = true)]
        public int KodKraje { get; set; }

        /// <summary>
        /// Gets or Sets NazevKraje
        /// </summary>
        [DataMember(Name = "nazevKraje", EmitDefaultValue = true)]
        public string? NazevKraje { get; set; }

        /// <summary>
        /// Gets or Sets KodOkresu
        /// </summary>
        [DataMember(Name = "kodOkresu", EmitDefaultValue = true)]
        public int KodOkresu { get; set; }

        /// <summary>
        /// Gets or Sets NazevOkresu
        /// </summary>
        [DataMember(Name = "nazevOkresu", EmitDefaultValue = true)]
        public string? NazevOkresu { get; set; }

        /// <summary>
        /// Gets or Sets KodObce
        /// </summary>
        [DataMember(Name = "kodObce", EmitDefaultValue = true)]
        public int KodObce { get; set; }

        /// <summary>
        /// Gets or Sets NazevObce
        /// </summary>
        [DataMember(Name = "nazevObce", EmitDefaultValue = true)]
        public string? NazevObce { get; set; }

        /// <summary>
        /// Gets or Sets KodSpravnihoObvodu
        /// </summary>
        [DataMember(Name = "kodSpravnihoObvodu", EmitDefaultValue = true)]
        public int KodSpravnihoObvodu { get; set; }

        /// <summary>
        /// Gets or Sets NazevSpravnihoObvodu
        /// </summary>
        [DataMember(Name = "nazevSpravnihoObvodu", EmitDefaultValue = true)]
        public string? NazevSpravnihoObvodu { get; set; }

        /// <summary>
        /// Gets or Sets KodMestskehoObvodu
        /// </summary>
        [DataMember(Name = "kodMestskehoObvodu", EmitDefaultValue = true)]
        public int KodMestskehoObvodu { get; set; }

        /// <summary>
        /// Gets or Sets NazevMestskehoObvodu
        /// </summary>
        [DataMember(Name = "nazevMestskehoObvodu", EmitDefaultValue = true)]
        public string? NazevMestskehoObvodu { get; set; }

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
        public string? NazevMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Gets or Sets NazevUlice
        /// </summary>
        [DataMember(Name = "nazevUlice", EmitDefaultValue = true)]
        public string? NazevUlice { get; set; }

        /// <summary>
        /// Gets or Sets CisloDomovni
        /// </summary>
        [DataMember(Name = "cisloDomovni", EmitDefaultValue = true)]
        public int CisloDomovni { get; set; }

        /// <summary>
        /// Gets or Sets DoplnekAdresy
        /// </summary>
        [DataMember(Name = "doplnekAdresy", EmitDefaultValue = true)]
        public string? DoplnekAdresy { get; set; }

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
        public string? CisloOrientacniPismeno { get; set; }

        /// <summary>
        /// Gets or Sets NazevCastiObce
        /// </summary>
        [DataMember(Name = "nazevCastiObce", EmitDefaultValue = true)]
        public string? NazevCastiObce { get; set; }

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
        public string? TextovaAdresa { get; set; }

        /// <summary>
        /// Gets or Sets CisloDoAdresy
        /// </summary>
        [DataMember(Name = "cisloDoAdresy", EmitDefaultValue = true)]
        public string? CisloDoAdresy { get; set; }

        /// <summary>
        /// Gets or Sets TypCisloDomovni
        /// </summary>
        [DataMember(Name = "typCisloDomovni", EmitDefaultValue = true)]
        public string? TypCisloDomovni { get; set; }

        /// <summary>
        /// Gets or Sets StandardizaceAdresy
        /// </summary>
        [DataMember(Name = "standardizaceAdresy", EmitDefaultValue = true)]
        public bool StandardizaceAdresy { get; set; }

        /// <summary>
        /// Gets or Sets PscTxt
        /// </summary>
        [DataMember(Name = "pscTxt", EmitDefaultValue = true)]
        public string? PscTxt { get; set; }

        /// <summary>
        /// Gets or Sets PlatnostOd
        /// </summary>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [Newtonsoft.Json.JsonConverter(typeof(G.OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Gets or Sets PlatnostDo
        /// </summary>
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
        [Newtonsoft.Json.JsonConverter(typeof(G.OpenAPIDateConverter))]
        public DateTime PlatnostDo { get; set; }
    
 
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // Builds a multi-line text dump, one "Name: value" line per property, in the order the
            // properties are declared. Null strings append nothing, so an unset KodStatu prints as
            // "  KodStatu: " with nothing after it.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AngazovanySubjektAdresa {\n");
            sb.Append("  KodStatu: ").Append(KodStatu).Append("\n");
            sb.Append("  NazevStatu: ").Append(NazevStatu).Append("\n");
            // Integer codes print as their numbers, so an unset KodKraje shows as 0, the same as a
            // real 0.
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
            // The bool prints as "True" or "False".
            sb.Append("  StandardizaceAdresy: ").Append(StandardizaceAdresy).Append("\n");
            sb.Append("  PscTxt: ").Append(PscTxt).Append("\n");
            // The DateTime values use their default ToString, so this text depends on the current
            // culture and is not the format G.OpenAPIDateConverter writes to JSON.
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            // The closing brace is followed by a newline, so the string always ends with "}\n".
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Serializes with Newtonsoft.Json, not the System.Text.Json imported above. Because
            // the class carries DataContract, Newtonsoft uses the DataMember names, so keys come
            // out camel-cased, such as "kodStatu". With EmitDefaultValue set to true, default
            // values are still written. A freshly built instance yields "kodKraje": 0 and
            // "nazevStatu": null, and the dates pass through the converter.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Validate is an iterator, so no check runs until the sequence is enumerated. Every
            // check is independent and nothing stops early, so one bad object can produce several
            // results. Each string rule is skipped when the value is null, so null always passes.
            // KodStatu has an upper and a lower rule, and together they let only a length of
            // exactly 3 through: "CZE" passes, "CZEC" fails here.
            if (this.KodStatu != null && this.KodStatu.Length > 3) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodStatu, length must be less than 3.", new [] { "KodStatu" });
            }

            // KodStatu (string) minLength
            if (this.KodStatu != null && this.KodStatu.Length < 3) {
                // This is the lower half of the KodStatu rule. "CZ" (length 2) fails here only.
                // The empty string "" also fails here, because it is not null.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodStatu, length must be greater than 3.", new [] { "KodStatu" });
            }

            // NazevStatu (string) maxLength
            if (this.NazevStatu != null && this.NazevStatu.Length > 32) {
                // NazevStatu may be up to 32 characters inclusive. 32 passes and 33 yields this
                // result. Empty and null strings pass.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevStatu, length must be less than 32.", new [] { "NazevStatu" });
            }

            // KodKraje (int) maximum
            if (this.KodKraje > 999) {
                // KodKraje must lie in 0..999 inclusive. 1000 fails this upper check and -1 fails
                // the one below. The default 0 passes both.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodKraje, must be a value less than or equal to 999.", new [] { "KodKraje" });
            }

            // KodKraje (int) minimum
            if (this.KodKraje < 0) {
                // Negative values reach this check only if they are set explicitly, because the
                // constructor default is 0.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodKraje, must be a value greater than or equal to 0.", new [] { "KodKraje" });
            }

            // NazevKraje (string) maxLength
            if (this.NazevKraje != null && this.NazevKraje.Length > 32) {
                // The limit is 32 inclusive, the same as the other short names.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevKraje, length must be less than 32.", new [] { "NazevKraje" });
            }

            // KodOkresu (int) maximum
            if (this.KodOkresu > 9999) {
                // KodOkresu allows a wider range, 0..9999. 10000 fails here.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodOkresu, must be a value less than or equal to 9999.", new [] { "KodOkresu" });
            }

            // KodOkresu (int) minimum
            if (this.KodOkresu < 0) {
                // This is the lower bound of the KodOkresu range.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodOkresu, must be a value greater than or equal to 0.", new [] { "KodOkresu" });
            }

            // NazevOkresu (string) maxLength
            if (this.NazevOkresu != null && this.NazevOkresu.Length > 32) {
                // NazevOkresu may be up to 32 characters.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevOkresu, length must be less than 32.", new [] { "NazevOkresu" });
            }

            // KodObce (int) maximum
            if (this.KodObce > 999999) {
                // KodObce must lie in 0..999999. 1000000 fails only here, and -3 fails only in the
                // next check.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodObce, must be a value less than or equal to 999999.", new [] { "KodObce" });
            }

            // KodObce (int) minimum
            if (this.KodObce < 0) {
                // This is the lower bound of the KodObce range.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodObce, must be a value greater than or equal to 0.", new [] { "KodObce" });
            }

            // NazevObce (string) maxLength
            if (this.NazevObce != null && this.NazevObce.Length > 48) {
                // NazevObce allows 48 characters, more than the 32 allowed for the region and
                // district names.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevObce, length must be less than 48.", new [] { "NazevObce" });
            }

            // KodSpravnihoObvodu (int) maximum
            if (this.KodSpravnihoObvodu > 999) {
                // KodSpravnihoObvodu uses the same 0..999 range as KodKraje.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value less than or equal to 999.", new [] { "KodSpravnihoObvodu" });
            }

            // KodSpravnihoObvodu (int) minimum
            if (this.KodSpravnihoObvodu < 0) {
                // This is the lower bound of the KodSpravnihoObvodu range.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value greater than or equal to 0.", new [] { "KodSpravnihoObvodu" });
            }

            // NazevSpravnihoObvodu (string) maxLength
            if (this.NazevSpravnihoObvodu != null && this.NazevSpravnihoObvodu.Length > 32) {
                // NazevSpravnihoObvodu may be up to 32 characters.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevSpravnihoObvodu, length must be less than 32.", new [] { "NazevSpravnihoObvodu" });
            }

            // KodMestskehoObvodu (int) maximum
            if (this.KodMestskehoObvodu > 999) {
                // KodMestskehoObvodu must lie in 0..999 as well.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskehoObvodu, must be a value less than or equal to 999.", new [] { "KodMestskehoObvodu" });
            }

            // KodMestskehoObvodu (int) minimum
            if (this.KodMestskehoObvodu < 0) {
                // This is the lower bound of the KodMestskehoObvodu range.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskehoObvodu, must be a value greater than or equal to 0.", new [] { "KodMestskehoObvodu" });
            }

            // NazevMestskehoObvodu (string) maxLength
            if (this.NazevMestskehoObvodu != null && this.NazevMestskehoObvodu.Length > 32) {
                // NazevMestskehoObvodu may be up to 32 characters.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevMestskehoObvodu, length must be less than 32.", new [] { "NazevMestskehoObvodu" });
            }

            // KodMestskeCastiObvodu (int) maximum
            if (this.KodMestskeCastiObvodu > 999999) {
                // KodMestskeCastiObvodu must lie in 0..999999.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value less than or equal to 999999.", new [] { "KodMestskeCastiObvodu" });
            }

            // KodMestskeCastiObvodu (int) minimum
            if (this.KodMestskeCastiObvodu < 0) {
                // This is the lower bound of the KodMestskeCastiObvodu range.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value greater than or equal to 0.", new [] { "KodMestskeCastiObvodu" });
            }

            // KodUlice (int) maximum
            if (this.KodUlice > 9999999) {
                // KodUlice must lie in 0..9999999, seven digits. 10000000 fails here.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodUlice, must be a value less than or equal to 9999999.", new [] { "KodUlice" });
            }

            // KodUlice (int) minimum
            if (this.KodUlice < 0) {
                // This is the lower bound of the KodUlice range.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodUlice, must be a value greater than or equal to 0.", new [] { "KodUlice" });
            }

            // NazevMestskeCastiObvodu (string) maxLength
            if (this.NazevMestskeCastiObvodu != null && this.NazevMestskeCastiObvodu.Length > 48) {
                // NazevMestskeCastiObvodu may be up to 48 characters.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevMestskeCastiObvodu, length must be less than 48.", new [] { "NazevMestskeCastiObvodu" });
            }

            // NazevUlice (string) maxLength
            if (this.NazevUlice != null && this.NazevUlice.Length > 48) {
                // NazevUlice may be up to 48 characters.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevUlice, length must be less than 48.", new [] { "NazevUlice" });
            }

            // CisloDomovni (int) maximum
            if (this.CisloDomovni > 9999) {
                // CisloDomovni has only this upper check and no minimum rule. Any value up to
                // 9999, negatives included, produces no result for it.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloDomovni, must be a value less than or equal to 9999.", new [] { "CisloDomovni" });
            }

            // DoplnekAdresy (string) maxLength
            if (this.DoplnekAdresy != null && this.DoplnekAdresy.Length > 1500) {
                // DoplnekAdresy allows up to 1500 characters inclusive.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for DoplnekAdresy, length must be less than 1500.", new [] { "DoplnekAdresy" });
            }

            // KodCastiObce (int) maximum
            if (this.KodCastiObce > 999999) {
                // KodCastiObce must lie in 0..999999.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodCastiObce, must be a value less than or equal to 999999.", new [] { "KodCastiObce" });
            }

            // KodCastiObce (int) minimum
            if (this.KodCastiObce < 0) {
                // This is the lower bound of the KodCastiObce range.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodCastiObce, must be a value greater than or equal to 0.", new [] { "KodCastiObce" });
            }

            // CisloOrientacni (int) maximum
            if (this.CisloOrientacni > 999) {
                // CisloOrientacni has only this upper check. Values up to 999, negatives included,
                // pass, and 1000 fails.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloOrientacni, must be a value less than or equal to 999.", new [] { "CisloOrientacni" });
            }

            // CisloOrientacniPismeno (string) maxLength
            if (this.CisloOrientacniPismeno != null && this.CisloOrientacniPismeno.Length > 1) {
                // CisloOrientacniPismeno may hold at most one character. "a", the empty string and
                // null pass, and "ab" fails.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloOrientacniPismeno, length must be less than 1.", new [] { "CisloOrientacniPismeno" });
            }

            // NazevCastiObce (string) maxLength
            if (this.NazevCastiObce != null && this.NazevCastiObce.Length > 48) {
                // NazevCastiObce may be up to 48 characters.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevCastiObce, length must be less than 48.", new [] { "NazevCastiObce" });
            }

            // KodAdresnihoMista (int) maximum
            if (this.KodAdresnihoMista > 999999999) {
                // The upper bound 999999999 is below int.MaxValue (2147483647), so any int from
                // 1000000000 up fails here.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodAdresnihoMista, must be a value less than or equal to 999999999.", new [] { "KodAdresnihoMista" });
            }

            // KodAdresnihoMista (int) minimum
            if (this.KodAdresnihoMista < 0) {
                // This is the lower bound of the KodAdresnihoMista range.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodAdresnihoMista, must be a value greater than or equal to 0.", new [] { "KodAdresnihoMista" });
            }

            // TextovaAdresa (string) maxLength
            if (this.TextovaAdresa != null && this.TextovaAdresa.Length > 1500) {
                // TextovaAdresa may be up to 1500 characters.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TextovaAdresa, length must be less than 1500.", new [] { "TextovaAdresa" });
            }

            // CisloDoAdresy (string) maxLength
            if (this.CisloDoAdresy != null && this.CisloDoAdresy.Length > 255) {
                // CisloDoAdresy may be up to 255 characters.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloDoAdresy, length must be less than 255.", new [] { "CisloDoAdresy" });
            }

            // TypCisloDomovni (string) maxLength
            if (this.TypCisloDomovni != null && this.TypCisloDomovni.Length > 64) {
                // When TypCisloDomovni is not null, its length must be 1..64. Null skips both
                // checks.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypCisloDomovni, length must be less than 64.", new [] { "TypCisloDomovni" });
            }

            // TypCisloDomovni (string) minLength
            if (this.TypCisloDomovni != null && this.TypCisloDomovni.Length < 1) {
                // Only the empty string can fail this check, because a non-null string shorter
                // than 1 has length 0.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypCisloDomovni, length must be greater than 1.", new [] { "TypCisloDomovni" });
            }

            // Ends the sequence. An object with no broken rule yields an empty sequence. Psc,
            // PscTxt, StandardizaceAdresy, PlatnostOd and PlatnostDo have no rule here, so any
            // value they hold is accepted.
            yield break;
        }
    }

}
