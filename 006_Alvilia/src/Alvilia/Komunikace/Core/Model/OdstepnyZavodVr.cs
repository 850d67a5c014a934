using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// OdstepnyZavodVr
/// </summary>
[DataContract(Name = "OdstepnyZavodVr")]
public class OdstepnyZavodVr : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OdstepnyZavodVr" /> class.
    /// </summary>
    /// <param name="datumZapisu">When the record was made.</param>
    /// <param name="datumVymazu">The time of change (delete or update).</param>
    /// <param name="vedouci">vedouci.</param>
    /// <param name="ostatniSkutecnosti">ostatniSkutecnosti.</param>
    /// <param name="cinnosti">cinnosti.</param>
    /// <param name="ico">ico.</param>
    /// <param name="sidlo">sidlo.</param>
    /// <param name="pravniForma">pravniForma.</param>
    /// <param name="obchodniJmeno">obchodniJmeno.</param>
    public OdstepnyZavodVr(DateTime datumZapisu = default(DateTime), DateTime datumVymazu = default(DateTime), List<AngazmaOsobaVr> vedouci = default(List<AngazmaOsobaVr>), List<ObecnyTextVr> ostatniSkutecnosti = default(List<ObecnyTextVr>), CinnostiVr cinnosti = default(CinnostiVr), List<IcoVr> ico = default(List<IcoVr>), List<AdresaVr> sidlo = default(List<AdresaVr>), List<PravniFormaVr> pravniForma = default(List<PravniFormaVr>), List<ObchodniJmenoVr> obchodniJmeno = default(List<ObchodniJmenoVr>))
    {
        // Omitted dates are DateTime.MinValue and are still serialized.
        DatumZapisu = datumZapisu;
        DatumVymazu = datumVymazu;
        // Each list and Cinnosti is stored as given and may be null. The constructor never creates
        // empty lists.
        Vedouci = vedouci;
        OstatniSkutecnosti = ostatniSkutecnosti;
        Cinnosti = cinnosti;
        Ico = ico;
        Sidlo = sidlo;
        PravniForma = pravniForma;
        // Most parts are lists (Ico, Sidlo, PravniForma, ObchodniJmeno), so a branch can carry
        // several entries of each kind, each with its own dates. Cinnosti is a single object.
        ObchodniJmeno = obchodniJmeno;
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
    /// Gets or Sets Vedouci
    /// </summary>
    [DataMember(Name = "vedouci", EmitDefaultValue = true)]
    public List<AngazmaOsobaVr> Vedouci { get; set; }

    /// <summary>
    /// Gets or Sets OstatniSkutecnosti
    /// </summary>
    [DataMember(Name = "ostatniSkutecnosti", EmitDefaultValue = true)]
    public List<ObecnyTextVr> OstatniSkutecnosti { get; set; }

    /// <summary>
    /// Gets or Sets Cinnosti
    /// </summary>
    [DataMember(Name = "cinnosti", EmitDefaultValue = true)]
    public CinnostiVr Cinnosti { get; set; }

    /// <summary>
    /// Gets or Sets Ico
    /// </summary>
    [DataMember(Name = "ico", EmitDefaultValue = true)]
    public List<IcoVr> Ico { get; set; }

    /// <summary>
    /// Gets or Sets Sidlo
    /// </summary>
    [DataMember(Name = "sidlo", EmitDefaultValue = true)]
    public List<AdresaVr> Sidlo { get; set; }

    /// <summary>
    /// Gets or Sets PravniForma
    /// </summary>
    [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
    public List<PravniFormaVr> PravniForma { get; set; }

    /// <summary>
    /// Gets or Sets ObchodniJmeno
    /// </summary>
    [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
    public List<ObchodniJmenoVr> ObchodniJmeno { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Nested values are appended with their own ToString. A null part prints as an empty
        // value.
        StringBuilder sb = new StringBuilder();
        sb.Append("class OdstepnyZavodVr {\n");
        sb.Append("  DatumZapisu: ").Append(DatumZapisu).Append("\n");
        sb.Append("  DatumVymazu: ").Append(DatumVymazu).Append("\n");
        sb.Append("  Vedouci: ").Append(Vedouci).Append("\n");
        sb.Append("  OstatniSkutecnosti: ").Append(OstatniSkutecnosti).Append("\n");
        sb.Append("  Cinnosti: ").Append(Cinnosti).Append("\n");
        sb.Append("  Ico: ").Append(Ico).Append("\n");
        sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
        sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
        sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // Nested objects and lists are serialized recursively under their DataMember names. A null
        // list is written as a JSON null, because EmitDefaultValue is true.
        return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // No checks run, and the nested items are not validated from here. Any rules on
        // AngazmaOsobaVr, ObchodniJmenoVr and the other parts apply only if they are validated on
        // their own.
        yield break;
    }
}
