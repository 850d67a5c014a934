using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// ObecnyTextVr
/// </summary>
[DataContract(Name = "ObecnyTextVr")]
public class ObecnyTextVr : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ObecnyTextVr" /> class.
    /// </summary>
    /// <param name="datumZapisu">When the record was made.</param>
    /// <param name="datumVymazu">The time of change (delete or update).</param>
    /// <param name="hodnota">hodnota.</param>
    public ObecnyTextVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), string hodnota = default(string))
    {
        // An unset date is DateTime.MinValue, not null, and it is still written to JSON.
        DatumZapisu = datumZapisu;
        DatumVymazu = datumVymazu;
        // Unlike the trade-name classes, Hodnota here carries no length limit at all.
        Hodnota = hodnota;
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
    /// Gets or Sets Hodnota
    /// </summary>
    [DataMember(Name = "hodnota", EmitDefaultValue = true)]
    public string Hodnota { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Fields print in declaration order, one indented line each. A null Hodnota leaves the
        // value after the label empty.
        StringBuilder sb = new StringBuilder();
        sb.Append("class ObecnyTextVr {\n");
        sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
        sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
        sb.Append("  Hodnota: ").Append(Hodnota).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // The keys follow the DataMember names. The dates use OpenAPIDateConverter.
        return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // No rules apply: any Hodnota, including null or empty, and any dates yield no results.
        yield break;
    }
}
