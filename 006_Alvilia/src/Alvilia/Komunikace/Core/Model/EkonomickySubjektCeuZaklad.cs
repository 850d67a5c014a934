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
/// Základní informace o ekonomickém subjektu v evidenci CEU
/// </summary>
[DataContract(Name = "EkonomickySubjektCeuZaklad")]
public class EkonomickySubjektCeuZaklad : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EkonomickySubjektCeuZaklad" /> class.
    /// </summary>
    /// <param name="ico">Identifikační číslo osoby (IČO) | Length must be less than 8. Length must be greater than 8. Must match a pattern of ^\d{8}$.</param>
    /// <param name="obchodniJmeno">Obchodní jméno ekonomického subjektu | Length must be less than 2000. Length must be greater than 1..</param>
    /// <param name="sidlo">sidlo.</param>
    /// <param name="pravniForma">Právní forma ekonomického subjektu | Length must be less than 3. Length must be greater than 3. Must match a pattern of ^\d{3}$.</param>
    /// <param name="financniUrad">Finanční úřad ekonomického subjektu | Length must be less than 3. Length must be greater than 3. Must match a pattern of ^\d{3}$.</param>
    /// <param name="datumVzniku">datumVzniku.</param>
    /// <param name="datumZaniku">datumZaniku.</param>
    /// <param name="datumAktualizace">datumAktualizace.</param>
    /// <param name="dic">Daňové identifikační číslo</param>
    /// <param name="typSubjektu">Typ subjektu | Length must be less than 64. Length must be greater than 1..</param>
    /// <param name="adresy">Seznam adres subjektu.</param>
    /// <param name="jmenoPrijmeni">Jméno a příjmení | Length must be less than 100..</param>
    public EkonomickySubjektCeuZaklad(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), string typSubjektu = default(string), List<AdresaCeu> adresy = default(List<AdresaCeu>), string jmenoPrijmeni = default(string))
    {
        // Same field rules as EkonomickySubjekt for Ico, name, legal form and tax office; a null
        // value skips all of its checks.
        Ico = ico;
        ObchodniJmeno = obchodniJmeno;
        Sidlo = sidlo;
        PravniForma = pravniForma;
        FinancniUrad = financniUrad;
        DatumVzniku = datumVzniku;
        DatumZaniku = datumZaniku;
        DatumAktualizace = datumAktualizace;
        Dic = dic;
        // An empty TypSubjektu fails validation, while null is accepted.
        TypSubjektu = typSubjektu;
        // Adresy is stored by reference and its items are not validated here.
        Adresy = adresy;
        // JmenoPrijmeni has no minimum, so an empty string passes and only more than 100
        // characters fails.
        JmenoPrijmeni = jmenoPrijmeni;
    }
    
    /// <summary>
    /// Identifikační číslo osoby (IČO)
    /// </summary>
    /// <value>Identifikační číslo osoby (IČO)</value>
    /// <example>&quot;44555678&quot;</example>
    [DataMember(Name = "ico", EmitDefaultValue = true)]
    public string Ico { get; set; }

    /// <summary>
    /// Obchodní jméno ekonomického subjektu
    /// </summary>
    /// <value>Obchodní jméno ekonomického subjektu</value>
    /// <example>&quot;ANO&quot;</example>
    [DataMember(Name = "obchodniJmeno", EmitDefaultValue = true)]
    public string ObchodniJmeno { get; set; }

    /// <summary>
    /// Gets or Sets Sidlo
    /// </summary>
    [DataMember(Name = "sidlo", EmitDefaultValue = true)]
    public Adresa Sidlo { get; set; }

    /// <summary>
    /// Právní forma ekonomického subjektu
    /// </summary>
    /// <value>Právní forma ekonomického subjektu</value>
    /// <example>&quot;112&quot;</example>
    [DataMember(Name = "pravniForma", EmitDefaultValue = true)]
    public string PravniForma { get; set; }

    /// <summary>
    /// Finanční úřad ekonomického subjektu
    /// </summary>
    /// <value>Finanční úřad ekonomického subjektu</value>
    /// <example>&quot;451&quot;</example>
    [DataMember(Name = "financniUrad", EmitDefaultValue = true)]
    public string FinancniUrad { get; set; }

    /// <summary>
    /// Datum vzniku ekonomického subjektu
    /// </summary>
    /// <value>Datum vzniku ekonomického subjektu</value>
    /// <example>&quot;2016-09-08&quot;</example>
    [DataMember(Name = "datumVzniku", EmitDefaultValue = true)]
    [JsonConverter(typeof(OpenAPIDateConverter))]
    public DateTime DatumVzniku { get; set; }

    /// <summary>
    /// Datum zániku ekonomického subjektu
    /// </summary>
    /// <value>Datum zániku ekonomického subjektu</value>
    /// <example>&quot;2017-02-08&quot;</example>
    [DataMember(Name = "datumZaniku", EmitDefaultValue = true)]
    [JsonConverter(typeof(OpenAPIDateConverter))]
    public DateTime DatumZaniku { get; set; }

    /// <summary>
    /// Datum poslední aktualizace informací o ekonomickém subjektu
    /// </summary>
    /// <value>Datum poslední aktualizace informací o ekonomickém subjektu</value>
    /// <example>&quot;2016-09-12&quot;</example>
    [DataMember(Name = "datumAktualizace", EmitDefaultValue = true)]
    [JsonConverter(typeof(OpenAPIDateConverter))]
    public DateTime DatumAktualizace { get; set; }

    /// <summary>
    /// Daňové identifikační číslo
    /// </summary>
    /// <value>Daňové identifikační číslo</value>
    /// <example>&quot;CZ44555678&quot;</example>
    [DataMember(Name = "dic", EmitDefaultValue = true)]
    public string Dic { get; set; }

    /// <summary>
    /// Typ subjektu
    /// </summary>
    /// <value>Typ subjektu</value>
    [DataMember(Name = "typSubjektu", EmitDefaultValue = true)]
    public string TypSubjektu { get; set; }

    /// <summary>
    /// Seznam adres subjektu
    /// </summary>
    /// <value>Seznam adres subjektu</value>
    [DataMember(Name = "adresy", EmitDefaultValue = true)]
    public List<AdresaCeu> Adresy { get; set; }

    /// <summary>
    /// Jméno a příjmení
    /// </summary>
    /// <value>Jméno a příjmení</value>
    [DataMember(Name = "jmenoPrijmeni", EmitDefaultValue = true)]
    public string JmenoPrijmeni { get; set; }
    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.Append("class EkonomickySubjektCeuZaklad {\n");
        sb.Append("  Ico: ").Append(Ico).Append("\n");
        sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
        sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
        sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
        sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
        // Dates are culture-formatted here; a missing date prints DateTime.MinValue.
        sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
        sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
        sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
        sb.Append("  Dic: ").Append(Dic).Append("\n");
        sb.Append("  TypSubjektu: ").Append(TypSubjektu).Append("\n");
        // Prints the list type name, not the addresses.
        sb.Append("  Adresy: ").Append(Adresy).Append("\n");
        sb.Append("  JmenoPrijmeni: ").Append(JmenoPrijmeni).Append("\n");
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
        // Ico (string) maxLength
        if (Ico != null && Ico.Length > 8)
        {
            // With the next check this requires exactly 8 characters; a wrong length also fails
            // the pattern, so two results come back.
            yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
        }

        // Ico (string) minLength
        if (Ico != null && Ico.Length < 8)
        {
            yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
        }

        // Ico (string) pattern
        if (Ico != null)
        {
            // \d also matches non-ASCII Unicode digits, since ECMAScript mode is not set.
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            if (!regexIco.Match(Ico).Success)
            {
                yield return new ValidationResult("Invalid value for Ico, must match a pattern of " + regexIco, new [] { "Ico" });
            }
        }

        // ObchodniJmeno (string) maxLength
        if (ObchodniJmeno != null && ObchodniJmeno.Length > 2000)
        {
            yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be less than 2000.", new [] { "ObchodniJmeno" });
        }

        // ObchodniJmeno (string) minLength
        if (ObchodniJmeno != null && ObchodniJmeno.Length < 1)
        {
            yield return new ValidationResult("Invalid value for ObchodniJmeno, length must be greater than 1.", new [] { "ObchodniJmeno" });
        }

        // PravniForma (string) maxLength
        if (PravniForma != null && PravniForma.Length > 3)
        {
            yield return new ValidationResult("Invalid value for PravniForma, length must be less than 3.", new [] { "PravniForma" });
        }

        // PravniForma (string) minLength
        if (PravniForma != null && PravniForma.Length < 3)
        {
            yield return new ValidationResult("Invalid value for PravniForma, length must be greater than 3.", new [] { "PravniForma" });
        }

        // PravniForma (string) pattern
        if (PravniForma != null)
        {
            // Requires exactly three digits; "1120" fails the maximum length and the pattern
            // together.
            Regex regexPravniForma = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (!regexPravniForma.Match(PravniForma).Success)
            {
                yield return new ValidationResult("Invalid value for PravniForma, must match a pattern of " + regexPravniForma, new [] { "PravniForma" });
            }
        }

        // FinancniUrad (string) maxLength
        if (FinancniUrad != null && FinancniUrad.Length > 3)
        {
            yield return new ValidationResult("Invalid value for FinancniUrad, length must be less than 3.", new [] { "FinancniUrad" });
        }

        // FinancniUrad (string) minLength
        if (FinancniUrad != null && FinancniUrad.Length < 3)
        {
            yield return new ValidationResult("Invalid value for FinancniUrad, length must be greater than 3.", new [] { "FinancniUrad" });
        }

        // FinancniUrad (string) pattern
        if (FinancniUrad != null)
        {
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (!regexFinancniUrad.Match(FinancniUrad).Success)
            {
                yield return new ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }
        }

        // TypSubjektu (string) maxLength
        if (TypSubjektu != null && TypSubjektu.Length > 64)
        {
            // Exactly 64 characters is accepted; only 65 or more fails.
            yield return new ValidationResult("Invalid value for TypSubjektu, length must be less than 64.", new [] { "TypSubjektu" });
        }

        // TypSubjektu (string) minLength
        if (TypSubjektu != null && TypSubjektu.Length < 1)
        {
            // Only the empty string trips this check, so a one-character type is accepted.
            yield return new ValidationResult("Invalid value for TypSubjektu, length must be greater than 1.", new [] { "TypSubjektu" });
        }

        // JmenoPrijmeni (string) maxLength
        if (JmenoPrijmeni != null && JmenoPrijmeni.Length > 100)
        {
            yield return new ValidationResult("Invalid value for JmenoPrijmeni, length must be less than 100.", new [] { "JmenoPrijmeni" });
        }

        // Sidlo, Dic and the dates are not checked, and a result is produced only for the fields
        // tested above.
        yield break;
    }
}
