using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// A school or school facility. The strings are optional with length limits, the contacts and
    /// address are nested records, and the founding and closing dates are non-nullable.
    /// </summary>
    [DataContract(Name = "SkolaZarizeni")]
    public class SkolaZarizeni : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SkolaZarizeni" /> class.
        /// </summary>
        public SkolaZarizeni(KontaktyRs kontakty = default, string izo = default, string obchodniJmeno = default, string obchodniJmenoZkracene = default, string typSkoly = default, Adresa adresa = default, DateTime datumVzniku = default, DateTime datumZaniku = default)
        {
            // The nested Kontakty and Adresa are stored as given, and null is allowed. Omitted
            // dates become DateTime.MinValue, not null.
            Kontakty = kontakty;
            Izo = izo;
            ObchodniJmeno = obchodniJmeno;
            ObchodniJmenoZkracene = obchodniJmenoZkracene;
            TypSkoly = typSkoly;
            Adresa = adresa;
            DatumVzniku = datumVzniku;
            DatumZaniku = datumZaniku;
        }

        /// <summary>
        /// Gets or Sets Kontakty
        /// </summary>
        [DataMember(Name = "kontakty", EmitDefaultValue = true)]
        public KontaktyRs Kontakty { get; set; }

        /// <summary>
        /// IZO školy nebo školského zařízení. Informace o skutečném vzniku a zániku právních subjektů v registru ekonomických&amp;#160;subjektů (RES) jsou poskytovány pouze z \&quot;referenční databáze RES\&quot;. Pokud je cílová škola nebo školské zařízení již zaniklou z důvodu restrukturalizace (sloučení, odloučení), je odkazováno na novou školu. V případě, že se jedná o zánik datovou opravou, je vždy informace šířena pouze v rámci škol a nejsou poslány informace do RES.
        /// </summary>
        /// <value>IZO školy nebo školského zařízení. Informace o skutečném vzniku a zániku právních subjektů v registru ekonomických&amp;#160;subjektů (RES) jsou poskytovány pouze z \&quot;referenční databáze RES\&quot;. Pokud je cílová škola nebo školské zařízení již zaniklou z důvodu restrukturalizace (sloučení, odloučení), je odkazováno na novou školu. V případě, že se jedná o zánik datovou opravou, je vždy informace šířena pouze v rámci škol a nejsou poslány informace do RES.</value>
        [DataMember(Name = "izo", EmitDefaultValue = true)]
        public string Izo { get; set; }

        /// <summary>
        /// Obchodní jméno školy nebo školského zařízení, v případě fyzických osob, bez vyznačení titulu, jména, příjmení a akademických titulů
        /// </summary>
        /// <value>Obchodní jméno školy nebo školského zařízení, v případě fyzických osob, bez vyznačení titulu, jména, příjmení a akademických titulů</value>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Obchodní jméno školy nebo školského zařízení, zkrácené
        /// </summary>
        /// <value>Obchodní jméno školy nebo školského zařízení, zkrácené</value>
        [DataMember(Name = "obchodniJmenoZkracene", EmitDefaultValue = true)]
        public string ObchodniJmenoZkracene { get; set; }

        /// <summary>
        /// Typ školy nebo školského zařízení
        /// </summary>
        /// <value>Typ školy nebo školského zařízení</value>
        [DataMember(Name = "typSkoly", EmitDefaultValue = true)]
        public string TypSkoly { get; set; }

        /// <summary>
        /// Gets or Sets Adresa
        /// </summary>
        [DataMember(Name = "adresa", EmitDefaultValue = true)]
        public Adresa Adresa { get; set; }

        /// <summary>
        /// Datum vzniku školy nebo školského zařízení
        /// </summary>
        /// <value>Datum vzniku školy nebo školského zařízení</value>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumVzniku", EmitDefaultValue = true)]
        public DateTime DatumVzniku { get; set; }

        /// <summary>
        /// Datum zániku školy nebo školského zařízení
        /// </summary>
        /// <value>Datum zániku školy nebo školského zařízení</value>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumZaniku", EmitDefaultValue = true)]
        public DateTime DatumZaniku { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Nested records are appended through their own ToString, so their multi-line blocks
            // appear inline after "Kontakty: " and "Adresa: ". A null nested record prints empty.
            StringBuilder sb = new StringBuilder();
            sb.Append("class SkolaZarizeni {\n");
            sb.Append("  Kontakty: ").Append(Kontakty).Append("\n");
            sb.Append("  Izo: ").Append(Izo).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  ObchodniJmenoZkracene: ").Append(ObchodniJmenoZkracene).Append("\n");
            sb.Append("  TypSkoly: ").Append(TypSkoly).Append("\n");
            sb.Append("  Adresa: ").Append(Adresa).Append("\n");
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The nested contacts and address are serialized in full, and both dates use
            // OpenAPIDateConverter.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Null, or a length from 1 to 9, is valid. Ten characters fail this check and an empty
            // string fails the next. Digits are not enforced, only length.
            if (this.Izo != null && this.Izo.Length > 9)
            {
                yield return new ValidationResult("Invalid value for Izo, length must be less than 9.", new [] { "Izo" });
            }

            // Catches only the empty string. A one-character value is accepted.
            if (this.Izo != null && this.Izo.Length < 1)
            {
                yield return new ValidationResult("Invalid value for Izo, length must be greater than 1.", new [] { "Izo" });
            }

            // The full name allows up to 2000 characters, e.g. 2000 passes and 2001 fails.
            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
            }

            if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
            }

            // The short name allows 1 to 40 characters. It is checked on its own, not against
            // ObchodniJmeno.
            if (this.ObchodniJmenoZkracene != null && this.ObchodniJmenoZkracene.Length > 40)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmenoZkracene, length must be less than 40.", new [] { "ObchodniJmenoZkracene" });
            }

            if (this.ObchodniJmenoZkracene != null && this.ObchodniJmenoZkracene.Length < 1)
            {
                yield return new ValidationResult("Invalid value for ObchodniJmenoZkracene, length must be greater than 1.", new [] { "ObchodniJmenoZkracene" });
            }

            // The type allows 1 to 64 characters, the same bound as the source statuses.
            if (this.TypSkoly != null && this.TypSkoly.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypSkoly, length must be less than 64.", new [] { "TypSkoly" });
            }

            if (this.TypSkoly != null && this.TypSkoly.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypSkoly, length must be greater than 1.", new [] { "TypSkoly" });
            }

            // Kontakty, Adresa and the two dates are never checked, so nested rules do not run and
            // DatumZaniku may precede DatumVzniku.
            yield break;
        }
    }
}
