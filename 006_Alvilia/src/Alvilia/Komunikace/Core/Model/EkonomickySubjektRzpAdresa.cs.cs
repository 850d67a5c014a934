using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Adresa ze zdroje RZP
    /// </summary>
    [DataContract(Name = "EkonomickySubjektRzpAdresa")]
    public class EkonomickySubjektRzpAdresa : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickySubjektRzpAdresa" /> class.
        /// </summary>
        /// <param name="kodStatu">3 bytový kód státu v souladu s číselníkem MO.</param>
        /// <param name="nazevStatu">Popis státu v souladu s číselníkem MO.</param>
        /// <param name="kodKraje">Kód kraje v souladu s číselníkem MO.</param>
        /// <param name="nazevKraje">Popis státu v souladu s číselníkem MO.</param>
        /// <param name="kodOkresu">Kód okresu v souladu s číselníkem MO.</param>
        /// <param name="nazevOkresu">Popis okresu v souladu s číselníkem MO.</param>
        /// <param name="kodObce">Kód obce v souladu s číselníkem MO.</param>
        /// <param name="nazevObce">Popis obce v souladu s číselníkem MO.</param>
        /// <param name="kodSpravnihoObvodu">Kód správního obvodu obce v souladu s číselníkem MO.</param>
        /// <param name="nazevSpravnihoObvodu">Popis správního obvodu obce v souladu s číselníkem MO.</param>
        /// <param name="kodMestskehoObvodu">Kód městského obvodu v souladu s číselníkem MO.</param>
        /// <param name="nazevMestskehoObvodu">Popis městského obvodu v souladu s číselníkem MO.</param>
        /// <param name="kodMestskeCastiObvodu">Kód městské části v souladu s číselníkem MO.</param>
        /// <param name="kodUlice">Kód ulice v souladu s číselníkem MO.</param>
        /// <param name="nazevMestskeCastiObvodu">Název městské části v souladu s číselníkem MO.</param>
        /// <param name="nazevUlice">Název ulice v souladu s číselníkem MO.</param>
        /// <param name="cisloDomovni">Číslo domovní.</param>
        /// <param name="doplnekAdresy">Upřesňující popis adresního místa.</param>
        /// <param name="kodCastiObce">Kód části obce v souladu s číselníkem MO.</param>
        /// <param name="cisloOrientacni">Číslo orientační.</param>
        /// <param name="cisloOrientacniPismeno">Písmeno orientačního čísla.</param>
        /// <param name="nazevCastiObce">Název části obce v souladu s číselníkem MO.</param>
        /// <param name="kodAdresnihoMista">Identifikační číslo územního prvku dle číselníku odpovídajícího ISKN.</param>
        /// <param name="psc">Poštovní směrovací číslo.</param>
        /// <param name="textovaAdresa">Textová adresa se zvolenými oddělovači jednotlivých částí adresy.</param>
        /// <param name="cisloDoAdresy">Max 255 znaků.</param>
        /// <param name="typCisloDomovni">Max 64 znaků.</param>
        /// <param name="standardizaceAdresy">Indikátor standardizace adresy. Příklad: false.</param>
        /// <param name="pscTxt">Poštovní směrovací číslo v textovém řetězci XXXXX. Příklad: 11000.</param>
        /// <param name="platnostOd">Datum začátku platnosti dané adresy uložené v RZP. Příklad: 2011-01-15T00:00:00.000+01:00.</param>
        /// <param name="platnostDo">Datum konce platnosti dané adresy uložené v RZP. Příklad: 2011-01-15T00:00:00.000+01:00.</param>
        /// <param name="typAdresy">Max 64 znaků.</param>
        public EkonomickySubjektRzpAdresa(string kodStatu = default(string), string nazevStatu = default(string), int kodKraje = default(int), string nazevKraje = default(string), int kodOkresu = default(int), string nazevOkresu = default(string), int kodObce = default(int), string nazevObce = default(string), int kodSpravnihoObvodu = default(int), string nazevSpravnihoObvodu = default(string), int kodMestskehoObvodu = default(int), string nazevMestskehoObvodu = default(string), int kodMestskeCastiObvodu = default(int), int kodUlice = default(int), string nazevMestskeCastiObvodu = default(string), string nazevUlice = default(string), int cisloDomovni = default(int), string doplnekAdresy = default(string), int kodCastiObce = default(int), int cisloOrientacni = default(int), string cisloOrientacniPismeno = default(string), string nazevCastiObce = default(string), int kodAdresnihoMista = default(int), int psc = default(int), string textovaAdresa = default(string), string cisloDoAdresy = default(string), string typCisloDomovni = default(string), bool standardizaceAdresy = default(bool), string pscTxt = default(string), DateTime platnostOd = default(DateTime), DateTime platnostDo = default(DateTime), string typAdresy = default(string))
        {
            // The constructor assigns every argument to its property as is and checks nothing.
            // Range and length rules are applied only when Validate runs, so an out-of-range
            // instance can be built, printed and serialized.
            KodStatu = kodStatu;
            NazevStatu = nazevStatu;
            // Numeric codes default to 0 when omitted. 0 lies inside every range Validate checks,
            // so a missing code cannot be told apart from a real code 0 by validation alone.
            KodKraje = kodKraje;
            NazevKraje = nazevKraje;
            KodOkresu = kodOkresu;
            NazevOkresu = nazevOkresu;
            KodObce = kodObce;
            NazevObce = nazevObce;
            KodSpravnihoObvodu = kodSpravnihoObvodu;
            NazevSpravnihoObvodu = nazevSpravnihoObvodu;
            KodMestskehoObvodu = kodMestskehoObvodu;
            NazevMestskehoObvodu = nazevMestskehoObvodu;
            KodMestskeCastiObvodu = kodMestskeCastiObvodu;
            KodUlice = kodUlice;
            NazevMestskeCastiObvodu = nazevMestskeCastiObvodu;
            NazevUlice = nazevUlice;
            CisloDomovni = cisloDomovni;
            DoplnekAdresy = doplnekAdresy;
            KodCastiObce = kodCastiObce;
            CisloOrientacni = cisloOrientacni;
            CisloOrientacniPismeno = cisloOrientacniPismeno;
            NazevCastiObce = nazevCastiObce;
            KodAdresnihoMista = kodAdresnihoMista;
            Psc = psc;
            TextovaAdresa = textovaAdresa;
            CisloDoAdresy = cisloDoAdresy;
            TypCisloDomovni = typCisloDomovni;
            StandardizaceAdresy = standardizaceAdresy;
            PscTxt = pscTxt;
            // An omitted date stays at DateTime.MinValue rather than null. With EmitDefaultValue
            // set to true, that value is still written to JSON through OpenAPIDateConverter.
            PlatnostOd = platnostOd;
            PlatnostDo = platnostDo;
            TypAdresy = typAdresy;
        }

        /// <summary>
        /// 3 bytový kód státu v souladu s číselníkem MO
        /// </summary>
        /// <value>3 bytový kód státu v souladu s číselníkem MO</value>
        [DataMember(Name = "kodStatu", EmitDefaultValue = true)]
        public string KodStatu { get; set; }

        /// <summary>
        /// Popis státu v souladu s číselníkem MO
        /// </summary>
        /// <value>Popis státu v souladu s číselníkem MO</value>
        [DataMember(Name = "nazevStatu", EmitDefaultValue = true)]
        public string NazevStatu { get; set; }

        /// <summary>
        /// Kód kraje v souladu s číselníkem MO
        /// </summary>
        /// <value>Kód kraje v souladu s číselníkem MO</value>
        [DataMember(Name = "kodKraje", EmitDefaultValue = true)]
        public int KodKraje { get; set; }

        /// <summary>
        /// Popis státu v souladu s číselníkem MO
        /// </summary>
        /// <value>Popis státu v souladu s číselníkem MO</value>
        [DataMember(Name = "nazevKraje", EmitDefaultValue = true)]
        public string NazevKraje { get; set; }

        /// <summary>
        /// Kód okresu v souladu s číselníkem MO
        /// </summary>
        /// <value>Kód okresu v souladu s číselníkem MO</value>
        [DataMember(Name = "kodOkresu", EmitDefaultValue = true)]
        public int KodOkresu { get; set; }

        /// <summary>
        /// Popis okresu v souladu s číselníkem MO
        /// </summary>
        /// <value>Popis okresu v souladu s číselníkem MO</value>
        [DataMember(Name = "nazevOkresu", EmitDefaultValue = true)]
        public string NazevOkresu { get; set; }

        /// <summary>
        /// Kód obce v souladu s číselníkem MO
        /// </summary>
        /// <value>Kód obce v souladu s číselníkem MO</value>
        [DataMember(Name = "kodObce", EmitDefaultValue = true)]
        public int KodObce { get; set; }

        /// <summary>
        /// Popis obce v souladu s číselníkem MO
        /// </summary>
        /// <value>Popis obce v souladu s číselníkem MO</value>
        [DataMember(Name = "nazevObce", EmitDefaultValue = true)]
        public string NazevObce { get; set; }

        /// <summary>
        /// Kód správního obvodu obce v souladu s číselníkem MO
        /// </summary>
        /// <value>Kód správního obvodu obce v souladu s číselníkem MO</value>
        [DataMember(Name = "kodSpravnihoObvodu", EmitDefaultValue = true)]
        public int KodSpravnihoObvodu { get; set; }

        /// <summary>
        /// Popis správního obvodu obce v souladu s číselníkem MO
        /// </summary>
        /// <value>Popis správního obvodu obce v souladu s číselníkem MO</value>
        [DataMember(Name = "nazevSpravnihoObvodu", EmitDefaultValue = true)]
        public string NazevSpravnihoObvodu { get; set; }

        /// <summary>
        /// Kód městského obvodu v souladu s číselníkem MO
        /// </summary>
        /// <value>Kód městského obvodu v souladu s číselníkem MO</value>
        [DataMember(Name = "kodMestskehoObvodu", EmitDefaultValue = true)]
        public int KodMestskehoObvodu { get; set; }

        /// <summary>
        /// Popis městského obvodu v souladu s číselníkem MO
        /// </summary>
        /// <value>Popis městského obvodu v souladu s číselníkem MO</value>
        [DataMember(Name = "nazevMestskehoObvodu", EmitDefaultValue = true)]
        public string NazevMestskehoObvodu { get; set; }

        /// <summary>
        /// Kód městské části v souladu s číselníkem MO
        /// </summary>
        /// <value>Kód městské části v souladu s číselníkem MO</value>
        [DataMember(Name = "kodMestskeCastiObvodu", EmitDefaultValue = true)]
        public int KodMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Kód ulice v souladu s číselníkem MO
        /// </summary>
        /// <value>Kód ulice v souladu s číselníkem MO</value>
        [DataMember(Name = "kodUlice", EmitDefaultValue = true)]
        public int KodUlice { get; set; }

        /// <summary>
        /// Název městské části v souladu s číselníkem MO
        /// </summary>
        /// <value>Název městské části v souladu s číselníkem MO</value>
        [DataMember(Name = "nazevMestskeCastiObvodu", EmitDefaultValue = true)]
        public string NazevMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Název ulice v souladu s číselníkem MO
        /// </summary>
        /// <value>Název ulice v souladu s číselníkem MO</value>
        [DataMember(Name = "nazevUlice", EmitDefaultValue = true)]
        public string NazevUlice { get; set; }

        /// <summary>
        /// Číslo domovní
        /// </summary>
        /// <value>Číslo domovní</value>
        [DataMember(Name = "cisloDomovni", EmitDefaultValue = true)]
        public int CisloDomovni { get; set; }

        /// <summary>
        /// Upřesňující popis adresního místa
        /// </summary>
        /// <value>Upřesňující popis adresního místa</value>
        [DataMember(Name = "doplnekAdresy", EmitDefaultValue = true)]
        public string DoplnekAdresy { get; set; }

        /// <summary>
        /// Kód části obce v souladu s číselníkem MO
        /// </summary>
        /// <value>Kód části obce v souladu s číselníkem MO</value>
        [DataMember(Name = "kodCastiObce", EmitDefaultValue = true)]
        public int KodCastiObce { get; set; }

        /// <summary>
        /// Číslo orientační
        /// </summary>
        /// <value>Číslo orientační</value>
        [DataMember(Name = "cisloOrientacni", EmitDefaultValue = true)]
        public int CisloOrientacni { get; set; }

        /// <summary>
        /// Písmeno orientačního čísla
        /// </summary>
        /// <value>Písmeno orientačního čísla</value>
        [DataMember(Name = "cisloOrientacniPismeno", EmitDefaultValue = true)]
        public string CisloOrientacniPismeno { get; set; }

        /// <summary>
        /// Název části obce v souladu s číselníkem MO
        /// </summary>
        /// <value>Název části obce v souladu s číselníkem MO</value>
        [DataMember(Name = "nazevCastiObce", EmitDefaultValue = true)]
        public string NazevCastiObce { get; set; }

        /// <summary>
        /// Identifikační číslo územního prvku dle číselníku odpovídajícího ISKN
        /// </summary>
        /// <value>Identifikační číslo územního prvku dle číselníku odpovídajícího ISKN</value>
        [DataMember(Name = "kodAdresnihoMista", EmitDefaultValue = true)]
        public int KodAdresnihoMista { get; set; }

        /// <summary>
        /// Poštovní směrovací číslo
        /// </summary>
        /// <value>Poštovní směrovací číslo</value>
        [DataMember(Name = "psc", EmitDefaultValue = true)]
        public int Psc { get; set; }

        /// <summary>
        /// Textová adresa se zvolenými oddělovači jednotlivých částí adresy
        /// </summary>
        /// <value>Textová adresa se zvolenými oddělovači jednotlivých částí adresy</value>
        [DataMember(Name = "textovaAdresa", EmitDefaultValue = true)]
        public string TextovaAdresa { get; set; }

        /// <summary>
        /// Max 255 znaků
        /// </summary>
        /// <value>Max 255 znaků</value>
        [DataMember(Name = "cisloDoAdresy", EmitDefaultValue = true)]
        public string CisloDoAdresy { get; set; }

        /// <summary>
        /// Max 64 znaků
        /// </summary>
        /// <value>Max 64 znaků</value>
        [DataMember(Name = "typCisloDomovni", EmitDefaultValue = true)]
        public string TypCisloDomovni { get; set; }

        /// <summary>
        /// Indikátor standardizace adresy. Příklad: false
        /// </summary>
        /// <value>Indikátor standardizace adresy. Příklad: false</value>
        [DataMember(Name = "standardizaceAdresy", EmitDefaultValue = true)]
        public bool StandardizaceAdresy { get; set; }

        /// <summary>
        /// Poštovní směrovací číslo v textovém řetězci XXXXX. Příklad: 11000
        /// </summary>
        /// <value>Poštovní směrovací číslo v textovém řetězci XXXXX. Příklad: 11000</value>
        [DataMember(Name = "pscTxt", EmitDefaultValue = true)]
        public string PscTxt { get; set; }

        /// <summary>
        /// Datum začátku platnosti dané adresy uložené v RZP. Příklad: 2011-01-15T00:00:00.000+01:00
        /// </summary>
        /// <value>Datum začátku platnosti dané adresy uložené v RZP. Příklad: 2011-01-15T00:00:00.000+01:00</value>
        [DataMember(Name = "platnostOd", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostOd { get; set; }

        /// <summary>
        /// Datum konce platnosti dané adresy uložené v RZP. Příklad: 2011-01-15T00:00:00.000+01:00
        /// </summary>
        /// <value>Datum konce platnosti dané adresy uložené v RZP. Příklad: 2011-01-15T00:00:00.000+01:00</value>
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime PlatnostDo { get; set; }

        /// <summary>
        /// Max 64 znaků
        /// </summary>
        /// <value>Max 64 znaků</value>
        [DataMember(Name = "typAdresy", EmitDefaultValue = true)]
        public string TypAdresy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each property goes on its own line as "  Name: value". A null string appends
            // nothing, so a null field and an empty field print the same way.
            var sb = new StringBuilder();
            sb.Append("class EkonomickySubjektRzpAdresa {\n");
            sb.Append("  KodStatu: ").Append(KodStatu).Append("\n");
            sb.Append("  NazevStatu: ").Append(NazevStatu).Append("\n");
            // An int appends in its plain decimal form, so the code 0 prints as "0" and does not
            // show up as a blank.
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
            // A bool prints as "True" or "False" here, not the lower-case "true" or "false" used
            // in JSON.
            sb.Append("  StandardizaceAdresy: ").Append(StandardizaceAdresy).Append("\n");
            sb.Append("  PscTxt: ").Append(PscTxt).Append("\n");
            // The dates print in the current culture's default DateTime format, so this text can
            // differ between machines. Use ToJson when the output must be stable.
            sb.Append("  PlatnostOd: ").Append(PlatnostOd).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  TypAdresy: ").Append(TypAdresy).Append("\n");
            sb.Append("}\n");
            // The text is meant for logs and debugging. No code shown parses it back into an
            // object.
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serialization uses Newtonsoft.Json with indentation and the class's own attributes,
            // so the date fields go through OpenAPIDateConverter. Every property is written,
            // including nulls and zeros.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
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
                // The two KodStatu checks together require exactly 3 characters whenever the value
                // is not null. Null skips both checks, while an empty string fails the minimum
                // check.
                yield return new ValidationResult("Invalid value for KodStatu, length must be less than 3.", new [] { "KodStatu" });
            }

            // KodStatu (string) minLength
            if (this.KodStatu != null && this.KodStatu.Length < 3)
            {
                // This check rejects lengths 0, 1 and 2. A value such as "CZE" passes both checks.
                yield return new ValidationResult("Invalid value for KodStatu, length must be greater than 3.", new [] { "KodStatu" });
            }

            // NazevStatu (string) maxLength
            if (this.NazevStatu != null && this.NazevStatu.Length > 32)
            {
                // Every failed rule yields its own result and the loop continues, so one instance
                // can report several failures. Each result names the single property it concerns.
                yield return new ValidationResult("Invalid value for NazevStatu, length must be less than 32.", new [] { "NazevStatu" });
            }

            // KodKraje (int) maximum
            if (this.KodKraje > (int)999)
            {
                // The bounds are inclusive: 0 and 999 pass, while 1000 and -1 fail. Each of the
                // two checks below can fail only on its own side of the range.
                yield return new ValidationResult("Invalid value for KodKraje, must be a value less than or equal to 999.", new [] { "KodKraje" });
            }

            // KodKraje (int) minimum
            if (this.KodKraje < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodKraje, must be a value greater than or equal to 0.", new [] { "KodKraje" });
            }

            // NazevKraje (string) maxLength
            if (this.NazevKraje != null && this.NazevKraje.Length > 32)
            {
                yield return new ValidationResult("Invalid value for NazevKraje, length must be less than 32.", new [] { "NazevKraje" });
            }

            // KodOkresu (int) maximum
            if (this.KodOkresu > (int)9999)
            {
                // The upper bound is inclusive: 9999 passes and 10000 fails.
                yield return new ValidationResult("Invalid value for KodOkresu, must be a value less than or equal to 9999.", new [] { "KodOkresu" });
            }

            // KodOkresu (int) minimum
            if (this.KodOkresu < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodOkresu, must be a value greater than or equal to 0.", new [] { "KodOkresu" });
            }

            // NazevOkresu (string) maxLength
            if (this.NazevOkresu != null && this.NazevOkresu.Length > 32)
            {
                yield return new ValidationResult("Invalid value for NazevOkresu, length must be less than 32.", new [] { "NazevOkresu" });
            }

            // KodObce (int) maximum
            if (this.KodObce > (int)999999)
            {
                // KodObce, KodMestskeCastiObvodu and KodCastiObce share the inclusive range 0 to
                // 999999, which is at most six digits.
                yield return new ValidationResult("Invalid value for KodObce, must be a value less than or equal to 999999.", new [] { "KodObce" });
            }

            // KodObce (int) minimum
            if (this.KodObce < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodObce, must be a value greater than or equal to 0.", new [] { "KodObce" });
            }

            // NazevObce (string) maxLength
            if (this.NazevObce != null && this.NazevObce.Length > 48)
            {
                // A string length check counts UTF-16 characters. A 48-character name passes and a
                // 49-character name fails.
                yield return new ValidationResult("Invalid value for NazevObce, length must be less than 48.", new [] { "NazevObce" });
            }

            // KodSpravnihoObvodu (int) maximum
            if (this.KodSpravnihoObvodu > (int)999)
            {
                yield return new ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value less than or equal to 999.", new [] { "KodSpravnihoObvodu" });
            }

            // KodSpravnihoObvodu (int) minimum
            if (this.KodSpravnihoObvodu < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value greater than or equal to 0.", new [] { "KodSpravnihoObvodu" });
            }

            // NazevSpravnihoObvodu (string) maxLength
            if (this.NazevSpravnihoObvodu != null && this.NazevSpravnihoObvodu.Length > 32)
            {
                yield return new ValidationResult("Invalid value for NazevSpravnihoObvodu, length must be less than 32.", new [] { "NazevSpravnihoObvodu" });
            }

            // KodMestskehoObvodu (int) maximum
            if (this.KodMestskehoObvodu > (int)999)
            {
                yield return new ValidationResult("Invalid value for KodMestskehoObvodu, must be a value less than or equal to 999.", new [] { "KodMestskehoObvodu" });
            }

            // KodMestskehoObvodu (int) minimum
            if (this.KodMestskehoObvodu < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodMestskehoObvodu, must be a value greater than or equal to 0.", new [] { "KodMestskehoObvodu" });
            }

            // NazevMestskehoObvodu (string) maxLength
            if (this.NazevMestskehoObvodu != null && this.NazevMestskehoObvodu.Length > 32)
            {
                yield return new ValidationResult("Invalid value for NazevMestskehoObvodu, length must be less than 32.", new [] { "NazevMestskehoObvodu" });
            }

            // KodMestskeCastiObvodu (int) maximum
            if (this.KodMestskeCastiObvodu > (int)999999)
            {
                yield return new ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value less than or equal to 999999.", new [] { "KodMestskeCastiObvodu" });
            }

            // KodMestskeCastiObvodu (int) minimum
            if (this.KodMestskeCastiObvodu < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value greater than or equal to 0.", new [] { "KodMestskeCastiObvodu" });
            }

            // KodUlice (int) maximum
            if (this.KodUlice > (int)9999999)
            {
                // KodUlice allows values up to 9999999, which is seven digits, inclusive.
                yield return new ValidationResult("Invalid value for KodUlice, must be a value less than or equal to 9999999.", new [] { "KodUlice" });
            }

            // KodUlice (int) minimum
            if (this.KodUlice < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodUlice, must be a value greater than or equal to 0.", new [] { "KodUlice" });
            }

            // NazevMestskeCastiObvodu (string) maxLength
            if (this.NazevMestskeCastiObvodu != null && this.NazevMestskeCastiObvodu.Length > 48)
            {
                yield return new ValidationResult("Invalid value for NazevMestskeCastiObvodu, length must be less than 48.", new [] { "NazevMestskeCastiObvodu" });
            }

            // NazevUlice (string) maxLength
            if (this.NazevUlice != null && this.NazevUlice.Length > 48)
            {
                yield return new ValidationResult("Invalid value for NazevUlice, length must be less than 48.", new [] { "NazevUlice" });
            }

            // CisloDomovni (int) maximum
            if (this.CisloDomovni > (int)9999)
            {
                // CisloDomovni has only an upper bound of 9999. No minimum is checked for it.
                yield return new ValidationResult("Invalid value for CisloDomovni, must be a value less than or equal to 9999.", new [] { "CisloDomovni" });
            }

            // DoplnekAdresy (string) maxLength
            if (this.DoplnekAdresy != null && this.DoplnekAdresy.Length > 1500)
            {
                // DoplnekAdresy and TextovaAdresa allow free text of up to 1500 characters.
                yield return new ValidationResult("Invalid value for DoplnekAdresy, length must be less than 1500.", new [] { "DoplnekAdresy" });
            }

            // KodCastiObce (int) maximum
            if (this.KodCastiObce > (int)999999)
            {
                yield return new ValidationResult("Invalid value for KodCastiObce, must be a value less than or equal to 999999.", new [] { "KodCastiObce" });
            }

            // KodCastiObce (int) minimum
            if (this.KodCastiObce < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodCastiObce, must be a value greater than or equal to 0.", new [] { "KodCastiObce" });
            }

            // CisloOrientacni (int) maximum
            if (this.CisloOrientacni > (int)999)
            {
                // CisloOrientacni has only an upper bound of 999. No minimum is checked for it.
                yield return new ValidationResult("Invalid value for CisloOrientacni, must be a value less than or equal to 999.", new [] { "CisloOrientacni" });
            }

            // CisloOrientacniPismeno (string) maxLength
            if (this.CisloOrientacniPismeno != null && this.CisloOrientacniPismeno.Length > 1)
            {
                // The letter field holds at most one character. Null and the empty string both
                // pass.
                yield return new ValidationResult("Invalid value for CisloOrientacniPismeno, length must be less than 1.", new [] { "CisloOrientacniPismeno" });
            }

            // NazevCastiObce (string) maxLength
            if (this.NazevCastiObce != null && this.NazevCastiObce.Length > 48)
            {
                yield return new ValidationResult("Invalid value for NazevCastiObce, length must be less than 48.", new [] { "NazevCastiObce" });
            }

            // KodAdresnihoMista (int) maximum
            if (this.KodAdresnihoMista > (int)999999999)
            {
                // The bound 999999999 allows nine digits and still fits inside int. Any value
                // above it would have to be larger than nine digits.
                yield return new ValidationResult("Invalid value for KodAdresnihoMista, must be a value less than or equal to 999999999.", new [] { "KodAdresnihoMista" });
            }

            // KodAdresnihoMista (int) minimum
            if (this.KodAdresnihoMista < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodAdresnihoMista, must be a value greater than or equal to 0.", new [] { "KodAdresnihoMista" });
            }

            // TextovaAdresa (string) maxLength
            if (this.TextovaAdresa != null && this.TextovaAdresa.Length > 1500)
            {
                yield return new ValidationResult("Invalid value for TextovaAdresa, length must be less than 1500.", new [] { "TextovaAdresa" });
            }

            // CisloDoAdresy (string) maxLength
            if (this.CisloDoAdresy != null && this.CisloDoAdresy.Length > 255)
            {
                // CisloDoAdresy has a maximum length only, so an empty string passes.
                yield return new ValidationResult("Invalid value for CisloDoAdresy, length must be less than 255.", new [] { "CisloDoAdresy" });
            }

            // TypCisloDomovni (string) maxLength
            if (this.TypCisloDomovni != null && this.TypCisloDomovni.Length > 64)
            {
                // The two TypCisloDomovni checks allow lengths from 1 to 64. Null skips both
                // checks, while an empty string fails the minimum check.
                yield return new ValidationResult("Invalid value for TypCisloDomovni, length must be less than 64.", new [] { "TypCisloDomovni" });
            }

            // TypCisloDomovni (string) minLength
            if (this.TypCisloDomovni != null && this.TypCisloDomovni.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypCisloDomovni, length must be greater than 1.", new [] { "TypCisloDomovni" });
            }

            // TypAdresy (string) maxLength
            if (this.TypAdresy != null && this.TypAdresy.Length > 64)
            {
                // TypAdresy follows the same rule as TypCisloDomovni: a length of 1 to 64
                // characters when not null.
                yield return new ValidationResult("Invalid value for TypAdresy, length must be less than 64.", new [] { "TypAdresy" });
            }

            // TypAdresy (string) minLength
            if (this.TypAdresy != null && this.TypAdresy.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypAdresy, length must be greater than 1.", new [] { "TypAdresy" });
            }

            // Validation covers only ranges and lengths. Dates, PSC, PscTxt and
            // StandardizaceAdresy are not checked here, and neither is any relation between
            // fields.
            yield break;
        }
    }
}
