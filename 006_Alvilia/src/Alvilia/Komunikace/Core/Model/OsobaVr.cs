using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// OsobaVr
/// </summary>
[DataContract(Name = "OsobaVr")]
public class OsobaVr : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OsobaVr" /> class.
    /// </summary>
    /// <param name="textOsoba">Textové vyjádření fyzické osoby na příslušném placeu.</param>
    /// <param name="textOsobaOd">Datum od kterého je fyzická osoba na příslušném placeu..</param>
    /// <param name="adresa">adresa.</param>
    /// <param name="textOsobaDo">Datum do kterého je fyzická osoba na příslušném placeu..</param>
    public OsobaVr(string textOsoba = default(string), DateTime textOsobaOd = default(DateTime), Adresa adresa = default(Adresa), DateTime textOsobaDo = default(DateTime))
    {
        // TextOsoba is free text with no length rule. The two dates default to DateTime.MinValue
        // when omitted.
        TextOsoba = textOsoba;
        TextOsobaOd = textOsobaOd;
        // "this." qualifies the property because it shares its name with the Adresa type.
        this.Adresa = adresa;
        TextOsobaDo = textOsobaDo;
    }

    /// <summary>
    /// Textové vyjádření fyzické osoby na příslušném placeu.
    /// </summary>
    /// <value>Textové vyjádření fyzické osoby na příslušném placeu.</value>
    [DataMember(Name = "textOsoba", EmitDefaultValue = true)]
    public string TextOsoba { get; set; }

    /// <summary>
    /// Datum od kterého je fyzická osoba na příslušném placeu.
    /// </summary>
    /// <value>Datum od kterého je fyzická osoba na příslušném placeu.</value>
    [DataMember(Name = "textOsobaOd", EmitDefaultValue = true)]
    [JsonConverter(typeof(OpenAPIDateConverter))]
    public DateTime TextOsobaOd { get; set; }

    /// <summary>
    /// Gets or Sets Adresa
    /// </summary>
    [DataMember(Name = "adresa", EmitDefaultValue = true)]
    public Adresa Adresa { get; set; }

    /// <summary>
    /// Datum do kterého je fyzická osoba na příslušném placeu.
    /// </summary>
    /// <value>Datum do kterého je fyzická osoba na příslušném placeu.</value>
    [DataMember(Name = "textOsobaDo", EmitDefaultValue = true)]
    [JsonConverter(typeof(OpenAPIDateConverter))]
    public DateTime TextOsobaDo { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Fields print in declaration order. Adresa prints through its own ToString, and null
        // prints as an empty value.
        StringBuilder sb = new StringBuilder();
        sb.Append("class OsobaVr {\n");
        sb.Append("  TextOsoba: ").Append(TextOsoba).Append("\n");
        sb.Append("  TextOsobaOd: ").Append(TextOsobaOd).Append("\n");
        sb.Append("  Adresa: ").Append(this.Adresa).Append("\n");
        sb.Append("  TextOsobaDo: ").Append(TextOsobaDo).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // TextOsobaOd and TextOsobaDo go through OpenAPIDateConverter. An unset date is still
        // written because EmitDefaultValue is true.
        return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Nothing is checked. TextOsobaOd and TextOsobaDo are not compared, so an end date before
        // the start date is accepted.
        yield break;
    }
}
