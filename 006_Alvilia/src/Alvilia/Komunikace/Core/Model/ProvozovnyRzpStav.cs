using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Record of business-premises counts, split by state, with a grand total. Each count must be
    /// zero or more; Validate checks nothing across fields, so the parts need not add up to
    /// PocetCelkem.
    /// </summary>
    [DataContract(Name = "ProvozovnyRzpStav")]
    public class ProvozovnyRzpStav : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProvozovnyRzpStav" /> class.
        /// </summary>
        public ProvozovnyRzpStav(int pocetCelkem = default, int pocetZaniklych = default, int pocetAktivnich = default, int pocetPozastavenych = default)
        {
            // All four counts default to 0. Because EmitDefaultValue is true, a zero is still
            // written to the output and not dropped.
            PocetCelkem = pocetCelkem;
            PocetZaniklych = pocetZaniklych;
            PocetAktivnich = pocetAktivnich;
            PocetPozastavenych = pocetPozastavenych;
        }

        /// <summary>
        /// Celkový počet provozoven
        /// </summary>
        /// <value>Celkový počet provozoven</value>
        [DataMember(Name = "pocetCelkem", EmitDefaultValue = true)]
        public int PocetCelkem { get; set; }

        /// <summary>
        /// Počet zaniklých provozoven
        /// </summary>
        /// <value>Počet zaniklých provozoven</value>
        [DataMember(Name = "pocetZaniklych", EmitDefaultValue = true)]
        public int PocetZaniklych { get; set; }

        /// <summary>
        /// Počet aktivních provozoven
        /// </summary>
        /// <value>Počet aktivních provozoven</value>
        [DataMember(Name = "pocetAktivnich", EmitDefaultValue = true)]
        public int PocetAktivnich { get; set; }

        /// <summary>
        /// Počet pozastavených provozoven
        /// </summary>
        /// <value>Počet pozastavených provozoven</value>
        [DataMember(Name = "pocetPozastavenych", EmitDefaultValue = true)]
        public int PocetPozastavenych { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Writes one "Name: value" line per count inside a "class ProvozovnyRzpStav { }"
            // block. Every line ends in a plain "\n" on every platform.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ProvozovnyRzpStav {\n");
            sb.Append("  PocetCelkem: ").Append(PocetCelkem).Append("\n");
            sb.Append("  PocetZaniklych: ").Append(PocetZaniklych).Append("\n");
            sb.Append("  PocetAktivnich: ").Append(PocetAktivnich).Append("\n");
            sb.Append("  PocetPozastavenych: ").Append(PocetPozastavenych).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Newtonsoft reads the DataContract and DataMember attributes, so the JSON keys are
            // the camelCase DataMember names, e.g. "pocetCelkem", not the property names.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // The checks run lazily as the caller enumerates. Every negative count yields its own
            // result, so a record with two negative counts yields two results, not just the first.
            if (this.PocetCelkem < (int)0)
            {
                yield return new ValidationResult("Invalid value for PocetCelkem, must be a value greater than or equal to 0.", new [] { "PocetCelkem" });
            }

            if (this.PocetZaniklych < (int)0)
            {
                yield return new ValidationResult("Invalid value for PocetZaniklych, must be a value greater than or equal to 0.", new [] { "PocetZaniklych" });
            }

            if (this.PocetAktivnich < (int)0)
            {
                yield return new ValidationResult("Invalid value for PocetAktivnich, must be a value greater than or equal to 0.", new [] { "PocetAktivnich" });
            }

            if (this.PocetPozastavenych < (int)0)
            {
                yield return new ValidationResult("Invalid value for PocetPozastavenych, must be a value greater than or equal to 0.", new [] { "PocetPozastavenych" });
            }

            // Reaching here with nothing yielded means the record is valid: all four counts are 0
            // or more.
            yield break;
        }
    }
}
