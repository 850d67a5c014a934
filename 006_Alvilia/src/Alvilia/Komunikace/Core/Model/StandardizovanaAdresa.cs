using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model {
    /// <summary>
    /// Standardizovaná adresa. U Skrytých adres je takto vyplněncý pouze atribut KodAdresnihoMista.
    /// </summary>
    [DataContract(Name = "StandardizovanaAdresa")]
    public class StandardizovanaAdresa : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="StandardizovanaAdresa" /> class.
        /// </summary>
        /// <param name="typStavebnihoObjektu">Typ budovy.</param>
        /// <param name="cisloDomovni">Číslo domovní budovy, pokud existuje. Pokud ne, jde o 0..</param>
        /// <param name="cisloOrientacni">Číslo orientační vchodu do budovy. Pokud neexistuje, je 0. .</param>
        /// <param name="cisloOrientacniPismeno">Písmeno orientačího čísla, může se v adrese vyskytnout..</param>
        /// <param name="kodAdresnihoMista">Kód adresního místa. Spojuje tuto adresu se Základními registry ČÚZK..</param>
        /// <param name="kodCastiObce">Kód části obce v registru RUIAN (ČÚZK)..</param>
        /// <param name="kodKraje">Kód kraje.</param>
        /// <param name="kodMestskeCastiObvodu">Kód městské části hl.m. Prahy resp. obvodu statutárních měst..</param>
        /// <param name="kodMestskehoObvoduP">Kód městského obvodu Prahy..</param>
        /// <param name="kodObce">Kód obce v registru RUIAN (ČÚZK)..</param>
        /// <param name="kodOkresu">Kód okresu v registru RUIAN (ČÚZK)..</param>
        /// <param name="kodSpravnihoObvoduP">Kód správního obvodu Prahy..</param>
        /// <param name="kodStavebnihoObjektu">Kód stavebního objektu v registru RUIAN (ČÚZK)..</param>
        /// <param name="kodUlice">Kód ulice v registru RUIAN (ČÚZK)..</param>
        /// <param name="nazevCastiObce">Název části obce v registru RUIAN (ČÚZK)..</param>
        /// <param name="nazevKraje">Název kraje pokud není kraj Hlavní město Praha..</param>
        /// <param name="nazevMestskeCastiObvodu">Název městské části hl.m. Prahy resp. obvodu statutárních měst..</param>
        /// <param name="nazevMestskehoObvoduP">Název městského obvodu Prahy..</param>
        /// <param name="nazevObce">Název obce..</param>
        /// <param name="nazevOkresu">Název okresu..</param>
        /// <param name="nazevSpravnihoObvoduP">Název správního obvodu..</param>
        /// <param name="nazevUlice">Název ulice..</param>
        /// <param name="psc">PSČ.</param>
        /// <param name="textovaAdresa">Textový řetězec adresy obsahující všechny části adresy za předpokladu validní struktury.</param>
        public StandardizovanaAdresa(string typStavebnihoObjektu = default(string), int cisloDomovni = default(int), int cisloOrientacni = default(int), string cisloOrientacniPismeno = default(string), int kodAdresnihoMista = default(int), int kodCastiObce = default(int), int kodKraje = default(int), int kodMestskeCastiObvodu = default(int), int kodMestskehoObvoduP = default(int), int kodObce = default(int), int kodOkresu = default(int), int kodSpravnihoObvoduP = default(int), int kodStavebnihoObjektu = default(int), int kodUlice = default(int), string nazevCastiObce = default(string), string nazevKraje = default(string), string nazevMestskeCastiObvodu = default(string), string nazevMestskehoObvoduP = default(string), string nazevObce = default(string), string nazevOkresu = default(string), string nazevSpravnihoObvoduP = default(string), string nazevUlice = default(string), int psc = default(int), string textovaAdresa = default(string)) {
            // Only stores values; ranges and lengths are reported by Validate and never enforced
            // on construction.
            this.TypStavebnihoObjektu = typStavebnihoObjektu;
            // 0 means the building has no house number, per the field's own description, so 0 is a
            // valid value, not "missing data".
            this.CisloDomovni = cisloDomovni;
            // Likewise 0 means no orientation number exists for the entrance.
            this.CisloOrientacni = cisloOrientacni;
            this.CisloOrientacniPismeno = cisloOrientacniPismeno;
            // For a hidden address this is the only filled attribute, so every other code is 0 and
            // every other string null; consumers must not treat those zeros as real codes.
            this.KodAdresnihoMista = kodAdresnihoMista;
            this.KodCastiObce = kodCastiObce;
            this.KodKraje = kodKraje;
            this.KodMestskeCastiObvodu = kodMestskeCastiObvodu;
            this.KodMestskehoObvoduP = kodMestskehoObvoduP;
            this.KodObce = kodObce;
            this.KodOkresu = kodOkresu;
            this.KodSpravnihoObvoduP = kodSpravnihoObvoduP;
            this.KodStavebnihoObjektu = kodStavebnihoObjektu;
            this.KodUlice = kodUlice;
            this.NazevCastiObce = nazevCastiObce;
            this.NazevKraje = nazevKraje;
            this.NazevMestskeCastiObvodu = nazevMestskeCastiObvodu;
            this.NazevMestskehoObvoduP = nazevMestskehoObvoduP;
            this.NazevObce = nazevObce;
            this.NazevOkresu = nazevOkresu;
            this.NazevSpravnihoObvoduP = nazevSpravnihoObvoduP;
            this.NazevUlice = nazevUlice;
            // Psc is an int, so a leading zero in a postcode would be lost; it is carried as a
            // number, not text.
            this.Psc = psc;
            // TextovaAdresa is a ready-made text of the whole address, complete only when the
            // structure is valid.
            this.TextovaAdresa = textovaAdresa;
        }

        /// <summary>
        /// Typ budovy
        /// </summary>
        /// <value>Typ budovy</value>
        [DataMember(Name = "typStavebnihoObjektu", EmitDefaultValue = true)]
        public string TypStavebnihoObjektu { get; set; }

        /// <summary>
        /// Číslo domovní budovy, pokud existuje. Pokud ne, jde o 0.
        /// </summary>
        /// <value>Číslo domovní budovy, pokud existuje. Pokud ne, jde o 0.</value>
        [DataMember(Name = "cisloDomovni", EmitDefaultValue = true)]
        public int CisloDomovni { get; set; }

        /// <summary>
        /// Číslo orientační vchodu do budovy. Pokud neexistuje, je 0. 
        /// </summary>
        /// <value>Číslo orientační vchodu do budovy. Pokud neexistuje, je 0. </value>
        [DataMember(Name = "cisloOrientacni", EmitDefaultValue = true)]
        public int CisloOrientacni { get; set; }

        /// <summary>
        /// Písmeno orientačího čísla, může se v adrese vyskytnout.
        /// </summary>
        /// <value>Písmeno orientačího čísla, může se v adrese vyskytnout.</value>
        [DataMember(Name = "cisloOrientacniPismeno", EmitDefaultValue = true)]
        public string CisloOrientacniPismeno { get; set; }

        /// <summary>
        /// Kód adresního místa. Spojuje tuto adresu se Základními registry ČÚZK.
        /// </summary>
        /// <value>Kód adresního místa. Spojuje tuto adresu se Základními registry ČÚZK.</value>
        [DataMember(Name = "kodAdresnihoMista", EmitDefaultValue = true)]
        public int KodAdresnihoMista { get; set; }

        /// <summary>
        /// Kód části obce v registru RUIAN (ČÚZK).
        /// </summary>
        /// <value>Kód části obce v registru RUIAN (ČÚZK).</value>
        [DataMember(Name = "kodCastiObce", EmitDefaultValue = true)]
        public int KodCastiObce { get; set; }

        /// <summary>
        /// Kód kraje
        /// </summary>
        /// <value>Kód kraje</value>
        [DataMember(Name = "kodKraje", EmitDefaultValue = true)]
        public int KodKraje { get; set; }

        /// <summary>
        /// Kód městské části hl.m. Prahy resp. obvodu statutárních měst.
        /// </summary>
        /// <value>Kód městské části hl.m. Prahy resp. obvodu statutárních měst.</value>
        [DataMember(Name = "kodMestskeCastiObvodu", EmitDefaultValue = true)]
        public int KodMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Kód městského obvodu Prahy.
        /// </summary>
        /// <value>Kód městského obvodu Prahy.</value>
        [DataMember(Name = "kodMestskehoObvoduP", EmitDefaultValue = true)]
        public int KodMestskehoObvoduP { get; set; }

        /// <summary>
        /// Kód obce v registru RUIAN (ČÚZK).
        /// </summary>
        /// <value>Kód obce v registru RUIAN (ČÚZK).</value>
        [DataMember(Name = "kodObce", EmitDefaultValue = true)]
        public int KodObce { get; set; }

        /// <summary>
        /// Kód okresu v registru RUIAN (ČÚZK).
        /// </summary>
        /// <value>Kód okresu v registru RUIAN (ČÚZK).</value>
        [DataMember(Name = "kodOkresu", EmitDefaultValue = true)]
        public int KodOkresu { get; set; }

        /// <summary>
        /// Kód správního obvodu Prahy.
        /// </summary>
        /// <value>Kód správního obvodu Prahy.</value>
        [DataMember(Name = "kodSpravnihoObvoduP", EmitDefaultValue = true)]
        public int KodSpravnihoObvoduP { get; set; }

        /// <summary>
        /// Kód stavebního objektu v registru RUIAN (ČÚZK).
        /// </summary>
        /// <value>Kód stavebního objektu v registru RUIAN (ČÚZK).</value>
        [DataMember(Name = "kodStavebnihoObjektu", EmitDefaultValue = true)]
        public int KodStavebnihoObjektu { get; set; }

        /// <summary>
        /// Kód ulice v registru RUIAN (ČÚZK).
        /// </summary>
        /// <value>Kód ulice v registru RUIAN (ČÚZK).</value>
        [DataMember(Name = "kodUlice", EmitDefaultValue = true)]
        public int KodUlice { get; set; }

        /// <summary>
        /// Název části obce v registru RUIAN (ČÚZK).
        /// </summary>
        /// <value>Název části obce v registru RUIAN (ČÚZK).</value>
        [DataMember(Name = "nazevCastiObce", EmitDefaultValue = true)]
        public string NazevCastiObce { get; set; }

        /// <summary>
        /// Název kraje pokud není kraj Hlavní město Praha.
        /// </summary>
        /// <value>Název kraje pokud není kraj Hlavní město Praha.</value>
        [DataMember(Name = "nazevKraje", EmitDefaultValue = true)]
        public string NazevKraje { get; set; }

        /// <summary>
        /// Název městské části hl.m. Prahy resp. obvodu statutárních měst.
        /// </summary>
        /// <value>Název městské části hl.m. Prahy resp. obvodu statutárních měst.</value>
        [DataMember(Name = "nazevMestskeCastiObvodu", EmitDefaultValue = true)]
        public string NazevMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Název městského obvodu Prahy.
        /// </summary>
        /// <value>Název městského obvodu Prahy.</value>
        [DataMember(Name = "nazevMestskehoObvoduP", EmitDefaultValue = true)]
        public string NazevMestskehoObvoduP { get; set; }

        /// <summary>
        /// Název obce.
        /// </summary>
        /// <value>Název obce.</value>
        [DataMember(Name = "nazevObce", EmitDefaultValue = true)]
        public string NazevObce { get; set; }

        /// <summary>
        /// Název okresu.
        /// </summary>
        /// <value>Název okresu.</value>
        [DataMember(Name = "nazevOkresu", EmitDefaultValue = true)]
        public string NazevOkresu { get; set; }

        /// <summary>
        /// Název správního obvodu.
        /// </summary>
        /// <value>Název správního obvodu.</value>
        [DataMember(Name = "nazevSpravnihoObvoduP", EmitDefaultValue = true)]
        public string NazevSpravnihoObvoduP { get; set; }

        /// <summary>
        /// Název ulice.
        /// </summary>
        /// <value>Název ulice.</value>
        [DataMember(Name = "nazevUlice", EmitDefaultValue = true)]
        public string NazevUlice { get; set; }

        /// <summary>
        /// PSČ
        /// </summary>
        /// <value>PSČ</value>
        [DataMember(Name = "psc", EmitDefaultValue = true)]
        public int Psc { get; set; }

        /// <summary>
        /// Textový řetězec adresy obsahující všechny části adresy za předpokladu validní struktury
        /// </summary>
        /// <value>Textový řetězec adresy obsahující všechny části adresy za předpokladu validní struktury</value>
        [DataMember(Name = "textovaAdresa", EmitDefaultValue = true)]
        public string TextovaAdresa { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append("class StandardizovanaAdresa {\n");
            sb.Append("  TypStavebnihoObjektu: ").Append(TypStavebnihoObjektu).Append("\n");
            // Integer fields print 0 when absent, matching how an unset house or orientation
            // number is stored.
            sb.Append("  CisloDomovni: ").Append(CisloDomovni).Append("\n");
            sb.Append("  CisloOrientacni: ").Append(CisloOrientacni).Append("\n");
            sb.Append("  CisloOrientacniPismeno: ").Append(CisloOrientacniPismeno).Append("\n");
            sb.Append("  KodAdresnihoMista: ").Append(KodAdresnihoMista).Append("\n");
            sb.Append("  KodCastiObce: ").Append(KodCastiObce).Append("\n");
            sb.Append("  KodKraje: ").Append(KodKraje).Append("\n");
            sb.Append("  KodMestskeCastiObvodu: ").Append(KodMestskeCastiObvodu).Append("\n");
            sb.Append("  KodMestskehoObvoduP: ").Append(KodMestskehoObvoduP).Append("\n");
            sb.Append("  KodObce: ").Append(KodObce).Append("\n");
            sb.Append("  KodOkresu: ").Append(KodOkresu).Append("\n");
            sb.Append("  KodSpravnihoObvoduP: ").Append(KodSpravnihoObvoduP).Append("\n");
            sb.Append("  KodStavebnihoObjektu: ").Append(KodStavebnihoObjektu).Append("\n");
            sb.Append("  KodUlice: ").Append(KodUlice).Append("\n");
            sb.Append("  NazevCastiObce: ").Append(NazevCastiObce).Append("\n");
            sb.Append("  NazevKraje: ").Append(NazevKraje).Append("\n");
            sb.Append("  NazevMestskeCastiObvodu: ").Append(NazevMestskeCastiObvodu).Append("\n");
            sb.Append("  NazevMestskehoObvoduP: ").Append(NazevMestskehoObvoduP).Append("\n");
            sb.Append("  NazevObce: ").Append(NazevObce).Append("\n");
            sb.Append("  NazevOkresu: ").Append(NazevOkresu).Append("\n");
            sb.Append("  NazevSpravnihoObvoduP: ").Append(NazevSpravnihoObvoduP).Append("\n");
            sb.Append("  NazevUlice: ").Append(NazevUlice).Append("\n");
            sb.Append("  Psc: ").Append(Psc).Append("\n");
            sb.Append("  TextovaAdresa: ").Append(TextovaAdresa).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Every int field is emitted even when 0 because EmitDefaultValue is true, so a hidden
            // address still serializes all its zero codes.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // CisloDomovni (int) maximum
            if (this.CisloDomovni > (int)9999) {
                // CisloDomovni has no lower bound, so a negative number passes; 9999 itself is
                // accepted.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloDomovni, must be a value less than or equal to 9999.", new[] { "CisloDomovni" });
            }

            // CisloOrientacni (int) maximum
            if (this.CisloOrientacni > (int)999) {
                // CisloOrientacni also has no minimum; the 999 limit is inclusive.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloOrientacni, must be a value less than or equal to 999.", new[] { "CisloOrientacni" });
            }

            // CisloOrientacniPismeno (string) maxLength
            if (this.CisloOrientacniPismeno != null && this.CisloOrientacniPismeno.Length > 1) {
                // At most one character: null, empty or a single letter passes; "ab" fails despite
                // the message saying "less than 1".
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloOrientacniPismeno, length must be less than 1.", new[] { "CisloOrientacniPismeno" });
            }

            // KodAdresnihoMista (int) maximum
            if (this.KodAdresnihoMista > (int)999999999) {
                // Together with the minimum check below, the code must lie in 0..999999999
                // inclusive; 0, used for unset values, passes.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodAdresnihoMista, must be a value less than or equal to 999999999.", new[] { "KodAdresnihoMista" });
            }

            // KodAdresnihoMista (int) minimum
            if (this.KodAdresnihoMista < (int)0) {
                // The minimum check follows the maximum check, so a value out of range yields
                // exactly one of the two results, never both.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodAdresnihoMista, must be a value greater than or equal to 0.", new[] { "KodAdresnihoMista" });
            }

            // KodCastiObce (int) maximum
            if (this.KodCastiObce > (int)999999) {
                // Range 0..999999 inclusive, at most six digits.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodCastiObce, must be a value less than or equal to 999999.", new[] { "KodCastiObce" });
            }

            // KodCastiObce (int) minimum
            if (this.KodCastiObce < (int)0) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodCastiObce, must be a value greater than or equal to 0.", new[] { "KodCastiObce" });
            }

            // KodKraje (int) maximum
            if (this.KodKraje > (int)999) {
                // Range 0..999 inclusive; 0 passes, so an unfilled region code is not reported.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodKraje, must be a value less than or equal to 999.", new[] { "KodKraje" });
            }

            // KodKraje (int) minimum
            if (this.KodKraje < (int)0) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodKraje, must be a value greater than or equal to 0.", new[] { "KodKraje" });
            }

            // KodMestskeCastiObvodu (int) maximum
            if (this.KodMestskeCastiObvodu > (int)999999) {
                // Range 0..999999 inclusive.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value less than or equal to 999999.", new[] { "KodMestskeCastiObvodu" });
            }

            // KodMestskeCastiObvodu (int) minimum
            if (this.KodMestskeCastiObvodu < (int)0) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value greater than or equal to 0.", new[] { "KodMestskeCastiObvodu" });
            }

            // KodMestskehoObvoduP (int) maximum
            if (this.KodMestskehoObvoduP > (int)999) {
                // Range 0..999 inclusive, same as KodSpravnihoObvoduP below.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskehoObvoduP, must be a value less than or equal to 999.", new[] { "KodMestskehoObvoduP" });
            }

            // KodMestskehoObvoduP (int) minimum
            if (this.KodMestskehoObvoduP < (int)0) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskehoObvoduP, must be a value greater than or equal to 0.", new[] { "KodMestskehoObvoduP" });
            }

            // KodObce (int) maximum
            if (this.KodObce > (int)999999) {
                // Range 0..999999 inclusive, the same width as KodCastiObce.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodObce, must be a value less than or equal to 999999.", new[] { "KodObce" });
            }

            // KodObce (int) minimum
            if (this.KodObce < (int)0) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodObce, must be a value greater than or equal to 0.", new[] { "KodObce" });
            }

            // KodOkresu (int) maximum
            if (this.KodOkresu > (int)9999) {
                // Range 0..9999 inclusive.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodOkresu, must be a value less than or equal to 9999.", new[] { "KodOkresu" });
            }

            // KodOkresu (int) minimum
            if (this.KodOkresu < (int)0) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodOkresu, must be a value greater than or equal to 0.", new[] { "KodOkresu" });
            }

            // KodSpravnihoObvoduP (int) maximum
            if (this.KodSpravnihoObvoduP > (int)999) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodSpravnihoObvoduP, must be a value less than or equal to 999.", new[] { "KodSpravnihoObvoduP" });
            }

            // KodSpravnihoObvoduP (int) minimum
            if (this.KodSpravnihoObvoduP < (int)0) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodSpravnihoObvoduP, must be a value greater than or equal to 0.", new[] { "KodSpravnihoObvoduP" });
            }

            // KodStavebnihoObjektu (int) maximum
            if (this.KodStavebnihoObjektu > (int)999999999) {
                // Range 0..999999999 inclusive, the same limit as KodAdresnihoMista.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodStavebnihoObjektu, must be a value less than or equal to 999999999.", new[] { "KodStavebnihoObjektu" });
            }

            // KodStavebnihoObjektu (int) minimum
            if (this.KodStavebnihoObjektu < (int)0) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodStavebnihoObjektu, must be a value greater than or equal to 0.", new[] { "KodStavebnihoObjektu" });
            }

            // KodUlice (int) maximum
            if (this.KodUlice > (int)9999999) {
                // Range 0..9999999 inclusive, seven digits.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodUlice, must be a value less than or equal to 9999999.", new[] { "KodUlice" });
            }

            // KodUlice (int) minimum
            if (this.KodUlice < (int)0) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodUlice, must be a value greater than or equal to 0.", new[] { "KodUlice" });
            }

            // NazevCastiObce (string) maxLength
            if (this.NazevCastiObce != null && this.NazevCastiObce.Length > 48) {
                // Names allow up to 48 characters for municipality, its part, city district and
                // street, and up to 32 for region, district and the Prague units; each limit is
                // inclusive.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevCastiObce, length must be less than 48.", new[] { "NazevCastiObce" });
            }

            // NazevKraje (string) maxLength
            if (this.NazevKraje != null && this.NazevKraje.Length > 32) {
                // 32 characters passes, 33 fails. A null name is never reported.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevKraje, length must be less than 32.", new[] { "NazevKraje" });
            }

            // NazevMestskeCastiObvodu (string) maxLength
            if (this.NazevMestskeCastiObvodu != null && this.NazevMestskeCastiObvodu.Length > 48) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevMestskeCastiObvodu, length must be less than 48.", new[] { "NazevMestskeCastiObvodu" });
            }

            // NazevMestskehoObvoduP (string) maxLength
            if (this.NazevMestskehoObvoduP != null && this.NazevMestskehoObvoduP.Length > 32) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevMestskehoObvoduP, length must be less than 32.", new[] { "NazevMestskehoObvoduP" });
            }

            // NazevObce (string) maxLength
            if (this.NazevObce != null && this.NazevObce.Length > 48) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevObce, length must be less than 48.", new[] { "NazevObce" });
            }

            // NazevOkresu (string) maxLength
            if (this.NazevOkresu != null && this.NazevOkresu.Length > 32) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevOkresu, length must be less than 32.", new[] { "NazevOkresu" });
            }

            // NazevSpravnihoObvoduP (string) maxLength
            if (this.NazevSpravnihoObvoduP != null && this.NazevSpravnihoObvoduP.Length > 32) {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevSpravnihoObvoduP, length must be less than 32.", new[] { "NazevSpravnihoObvoduP" });
            }

            // NazevUlice (string) maxLength
            if (this.NazevUlice != null && this.NazevUlice.Length > 48) {
                // The 48-character limit is inclusive, as with the other names.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevUlice, length must be less than 48.", new[] { "NazevUlice" });
            }

            // TextovaAdresa (string) maxLength
            if (this.TextovaAdresa != null && this.TextovaAdresa.Length > 1500) {
                // Up to 1500 characters is accepted; beyond that one result is yielded.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TextovaAdresa, length must be less than 1500.", new[] { "TextovaAdresa" });
            }

            // CisloOrientacni, CisloDomovni, TypStavebnihoObjektu and Psc have no lower bound or
            // format check, and fields are checked independently, so one call can report several
            // invalid fields.
            yield break;
        }
    }

}
