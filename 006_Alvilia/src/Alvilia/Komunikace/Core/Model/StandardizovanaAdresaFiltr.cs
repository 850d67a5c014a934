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
    /// Paging, sorting and free-text query for address standardisation. With DataContract on the
    /// class, Newtonsoft.Json writes only the DataMember properties, under the names given there.
    /// </summary>
    [DataContract(Name = "StandardizovanaAdresaFiltr")]
    public class StandardizovanaAdresaFiltr : IValidatableObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StandardizovanaAdresaFiltr(int start = default, int pocet = default, List<string> razeni = default, string textovaAdresa = default, string typStandardizaceAdresy = default)
        {
            // The constructor does no checks. Negative Start or Pocet and an over-long address are
            // reported only when Validate is enumerated.
            Start = start;
            Pocet = pocet;
            // The list reference is stored as passed, so the caller and this object share it. A
            // null list stays null.
            Razeni = razeni;
            TextovaAdresa = textovaAdresa;
            TypStandardizaceAdresy = typStandardizaceAdresy;
        }

        /// <summary>
        /// Gets or Sets Start
        /// </summary>
        [DataMember(Name = "start", EmitDefaultValue = true)]
        public int Start { get; set; }

        /// <summary>
        /// Gets or Sets Pocet
        /// </summary>
        [DataMember(Name = "pocet", EmitDefaultValue = true)]
        public int Pocet { get; set; }

        /// <summary>
        /// Gets or Sets Razeni
        /// </summary>
        [DataMember(Name = "razeni", EmitDefaultValue = true)]
        public List<string> Razeni { get; set; }

        /// <summary>
        /// Gets or Sets TextovaAdresa
        /// </summary>
        [DataMember(Name = "textovaAdresa", EmitDefaultValue = true)]
        public string TextovaAdresa { get; set; }

        /// <summary>
        /// Gets or Sets TypStandardizaceAdresy
        /// </summary>
        [DataMember(Name = "typStandardizaceAdresy", EmitDefaultValue = true)]
        public string TypStandardizaceAdresy { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class StandardizovanaAdresaFiltr {\n");
            sb.Append("  Start: ").Append(Start).Append("\n");
            sb.Append("  Pocet: ").Append(Pocet).Append("\n");
            // List<string>.ToString gives the type name, not the entries. To see the sort keys,
            // use ToJson.
            sb.Append("  Razeni: ").Append(Razeni).Append("\n");
            sb.Append("  TextovaAdresa: ").Append(TextovaAdresa).Append("\n");
            sb.Append("  TypStandardizaceAdresy: ").Append(TypStandardizaceAdresy).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // EmitDefaultValue is true on every member, so nulls and zeros are written out. For
            // example, a filter built with no arguments gives "start": 0, "pocet": 0 and "razeni":
            // null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // The checks run lazily and all of them run, so one object can yield several results.
            // Zero is accepted for both Start and Pocet.
            if (Start < 0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Start, must be a value greater than or equal to 0.", new [] { "Start" });
            }

            if (Pocet < 0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Pocet, must be a value greater than or equal to 0.", new [] { "Pocet" });
            }

            // TextovaAdresa (string) maxLength
            if (this.TextovaAdresa != null && this.TextovaAdresa.Length > 1500)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TextovaAdresa, length must be less than 1500.", new [] { "TextovaAdresa" });
            }

            yield break;
        }
    }
}
