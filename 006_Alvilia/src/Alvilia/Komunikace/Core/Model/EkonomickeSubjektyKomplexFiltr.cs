using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// Search filter: Start and Pocet page the results, Razeni lists sort clauses, and the other
    /// members narrow the match.
    /// </summary>
    [DataContract(Name="EkonomickeSubjektyKomplexFiltr")]
    public class EkonomickeSubjektyKomplexFiltr : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyKomplexFiltr" /> class.
        /// </summary>
        /// <param name="start">start.</param>
        /// <param name="pocet">pocet.</param>
        /// <param name="razeni">Field name and descent or ascent (e.q. &#x27;obchodniJmeno asc&#x27;).</param>
        /// <param name="ico">ico.</param>
        /// <param name="obchodniJmeno">obchodniJmeno.</param>
        /// <param name="sidlo">sidlo.</param>
        /// <param name="pravniForma">pravniForma.</param>
        /// <param name="financniUrad">financniUrad.</param>
        /// <param name="czNace">czNace.</param>
        public EkonomickeSubjektyKomplexFiltr(int start = default, int pocet = default, List<string> razeni = default, List<string> ico = default, string obchodniJmeno = default, AdresaFiltr sidlo = default, List<string> pravniForma = default, List<string> financniUrad = default, List<string> czNace = default)
        {
            // No argument is checked here; out-of-range values are reported only by Validate.
            Start = start;
            Pocet = pocet;
            // List arguments are stored by reference, so later changes by the caller show up in
            // this filter.
            Razeni = razeni;
            Ico = ico;
            ObchodniJmeno = obchodniJmeno;
            Sidlo = sidlo;
            PravniForma = pravniForma;
            FinancniUrad = financniUrad;
            CzNace = czNace;
        }
        
        /// <summary>
        /// Gets or Sets Start
        /// </summary>
        [DataMember(Name="start", EmitDefaultValue=true)]
        public int Start { get; set; }

        /// <summary>
        /// Gets or Sets Pocet
        /// </summary>
        [DataMember(Name="pocet", EmitDefaultValue=true)]
        public int Pocet { get; set; }

        /// <summary>
        /// Field name and descent or ascent (e.q. &#x27;obchodniJmeno asc&#x27;)
        /// </summary>
        /// <value>Field name and descent or ascent (e.q. &#x27;obchodniJmeno asc&#x27;)</value>
        [DataMember(Name="razeni", EmitDefaultValue=true)]
        public List<string> Razeni { get; set; }

        /// <summary>
        /// Gets or Sets Ico
        /// </summary>
        [DataMember(Name="ico", EmitDefaultValue=true)]
        public List<string> Ico { get; set; }

        /// <summary>
        /// Gets or Sets ObchodniJmeno
        /// </summary>
        [DataMember(Name="obchodniJmeno", EmitDefaultValue=true)]
        public string ObchodniJmeno { get; set; }

        /// <summary>
        /// Gets or Sets Sidlo
        /// </summary>
        [DataMember(Name="sidlo", EmitDefaultValue=true)]
        public AdresaFiltr Sidlo { get; set; }

        /// <summary>
        /// Gets or Sets PravniForma
        /// </summary>
        [DataMember(Name="pravniForma", EmitDefaultValue=true)]
        public List<string> PravniForma { get; set; }

        /// <summary>
        /// Gets or Sets FinancniUrad
        /// </summary>
        [DataMember(Name="financniUrad", EmitDefaultValue=true)]
        public List<string> FinancniUrad { get; set; }

        /// <summary>
        /// Gets or Sets CzNace
        /// </summary>
        [DataMember(Name="czNace", EmitDefaultValue=true)]
        public List<string> CzNace { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class EkonomickeSubjektyKomplexFiltr {\n");
            sb.Append("  Start: ").Append(Start).Append("\n");
            sb.Append("  Pocet: ").Append(Pocet).Append("\n");
            // List and AdresaFiltr members print through their own ToString; a List prints only
            // its type name.
            sb.Append("  Razeni: ").Append(Razeni).Append("\n");
            sb.Append("  Ico: ").Append(Ico).Append("\n");
            sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
            sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
            sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
            sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
            sb.Append("  CzNace: ").Append(CzNace).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // EmitDefaultValue is true on every member, so unset filters go out as null and unset
            // numbers as 0. They are not left out.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
          // Start (int) minimum
          if (Start < (int)0)
          {
            // A Start of 0 is valid; only negative values fail.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Start, must be a value greater than or equal to 0.", new [] { "Start" });
          }

          // Pocet (int) minimum
          if (Pocet < (int)0)
          {
            // A Pocet of 0 passes this check.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Pocet, must be a value greater than or equal to 0.", new [] { "Pocet" });
          }

          // ObchodniJmeno (string) maxLength
          if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length > 2000)
          {
            // Length is counted in UTF-16 code units, so 2000 is accepted and 2001 fails.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
          }

          // ObchodniJmeno (string) minLength
          if (this.ObchodniJmeno != null && this.ObchodniJmeno.Length < 1)
          {
            // A null name skips both length checks. An empty string is the only value that fails
            // here.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
          }
            // The checks do not stop each other, so one instance can return several results, for
            // example both a negative Start and a negative Pocet.
            yield break;
        }
    }

}
