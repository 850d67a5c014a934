using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// ObchodniJmenoVr
/// </summary>
[DataContract(Name = "ObchodniJmenoVr")]
public class ObchodniJmenoVr : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ObchodniJmenoVr" /> class.
    /// </summary>
    /// <param name="datumZapisu">When the record was made.</param>
    /// <param name="datumVymazu">The time of change (delete or update).</param>
    /// <param name="hodnota">hodnota.</param>
    public ObchodniJmenoVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), string hodnota = default(string))
    {
        // Omitted dates become DateTime.MinValue and are still emitted, because EmitDefaultValue
        // is true.
        DatumZapisu = datumZapisu;
        DatumVymazu = datumVymazu;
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
        // Fields print in declaration order, each on its own indented line. A null Hodnota prints
        // as an empty value.
        StringBuilder sb = new StringBuilder();
        sb.Append("class ObchodniJmenoVr {\n");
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
        // The JSON keys come from the DataMember names, not the property names. Both dates go
        // through OpenAPIDateConverter.
        return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // These checks run lazily, only when the results are enumerated. A null Hodnota yields
        // nothing.
        if (Hodnota != null)
        {
            // The accepted range is 1 to 2000 characters inclusive: 2000 passes and 2001 fails.
            // These limits match ObchodniJmenoCiziVr.Hodnota, so keep the two classes in step.
            if (Hodnota.Length > 2000)
            {
                yield return new ValidationResult("Invalid value for Hodnota, length must be less than 2000.", new[] { "Hodnota" });
            }
        }

        if (Hodnota != null)
        {
            // Rejects only the empty string; a single character passes.
            if (Hodnota.Length < 1)
            {
                yield return new ValidationResult("Invalid value for Hodnota, length must be greater than 1.", new[] { "Hodnota" });
            }
        }

        yield break;
    }
}
