/*
 * Holds a set of int codes and numbers plus two strings as a data contract that Newtonsoft.Json
 * serializes under the camelCase names given in each DataMember attribute. Values enter through
 * the all-optional constructor or the public setters, and neither of these checks anything.
 * ToString produces a readable multi-line dump and ToJson produces indented JSON. Bounds are
 * reported only when the explicit IValidatableObject.Validate is enumerated, which lazily yields
 * one ValidationResult for each limit a field breaks.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Every int defaults to 0 and every string to null. Because EmitDefaultValue is true, those
    /// defaults are still written during serialization, so a receiver sees 0 or null rather than a
    /// missing key. A default-constructed instance passes Validate with no results, since 0 lies
    /// inside every numeric range and null strings are skipped.
    /// </summary>
    [DataContract(Name = "AdresaFiltr")]
    public class AdresaFiltr : IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="AdresaFiltr" /> class.
        /// </summary>
        public AdresaFiltr(int kodCastiObce = default, int kodSpravnihoObvodu = default, int kodMestskeCastiObvodu = default, int kodUlice = default, int cisloDomovni = default, int kodObce = default, int cisloOrientacni = default, string cisloOrientacniPismeno = default, string textovaAdresa = default)
        {
            // Arguments are copied to the same-named properties without checks. Seven of them are
            // adjacent ints with defaults, so a positional call that swaps two codes, such as
            // kodUlice and kodObce, still compiles; named arguments prevent that silent mix-up.
            this.KodCastiObce = kodCastiObce;
            this.KodSpravnihoObvodu = kodSpravnihoObvodu;
            this.KodMestskeCastiObvodu = kodMestskeCastiObvodu;
            this.KodUlice = kodUlice;
            this.CisloDomovni = cisloDomovni;
            this.KodObce = kodObce;
            this.CisloOrientacni = cisloOrientacni;
            this.CisloOrientacniPismeno = cisloOrientacniPismeno;
            this.TextovaAdresa = textovaAdresa;
        }

        /// <summary>
        /// Gets or Sets KodCastiObce
        /// </summary>
        [DataMember(Name = "kodCastiObce", EmitDefaultValue = true)]
        public int KodCastiObce { get; set; }

        /// <summary>
        /// Gets or Sets KodSpravnihoObvodu
        /// </summary>
        [DataMember(Name = "kodSpravnihoObvodu", EmitDefaultValue = true)]
        public int KodSpravnihoObvodu { get; set; }

        /// <summary>
        /// Gets or Sets KodMestskeCastiObvodu
        /// </summary>
        [DataMember(Name = "kodMestskeCastiObvodu", EmitDefaultValue = true)]
        public int KodMestskeCastiObvodu { get; set; }

        /// <summary>
        /// Gets or Sets KodUlice
        /// </summary>
        [DataMember(Name = "kodUlice", EmitDefaultValue = true)]
        public int KodUlice { get; set; }

        /// <summary>
        /// Gets or Sets CisloDomovni
        /// </summary>
        [DataMember(Name = "cisloDomovni", EmitDefaultValue = true)]
        public int CisloDomovni { get; set; }

        /// <summary>
        /// Gets or Sets KodObce
        /// </summary>
        [DataMember(Name = "kodObce", EmitDefaultValue = true)]
        public int KodObce { get; set; }

        /// <summary>
        /// Gets or Sets CisloOrientacni
        /// </summary>
        [DataMember(Name = "cisloOrientacni", EmitDefaultValue = true)]
        public int CisloOrientacni { get; set; }

        /// <summary>
        /// Gets or Sets CisloOrientacniPismeno
        /// </summary>
        [DataMember(Name = "cisloOrientacniPismeno", EmitDefaultValue = true)]
        public string CisloOrientacniPismeno { get; set; }

        /// <summary>
        /// Gets or Sets TextovaAdresa
        /// </summary>
        [DataMember(Name = "textovaAdresa", EmitDefaultValue = true)]
        public string TextovaAdresa { get; set; }


        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Writes one line per property, in declaration order, inside a class header. A null
            // string appends nothing, so an unset TextovaAdresa shows as "TextovaAdresa: " with an
            // empty value.
            StringBuilder sb = new StringBuilder();
            sb.Append("class AdresaFiltr {\n");
            sb.Append("  KodCastiObce: ").Append(KodCastiObce).Append("\n");
            sb.Append("  KodSpravnihoObvodu: ").Append(KodSpravnihoObvodu).Append("\n");
            sb.Append("  KodMestskeCastiObvodu: ").Append(KodMestskeCastiObvodu).Append("\n");
            sb.Append("  KodUlice: ").Append(KodUlice).Append("\n");
            sb.Append("  CisloDomovni: ").Append(CisloDomovni).Append("\n");
            sb.Append("  KodObce: ").Append(KodObce).Append("\n");
            sb.Append("  CisloOrientacni: ").Append(CisloOrientacni).Append("\n");
            sb.Append("  CisloOrientacniPismeno: ").Append(CisloOrientacniPismeno).Append("\n");
            sb.Append("  TextovaAdresa: ").Append(TextovaAdresa).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Because the class carries DataContract, Newtonsoft.Json writes only the DataMember
            // properties, under their camelCase names. Formatting.Indented adds line breaks and
            // indentation, and since the method is virtual a subclass may replace the output.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // KodCastiObce (int) maximum
            if(this.KodCastiObce > (int)999999)
            {
                // Validate is an iterator, so no check runs until the result is enumerated, and
                // results come out in this fixed order. For a numeric field the upper and lower
                // checks cannot both fire: KodCastiObce = 1000000 yields only this result.
                yield return new ValidationResult("Invalid value for KodCastiObce, must be a value less than or equal to 999999.", new[] { "KodCastiObce" });
            }

            // KodCastiObce (int) minimum
            if(this.KodCastiObce < (int)0)
            {
                // The lower bound 0 is inclusive, so the default value passes while -1 yields this
                // single result.
                yield return new ValidationResult("Invalid value for KodCastiObce, must be a value greater than or equal to 0.", new[] { "KodCastiObce" });
            }

            // KodSpravnihoObvodu (int) maximum
            if(this.KodSpravnihoObvodu > (int)999)
            {
                yield return new ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value less than or equal to 999.", new[] { "KodSpravnihoObvodu" });
            }

            // KodSpravnihoObvodu (int) minimum
            if(this.KodSpravnihoObvodu < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodSpravnihoObvodu, must be a value greater than or equal to 0.", new[] { "KodSpravnihoObvodu" });
            }

            // KodMestskeCastiObvodu (int) maximum
            if(this.KodMestskeCastiObvodu > (int)999999)
            {
                yield return new ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value less than or equal to 999999.", new[] { "KodMestskeCastiObvodu" });
            }

            // KodMestskeCastiObvodu (int) minimum
            if(this.KodMestskeCastiObvodu < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodMestskeCastiObvodu, must be a value greater than or equal to 0.", new[] { "KodMestskeCastiObvodu" });
            }

            // KodUlice (int) maximum
            if(this.KodUlice > (int)9999999)
            {
                yield return new ValidationResult("Invalid value for KodUlice, must be a value less than or equal to 9999999.", new[] { "KodUlice" });
            }

            // KodUlice (int) minimum
            if(this.KodUlice < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodUlice, must be a value greater than or equal to 0.", new[] { "KodUlice" });
            }

            // CisloDomovni (int) maximum
            if(this.CisloDomovni > (int)9999)
            {
                // CisloDomovni has only an upper bound, so any negative value yields nothing;
                // 10000 is the smallest value that triggers this.
                yield return new ValidationResult("Invalid value for CisloDomovni, must be a value less than or equal to 9999.", new[] { "CisloDomovni" });
            }

            // KodObce (int) maximum
            if(this.KodObce > (int)999999)
            {
                yield return new ValidationResult("Invalid value for KodObce, must be a value less than or equal to 999999.", new[] { "KodObce" });
            }

            // KodObce (int) minimum
            if(this.KodObce < (int)0)
            {
                yield return new ValidationResult("Invalid value for KodObce, must be a value greater than or equal to 0.", new[] { "KodObce" });
            }

            // CisloOrientacni (int) maximum
            if(this.CisloOrientacni > (int)999)
            {
                // CisloOrientacni likewise has only an upper bound: 1000 yields this result while
                // -5 passes.
                yield return new ValidationResult("Invalid value for CisloOrientacni, must be a value less than or equal to 999.", new[] { "CisloOrientacni" });
            }

            // CisloOrientacniPismeno (string) maxLength
            if (this.CisloOrientacniPismeno != null && this.CisloOrientacniPismeno.Length > 1)
            {
                // Null skips the test, and the length check lets an empty string or exactly one
                // character through. For example, "a" passes and "ab" yields this result.
                yield return new ValidationResult("Invalid value for CisloOrientacniPismeno, length must be less than 1.", new[] { "CisloOrientacniPismeno" });
            }

            // TextovaAdresa (string) maxLength
            if (this.TextovaAdresa != null && this.TextovaAdresa.Length > 1500)
            {
                // Up to 1500 characters are accepted inclusive; 1501 yields this, while null and
                // empty strings pass.
                yield return new ValidationResult("Invalid value for TextovaAdresa, length must be less than 1500.", new[] { "TextovaAdresa" });
            }

            // Ends the sequence, so a valid instance produces an empty enumeration rather than
            // null.
            yield break;
        }
    }
}
