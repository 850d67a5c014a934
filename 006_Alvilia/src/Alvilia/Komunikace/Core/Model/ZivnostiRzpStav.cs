/*
 * Carries five integer counts that ZivnostiRzpStav reports, set through the constructor or a
 * deserializer and read back through public properties. ToString and ToJson render the counts as
 * text, and Validate rejects any count below zero. The five counts are checked one by one. Nothing
 * in the code ties PocetCelkem to the other four values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Json.NET and data-contract serializers both map the properties through these DataMember
    /// names, for example "pocetCelkem".
    /// </summary>
    [DataContract(Name = "ZivnostiRzpStav")]
    public class ZivnostiRzpStav : IValidatableObject
    {
        /// <summary>
        /// Omitted counts default to 0, which passes validation, so an empty instance is
        /// indistinguishable from one reporting zero of everything.
        /// </summary>
        public ZivnostiRzpStav(int pocetAktivnich = default(int), int pocetZaniklych = default(int), int pocetPozastavenych = default(int), int pocetPrerusenych = default(int), int pocetCelkem = default(int))
        {
            // Stored as given. A negative count is kept here and surfaces only when Validate is
            // enumerated.
            PocetAktivnich = pocetAktivnich;
            PocetZaniklych = pocetZaniklych;
            PocetPozastavenych = pocetPozastavenych;
            PocetPrerusenych = pocetPrerusenych;
            PocetCelkem = pocetCelkem;
        }

        /// <summary>
        /// Gets or Sets PocetAktivnich
        /// </summary>
        [DataMember(Name = "pocetAktivnich", EmitDefaultValue = true)]
        public int PocetAktivnich { get; set; }

        /// <summary>
        /// Gets or Sets PocetZaniklych
        /// </summary>
        [DataMember(Name = "pocetZaniklych", EmitDefaultValue = true)]
        public int PocetZaniklych { get; set; }

        /// <summary>
        /// Gets or Sets PocetPozastavenych
        /// </summary>
        [DataMember(Name = "pocetPozastavenych", EmitDefaultValue = true)]
        public int PocetPozastavenych { get; set; }

        /// <summary>
        /// Gets or Sets PocetPrerusenych
        /// </summary>
        [DataMember(Name = "pocetPrerusenych", EmitDefaultValue = true)]
        public int PocetPrerusenych { get; set; }

        /// <summary>
        /// Gets or Sets PocetCelkem
        /// </summary>
        [DataMember(Name = "pocetCelkem", EmitDefaultValue = true)]
        public int PocetCelkem { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Writes each count on its own labeled line in declaration order. Integers append as
            // plain digits, with a leading minus sign for negatives.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZivnostiRzpStav {\n");
            sb.Append("  PocetAktivnich: ").Append(PocetAktivnich).Append("\n");
            sb.Append("  PocetZaniklych: ").Append(PocetZaniklych).Append("\n");
            sb.Append("  PocetPozastavenych: ").Append(PocetPozastavenych).Append("\n");
            sb.Append("  PocetPrerusenych: ").Append(PocetPrerusenych).Append("\n");
            sb.Append("  PocetCelkem: ").Append(PocetCelkem).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // With EmitDefaultValue set to true, counts of 0 are still written as JSON members
            // rather than left out.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // The checks are independent and lazily yielded, so every negative count gives its own
            // result. For PocetAktivnich = -1 and PocetCelkem = -3, enumeration yields two
            // results, first for PocetAktivnich, then for PocetCelkem.
            if (this.PocetAktivnich < 0)
            {
                yield return new ValidationResult("Invalid value for PocetAktivnich, must be a value greater than or equal to 0.", [
                    "PocetAktivnich"
                ]);
            }

            // 0 is allowed, and only values below 0 fail.
            if (this.PocetZaniklych < 0)
            {
                yield return new ValidationResult("Invalid value for PocetZaniklych, must be a value greater than or equal to 0.", [
                    "PocetZaniklych"
                ]);
            }

            if (this.PocetPozastavenych < 0)
            {
                yield return new ValidationResult("Invalid value for PocetPozastavenych, must be a value greater than or equal to 0.", [
                    "PocetPozastavenych"
                ]);
            }

            if (this.PocetPrerusenych < 0)
            {
                yield return new ValidationResult("Invalid value for PocetPrerusenych, must be a value greater than or equal to 0.", [
                    "PocetPrerusenych"
                ]);
            }

            // Only the sign of PocetCelkem is checked. A total of 2 with PocetAktivnich of 5 still
            // passes.
            if (this.PocetCelkem < 0)
            {
                yield return new ValidationResult("Invalid value for PocetCelkem, must be a value greater than or equal to 0.", [
                    "PocetCelkem"
                ]);
            }

        }
    }

}
