using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// ObchodniJmenoCiziVr
/// </summary>
[DataContract(Name = "ObchodniJmenoCiziVr")]
public class ObchodniJmenoCiziVr : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ObchodniJmenoCiziVr" /> class.
    /// </summary>
    /// <param name="datumZapisu">When the record was made.</param>
    /// <param name="datumVymazu">The time of change (delete or update).</param>
    /// <param name="hodnota">hodnota.</param>
    /// <param name="jazyk">jazyk.</param>
    public ObchodniJmenoCiziVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), string hodnota = default(string), string jazyk = default(string))
    {
        // A value type, so an omitted date arrives as DateTime.MinValue rather than null, and that
        // value is still serialized because EmitDefaultValue is true.
        DatumZapisu = datumZapisu;
        DatumVymazu = datumVymazu;
        Hodnota = hodnota;
        // Null is kept as given; Validate skips null strings, so a missing Jazyk never produces a
        // validation error.
        Jazyk = jazyk;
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
    /// Gets or Sets Jazyk
    /// </summary>
    [DataMember(Name = "jazyk", EmitDefaultValue = true)]
    public string Jazyk { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Fields print in declaration order, one per line, each indented by two spaces. A null
        // string prints as an empty value after the label.
        StringBuilder sb = new StringBuilder();
        sb.Append("class ObchodniJmenoCiziVr {\n");
        sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
        sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
        sb.Append("  Hodnota: ").Append(Hodnota).Append("\n");
        sb.Append("  Jazyk: ").Append(Jazyk).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // Serializes through the DataMember names, so the JSON keys are camelCase ("datumZapisu",
        // "hodnota", "jazyk") rather than the property names. The date fields are written through
        // OpenAPIDateConverter.
        return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // This is an iterator, so no check runs until the caller enumerates the results. Every
        // failing rule is yielded, not just the first one, and a null Hodnota passes both length
        // checks.
        if (Hodnota != null)
        {
            // The accepted range is 1 to 2000 characters inclusive. A value of exactly 2000
            // characters passes; 2001 fails.
            if (Hodnota.Length > 2000)
            {
                yield return new ValidationResult("Invalid value for Hodnota, length must be less than 2000.", new[] { "Hodnota" });
            }
        }

        if (Hodnota != null)
        {
            // Only the empty string is rejected here. A one-character value such as "a" passes.
            if (Hodnota.Length < 1)
            {
                yield return new ValidationResult("Invalid value for Hodnota, length must be greater than 1.", new[] { "Hodnota" });
            }
        }

        if (Jazyk != null)
        {
            // A Jazyk of exactly 255 characters passes. There is no lower bound, so an empty Jazyk
            // is accepted.
            if (Jazyk.Length > 255)
            {
                yield return new ValidationResult("Invalid value for Jazyk, length must be less than 255.", new[] { "Jazyk" });
            }
        }

        yield break;
    }
}
