using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model;

/// <summary>
/// Filtr pro vyhledávání ekonomických subjektů
/// </summary>
[DataContract(Name = "EkonomickeSubjektyZakladFiltr")]
public class EkonomickeSubjektyZakladFiltr : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EkonomickeSubjektyZakladFiltr" /> class.
    /// </summary>
    /// <param name="start">Index prvku od kterého začíná stránkování | Must be a value greater than or equal to 0..</param>
    /// <param name="pocet">Počet vrácených položek | Must be a value greater than or equal to 0. (default to 0).</param>
    /// <param name="razeni">Řazení podle vybraného sloupce. Zadejte název sloupce. Pro sestupné řazení zadejte &#39;-&#39; před název sloupce.</param>
    /// <param name="ico">Vyhledání přesné shody v IČO</param>
    /// <param name="obchodniJmeno">Vyhledávání v obchodním jménu (fulltextové vyhledávání) | Length must be less than 2000. Length must be greater than 1..</param>
    /// <param name="sidlo">sidlo.</param>
    /// <param name="pravniForma">Vyhledání přesné shody v právních formách. Zadáváte jako neomezený seznam řetězců.</param>
    /// <param name="financniUrad">Vyhledání přesné shody ve finančních úřadech. Zadáváte jako neomezený seznam řetězců.</param>
    public EkonomickeSubjektyZakladFiltr(int start = default(int), int pocet = default(int), List<string> razeni = default(List<string>), List<string> ico = default(List<string>), string obchodniJmeno = default(string), AdresaFiltr sidlo = default(AdresaFiltr), List<string> pravniForma = default(List<string>), List<string> financniUrad = default(List<string>))
    {
        // Start and Pocet are plain ints, so a filter built with no arguments carries 0 for both;
        // they are never null and, because EmitDefaultValue is true, both are always written to
        // JSON.
        Start = start;
        // Nothing here rejects negative values; Start and Pocet below 0 are only reported when
        // Validate runs, and the object is still built.
        Pocet = pocet;
        // The lists are stored by reference, so later changes the caller makes to razeni, ico,
        // pravniForma or financniUrad show up in this filter.
        Razeni = razeni;
        Ico = ico;
        // A null ObchodniJmeno passes validation, since every length check first tests for null.
        ObchodniJmeno = obchodniJmeno;
        Sidlo = sidlo;
        PravniForma = pravniForma;
        FinancniUrad = financniUrad;
    }
    
    /// <summary>
    /// Index prvku od kterého začíná stránkování
    /// </summary>
    /// <value>Index prvku od kterého začíná stránkování</value>
    /// <example>0</example>
    [DataMember(Name = "start", EmitDefaultValue = true)]
    public int Start { get; set; }

    /// <summary>
    /// Počet vrácených položek
    /// </summary>
    /// <value>Počet vrácených položek</value>
    /// <example>3</example>
    [DataMember(Name = "pocet", EmitDefaultValue = true)]
    public int Pocet { get; set; }

    /// <summary>
    /// Řazení podle vybraného sloupce. Zadejte název sloupce. Pro sestupné řazení zadejte &#39;-&#39; před název sloupce
    /// </summary>
    /// <value>Řazení podle vybraného sloupce. Zadejte název sloupce. Pro sestupné řazení zadejte &#39;-&#39; před název sloupce</value>
    /// <example>&quot;obchodniJmeno&quot;</example>
    [DataMember(Name = "razeni", EmitDefaultValue = true)]
    public List<string> Razeni { get; set; }

    /// <summary>
    /// Vyhledání přesné shody v IČO
    /// </summary>
    /// <value>Vyhledání přesné shody v IČO</value>
    /// <example>&quot;0101010&quot;</example>
    [DataMember(Name = "ico", EmitDefaultValue = true)]
    public List<string> Ico { get; set; }

    /// <summary>
    /// Vyhledávání v obchodním jménu (fulltextové vyhledávání)
    /// </summary>
    /// <value>Vyhledávání v obchodním jménu (fulltextové vyhledávání)</value>
    /// <example>&quot;ANO&quot;</example>
    [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
    public string ObchodniJmeno { get; set; }

    /// <summary>
    /// Gets or Sets Sidlo
    /// </summary>
    [DataMember(Name = "sidlo", EmitDefaultValue = true)]
    public AdresaFiltr Sidlo { get; set; }

    /// <summary>
    /// Vyhledání přesné shody v právních formách. Zadáváte jako neomezený seznam řetězců.
    /// </summary>
    /// <value>Vyhledání přesné shody v právních formách. Zadáváte jako neomezený seznam řetězců.</value>
    /// <example>&quot;[\&quot;112\&quot;,\&quot;301\&quot;]&quot;</example>
    [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
    public List<string> PravniForma { get; set; }

    /// <summary>
    /// Vyhledání přesné shody ve finančních úřadech. Zadáváte jako neomezený seznam řetězců.
    /// </summary>
    /// <value>Vyhledání přesné shody ve finančních úřadech. Zadáváte jako neomezený seznam řetězců.</value>
    /// <example>&quot;[\&quot;451\&quot;,\&quot;425\&quot;]&quot;</example>
    [DataMember(Name = "financniUrad", EmitDefaultValue = true)]
    public List<string> FinancniUrad { get; set; }
    
    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.Append("class EkonomickeSubjektyZakladFiltr {\n");
        sb.Append("  Start: ").Append(Start).Append("\n");
        sb.Append("  Pocet: ").Append(Pocet).Append("\n");
        // Lists are appended through their own ToString, which prints the collection type name,
        // not the items, so this output never shows the sort columns or codes.
        sb.Append("  Razeni: ").Append(Razeni).Append("\n");
        sb.Append("  Ico: ").Append(Ico).Append("\n");
        sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
        // Sidlo is printed through AdresaFiltr's own ToString; a null Sidlo appends nothing and
        // leaves the label empty.
        sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
        sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
        sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }
    
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // Null members are written as explicit nulls because every DataMember sets
        // EmitDefaultValue to true, so a request body lists every filter key even when unused.
        return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Start (int) minimum
        if (Start < (int)0)
        {
            // Zero is accepted, so 0 is a valid first index.
            yield return new ValidationResult("Invalid value for Start, must be a value greater than or equal to 0.", new [] { "Start" });
        }

        // Pocet (int) minimum
        if (Pocet < (int)0)
        {
            // Zero passes this check; what the service does with a count of 0 is not decided here.
            yield return new ValidationResult("Invalid value for Pocet, must be a value greater than or equal to 0.", new [] { "Pocet" });
        }

        // ObchodniJmeno (string) maxLength
        if (ObchodniJmeno != null && ObchodniJmeno.Length > 2000)
        {
            // The check is strictly greater than 2000, so a length of exactly 2000 is accepted
            // despite the wording of the message.
            yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
        }

        // ObchodniJmeno (string) minLength
        if (ObchodniJmeno != null && ObchodniJmeno.Length < 1)
        {
            // Only the empty string fails here, so a single character is accepted although the
            // message asks for more than 1.
            yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
        }

        // Each rule yields separately, so one value can produce several results; a null name
        // produces none.
        yield break;
    }
}
