using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// Informace o ekonomickém subjektu v evidenci CEU
/// </summary>
[DataContract(Name = "EkonomickySubjektCeu")]
public class EkonomickySubjektCeu : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EkonomickySubjektCeu" /> class.
    /// </summary>
    /// <param name="icoId">Propojovací klíč pro různé zdroje | Length must be less than 32. Must match a pattern of ^(ARES_)?\d{8}$.</param>
    /// <param name="zaznamy">Seznam záznamů</param>
    public EkonomickySubjektCeu(string icoId = default(string), List<ZaznamCeu> zaznamy = default(List<ZaznamCeu>))
    {
        // Both members default to null, which Validate accepts.
        IcoId = icoId;
        // The list is kept by reference, so the caller's changes to it are seen here.
        Zaznamy = zaznamy;
    }
    
    /// <summary>
    /// Propojovací klíč pro různé zdroje
    /// </summary>
    /// <value>Propojovací klíč pro různé zdroje</value>
    /// <example>&quot;ARES_44555678&quot;</example>
    [DataMember(Name = "icoId", EmitDefaultValue = true)]
    public string IcoId { get; set; }

    /// <summary>
    /// Seznam záznamů
    /// </summary>
    /// <value>Seznam záznamů</value>
    [DataMember(Name = "zaznamy", EmitDefaultValue = true)]
    public List<ZaznamCeu> Zaznamy { get; set; }
    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.Append("class EkonomickySubjektCeu {\n");
        sb.Append("  IcoId: ").Append(IcoId).Append("\n");
        // Prints the list type name, not the records.
        sb.Append("  Zaznamy: ").Append(Zaznamy).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }
    
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // IcoId (string) maxLength
        if (IcoId != null && IcoId.Length > 32)
        {
            yield return new ValidationResult("Invalid value for IcoId, length must be less than 32.", new [] { "IcoId" });
        }

        // IcoId (string) pattern
        if (IcoId != null)
        {
            // Accepts eight digits with an optional upper-case "ARES_" prefix, so the 32-character
            // limit above can never be the only failure.
            Regex regexIcoId = new Regex(@"^(ARES_)?\d{8}$", RegexOptions.CultureInvariant);
            if (!regexIcoId.Match(IcoId).Success)
            {
                yield return new ValidationResult("Invalid value for IcoId, must match a pattern of " + regexIcoId, new [] { "IcoId" });
            }
        }

        // The items in Zaznamy are not validated by this method.
        yield break;
    }
}
