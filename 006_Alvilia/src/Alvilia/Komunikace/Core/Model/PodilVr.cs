using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// PodilVr
/// </summary>
[DataContract(Name = "PodilVr")]
public class PodilVr : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PodilVr" /> class.
    /// </summary>
    /// <param name="datumZapisu">When the record was made.</param>
    /// <param name="datumVymazu">The time of change (delete or update).</param>
    /// <param name="text">text.</param>
    /// <param name="vklad">vklad.</param>
    /// <param name="velikostPodilu">velikostPodilu.</param>
    /// <param name="splaceni">splaceni.</param>
    /// <param name="zastavniPravo">zastavniPravo.</param>
    public PodilVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), string text = default(string), ObnosVr vklad = default(ObnosVr), ObnosVr velikostPodilu = default(ObnosVr), ObnosVr splaceni = default(ObnosVr), List<ZastavniPravoVr> zastavniPravo = default(List<ZastavniPravoVr>))
    {
        // Unset dates become DateTime.MinValue and are still serialized.
        DatumZapisu = datumZapisu;
        DatumVymazu = datumVymazu;
        Text = text;
        // Vklad, VelikostPodilu and Splaceni are separate ObnosVr instances, each with its own
        // type text and value. Any of them may be null.
        Vklad = vklad;
        VelikostPodilu = velikostPodilu;
        Splaceni = splaceni;
        // ZastavniPravo is a list, so one share can carry several entries, or none when null.
        ZastavniPravo = zastavniPravo;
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
    /// Gets or Sets Text
    /// </summary>
    [DataMember(Name = "text", EmitDefaultValue = true)]
    public string Text { get; set; }

    /// <summary>
    /// Gets or Sets Vklad
    /// </summary>
    [DataMember(Name = "vklad", EmitDefaultValue = true)]
    public ObnosVr Vklad { get; set; }

    /// <summary>
    /// Gets or Sets VelikostPodilu
    /// </summary>
    [DataMember(Name = "velikostPodilu", EmitDefaultValue = true)]
    public ObnosVr VelikostPodilu { get; set; }

    /// <summary>
    /// Gets or Sets Splaceni
    /// </summary>
    [DataMember(Name = "splaceni", EmitDefaultValue = true)]
    public ObnosVr Splaceni { get; set; }

    /// <summary>
    /// Gets or Sets ZastavniPravo
    /// </summary>
    [DataMember(Name = "zastavniPravo", EmitDefaultValue = true)]
    public List<ZastavniPravoVr> ZastavniPravo { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Nested amounts and the list print through their own ToString. A null part prints as an
        // empty value.
        StringBuilder sb = new StringBuilder();
        sb.Append("class PodilVr {\n");
        sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
        sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
        sb.Append("  Text: ").Append(Text).Append("\n");
        sb.Append("  Vklad: ").Append(Vklad).Append("\n");
        sb.Append("  VelikostPodilu: ").Append(VelikostPodilu).Append("\n");
        sb.Append("  Splaceni: ").Append(Splaceni).Append("\n");
        sb.Append("  ZastavniPravo: ").Append(ZastavniPravo).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // The nested ObnosVr objects serialize inline under "vklad", "velikostPodilu" and
        // "splaceni".
        return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Nothing is checked here, not even the nested ObnosVr, so the 50-character TypObnos limit
        // applies only when each amount is validated on its own.
        yield break;
    }
}
