using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// PocetClenuVr
/// </summary>
[DataContract(Name = "PocetClenuVr")]
public class PocetClenuVr : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PocetClenuVr" /> class.
    /// </summary>
    /// <param name="datumZapisu">When the record was made.</param>
    /// <param name="datumVymazu">The time of change (delete or update).</param>
    /// <param name="pocetClenu">pocetClenu.</param>
    /// <param name="maxPocetClenu">maxPocetClenu.</param>
    /// <param name="typ">typ.</param>
    public PocetClenuVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), int pocetClenu = default(int), int maxPocetClenu = default(int), string typ = default(string))
    {
        // The counts are ints, so an omitted value becomes 0, which passes the non-negative checks
        // below.
        DatumZapisu = datumZapisu;
        DatumVymazu = datumVymazu;
        PocetClenu = pocetClenu;
        MaxPocetClenu = maxPocetClenu;
        Typ = typ;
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
    /// Gets or Sets PocetClenu
    /// </summary>
    [DataMember(Name = "pocetClenu", EmitDefaultValue = true)]
    public int PocetClenu { get; set; }

    /// <summary>
    /// Gets or Sets MaxPocetClenu
    /// </summary>
    [DataMember(Name = "maxPocetClenu", EmitDefaultValue = true)]
    public int MaxPocetClenu { get; set; }

    /// <summary>
    /// Gets or Sets Typ
    /// </summary>
    [DataMember(Name = "typ", EmitDefaultValue = true)]
    public string Typ { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // The integers print in their ordinary decimal form. A null Typ prints as an empty value.
        StringBuilder sb = new StringBuilder();
        sb.Append("class PocetClenuVr {\n");
        sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
        sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
        sb.Append("  PocetClenu: ").Append(PocetClenu).Append("\n");
        sb.Append("  MaxPocetClenu: ").Append(MaxPocetClenu).Append("\n");
        sb.Append("  Typ: ").Append(Typ).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // The counts serialize as JSON numbers, and a 0 is written rather than omitted.
        return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Zero is allowed and only negatives fail. For example, 0 passes and -1 yields an error.
        if (PocetClenu < 0)
        {
            yield return new ValidationResult("Invalid value for PocetClenu, must be a value greater than or equal to 0.", new[] { "PocetClenu" });
        }

        // MaxPocetClenu is checked only for sign. It is never compared with PocetClenu, so a count
        // above the maximum passes.
        if (MaxPocetClenu < 0)
        {
            yield return new ValidationResult("Invalid value for MaxPocetClenu, must be a value greater than or equal to 0.", new[] { "MaxPocetClenu" });
        }

        if (Typ != null)
        {
            // Typ may be null or empty. Up to and including 15 characters passes; 16 fails.
            if (Typ.Length > 15)
            {
                yield return new ValidationResult("Invalid value for Typ, length must be less than 15.", new[] { "Typ" });
            }
        }

        yield break;
    }
}
