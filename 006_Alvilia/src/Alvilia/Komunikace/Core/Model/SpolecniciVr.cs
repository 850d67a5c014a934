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
    /// Údaje o společnících, členech v orgánech a podíly společníků.
    /// </summary>
    [DataContract(Name = "SpolecniciVr")]
    public class SpolecniciVr : IValidatableObject {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpolecniciVr" /> class.
        /// </summary>
        /// <param name="datumZapisu">Datum zápisu do veřejného rejstříku. (default to 0001-01-01T00:00:00.000Z).</param>
        /// <param name="datumVymazu">Datum výmazu z veřejného rejstříku. (default to 0001-01-01T00:00:00.000Z).</param>
        /// <param name="nazevOrganu">Název Orgánu.</param>
        /// <param name="spolecnik">Údaje o členovi orgánu, společníkovi.</param>
        /// <param name="spolecnyPodil">Údaj o společném podílu ve společnosti.</param>
        /// <param name="typOrganu">Typ orgánu firmy.</param>
        /// <param name="uvolnenyPodil">Údaje o uvolněné části podílu.</param>
        /// <param name="nazev">Název firmy, u fyzické osoby jméno a příjmení..</param>
        public SpolecniciVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), string nazevOrganu = default(string), List<SpolecnikVr> spolecnik = default(List<SpolecnikVr>), List<SpolecnyPodilVr> spolecnyPodil = default(List<SpolecnyPodilVr>), string typOrganu = default(string), List<UvolnenyPodilVr> uvolnenyPodil = default(List<UvolnenyPodilVr>), string nazev = default(string)) {
            // Both dates default to DateTime.MinValue when omitted, and that value is serialized
            // because EmitDefaultValue is true.
            this.DatumZapisu = datumZapisu;
            this.DatumVymazu = datumVymazu;
            this.NazevOrganu = nazevOrganu;
            // The three lists are assigned by reference, not copied; changes the caller makes to
            // them afterwards show up in this object.
            this.Spolecnik = spolecnik;
            this.SpolecnyPodil = spolecnyPodil;
            // TypOrganu may be null here; Validate never reports null, only lengths outside 1 to
            // 64.
            this.TypOrganu = typOrganu;
            this.UvolnenyPodil = uvolnenyPodil;
            // Nazev holds a company name or, for a natural person, first and last name, in one
            // string limited to 255 characters by Validate.
            this.Nazev = nazev;
        }

        /// <summary>
        /// Datum zápisu do veřejného rejstříku.
        /// </summary>
        /// <value>Datum zápisu do veřejného rejstříku.</value>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Datum výmazu z veřejného rejstříku.
        /// </summary>
        /// <value>Datum výmazu z veřejného rejstříku.</value>
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Název Orgánu
        /// </summary>
        /// <value>Název Orgánu</value>
        [DataMember(Name = "nazevOrganu", EmitDefaultValue = true)]
        public string NazevOrganu { get; set; }

        /// <summary>
        /// Údaje o členovi orgánu, společníkovi
        /// </summary>
        /// <value>Údaje o členovi orgánu, společníkovi</value>
        [DataMember(Name = "spolecnik", EmitDefaultValue = true)]
        public List<SpolecnikVr> Spolecnik { get; set; }

        /// <summary>
        /// Údaj o společném podílu ve společnosti.
        /// </summary>
        /// <value>Údaj o společném podílu ve společnosti.</value>
        [DataMember(Name = "spolecnyPodil", EmitDefaultValue = true)]
        public List<SpolecnyPodilVr> SpolecnyPodil { get; set; }

        /// <summary>
        /// Typ orgánu firmy
        /// </summary>
        /// <value>Typ orgánu firmy</value>
        [DataMember(Name = "typOrganu", EmitDefaultValue = true)]
        public string TypOrganu { get; set; }

        /// <summary>
        /// Údaje o uvolněné části podílu
        /// </summary>
        /// <value>Údaje o uvolněné části podílu</value>
        [DataMember(Name = "uvolnenyPodil", EmitDefaultValue = true)]
        public List<UvolnenyPodilVr> UvolnenyPodil { get; set; }

        /// <summary>
        /// Název firmy, u fyzické osoby jméno a příjmení.
        /// </summary>
        /// <value>Název firmy, u fyzické osoby jméno a příjmení.</value>
        [DataMember(Name = "nazev", EmitDefaultValue = true)]
        public string Nazev { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append("class SpolecniciVr {\n");
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  NazevOrganu: ").Append(NazevOrganu).Append("\n");
            // StringBuilder.Append(object) calls the list's own ToString, which prints the type
            // name, not the items; use ToJson to see the partners.
            sb.Append("  Spolecnik: ").Append(Spolecnik).Append("\n");
            sb.Append("  SpolecnyPodil: ").Append(SpolecnyPodil).Append("\n");
            sb.Append("  TypOrganu: ").Append(TypOrganu).Append("\n");
            // An empty list and a null list look different here: a null appends nothing after the
            // label.
            sb.Append("  UvolnenyPodil: ").Append(UvolnenyPodil).Append("\n");
            sb.Append("  Nazev: ").Append(Nazev).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson() {
            // Nested SpolecnikVr, SpolecnyPodilVr and UvolnenyPodilVr items are serialized through
            // their own DataMember names.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // NazevOrganu (string) maxLength
            if (this.NazevOrganu != null && this.NazevOrganu.Length > 255) {
                // 255 characters passes; only 256 or more is reported, despite the message
                // wording.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevOrganu, length must be less than 255.", new[] { "NazevOrganu" });
            }

            // TypOrganu (string) maxLength
            if (this.TypOrganu != null && this.TypOrganu.Length > 64) {
                // Upper bound is inclusive: a 64-character TypOrganu is accepted.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypOrganu, length must be less than 64.", new[] { "TypOrganu" });
            }

            // TypOrganu (string) minLength
            if (this.TypOrganu != null && this.TypOrganu.Length < 1) {
                // Only the empty string fails this check, since a length below 1 means 0; a
                // one-character value passes despite the message saying "greater than 1".
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypOrganu, length must be greater than 1.", new[] { "TypOrganu" });
            }

            // Nazev (string) maxLength
            if (this.Nazev != null && this.Nazev.Length > 255) {
                // Nested items are not validated from here; each list element needs its own
                // Validate call.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Nazev, length must be less than 255.", new[] { "Nazev" });
            }

            // The dates and the three lists carry no rules, so null or empty lists pass.
            yield break;
        }
    }

}
