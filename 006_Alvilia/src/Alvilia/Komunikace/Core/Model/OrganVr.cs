using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// OrganVr
/// </summary>
[DataContract(Name = "OrganVr")]
public class OrganVr : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OrganVr" /> class.
    /// </summary>
    /// <param name="datumZapisu">When the record was made.</param>
    /// <param name="datumVymazu">The time of change (delete or update).</param>
    /// <param name="nazevOrganu">nazevOrganu.</param>
    /// <param name="pocetClenu">pocetClenu.</param>
    /// <param name="clenoveOrganu">clenoveOrganu.</param>
    /// <param name="typOrganu">typOrganu.</param>
    /// <param name="nazevAngazma">nazevAngazma.</param>
    /// <param name="typAngazma">typAngazma.</param>
    public OrganVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), string nazevOrganu = default(string), List<PocetClenuVr> pocetClenu = default(List<PocetClenuVr>), List<AngazmaOsobaVr> clenoveOrganu = default(List<AngazmaOsobaVr>), string typOrganu = default(string), string nazevAngazma = default(string), string typAngazma = default(string))
    {
        // Unset dates become DateTime.MinValue and are still emitted.
        DatumZapisu = datumZapisu;
        DatumVymazu = datumVymazu;
        NazevOrganu = nazevOrganu;
        // PocetClenu is a list of counts, each with its own dates. ClenoveOrganu holds the
        // members. Both may be null.
        PocetClenu = pocetClenu;
        ClenoveOrganu = clenoveOrganu;
        TypOrganu = typOrganu;
        NazevAngazma = nazevAngazma;
        TypAngazma = typAngazma;
    }

    /// <summary>
    /// When the record was made
    /// </summary>
    /// <value>When the record was made</value>
    [DataMember(Name = "datumZapisu", EmitDefaultValue = true)]
    [JsonConverter(typeof(OpenAPIDateConverter))]
    public DateTime DatumZapisu { get; set; }

    /// <summary>
    /// The time of change (delete or update)
    /// </summary>
    /// <value>The time of change (delete or update)</value>
    [DataMember(Name = "datumVymazu", EmitDefaultValue = true)]
    [JsonConverter(typeof(OpenAPIDateConverter))]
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
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Fields print in declaration order. Nested values print through their own ToString, and
        // null prints as an empty value.
        StringBuilder sb = new StringBuilder();
        sb.Append("class OrganVr {\n");
        sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
        sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
        sb.Append("  NazevOrganu: ").Append(NazevOrganu).Append("\n");
        sb.Append("  PocetClenu: ").Append(PocetClenu).Append("\n");
        sb.Append("  ClenoveOrganu: ").Append(ClenoveOrganu).Append("\n");
        sb.Append("  TypOrganu: ").Append(TypOrganu).Append("\n");
        sb.Append("  NazevAngazma: ").Append(NazevAngazma).Append("\n");
        sb.Append("  TypAngazma: ").Append(TypAngazma).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // The JSON keys follow the DataMember names. Null lists and strings are written explicitly
        // as null.
        return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // These checks are lazy and yield every failure. Null strings skip them entirely, so each
        // field here is optional.
        if (NazevOrganu != null)
        {
            // NazevOrganu may be empty; only lengths over 255 characters fail.
            if (NazevOrganu.Length > 255)
            {
                yield return new ValidationResult("Invalid value for NazevOrganu, length must be less than 255.", new[] { "NazevOrganu" });
            }
        }

        if (TypOrganu != null)
        {
            // Together with the next check, TypOrganu must be 1 to 64 characters inclusive when
            // present. 64 passes and 65 fails.
            if (TypOrganu.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypOrganu, length must be less than 64.", new[] { "TypOrganu" });
            }
        }

        if (TypOrganu != null)
        {
            // Only the empty string fails; one character is enough.
            if (TypOrganu.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypOrganu, length must be greater than 1.", new[] { "TypOrganu" });
            }
        }

        if (NazevAngazma != null)
        {
            // NazevAngazma has no minimum length, so an empty string passes.
            if (NazevAngazma.Length > 255)
            {
                yield return new ValidationResult("Invalid value for NazevAngazma, length must be less than 255.", new[] { "NazevAngazma" });
            }
        }

        if (TypAngazma != null)
        {
            // TypAngazma follows the same 1 to 64 inclusive rule as TypOrganu.
            if (TypAngazma.Length > 64)
            {
                yield return new ValidationResult("Invalid value for TypAngazma, length must be less than 64.", new[] { "TypAngazma" });
            }
        }

        if (TypAngazma != null)
        {
            if (TypAngazma.Length < 1)
            {
                yield return new ValidationResult("Invalid value for TypAngazma, length must be greater than 1.", new[] { "TypAngazma" });
            }
        }

        // The nested PocetClenu and ClenoveOrganu items are not validated from here.
        yield break;
    }
}
