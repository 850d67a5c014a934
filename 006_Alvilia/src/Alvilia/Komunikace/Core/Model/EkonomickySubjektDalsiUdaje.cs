using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Základní atributy subjektu v ARES doplněné o neveřejné atributy.
    /// </summary>
    [DataContract(Name = "EkonomickySubjektDalsiUdaje")]
    public class EkonomickySubjektDalsiUdaje : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickySubjektDalsiUdaje" /> class.
        /// </summary>
        /// <param name="obchodniJmeno">obchodniJmeno.</param>
        /// <param name="sidlo">sidlo.</param>
        /// <param name="pravniForma">pravniForma.</param>
        /// <param name="spisovaZnacka">spisovaZnacka.</param>
        /// <param name="datovyZdroj">datovyZdroj.</param>
        public EkonomickySubjektDalsiUdaje(List<ObchodniJmenoAres> obchodniJmeno = default(List<ObchodniJmenoAres>), List<AdresaAres> sidlo = default(List<AdresaAres>), string pravniForma = default(string), string spisovaZnacka = default(string), string datovyZdroj = default(string))
        {
            // The constructor stores both lists by reference and does no validation. Null or empty
            // lists are kept as given, and Validate never inspects their items.
            this.ObchodniJmeno = obchodniJmeno;
            this.Sidlo = sidlo;
            this.PravniForma = pravniForma;
            this.SpisovaZnacka = spisovaZnacka;
            this.DatovyZdroj = datovyZdroj;
        }
        
        /// <summary>
        /// Gets or Sets ObchodniJmeno
        /// </summary>
        [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
        public List<ObchodniJmenoAres> ObchodniJmeno { get; set; }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name = "sidlo", EmitDefaultValue = true)]
        public List<AdresaAres> Sidlo { get; set; }

        /// <summary>
        /// Gets or Sets PravniForma
        /// </summary>
        [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
        public string PravniForma { get; set; }

        /// <summary>
        /// Gets or Sets SpisovaZnacka
        /// </summary>
        [DataMember(Name = "spisovaZnacka", EmitDefaultValue = true)]
        public string SpisovaZnacka { get; set; }

        /// <summary>
        /// Gets or Sets DatovyZdroj
        /// </summary>
        [DataMember(Name = "datovyZdroj", EmitDefaultValue = true)]
        public string DatovyZdroj { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each property is written as "  Name: value" followed by "\n". A null value leaves
            // the text after the colon empty.
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickySubjektDalsiUdaje {\n");
            // Appending a List uses its own ToString, so this line shows the list type name rather
            // than the names it holds.
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  SpisovaZnacka: ").Append(SpisovaZnacka).Append("\n");
            sb.Append("  DatovyZdroj: ").Append(DatovyZdroj).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The JSON is indented. Null properties are still written as null, so every member
            // named in the DataMember attributes appears in the output.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Every check skips null, so a missing PravniForma passes. The checks below only run
            // on a string that is present.
            if (this.PravniForma != null && this.PravniForma.Length > 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
            }

            // Together with the check above, this fixes PravniForma at exactly three characters.
            // An empty string fails here and also fails the pattern, so it yields two results.
            if (this.PravniForma != null && this.PravniForma.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
            }

            // PravniForma (string) pattern
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            // The pattern also requires three digits, so "12" gives both a length result and a
            // pattern result, while "12A" gives only the pattern result. In .NET, \d also matches
            // non-ASCII Unicode digits.
            if (PravniForma != null && !regexPravniForma.Match(this.PravniForma).Success)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }

            // SpisovaZnacka has an upper bound only. An empty string passes, and 32 characters
            // still pass because the test is strictly greater than 32.
            if (this.SpisovaZnacka != null && this.SpisovaZnacka.Length > 32)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for SpisovaZnacka, length must be less than 32.", new [] { "SpisovaZnacka" });
            }

            // DatovyZdroj has an upper bound only. Lengths from 0 to 30 pass.
            if (this.DatovyZdroj != null && this.DatovyZdroj.Length > 30)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for DatovyZdroj, length must be less than 30.", new [] { "DatovyZdroj" });
            }

            // All failures are collected rather than stopping at the first, so one bad field can
            // yield several results.
            yield break;
        }
    }

}
