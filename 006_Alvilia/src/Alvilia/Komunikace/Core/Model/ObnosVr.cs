using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// ObnosVr
/// </summary>
[DataContract(Name = "ObnosVr")]
public class ObnosVr : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ObnosVr" /> class.
    /// </summary>
    /// <param name="typObnos">typObnos.</param>
    /// <param name="hodnota">hodnota.</param>
    public ObnosVr(string typObnos = default(string), string hodnota = default(string))
    {
        // Both fields are strings, so the amount stays in whatever text form it was given. This
        // class parses and checks no number.
        TypObnos = typObnos;
        Hodnota = hodnota;
    }

    /// <summary>
    /// Gets or Sets TypObnos
    /// </summary>
    [DataMember(Name = "typObnos", EmitDefaultValue = true)]
    public string TypObnos { get; set; }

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
        // TypObnos prints first, then Hodnota. A null field prints as an empty value.
        StringBuilder sb = new StringBuilder();
        sb.Append("class ObnosVr {\n");
        sb.Append("  TypObnos: ").Append(TypObnos).Append("\n");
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
        // The JSON keys are "typObnos" and "hodnota". This class has no date fields and no
        // converter.
        return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Null TypObnos is accepted. Only the length is limited: up to and including 50 characters
        // passes, and there is no minimum.
        if (TypObnos != null)
        {
            if (TypObnos.Length > 50)
            {
                yield return new ValidationResult("Invalid value for TypObnos, length must be less than 50.", new[] { "TypObnos" });
            }
        }

        // Hodnota is never checked, so an empty or non-numeric amount yields no error.
        yield break;
    }
}
