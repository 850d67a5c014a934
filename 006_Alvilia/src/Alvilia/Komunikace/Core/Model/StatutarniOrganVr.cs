/*
 * Carries one record in a data contract: two DateTime fields, four strings and three lists of
 * nested records. It can be printed, serialized to indented JSON or checked. Validate looks only
 * at the four strings. NazevOrganu and NazevAngazma are capped at 255 characters, and TypOrganu
 * and TypAngazma must be 1 to 64 characters long; a null string skips its checks. The dates, the
 * lists and the items inside the lists are not examined by this method.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// DataMember names give the JSON keys. The two DateTime properties go through
    /// OpenAPIDateConverter, so their JSON form is decided there rather than here.
    /// </summary>
    [DataContract(Name = "StatutarniOrganVr")]
    public class StatutarniOrganVr : IValidatableObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StatutarniOrganVr(DateTime datumZapisu = default, DateTime datumVymazu = default, string nazevOrganu = default, List<PocetClenuVr> pocetClenu = default, List<AngazmaOsobaVr> clenoveOrganu = default, string typOrganu = default, string nazevAngazma = default, string typAngazma = default, List<ObecnyTextVr> zpusobJednani = default)
        {
            // DateTime is a value type, so an omitted date argument becomes DateTime.MinValue
            // rather than null, and ToJson still writes it out.
            DatumZapisu = datumZapisu;
            DatumVymazu = datumVymazu;
            NazevOrganu = nazevOrganu;
            // The list references are stored as passed in, not copied, so later changes made
            // through the caller's list show up in this object.
            PocetClenu = pocetClenu;
            ClenoveOrganu = clenoveOrganu;
            TypOrganu = typOrganu;
            NazevAngazma = nazevAngazma;
            TypAngazma = typAngazma;
            this.ZpusobJednani = zpusobJednani;
        }

        /// <summary>
        /// Gets or Sets DatumZapisu
        /// </summary>
        [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumZapisu { get; set; }

        /// <summary>
        /// Gets or Sets DatumVymazu
        /// </summary>
        [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
        [JsonConverter(typeof(Alvilia.Komunikace.Core.Client.OpenAPIDateConverter))]
        public DateTime DatumVymazu { get; set; }

        /// <summary>
        /// Gets or Sets NazevOrganu
        /// </summary>
        [DataMember(Name = "nazevOrganu", EmitDefaultValue = true)]
        public string NazevOrganu { get; set; }

        /// <summary>
        /// Gets or Sets PocetClenu
        /// </summary>
        [DataMember(Name = "pocetClenu", EmitDefaultValue = true)]
        public List<PocetClenuVr> PocetClenu { get; set; }

        /// <summary>
        /// Gets or Sets ClenoveOrganu
        /// </summary>
        [DataMember(Name = "clenoveOrganu", EmitDefaultValue = true)]
        public List<AngazmaOsobaVr> ClenoveOrganu { get; set; }

        /// <summary>
        /// Gets or Sets TypOrganu
        /// </summary>
        [DataMember(Name = "typOrganu", EmitDefaultValue = true)]
        public string TypOrganu { get; set; }

        /// <summary>
        /// Gets or Sets NazevAngazma
        /// </summary>
        [DataMember(Name = "nazevAngazma", EmitDefaultValue = true)]
        public string NazevAngazma { get; set; }

        /// <summary>
        /// Gets or Sets TypAngazma
        /// </summary>
        [DataMember(Name = "typAngazma", EmitDefaultValue = true)]
        public string TypAngazma { get; set; }

        /// <summary>
        /// Gets or Sets ZpusobJednani
        /// </summary>
        [DataMember(Name = "zpusobJednani", EmitDefaultValue = true)]
        public List<ObecnyTextVr> ZpusobJednani { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // List properties print through List<T>.ToString, which gives the type name rather
            // than the items, so this text never shows list contents.
            var sb = new System.Text.StringBuilder();
            sb.Append("class StatutarniOrganVr {\n");
            // StringBuilder formats DateTime with the current culture here, so this text can
            // differ between machines; ToJson uses the converter instead.
            sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
            sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
            sb.Append("  NazevOrganu: ").Append(NazevOrganu).Append("\n");
            sb.Append("  PocetClenu: ").Append(PocetClenu).Append("\n");
            sb.Append("  ClenoveOrganu: ").Append(ClenoveOrganu).Append("\n");
            sb.Append("  TypOrganu: ").Append(TypOrganu).Append("\n");
            sb.Append("  NazevAngazma: ").Append(NazevAngazma).Append("\n");
            sb.Append("  TypAngazma: ").Append(TypAngazma).Append("\n");
            sb.Append("  ZpusobJednani: ").Append(ZpusobJednani).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // JSON keys come from the DataMember names. Null strings and lists are written as
            // null, and unset dates as DateTime.MinValue through the converter.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // NazevOrganu (string) maxLength
            if (this.NazevOrganu != null && this.NazevOrganu.Length > 255)
            {
                // Length 255 passes and 256 fails. An empty string also passes, because this
                // property has no minimum.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevOrganu, length must be less than 255.", new [] { "NazevOrganu" });
            }

            // TypOrganu (string) maxLength
            if (this.TypOrganu != null && this.TypOrganu.Length > 64)
            {
                // With the minLength check below, TypOrganu passes only at lengths 1 to 64. For
                // example, "" fails there and a 65-character string fails here; the two can never
                // both fire.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypOrganu, length must be less than 64.", new [] { "TypOrganu" });
            }

            // TypOrganu (string) minLength
            if (this.TypOrganu != null && this.TypOrganu.Length < 1)
            {
                // Only the empty string reaches this branch, since a non-null string shorter than
                // 1 must have length 0.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypOrganu, length must be greater than 1.", new [] { "TypOrganu" });
            }

            // NazevAngazma (string) maxLength
            if (this.NazevAngazma != null && this.NazevAngazma.Length > 255)
            {
                // NazevAngazma follows the same 255-character cap as NazevOrganu and has no
                // minimum.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NazevAngazma, length must be less than 255.", new [] { "NazevAngazma" });
            }

            // TypAngazma (string) maxLength
            if (this.TypAngazma != null && this.TypAngazma.Length > 64)
            {
                // TypAngazma follows the same 1-to-64 rule as TypOrganu; together the two checks
                // yield at most one result for it.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new [] { "TypAngazma" });
            }

            // TypAngazma (string) minLength
            if (this.TypAngazma != null && this.TypAngazma.Length < 1)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new [] { "TypAngazma" });
            }

            // A record built with all defaults yields no results here: null strings skip every
            // check, and the dates and lists are not tested at all.
            yield break;
        }
    }
}
