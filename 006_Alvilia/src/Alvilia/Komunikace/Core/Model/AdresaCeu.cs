using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// Data contract for one structured address as exchanged with the register. Member names in the
    /// DataMember attributes are the wire names, so renaming a C# property is safe but changing a
    /// Name string changes the JSON/XML contract. Every member sets EmitDefaultValue = true, so
    /// zero codes and null strings are still written out rather than omitted.
    /// </summary>
    [DataContract(Name = "AdresaCeu")]
    public class AdresaCeu : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdresaCeu" /> class.
        /// </summary>
        /// <param name="kodStatu">Kód státu ČR. .</param>
        /// <param name="nazevStatu">Název státu ČR. .</param>
        /// <param name="kodKraje">Kód kraje..</param>
        /// <param name="nazevKraje">Název kraje..</param>
        /// <param name="kodOkresu">Kód okresu..</param>
        /// <param name="nazevOkresu">Název okresu..</param>
        /// <param name="kodObce">Kód obce..</param>
        /// <param name="nazevObce">Název obce..</param>
        /// <param name="kodSpravnihoObvodu">Kód správního obvodu..</param>
        /// <param name="nazevSpravnihoObvodu">Název správního obvodu..</param>
        /// <param name="kodMestskehoObvodu">Kód městského obvodu..</param>
        /// <param name="nazevMestskehoObvodu">Název městského obvodu..</param>
        /// <param name="kodMestskeCastiObvodu">Kód městské části městského obvodu..</param>
        /// <param name="kodUlice">Kód ulice..</param>
        /// <param name="nazevMestskeCastiObvodu">Název městské části městského obvodu..</param>
        /// <param name="nazevUlice">Název ulice..</param>
        /// <param name="cisloDomovni">Číslo domovní..</param>
        /// <param name="doplnekAdresy">Doplněk adresy, který obsahuje doplňující informace o adrese (například zápis u výplaty důchodu)..</param>
        /// <param name="kodCastiObce">Kód části obce..</param>
        /// <param name="cisloOrientacni">Číslo orientační..</param>
        /// <param name="cisloOrientacniPismeno">Číslo orientační písmeno..</param>
        /// <param name="nazevCastiObce">Název části obce..</param>
        /// <param name="kodAdresnihoMista">Kód adresního místa (RÚIAN)..</param>
        /// <param name="psc">Poštovní směrovací číslo..</param>
        /// <param name="textovaAdresa">Textová podoba adresy..</param>
        /// <param name="cisloDoAdresy">Vazba na evidované číslo na dokumentu..</param>
        /// <param name="typCisloDomovni">Typ čísla popisného nebo evidenčního (RÚIAN). E: evidenční  o: orientační  p: popisné.</param>
        /// <param name="standardizaceAdresy">Příznak provedené standardizace adresy..</param>
        /// <param name="pscTxt">Poštovní směrovací číslo jako textový řetězec..</param>
        /// <param name="typAdresy">Typ adresy.</param>
        public AdresaCeu(string kodStatu = default, string nazevStatu = default, int kodKraje = default, string nazevKraje = default, int kodOkresu = default, string nazevOkresu = default, int kodObce = default, string nazevObce = default, int kodSpravnihoObvodu = default, string nazevSpravnihoObvodu = default, int kodMestskehoObvodu = default, string nazevMestskehoObvodu = default, int kodMestskeCastiObvodu = default, int kodUlice = default, string nazevMestskeCastiObvodu = default, string nazevUlice = default, int cisloDomovni = default, string doplnekAdresy = default, int kodCastiObce = default, int cisloOrientacni = default, string cisloOrientacniPismeno = default, string nazevCastiObce = default, int kodAdresnihoMista = default, int psc = default, string textovaAdresa = default, string cisloDoAdresy = default, string typCisloDomovni = default, bool standardizaceAdresy = default, string pscTxt = default, string typAdresy = default) {
            // Every parameter defaults to default, so an address built with no arguments has all
            // int codes at 0, StandardizaceAdresy false and all strings null. Those zeros pass the
            // range checks in Validate, since every minimum there is 0 inclusive.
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
            // CisloDomovni is the one house number field with an upper bound but no lower bound in
            // Validate, so a negative value is accepted here and in validation.
            this.CisloDomovni = cisloDomovni;
            this.DoplnekAdresy = doplnekAdresy;
            this.KodCastiObce = kodCastiObce;
            // CisloOrientacni is likewise checked only against a maximum of 999; negative values
            // are not rejected.
            this.CisloOrientacni = cisloOrientacni;
            this.CisloOrientacniPismeno = cisloOrientacniPismeno;
            this.NazevCastiObce = nazevCastiObce;
            this.KodAdresnihoMista = kodAdresnihoMista;
            // Psc is stored both as an int here and as PscTxt below, and nothing in this class
            // keeps the two in step. The int form cannot hold a leading zero, and Validate applies
            // no range to either one.
            this.Psc = psc;
            this.TextovaAdresa = textovaAdresa;
            this.CisloDoAdresy = cisloDoAdresy;
            this.TypCisloDomovni = typCisloDomovni;
            // StandardizaceAdresy is a non-nullable bool, so "not known" cannot be told apart from
            // false once serialized.
            this.StandardizaceAdresy = standardizaceAdresy;
            this.PscTxt = pscTxt;
            this.TypAdresy = typAdresy;
        }

        /// <summary>
        /// Kód státu ČR.
        /// </summary>
        /// <value>Kód státu ČR.</value>
        [DataMember(Name = "kodStatu", EmitDefaultValue = true)]
        public string KodStatu { get; set; }

        /// <summary>
        /// Název státu ČR.
        /// </summary>
        /// <value>Název státu ČR.</value>
        [DataMember(Name = "nazevStatu", EmitDefaultValue = true)]
        public string NazevStatu { get; set; }

        /// <summary>
        /// Kód kraje.
        /// </summary>
        /// <value>Kód kraje.</value>
        [DataMember(Name = "kodKraje", EmitDefaultValue = true)]
        public int KodKraje { get; set; }

        /// <summary>
        /// Název kraje.
        /// </summary>
        /// <value>Název kraje.</value>
        [DataMember(Name = "nazevKraje", EmitDefaultValue = true)]
        public string NazevKraje { get; set; }

        /// <summary>
        /// Kód okresu.
        /// </summary>
        /// <value>Kód okresu.</value>
        [DataMember(Name = "kodOkresu", EmitDefaultValue =true)]
        public int KodOkresu { get; set; }

        /// <summary>
        /// Název okresu.
        /// </summary>
        /// <value>Název okresu.</value>
        [DataMember(Name = "nazevOkresu", EmitDefaultValue = true)]
        public string NazevOkresu { get; set; }

        /// <summary>
        /// Kód obce.
        /// </summary>
        /// <value>Kód obce.</value>
        [DataMember(Name = "kodObce", EmitDefaultValue = true)]
        public int KodObce { get; set; }

        /// <summary>
        /// Název obce.
        /// </summary>
        /// <value>Název obce.</value>
        [DataMember(Name = "nazevObce", EmitDefaultValue = true)]
        public string NazevObce { get; set; }

        /// <summary>
        /// Kód správního obvodu.
        /// </summary>
        /// <value>Kód správního obvodu.</value>
        [DataMember(Name = "kodSpravnihoObvodu", EmitDefaultValue = true)]
        public int KodSpravnihoObvodu { get; set; }

        /// <summary>
        /// Název správního obvodu.
        /// </summary>
        /// <value>Název správního obvodu.</value>
        [DataMember(Name = "nazevSpravnihoObvodu", EmitDefaultValue = true)]
        public string NazevSpravnihoObvodu { get; set; }

        /// <summary>
        /// Kód městského obvodu.
        /// </summary>
        /// <value>Kód městského obvodu.</value>
        [DataMember(Name = "kodMestskehoObvodu", EmitDefaultValue = true)]
        public int KodMestskehoObvodu { get; set; }

        /// <summary>
        /// Název městského obvodu.
        /// </summary>
        /// <value>Název městského obvodu.</value>
        [DataMember(Name = "nazevMestskehoObvodu", EmitDefaultValue = true)]
        public string NazevMestskehoObvodu { get; set; }

        /// <summary>
        /// Kód městské části městského obvodu.
        /// </summary>
        /// <value>Kód městské části městského obvodu.</value>
        [DataMember(Name = "kodMestskeCastiObvodu", EmitDefaultValue = true)]
        public int KodMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Kód ulice.
        /// </summary>
        /// <value>Kód ulice.</value>
        [DataMember(Name = "kodUlice", EmitDefaultValue = true)]
        public int KodUlice { get; set; }

        /// <summary>
        /// Název městské části městského obvodu.
        /// </summary>
        /// <value>Název městské části městského obvodu.</value>
        [DataMember(Name = "nazevMestskeCastiObvodu", EmitDefaultValue = true)]
        public string NazevMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Název ulice.
        /// </summary>
        /// <value>Název ulice.</value>
        [DataMember(Name = "nazevUlice", EmitDefaultValue = true)]
        public string NazevUlice { get; set; }

        /// <summary>
        /// Číslo domovní.
        /// </summary>
        /// <value>Číslo domovní.</value>
        [DataMember(Name = "cisloDomovni", EmitDefaultValue = true)]
        public int CisloDomovni { get; set; }

        /// <summary>
        /// Doplněk adresy, který obsahuje doplňující informace o adrese (například zápis u výplaty důchodu).
        /// </summary>
        /// <value>Doplněk adresy, který obsahuje doplňující informace o adrese (například zápis u výplaty důchodu).</value>
        [DataMember(Name = "doplnekAdresy", EmitDefaultValue = true)]
        public string DoplnekAdresy { get; set; }

        /// <summary>
        /// Kód části obce.
        /// </summary>
        /// <value>Kód části obce.</value>
        [DataMember(Name = "kodCastiObce", EmitDefaultValue = true)]
        public int KodCastiObce { get; set; }

        /// <summary>
        /// Číslo orientační.
        /// </summary>
        /// <value>Číslo orientační.</value>
        [DataMember(Name = "cisloOrientacni", EmitDefaultValue = true)]
        public int CisloOrientacni { get; set; }

        /// <summary>
        /// Číslo orientační písmeno.
        /// </summary>
        /// <value>Číslo orientační písmeno.</value>
        [DataMember(Name = "cisloOrientacniPismeno", EmitDefaultValue = true)]
        public string CisloOrientacniPismeno { get; set; }

        /// <summary>
        /// Název části obce.
        /// </summary>
        /// <value>Název části obce.</value>
        [DataMember(Name = "nazevCastiObce", EmitDefaultValue = true)]
        public string NazevCastiObce { get; set; }

        /// <summary>
        /// Kód adresního místa (RÚIAN).
        /// </summary>
        /// <value>Kód adresního místa (RÚIAN).</value>
        [DataMember(Name = "kodAdresnihoMista", EmitDefaultValue = true)]
        public int KodAdresnihoMista { get; set; }

        /// <summary>
        /// Poštovní směrovací číslo.
        /// </summary>
        /// <value>Poštovní směrovací číslo.</value>
        [DataMember(Name = "psc", EmitDefaultValue = true)]
        public int Psc { get; set; }

        /// <summary>
        /// Textová podoba adresy.
        /// </summary>
        /// <value>Textová podoba adresy.</value>
        [DataMember(Name = "textovaAdresa", EmitDefaultValue = true)]
        public string TextovaAdresa { get; set; }

        /// <summary>
        /// Vazba na evidované číslo na dokumentu.
        /// </summary>
        /// <value>Vazba na evidované číslo na dokumentu.</value>
        [DataMember(Name = "cisloDoAdresy", EmitDefaultValue =true)]
        public string CisloDoAdresy { get; set; }

        /// <summary>
        /// Typ čísla popisného nebo evidenčního (RÚIAN). E: evidenční  o: orientační  p: popisné
        /// </summary>
        /// <value>Typ čísla popisného nebo evidenčního (RÚIAN). E: evidenční  o: orientační  p: popisné</value>
        [DataMember(Name = "typCisloDomovni", EmitDefaultValue = true)]
        public string TypCisloDomovni { get; set; }

        /// <summary>
        /// Příznak provedené standardizace adresy.
        /// </summary>
        /// <value>Příznak provedené standardizace adresy.</value>
        [DataMember(Name = "standardizaceAdresy", EmitDefaultValue = true)]
        public bool StandardizaceAdresy { get; set; }

        /// <summary>
        /// Poštovní směrovací číslo jako textový řetězec.
        /// </summary>
        /// <value>Poštovní směrovací číslo jako textový řetězec.</value>
        [DataMember(Name = "pscTxt", EmitDefaultValue = true)]
        public string PscTxt { get; set; }

        /// <summary>
        /// Typ adresy
        /// </summary>
        /// <value>Typ adresy</value>
        [DataMember(Name = "typAdresy", EmitDefaultValue = true)]
        public string TypAdresy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // Prints every member on its own line in declaration order. Null strings append
            // nothing, so a missing name shows as an empty value after the colon, and an unset
            // code prints as 0, which can't be told apart from a real zero.
            var sb = new System.Text.StringBuilder();
            sb.Append("class AdresaCeu {\n");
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
            sb.Append("  TypAdresy: ").Append(TypAdresy).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Serializes with Newtonsoft.Json, which honours the DataContract and DataMember
            // attributes, so the output uses the lowercase wire names. Indented formatting makes
            // it suited to logging or display rather than compact transport.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // KodStatu (string) maxLength
            if (this.KodStatu != null && this.KodStatu.Length > 3) {
                // The min and max checks on KodStatu together allow exactly 3 characters, so "CZE"
                // passes and "CZ" or "CZEC" fails. The message wording says "less than" and
                // "greater than", but the conditions themselves accept a length of 3. A null
                // KodStatu skips both checks.
                yield return new ValidationResult("Invalid value for KodStatu, length must be less than 3.", new[] { "KodStatu" });
            }

            // KodStatu (string) minLength
            if (this.KodStatu != null && this.KodStatu.Length < 3) {
                // Yields a separate result from the maximum check. Because both conditions can't
                // hold at once, at most one KodStatu result is produced per call.
                yield return new ValidationResult("Invalid value for KodStatu, length must be greater than 3.", new[] { "KodStatu" });
            }

            // NazevStatu (string) maxLength
            if (this.NazevStatu != null && this.NazevStatu.Length > 32) {
                yield return new ValidationResult("Invalid value for NazevStatu, length must be less than 32.", new[] { "NazevStatu" });
            }

            // KodKraje (int) maximum
            if (this.KodKraje > (int)999) {
                // Integer ranges are inclusive at both ends, so 0 and 999 are accepted for
                // KodKraje. Each bound is its own check, so an out-of-range value yields exactly
                // one result.
                yield return new ValidationResult("Invalid value for KodKraje, must be a value less than or equal to 999.", new[] { "KodKraje" });
            }

            // KodKraje (int) minimum
            if (this.KodKraje < (int)0) {
                yield return new ValidationResult("Invalid value for KodKraje, must be a value greater than or equal to 0.", new[] { "KodKraje" });
            }

            // NazevKraje (string) maxLength
            if (this.NazevKraje != null && this.NazevKraje.Length > 32) {
                yield return new ValidationResult("Invalid value for NazevKraje, length must be less than 32.", new[] { "NazevKraje" });
            }

            // KodOkresu (int) maximum
            if (this.KodOkresu > (int)9999) {
                // KodOkresu allows 0 to 9999 inclusive, one more decimal digit than KodKraje.
                yield return new ValidationResult("Invalid value for KodOkresu, must be a value less than or equal to 9999.", new[] { "KodOkresu" });
            }

            // KodOkresu (int) minimum
            if (this.KodOkresu < (int)0) {
                yield return new ValidationResult("Invalid value for KodOkresu, must be a value greater than or equal to 0.", new[] { "KodOkresu" });
            }

            // NazevOkresu (string) maxLength
            if (this.NazevOkresu != null && this.NazevOkresu.Length > 32) {
                yield return new ValidationResult("Invalid value for NazevOkresu, length must be less than 32.", new[] { "NazevOkresu" });
            }

            // KodObce (int) maximum
            if (this.KodObce > (int)999999) {
                // KodObce allows up to six digits, 0 to 999999 inclusive.
                yield return new ValidationResult("Invalid value for KodObce, must be a value less than or equal to 999999.", new[] { "KodObce" });
            }

            // KodObce (int) minimum
            if (this.KodObce < (int)0) {
                yield return new ValidationResult("Invalid value for KodObce, must be a value greater than or equal to 0.", new[] { "KodObce" });
            }

            // NazevObce (string) maxLength
            if (this.NazevObce != null && this.NazevObce.Length > 48) {
                // Name limits differ by field. Obec, městská část, ulice and část obce names allow
                // 48 characters, while stát, kraj, okres and obvod names allow 32. A string of
                // exactly the limit passes because the test is strictly greater than.
                yield return new ValidationResult("Invalid value for NazevObce, length must be less than 48.", new[] { "NazevObce" });
            }

            // KodSpravnihoObvodu (int) maximum
            if (this.KodSpravnihoObvodu > (int)999) {
                yield return new ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value less than or equal to 999.", new[] { "KodSpravnihoObvodu" });
            }

            // KodSpravnihoObvodu (int) minimum
            if (this.KodSpravnihoObvodu < (int)0) {
                yield return new ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value greater than or equal to 0.", new[] { "KodSpravnihoObvodu" });
            }

            // NazevSpravnihoObvodu (string) maxLength
            if (this.NazevSpravnihoObvodu != null && this.NazevSpravnihoObvodu.Length > 32) {
                yield return new ValidationResult("Invalid value for NazevSpravnihoObvodu, length must be less than 32.", new[] { "NazevSpravnihoObvodu" });
            }

            // KodMestskehoObvodu (int) maximum
            if (this.KodMestskehoObvodu > (int)999) {
                yield return new ValidationResult("Invalid value for KodMestskehoObvodu, must be a value less than or equal to 999.", new[] { "KodMestskehoObvodu" });
            }

            // KodMestskehoObvodu (int) minimum
            if (this.KodMestskehoObvodu < (int)0) {
                yield return new ValidationResult("Invalid value for KodMestskehoObvodu, must be a value greater than or equal to 0.", new[] { "KodMestskehoObvodu" });
            }

            // NazevMestskehoObvodu (string) maxLength
            if (this.NazevMestskehoObvodu != null && this.NazevMestskehoObvodu.Length > 32) {
                yield return new ValidationResult("Invalid value for NazevMestskehoObvodu, length must be less than 32.", new[] { "NazevMestskehoObvodu" });
            }

            // KodMestskeCastiObvodu (int) maximum
            if (this.KodMestskeCastiObvodu > (int)999999) {
                yield return new ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value less than or equal to 999999.", new[] { "KodMestskeCastiObvodu" });
            }

            // KodMestskeCastiObvodu (int) minimum
            if (this.KodMestskeCastiObvodu < (int)0) {
                yield return new ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value greater than or equal to 0.", new[] { "KodMestskeCastiObvodu" });
            }

            // KodUlice (int) maximum
            if (this.KodUlice > (int)9999999) {
                // KodUlice allows up to seven digits, 0 to 9999999 inclusive.
                yield return new ValidationResult("Invalid value for KodUlice, must be a value less than or equal to 9999999.", new[] { "KodUlice" });
            }

            // KodUlice (int) minimum
            if (this.KodUlice < (int)0) {
                yield return new ValidationResult("Invalid value for KodUlice, must be a value greater than or equal to 0.", new[] { "KodUlice" });
            }

            // NazevMestskeCastiObvodu (string) maxLength
            if (this.NazevMestskeCastiObvodu != null && this.NazevMestskeCastiObvodu.Length > 48) {
                yield return new ValidationResult("Invalid value for NazevMestskeCastiObvodu, length must be less than 48.", new[] { "NazevMestskeCastiObvodu" });
            }

            // NazevUlice (string) maxLength
            if (this.NazevUlice != null && this.NazevUlice.Length > 48) {
                yield return new ValidationResult("Invalid value for NazevUlice, length must be less than 48.", new[] { "NazevUlice" });
            }

            // CisloDomovni (int) maximum
            if (this.CisloDomovni > (int)9999) {
                // Only the upper bound is checked for CisloDomovni, so any value from int.MinValue
                // to 9999 produces no result.
                yield return new ValidationResult("Invalid value for CisloDomovni, must be a value less than or equal to 9999.", new[] { "CisloDomovni" });
            }

            // DoplnekAdresy (string) maxLength
            if (this.DoplnekAdresy != null && this.DoplnekAdresy.Length > 1500) {
                // The free-text fields DoplnekAdresy and TextovaAdresa share the 1500-character
                // limit. Length counts UTF-16 code units, so characters outside the basic plane
                // count twice.
                yield return new ValidationResult("Invalid value for DoplnekAdresy, length must be less than 1500.", new[] { "DoplnekAdresy" });
            }

            // KodCastiObce (int) maximum
            if (this.KodCastiObce > (int)999999) {
                yield return new ValidationResult("Invalid value for KodCastiObce, must be a value less than or equal to 999999.", new[] { "KodCastiObce" });
            }

            // KodCastiObce (int) minimum
            if (this.KodCastiObce < (int)0) {
                yield return new ValidationResult("Invalid value for KodCastiObce, must be a value greater than or equal to 0.", new[] { "KodCastiObce" });
            }

            // CisloOrientacni (int) maximum
            if (this.CisloOrientacni > (int)999) {
                // CisloOrientacni has only the maximum check. Example: 999 passes, 1000 yields one
                // result, -1 yields none.
                yield return new ValidationResult("Invalid value for CisloOrientacni, must be a value less than or equal to 999.", new[] { "CisloOrientacni" });
            }

            // CisloOrientacniPismeno (string) maxLength
            if (this.CisloOrientacniPismeno != null && this.CisloOrientacniPismeno.Length > 1) {
                // The letter suffix may be null, empty or a single character. An empty string
                // passes because no minimum length is set.
                yield return new ValidationResult("Invalid value for CisloOrientacniPismeno, length must be less than 1.", new[] { "CisloOrientacniPismeno" });
            }

            // NazevCastiObce (string) maxLength
            if (this.NazevCastiObce != null && this.NazevCastiObce.Length > 48) {
                yield return new ValidationResult("Invalid value for NazevCastiObce, length must be less than 48.", new[] { "NazevCastiObce" });
            }

            // KodAdresnihoMista (int) maximum
            if (this.KodAdresnihoMista > (int)999999999) {
                // KodAdresnihoMista allows up to nine digits. 999999999 still fits within int,
                // whose maximum is 2147483647, so the bound can actually be reached.
                yield return new ValidationResult("Invalid value for KodAdresnihoMista, must be a value less than or equal to 999999999.", new[] { "KodAdresnihoMista" });
            }

            // KodAdresnihoMista (int) minimum
            if (this.KodAdresnihoMista < (int)0) {
                yield return new ValidationResult("Invalid value for KodAdresnihoMista, must be a value greater than or equal to 0.", new[] { "KodAdresnihoMista" });
            }

            // TextovaAdresa (string) maxLength
            if (this.TextovaAdresa != null && this.TextovaAdresa.Length > 1500) {
                yield return new ValidationResult("Invalid value for TextovaAdresa, length must be less than 1500.", new[] { "TextovaAdresa" });
            }

            // CisloDoAdresy (string) maxLength
            if (this.CisloDoAdresy != null && this.CisloDoAdresy.Length > 255) {
                // CisloDoAdresy may be up to 255 characters, with no lower limit.
                yield return new ValidationResult("Invalid value for CisloDoAdresy, length must be less than 255.", new[] { "CisloDoAdresy" });
            }

            // TypCisloDomovni (string) maxLength
            if (this.TypCisloDomovni != null && this.TypCisloDomovni.Length > 64) {
                yield return new ValidationResult("Invalid value for TypCisloDomovni, length must be less than 64.", new[] { "TypCisloDomovni" });
            }

            // TypCisloDomovni (string) minLength
            if (this.TypCisloDomovni != null && this.TypCisloDomovni.Length < 1) {
                // Length < 1 is true only for an empty string. So TypCisloDomovni may be null,
                // which skips both checks, but may not be empty, and any length from 1 to 64
                // passes.
                yield return new ValidationResult("Invalid value for TypCisloDomovni, length must be greater than 1.", new[] { "TypCisloDomovni" });
            }

            // TypAdresy (string) maxLength
            if (this.TypAdresy != null && this.TypAdresy.Length > 64) {
                yield return new ValidationResult("Invalid value for TypAdresy, length must be less than 64.", new[] { "TypAdresy" });
            }

            // TypAdresy (string) minLength
            if (this.TypAdresy != null && this.TypAdresy.Length < 1) {
                // Same rule for TypAdresy: null is allowed, empty is rejected, and 1 to 64
                // characters pass.
                yield return new ValidationResult("Invalid value for TypAdresy, length must be greater than 1.", new[] { "TypAdresy" });
            }

            // Checks run and yield lazily in declaration order, and the results are not
            // short-circuited. A caller that enumerates the whole sequence gets every failing
            // field, not just the first.
            yield break;
        }
    }
}
