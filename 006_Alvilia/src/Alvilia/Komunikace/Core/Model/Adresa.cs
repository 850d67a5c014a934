using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Adresa
    /// </summary>
    [DataContract(Name = "Adresa")]
    public class Adresa : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Adresa" /> class.
        /// </summary>
        /// <param name="kodStatu">Kód státu (ISO3, velká písmena, textový). (required).</param>
        /// <param name="nazevStatu">Název státu v češtině. (required).</param>
        /// <param name="kodKraje">Kód kraje. (required).</param>
        /// <param name="nazevKraje">Název kraje. (required).</param>
        /// <param name="kodOkresu">Kód okresu. (required).</param>
        /// <param name="nazevOkresu">Název okresu. (required).</param>
        /// <param name="kodObce">Kód obce (převzato z registru RUIAN). (required).</param>
        /// <param name="nazevObce">Název obce. (required).</param>
        /// <param name="kodSpravnihoObvodu">Kód správního obvodu obce s rozšířenou působností. (required).</param>
        /// <param name="nazevSpravnihoObvodu">Název správního obvodu obce s rozšířenou působností. (required).</param>
        /// <param name="kodMestskehoObvodu">Kód městského obvodu / městské části (uvádí se pouze u statutárních měst členících se na městské obvody a městské části). (required).</param>
        /// <param name="nazevMestskehoObvodu">Název městského obvodu / městské části (uvádí se pouze u statutárních měst členících se na městské obvody a městské části). (required).</param>
        /// <param name="kodMestskeCastiObvodu">Kód městské části nebo městského obvodu (uvádí se pouze u statutárních měst členících se na městské obvody a městské části). (required).</param>
        /// <param name="kodUlice">Kód adresy (uvádí se, pokud se jedná o adresu v ulici, jinak se uvádí &#x27;0&#x27;). (required).</param>
        /// <param name="nazevMestskeCastiObvodu">Název městské části nebo městského obvodu (uvádí se pouze u statutárních měst členících se na městské obvody a městské části). (required).</param>
        /// <param name="nazevUlice">Název ulice. (required).</param>
        /// <param name="cisloDomovni">Číslo domovní - hodnota z řetězce KodADRM1. (required).</param>
        /// <param name="doplnekAdresy">Dodatek k adrese. (required).</param>
        /// <param name="kodCastiObce">Kód části obce (uvádí se, pokud je obec členěna na části obce, jinak se uvádí &#x27;0&#x27;). (required).</param>
        /// <param name="cisloOrientacni">Číslo orientační. (required).</param>
        /// <param name="cisloOrientacniPismeno">Písmeno u čísla orientačního. (required).</param>
        /// <param name="nazevCastiObce">Název části obce. (required).</param>
        /// <param name="kodAdresnihoMista">Adresní místo (uvádí se, pokud existuje, jinak se uvádí &#x27;0&#x27;). (required).</param>
        /// <param name="psc">PSČ. (required).</param>
        /// <param name="textovaAdresa">Textová adresa - řetězec s celou adresou. (required).</param>
        /// <param name="cisloDoAdresy">Hodnota pro volitelný parametr CISLODO (pokud je požadována standardizace adres a povolené formáty zahrnují typDoAdresy). (required).</param>
        /// <param name="typCisloDomovni">Typ čísla domovního - hodnota z řetězce KodADRM1. (required).</param>
        /// <param name="standardizaceAdresy">Informace o původu adresy - byla nalezena a standardizována nebo nebyla nalezena a je tím pádem pouze textovým řetězcem. (required).</param>
        /// <param name="pscTxt">PSČ zobrazené jako textový řetězec (validace běhá nad tímto řetězcem). (required).</param>
        public Adresa(string kodStatu = default(string), string nazevStatu = default(string), int kodKraje = default(int), string nazevKraje = default(string), int kodOkresu = default(int), string nazevOkresu = default(string), int kodObce = default(int), string nazevObce = default(string), int kodSpravnihoObvodu = default(int), string nazevSpravnihoObvodu = default(string), int kodMestskehoObvodu = default(int), string nazevMestskehoObvodu = default(string), int kodMestskeCastiObvodu = default(int), int kodUlice = default(int), string nazevMestskeCastiObvodu = default(string), string nazevUlice = default(string), int cisloDomovni = default(int), string doplnekAdresy = default(string), int kodCastiObce = default(int), int cisloOrientacni = default(int), string cisloOrientacniPismeno = default(string), string nazevCastiObce = default(string), int kodAdresnihoMista = default(int), int psc = default(int), string textovaAdresa = default(string), string cisloDoAdresy = default(string), string typCisloDomovni = default(string), bool standardizaceAdresy = default(bool), string pscTxt = default(string))
        {
            // No parameter is checked here. Ints default to 0 and strings to null, so an omitted
            // argument passes the range checks in Validate. Ranges and lengths are enforced only
            // when Validate is called.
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
            // Psc and PscTxt are assigned independently. Nothing in this class keeps the number
            // and the text form consistent, and Validate checks neither of them.
            this.Psc = psc;
            this.TextovaAdresa = textovaAdresa;
            this.CisloDoAdresy = cisloDoAdresy;
            this.TypCisloDomovni = typCisloDomovni;
            this.StandardizaceAdresy = standardizaceAdresy;
            this.PscTxt = pscTxt;
        }

        /// <summary>
        /// Kód státu (ISO3, velká písmena, textový).
        /// </summary>
        /// <value>Kód státu (ISO3, velká písmena, textový).</value>
        [DataMember(Name = "kodStatu", EmitDefaultValue = true)]
        public string KodStatu { get; set; }

        /// <summary>
        /// Název státu v češtině.
        /// </summary>
        /// <value>Název státu v češtině.</value>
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
        [DataMember(Name = "kodOkresu", EmitDefaultValue = true)]
        public int KodOkresu { get; set; }

        /// <summary>
        /// Název okresu.
        /// </summary>
        /// <value>Název okresu.</value>
        [DataMember(Name = "nazevOkresu", EmitDefaultValue = true)]
        public string NazevOkresu { get; set; }

        /// <summary>
        /// Kód obce (převzato z registru RUIAN).
        /// </summary>
        /// <value>Kód obce (převzato z registru RUIAN).</value>
        [DataMember(Name = "kodObce", EmitDefaultValue = true)]
        public int KodObce { get; set; }

        /// <summary>
        /// Název obce.
        /// </summary>
        /// <value>Název obce.</value>
        [DataMember(Name = "nazevObce", EmitDefaultValue = true)]
        public string NazevObce { get; set; }

        /// <summary>
        /// Kód správního obvodu obce s rozšířenou působností.
        /// </summary>
        /// <value>Kód správního obvodu obce s rozšířenou působností.</value>
        [DataMember(Name = "kodSpravnihoObvodu", EmitDefaultValue = true)]
        public int KodSpravnihoObvodu { get; set; }

        /// <summary>
        /// Název správního obvodu obce s rozšířenou působností.
        /// </summary>
        /// <value>Název správního obvodu obce s rozšířenou působností.</value>
        [DataMember(Name = "nazevSpravnihoObvodu", EmitDefaultValue = true)]
        public string NazevSpravnihoObvodu { get; set; }

        /// <summary>
        /// Kód městského obvodu / městské části (uvádí se pouze u statutárních měst členících se na městské obvody a městské části).
        /// </summary>
        /// <value>Kód městského obvodu / městské části (uvádí se pouze u statutárních měst členících se na městské obvody a městské části).</value>
        [DataMember(Name = "kodMestskehoObvodu", EmitDefaultValue = true)]
        public int KodMestskehoObvodu { get; set; }

        /// <summary>
        /// Název městského obvodu / městské části (uvádí se pouze u statutárních měst členících se na městské obvody a městské části).
        /// </summary>
        /// <value>Název městského obvodu / městské části (uvádí se pouze u statutárních měst členících se na městské obvody a městské části).</value>
        [DataMember(Name = "nazevMestskehoObvodu", EmitDefaultValue = true)]
        public string NazevMestskehoObvodu { get; set; }

        /// <summary>
        /// Kód městské části nebo městského obvodu (uvádí se pouze u statutárních měst členících se na městské obvody a městské části).
        /// </summary>
        /// <value>Kód městské části nebo městského obvodu (uvádí se pouze u statutárních měst členících se na městské obvody a městské části).</value>
        [DataMember(Name = "kodMestskeCastiObvodu", EmitDefaultValue = true)]
        public int KodMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Kód adresy (uvádí se, pokud se jedná o adresu v ulici, jinak se uvádí &#x27;0&#x27;).
        /// </summary>
        /// <value>Kód adresy (uvádí se, pokud se jedná o adresu v ulici, jinak se uvádí &#x27;0&#x27;).</value>
        [DataMember(Name = "kodUlice", EmitDefaultValue = true)]
        public int KodUlice { get; set; }

        /// <summary>
        /// Název městské části nebo městského obvodu (uvádí se pouze u statutárních měst členících se na městské obvody a městské části).
        /// </summary>
        /// <value>Název městské části nebo městského obvodu (uvádí se pouze u statutárních měst členících se na městské obvody a městské části).</value>
        [DataMember(Name = "nazevMestskeCastiObvodu", EmitDefaultValue = true)]
        public string NazevMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Název ulice.
        /// </summary>
        /// <value>Název ulice.</value>
        [DataMember(Name = "nazevUlice", EmitDefaultValue = true)]
        public string NazevUlice { get; set; }

        /// <summary>
        /// Číslo domovní - hodnota z řetězce KodADRM1.
        /// </summary>
        /// <value>Číslo domovní - hodnota z řetězce KodADRM1.</value>
        [DataMember(Name = "cisloDomovni", EmitDefaultValue = true)]
        public int CisloDomovni { get; set; }

        /// <summary>
        /// Dodatek k adrese.
        /// </summary>
        /// <value>Dodatek k adrese.</value>
        [DataMember(Name = "doplnekAdresy", EmitDefaultValue = true)]
        public string DoplnekAdresy { get; set; }

        /// <summary>
        /// Kód části obce (uvádí se, pokud je obec členěna na části obce, jinak se uvádí &#x27;0&#x27;).
        /// </summary>
        /// <value>Kód části obce (uvádí se, pokud je obec členěna na části obce, jinak se uvádí &#x27;0&#x27;).</value>
        [DataMember(Name = "kodCastiObce", EmitDefaultValue = true)]
        public int KodCastiObce { get; set; }

        /// <summary>
        /// Číslo orientační.
        /// </summary>
        /// <value>Číslo orientační.</value>
        [DataMember(Name = "cisloOrientacni", EmitDefaultValue = true)]
        public int CisloOrientacni { get; set; }

        /// <summary>
        /// Písmeno u čísla orientačního.
        /// </summary>
        /// <value>Písmeno u čísla orientačního.</value>
        [DataMember(Name = "cisloOrientacniPismeno", EmitDefaultValue = true)]
        public string CisloOrientacniPismeno { get; set; }

        /// <summary>
        /// Název části obce.
        /// </summary>
        /// <value>Název části obce.</value>
        [DataMember(Name = "nazevCastiObce", EmitDefaultValue = true)]
        public string NazevCastiObce { get; set; }

        /// <summary>
        /// Adresní místo (uvádí se, pokud existuje, jinak se uvádí &#x27;0&#x27;).
        /// </summary>
        /// <value>Adresní místo (uvádí se, pokud existuje, jinak se uvádí &#x27;0&#x27;).</value>
        [DataMember(Name = "kodAdresnihoMista", EmitDefaultValue = true)]
        public int KodAdresnihoMista { get; set; }

        /// <summary>
        /// PSČ.
        /// </summary>
        /// <value>PSČ.</value>
        [DataMember(Name = "psc", EmitDefaultValue = true)]
        public int Psc { get; set; }

        /// <summary>
        /// Textová adresa - řetězec s celou adresou.
        /// </summary>
        /// <value>Textová adresa - řetězec s celou adresou.</value>
        [DataMember(Name = "textovaAdresa", EmitDefaultValue = true)]
        public string TextovaAdresa { get; set; }

        /// <summary>
        /// Hodnota pro volitelný parametr CISLODO (pokud je požadována standardizace adres a povolené formáty zahrnují typDoAdresy).
        /// </summary>
        /// <value>Hodnota pro volitelný parametr CISLODO (pokud je požadována standardizace adres a povolené formáty zahrnují typDoAdresy).</value>
        [DataMember(Name = "cisloDoAdresy", EmitDefaultValue = true)]
        public string CisloDoAdresy { get; set; }

        /// <summary>
        /// Typ čísla domovního - hodnota z řetězce KodADRM1.
        /// </summary>
        /// <value>Typ čísla domovního - hodnota z řetězce KodADRM1.</value>
        [DataMember(Name = "typCisloDomovni", EmitDefaultValue = true)]
        public string TypCisloDomovni { get; set; }

        /// <summary>
        /// Informace o původu adresy - byla nalezena a standardizována nebo nebyla nalezena a je tím pádem pouze textovým řetězcem.
        /// </summary>
        /// <value>Informace o původu adresy - byla nalezena a standardizována nebo nebyla nalezena a je tím pádem pouze textovým řetězcem.</value>
        [DataMember(Name = "standardizaceAdresy", EmitDefaultValue = true)]
        public bool StandardizaceAdresy { get; set; }

        /// <summary>
        /// PSČ zobrazené jako textový řetězec (validace běhá nad tímto řetězcem).
        /// </summary>
        /// <value>PSČ zobrazené jako textový řetězec (validace běhá nad tímto řetězcem).</value>
        [DataMember(Name = "pscTxt", EmitDefaultValue = true)]
        public string PscTxt { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null string appends nothing, so its line reads as an empty "Name: " and cannot be
            // told apart from an empty string. Ints and bools are formatted by
            // StringBuilder.Append, so a bool prints as True or False.
            StringBuilder sb = new StringBuilder();
            sb.Append("class Adresa {\n");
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
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Uses JsonConvert's default settings, not AbstractOpenAPISchema.SerializerSettings;
            // this class does not derive from that base. JSON keys come from the DataMember names.
            // EmitDefaultValue = true writes zero ints, false bools and null strings rather than
            // omitting them.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // KodStatu (string) maxLength
            if (this.KodStatu != null && this.KodStatu.Length > 3)
            {
                // Together with the next check, this requires KodStatu to be exactly three
                // characters whenever it is set. "CZE" passes, "CZ" fails the minimum and "CZEC"
                // fails the maximum. Null passes both, but an empty string fails the minimum.
                // Because the method uses yield, results are produced lazily and every violated
                // rule is reported, each tagged with its member name.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodStatu, length must be less than 3.", new [] { "KodStatu" });
            }

            // KodStatu (string) minLength
            if (this.KodStatu != null && this.KodStatu.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodStatu, length must be greater than 3.", new [] { "KodStatu" });
            }

            // NazevStatu (string) maxLength
            if (this.NazevStatu != null && this.NazevStatu.Length > 32)
            {
                // Length counts UTF-16 code units, and the limit is inclusive: 32 characters pass,
                // 33 fail. The other maxLength checks follow the same rule with their own limits.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevStatu, length must be less than 32.", new [] { "NazevStatu" });
            }

            // KodKraje (int) maximum
            if (this.KodKraje > (int)999)
            {
                // KodKraje must lie in 0..999 inclusive. The default 0 is inside the range, so a
                // missing value validates the same as an explicit 0. The other int range checks
                // pair a maximum and a minimum in the same way.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodKraje, must be a value less than or equal to 999.", new [] { "KodKraje" });
            }

            // KodKraje (int) minimum
            if (this.KodKraje < (int)0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodKraje, must be a value greater than or equal to 0.", new [] { "KodKraje" });
            }

            // NazevKraje (string) maxLength
            if (this.NazevKraje != null && this.NazevKraje.Length > 32)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevKraje, length must be less than 32.", new [] { "NazevKraje" });
            }

            // KodOkresu (int) maximum
            if (this.KodOkresu > (int)9999)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodOkresu, must be a value less than or equal to 9999.", new [] { "KodOkresu" });
            }

            // KodOkresu (int) minimum
            if (this.KodOkresu < (int)0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodOkresu, must be a value greater than or equal to 0.", new [] { "KodOkresu" });
            }

            // NazevOkresu (string) maxLength
            if (this.NazevOkresu != null && this.NazevOkresu.Length > 32)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevOkresu, length must be less than 32.", new [] { "NazevOkresu" });
            }

            // KodObce (int) maximum
            if (this.KodObce > (int)999999)
            {
                // KodObce allows 0..999999 inclusive, so up to six digits; 1000000 fails.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodObce, must be a value less than or equal to 999999.", new [] { "KodObce" });
            }

            // KodObce (int) minimum
            if (this.KodObce < (int)0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodObce, must be a value greater than or equal to 0.", new [] { "KodObce" });
            }

            // NazevObce (string) maxLength
            if (this.NazevObce != null && this.NazevObce.Length > 48)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevObce, length must be less than 48.", new [] { "NazevObce" });
            }

            // KodSpravnihoObvodu (int) maximum
            if (this.KodSpravnihoObvodu > (int)999)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value less than or equal to 999.", new [] { "KodSpravnihoObvodu" });
            }

            // KodSpravnihoObvodu (int) minimum
            if (this.KodSpravnihoObvodu < (int)0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value greater than or equal to 0.", new [] { "KodSpravnihoObvodu" });
            }

            // NazevSpravnihoObvodu (string) maxLength
            if (this.NazevSpravnihoObvodu != null && this.NazevSpravnihoObvodu.Length > 32)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevSpravnihoObvodu, length must be less than 32.", new [] { "NazevSpravnihoObvodu" });
            }

            // KodMestskehoObvodu (int) maximum
            if (this.KodMestskehoObvodu > (int)999)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskehoObvodu, must be a value less than or equal to 999.", new [] { "KodMestskehoObvodu" });
            }

            // KodMestskehoObvodu (int) minimum
            if (this.KodMestskehoObvodu < (int)0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskehoObvodu, must be a value greater than or equal to 0.", new [] { "KodMestskehoObvodu" });
            }

            // NazevMestskehoObvodu (string) maxLength
            if (this.NazevMestskehoObvodu != null && this.NazevMestskehoObvodu.Length > 32)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevMestskehoObvodu, length must be less than 32.", new [] { "NazevMestskehoObvodu" });
            }

            // KodMestskeCastiObvodu (int) maximum
            if (this.KodMestskeCastiObvodu > (int)999999)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value less than or equal to 999999.", new [] { "KodMestskeCastiObvodu" });
            }

            // KodMestskeCastiObvodu (int) minimum
            if (this.KodMestskeCastiObvodu < (int)0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value greater than or equal to 0.", new [] { "KodMestskeCastiObvodu" });
            }

            // KodUlice (int) maximum
            if (this.KodUlice > (int)9999999)
            {
                // KodUlice allows up to seven digits, 0..9999999 inclusive.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodUlice, must be a value less than or equal to 9999999.", new [] { "KodUlice" });
            }

            // KodUlice (int) minimum
            if (this.KodUlice < (int)0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodUlice, must be a value greater than or equal to 0.", new [] { "KodUlice" });
            }

            // NazevMestskeCastiObvodu (string) maxLength
            if (this.NazevMestskeCastiObvodu != null && this.NazevMestskeCastiObvodu.Length > 48)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevMestskeCastiObvodu, length must be less than 48.", new [] { "NazevMestskeCastiObvodu" });
            }

            // NazevUlice (string) maxLength
            if (this.NazevUlice != null && this.NazevUlice.Length > 48)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevUlice, length must be less than 48.", new [] { "NazevUlice" });
            }

            // CisloDomovni (int) maximum
            if (this.CisloDomovni > (int)9999)
            {
                // CisloDomovni has only an upper bound of 9999. Negative values produce no result.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloDomovni, must be a value less than or equal to 9999.", new [] { "CisloDomovni" });
            }

            // DoplnekAdresy (string) maxLength
            if (this.DoplnekAdresy != null && this.DoplnekAdresy.Length > 1500)
            {
                // DoplnekAdresy and TextovaAdresa share the limit of 1500 characters inclusive.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for DoplnekAdresy, length must be less than 1500.", new [] { "DoplnekAdresy" });
            }

            // KodCastiObce (int) maximum
            if (this.KodCastiObce > (int)999999)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodCastiObce, must be a value less than or equal to 999999.", new [] { "KodCastiObce" });
            }

            // KodCastiObce (int) minimum
            if (this.KodCastiObce < (int)0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodCastiObce, must be a value greater than or equal to 0.", new [] { "KodCastiObce" });
            }

            // CisloOrientacni (int) maximum
            if (this.CisloOrientacni > (int)999)
            {
                // CisloOrientacni has only an upper bound of 999. Negative values produce no
                // result.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloOrientacni, must be a value less than or equal to 999.", new [] { "CisloOrientacni" });
            }

            // CisloOrientacniPismeno (string) maxLength
            if (this.CisloOrientacniPismeno != null && this.CisloOrientacniPismeno.Length > 1)
            {
                // CisloOrientacniPismeno may hold at most one character. Null and the empty string
                // both pass.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloOrientacniPismeno, length must be less than 1.", new [] { "CisloOrientacniPismeno" });
            }

            // NazevCastiObce (string) maxLength
            if (this.NazevCastiObce != null && this.NazevCastiObce.Length > 48)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevCastiObce, length must be less than 48.", new [] { "NazevCastiObce" });
            }

            // KodAdresnihoMista (int) maximum
            if (this.KodAdresnihoMista > (int)999999999)
            {
                // 999999999 still fits in int, whose maximum is 2147483647, so this comparison
                // cannot overflow. Nine-digit codes pass and ten-digit values above the limit
                // fail.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodAdresnihoMista, must be a value less than or equal to 999999999.", new [] { "KodAdresnihoMista" });
            }

            // KodAdresnihoMista (int) minimum
            if (this.KodAdresnihoMista < (int)0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KodAdresnihoMista, must be a value greater than or equal to 0.", new [] { "KodAdresnihoMista" });
            }

            // TextovaAdresa (string) maxLength
            if (this.TextovaAdresa != null && this.TextovaAdresa.Length > 1500)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TextovaAdresa, length must be less than 1500.", new [] { "TextovaAdresa" });
            }

            // CisloDoAdresy (string) maxLength
            if (this.CisloDoAdresy != null && this.CisloDoAdresy.Length > 255)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for CisloDoAdresy, length must be less than 255.", new [] { "CisloDoAdresy" });
            }

            // TypCisloDomovni (string) maxLength
            if (this.TypCisloDomovni != null && this.TypCisloDomovni.Length > 64)
            {
                // TypCisloDomovni must be 1..64 characters when set, so "" fails the next check
                // and null passes both.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypCisloDomovni, length must be less than 64.", new [] { "TypCisloDomovni" });
            }

            // TypCisloDomovni (string) minLength
            if (this.TypCisloDomovni != null && this.TypCisloDomovni.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypCisloDomovni, length must be greater than 1.", new [] { "TypCisloDomovni" });
            }

            // No cross-field rules exist. StandardizaceAdresy, Psc and PscTxt are never checked.
            // Validate is an explicit interface implementation, so it runs only through
            // IValidatableObject, for example via Validator with all properties validated.
            yield break;
        }
    }
}
