#nullable enable
using System;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Informace o konkursu.
    /// </summary>
    [DataContract(Name = "KonkursVr")]
    public class KonkursVr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KonkursVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum a &#x10D;as z&#xE1;pisu.</param>
        /// <param name="datumVymazu">Datum a &#x10D;as v&#xFD;mazu.</param>
        /// <param name="spravce">Spr&#xE1;vce.</param>
        /// <param name="typKonkursu">Typ konkursu.</param>
        /// <param name="datumRozhodnutiOs">Datum vyd&#xE1;n&#xED; rozhodnut&#xED; o prohl&#xE1;&#x161;en&#xED; konkursu.</param>
        /// <param name="datumVyveseni">Datum vyv&#x11B;&#x161;en&#xED; rozhodnut&#xED; na &#xFA;&#x159;edn&#xED; desku.</param>
        /// <param name="spisZnOs">Identifik&#xE1;tor spisov&#xE9; zna&#x10D;ky soudu, pod kterou bylo vyd&#xE1;no rozhodnut&#xED; o prohl&#xE1;&#x161;en&#xED; konkurzu..</param>
        /// <param name="text">Text.</param>
        /// <param name="zruseniKonkursu">Informace o zru&#x161;en&#xED; konkurzu.</param>
        public KonkursVr(DateTime datumZapisu = default, DateTime datumVymazu = default, List<AngazmaOsobaVr> spravce = default, string typKonkursu = default, DateTime datumRozhodnutiOs = default, DateTime datumVyveseni = default, string spisZnOs = default, string text = default, List<ObecnyTextVr> zruseniKonkursu = default)
        {
            // The lists are stored by reference as passed, so later changes to the caller's list
            // show up in this object, and null stays null.
            this.DatumZapisu = datumZapisu;
            // DatumVymazu, DatumRozhodnutiOs and DatumVyveseni default to DateTime.MinValue when
            // omitted, and that value is still serialized.
            this.DatumVymazu = datumVymazu;
            this.Spravce = spravce;
            this.TypKonkursu = typKonkursu;
            this.DatumRozhodnutiOs = datumRozhodnutiOs;
            this.DatumVyveseni = datumVyveseni;
            this.SpisZnOs = spisZnOs;
            this.Text = text;
            this.ZruseniKonkursu = zruseniKonkursu;
        }

        /// <summary>
        /// Datum a &#x10D;as z&#xE1;pisu
        /// </summary>
        /// <value>Datum a &#x10D;as z&#xE1;pisu</value>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Datum a &#x10D;as v&#xFD;mazu
        /// </summary>
        /// <value>Datum a &#x10D;as v&#xFD;mazu</value>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Spr&#xE1;vce
        /// </summary>
        /// <value>Spr&#xE1;vce</value>
        [DataMember(Name = "spravce", EmitDefaultValue = true)]
        public List<AngazmaOsobaVr> Spravce { get; set; }

        /// <summary>
        /// Typ konkursu
        /// </summary>
        /// <value>Typ konkursu</value>
        [DataMember(Name = "typKonkursu", EmitDefaultValue = true)]
        public string TypKonkursu { get; set; }

        /// <summary>
        /// Datum vyd&#xE1;n&#xED; rozhodnut&#xED; o prohl&#xE1;&#x161;en&#xED; konkursu
        /// </summary>
        /// <value>Datum vyd&#xE1;n&#xED; rozhodnut&#xED; o prohl&#xE1;&#x161;en&#xED; konkursu</value>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumRozhodnutiOs", EmitDefaultValue = true)]
        public DateTime DatumRozhodnutiOs { get; set; }

        /// <summary>
        /// Datum vyv&#x11B;&#x161;en&#xED; rozhodnut&#xED; na &#xFA;&#x159;edn&#xED; desku
        /// </summary>
        /// <value>Datum vyv&#x11B;&#x161;en&#xED; rozhodnut&#xED; na &#xFA;&#x159;edn&#xED; desku</value>
        [JsonConverter(typeof(OpenAPIDateConverter))]
        [DataMember(Name = "datumVyveseni", EmitDefaultValue = true)]
        public DateTime DatumVyveseni { get; set; }

        /// <summary>
        /// Identifik&#xE1;tor spisov&#xE9; zna&#x10D;ky soudu, pod kterou bylo vyd&#xE1;no rozhodnut&#xED; o prohl&#xE1;&#x161;en&#xED; konkurzu.
        /// </summary>
        /// <value>Identifik&#xE1;tor spisov&#xE9; zna&#x10D;ky soudu, pod kterou bylo vyd&#xE1;no rozhodnut&#xED; o prohl&#xE1;&#x161;en&#xED; konkurzu.</value>
        [DataMember(Name = "spisZnOs", EmitDefaultValue = true)]
        public string SpisZnOs { get; set; }

        /// <summary>
        /// Text
        /// </summary>
        /// <value>Text</value>
        [DataMember(Name = "text", EmitDefaultValue = true)]
        public string Text { get; set; }

        /// <summary>
        /// Informace o zru&#x161;en&#xED; konkurzu
        /// </summary>
        /// <value>Informace o zru&#x161;en&#xED; konkurzu</value>
        [DataMember(Name = "zruseniKonkursu", EmitDefaultValue = true)]
        public List<ObecnyTextVr> ZruseniKonkursu { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class KonkursVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            // Appending a List uses its ToString, which yields the type name rather than the
            // AngazmaOsobaVr items. Use ToJson to see the contents.
            sb.Append("  Spravce: ").Append(Spravce).Append("\n");
            sb.Append("  TypKonkursu: ").Append(TypKonkursu).Append("\n");
            sb.Append("  DatumRozhodnutiOs: ").Append(DatumRozhodnutiOs).Append("\n");
            sb.Append("  DatumVyveseni: ").Append(DatumVyveseni).Append("\n");
            sb.Append("  SpisZnOs: ").Append(SpisZnOs).Append("\n");
            sb.Append("  Text: ").Append(Text).Append("\n");
            // This line shows only the list's type name, not the ObecnyTextVr entries.
            sb.Append("  ZruseniKonkursu: ").Append(ZruseniKonkursu).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Nested Spravce and ZruseniKonkursu items are serialized through their own
            // attributes. A null list is written as null, not as an empty array.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // TypKonkursu (string) maxLength
            if (this.TypKonkursu != null && this.TypKonkursu.Length > 50)
            {
                // TypKonkursu passes at up to 50 characters and may be empty. Null skips this
                // check.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypKonkursu, length must be less than 50.", new [] { "TypKonkursu" });
            }

            // SpisZnOs (string) maxLength
            if (this.SpisZnOs != null && this.SpisZnOs.Length > 255)
            {
                // SpisZnOs passes at up to 255 characters, and null or empty passes. Both checks
                // run independently, so one object can yield two results.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for SpisZnOs, length must be less than 255.", new [] { "SpisZnOs" });
            }

            // Only the two string lengths are checked. Dates, Text and the nested lists are not
            // validated here, including their own Validate methods.
            yield break;
        }
    }
}
