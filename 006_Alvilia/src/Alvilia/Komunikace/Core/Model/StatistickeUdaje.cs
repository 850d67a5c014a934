/*
 * Holds two code strings in a data contract, prints them as text or indented JSON, and checks them
 * through IValidatableObject. The constructor and setters store values unchecked, so a caller must
 * enumerate Validate to find bad input. Each code must be null or exactly a fixed number of
 * digits: five for InstitucionalniSektor2010 and three for KategoriePoctuPracovniku. One bad value
 * yields at most two results, because its two length checks exclude each other and its pattern
 * check runs separately.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// The DataMember names set the JSON keys Json.NET writes in ToJson, so renaming a property
    /// leaves its key unchanged, but editing a Name changes it.
    /// </summary>
    [DataContract(Name = "StatistickeUdaje")]
    public class StatistickeUdaje : IValidatableObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StatistickeUdaje(string institucionalniSektor2010 = default, string kategoriePoctuPracovniku = default)
        {
            // Values are kept exactly as given; a null or malformed code is accepted here and only
            // reported later by Validate.
            InstitucionalniSektor2010 = institucionalniSektor2010;
            KategoriePoctuPracovniku = kategoriePoctuPracovniku;
        }

        /// <summary>
        /// Gets or Sets InstitucionalniSektor2010
        /// </summary>
        [DataMember(Name = "institucionalniSektor2010", EmitDefaultValue = true)]
        public string InstitucionalniSektor2010 { get; set; }

        /// <summary>
        /// Gets or Sets KategoriePoctuPracovniku
        /// </summary>
        [DataMember(Name = "kategoriePoctuPracovniku", EmitDefaultValue = true)]
        public string KategoriePoctuPracovniku { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class StatistickeUdaje {\n");
            sb.Append("  InstitucionalniSektor2010: ").Append(InstitucionalniSektor2010).Append("\n");
            sb.Append("  KategoriePoctuPracovniku: ").Append(KategoriePoctuPracovniku).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Null properties are still written, as JSON null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // InstitucionalniSektor2010 (string) maxLength
            if (this.InstitucionalniSektor2010 != null && this.InstitucionalniSektor2010.Length > 5)
            {
                // Together with the minLength check below, only length 5 passes both. A value that
                // is too long fails here and one that is too short fails there; the two never fire
                // together.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for InstitucionalniSektor2010, length must be less than 5.", new [] { "InstitucionalniSektor2010" });
            }

            // InstitucionalniSektor2010 (string) minLength
            if (this.InstitucionalniSektor2010 != null && this.InstitucionalniSektor2010.Length < 5)
            {
                // An empty string lands here and also fails the pattern below, giving two results.
                // Null skips every check for this property.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for InstitucionalniSektor2010, length must be greater than 5.", new [] { "InstitucionalniSektor2010" });
            }

            // InstitucionalniSektor2010 (string) pattern
            if (this.InstitucionalniSektor2010 != null)
            {
                // The regex is rebuilt on each enumeration. Without RegexOptions.ECMAScript, \d
                // matches any Unicode decimal digit, not only ASCII 0-9.
                Regex regexInstitucionalniSektor2010 = new Regex("^\\d{5}$", RegexOptions.CultureInvariant);
                // Trace: "12a45" has length 5, so only this check fails and one result is yielded;
                // "1234" fails both minLength and this pattern, yielding two.
                if (false == regexInstitucionalniSektor2010.Match(this.InstitucionalniSektor2010).Success)
                {
                    // Concatenating the Regex calls its ToString, which returns the pattern text,
                    // so the message ends with the expression itself.
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for InstitucionalniSektor2010, must match a pattern of " + regexInstitucionalniSektor2010, new [] { "InstitucionalniSektor2010" });
                }
            }

            // KategoriePoctuPracovniku (string) maxLength
            if (this.KategoriePoctuPracovniku != null && this.KategoriePoctuPracovniku.Length > 3)
            {
                // This is the same scheme with width 3: lengths above 3 fail here, below 3 fail in
                // the next check, and exactly 3 passes both.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KategoriePoctuPracovniku, length must be less than 3.", new [] { "KategoriePoctuPracovniku" });
            }

            // KategoriePoctuPracovniku (string) minLength
            if (this.KategoriePoctuPracovniku != null && this.KategoriePoctuPracovniku.Length < 3)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KategoriePoctuPracovniku, length must be greater than 3.", new [] { "KategoriePoctuPracovniku" });
            }

            // KategoriePoctuPracovniku (string) pattern
            if (this.KategoriePoctuPracovniku != null)
            {
                // Trace: "07" fails minLength and this pattern, giving two results; "0 7" has
                // length 3, so only the pattern fails.
                Regex regexKategoriePoctuPracovniku = new Regex("^\\d{3}$", RegexOptions.CultureInvariant);
                if (false == regexKategoriePoctuPracovniku.Match(this.KategoriePoctuPracovniku).Success)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for KategoriePoctuPracovniku, must match a pattern of " + regexKategoriePoctuPracovniku, new [] { "KategoriePoctuPracovniku" });
                }
            }

            // Results are produced lazily in property order, so a caller that stops after the
            // first result never runs the later checks.
            yield break;
        }
    }
}
