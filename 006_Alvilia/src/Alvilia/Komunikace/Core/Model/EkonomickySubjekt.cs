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
/// Informace pro identifikaci ekonomického subjektu
/// </summary>
[DataContract(Name = "EkonomickySubjekt")]
public class EkonomickySubjekt : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EkonomickySubjekt" /> class.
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
    /// <param name="icoId">Propojovací klíč pro různé zdroje | Length must be less than 32. Must match a pattern of ^(ARES_)?\d{8}$.</param>
    /// <param name="adresaDorucovaci">adresaDorucovaci.</param>
    /// <param name="seznamRegistraci">seznamRegistraci.</param>
    /// <param name="primarniZdroj">Primární zdroj | Length must be less than 30.</param>
    /// <param name="dalsiUdaje">dalsiUdaje.</param>
    /// <param name="czNace">Seznam kódů CZ-NACE</param>
    /// <param name="subRegistrSzr">subRegistrSzr.</param>
    /// <param name="dicSkDph">Daňové identifikační číslo pro daň z přidané hodnoty, pokud subjekt má tuto evidenci</param>
    public EkonomickySubjekt(string ico = default(string), string obchodniJmeno = default(string), Adresa sidlo = default(Adresa), string pravniForma = default(string), string financniUrad = default(string), DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime datumAktualizace = default(DateTime), string dic = default(string), string icoId = default(string), AdresaDorucovaci adresaDorucovaci = default(AdresaDorucovaci), SeznamRegistraci seznamRegistraci = default(SeznamRegistraci), string primarniZdroj = default(string), List<EkonomickySubjektDalsiUdaje> dalsiUdaje = default(List<EkonomickySubjektDalsiUdaje>), List<string> czNace = default(List<string>), string subRegistrSzr = default(string), string dicSkDph = default(string))
    {
        // Every argument defaults to null or DateTime's default, so a subject built without
        // arguments is valid under Validate: all string checks skip null values.
        Ico = ico;
        ObchodniJmeno = obchodniJmeno;
        Sidlo = sidlo;
        PravniForma = pravniForma;
        FinancniUrad = financniUrad;
        // The three dates are non-nullable DateTime, so a missing date becomes DateTime.MinValue
        // rather than null and is still serialized, because EmitDefaultValue is true.
        DatumVzniku = datumVzniku;
        DatumZaniku = datumZaniku;
        DatumAktualizace = datumAktualizace;
        Dic = dic;
        IcoId = icoId;
        AdresaDorucovaci = adresaDorucovaci;
        SeznamRegistraci = seznamRegistraci;
        PrimarniZdroj = primarniZdroj;
        // DalsiUdaje and CzNace are stored by reference; the caller's list and this object share
        // later changes.
        DalsiUdaje = dalsiUdaje;
        CzNace = czNace;
        SubRegistrSzr = subRegistrSzr;
        DicSkDph = dicSkDph;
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
    /// Propojovací klíč pro různé zdroje
    /// </summary>
    /// <value>Propojovací klíč pro různé zdroje</value>
    /// <example>&quot;ARES_44555678&quot;</example>
    [DataMember(Name = "icoId", EmitDefaultValue = true)]
    public string IcoId { get; set; }

    /// <summary>
    /// Gets or Sets AdresaDorucovaci
    /// </summary>
    [DataMember(Name = "adresaDorucovaci", EmitDefaultValue = true)]
    public AdresaDorucovaci AdresaDorucovaci { get; set; }

    /// <summary>
    /// Gets or Sets SeznamRegistraci
    /// </summary>
    [DataMember(Name = "seznamRegistraci", EmitDefaultValue = true)]
    public SeznamRegistraci SeznamRegistraci { get; set; }

    /// <summary>
    /// Primární zdroj
    /// </summary>
    /// <value>Primární zdroj</value>
    [DataMember(Name = "primarniZdroj", EmitDefaultValue = true)]
    public string PrimarniZdroj { get; set; }

    /// <summary>
    /// Gets or Sets DalsiUdaje
    /// </summary>
    [DataMember(Name = "dalsiUdaje", EmitDefaultValue = true)]
    public List<EkonomickySubjektDalsiUdaje> DalsiUdaje { get; set; }

    /// <summary>
    /// Seznam kódů CZ-NACE
    /// </summary>
    /// <value>Seznam kódů CZ-NACE</value>
    [DataMember(Name = "czNace", EmitDefaultValue = true)]
    public List<string> CzNace { get; set; }

    /// <summary>
    /// Gets or Sets SubRegistrSzr
    /// </summary>
    [DataMember(Name = "subRegistrSzr", EmitDefaultValue = true)]
    public string SubRegistrSzr { get; set; }

    /// <summary>
    /// Daňové identifikační číslo pro daň z přidané hodnoty, pokud subjekt má tuto evidenci
    /// </summary>
    /// <value>Daňové identifikační číslo pro daň z přidané hodnoty, pokud subjekt má tuto evidenci</value>
    /// <example>&quot;SK22118887&quot;</example>
    [DataMember(Name = "dicSkDph", EmitDefaultValue = true)]
    public string DicSkDph { get; set; }
    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.Append("class EkonomickySubjekt {\n");
        sb.Append("  Ico: ").Append(Ico).Append("\n");
        sb.Append("  ObchodniJmeno: ").Append(ObchodniJmeno).Append("\n");
        sb.Append("  Sidlo: ").Append(Sidlo).Append("\n");
        sb.Append("  PravniForma: ").Append(PravniForma).Append("\n");
        sb.Append("  FinancniUrad: ").Append(FinancniUrad).Append("\n");
        // Dates are formatted with the current culture here, unlike the JSON output, which goes
        // through OpenAPIDateConverter.
        sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
        sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
        sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
        sb.Append("  Dic: ").Append(Dic).Append("\n");
        sb.Append("  IcoId: ").Append(IcoId).Append("\n");
        sb.Append("  AdresaDorucovaci: ").Append(AdresaDorucovaci).Append("\n");
        sb.Append("  SeznamRegistraci: ").Append(SeznamRegistraci).Append("\n");
        sb.Append("  PrimarniZdroj: ").Append(PrimarniZdroj).Append("\n");
        // DalsiUdaje and CzNace print the list type name, not their items.
        sb.Append("  DalsiUdaje: ").Append(DalsiUdaje).Append("\n");
        sb.Append("  CzNace: ").Append(CzNace).Append("\n");
        sb.Append("  SubRegistrSzr: ").Append(SubRegistrSzr).Append("\n");
        sb.Append("  DicSkDph: ").Append(DicSkDph).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }
    
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // Dates in this JSON use OpenAPIDateConverter from their attributes, so the output form
        // differs from what ToString prints.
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
            // Together with the next check this demands exactly 8 characters; a 9-character value
            // fails this length check and the pattern check, giving two results.
            yield return new ValidationResult("Invalid value for Ico, length must be less than 8.", new [] { "Ico" });
        }

        // Ico (string) minLength
        if (Ico != null && Ico.Length < 8)
        {
            // A 7-character value also fails the pattern below, so it yields two results; the
            // message's "greater than 8" means at least 8.
            yield return new ValidationResult("Invalid value for Ico, length must be greater than 8.", new [] { "Ico" });
        }

        // Ico (string) pattern
        if (Ico != null)
        {
            // The pattern is built again on every call; \d in .NET matches any Unicode decimal
            // digit, not only 0 to 9, because ECMAScript mode is not set.
            Regex regexIco = new Regex(@"^\d{8}$", RegexOptions.CultureInvariant);
            if (!regexIco.Match(Ico).Success)
            {
                // Concatenating the Regex calls its ToString, which returns the pattern text, so
                // the message shows ^\d{8}$.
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
            // This and the next check require exactly 3 characters; for example, "12" fails both
            // the minimum length and the pattern.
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
            // The same three-digit rule is applied to FinancniUrad below; a leading-zero code such
            // as "045" passes because the value stays a string.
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
            // An empty string fails both the minimum length and this pattern, giving two results
            // for one field.
            Regex regexFinancniUrad = new Regex(@"^\d{3}$", RegexOptions.CultureInvariant);
            if (!regexFinancniUrad.Match(FinancniUrad).Success)
            {
                yield return new ValidationResult("Invalid value for FinancniUrad, must match a pattern of " + regexFinancniUrad, new [] { "FinancniUrad" });
            }
        }

        // IcoId (string) maxLength
        if (IcoId != null && IcoId.Length > 32)
        {
            // The pattern below allows at most 13 characters, "ARES_" plus 8 digits, so any value
            // that passes this 32-character limit but not the pattern is still rejected.
            yield return new ValidationResult("Invalid value for IcoId, length must be less than 32.", new [] { "IcoId" });
        }

        // IcoId (string) pattern
        if (IcoId != null)
        {
            // Both "44555678" and "ARES_44555678" match; the prefix must be upper case because no
            // IgnoreCase option is set.
            Regex regexIcoId = new Regex(@"^(ARES_)?\d{8}$", RegexOptions.CultureInvariant);
            if (!regexIcoId.Match(IcoId).Success)
            {
                yield return new ValidationResult("Invalid value for IcoId, must match a pattern of " + regexIcoId, new [] { "IcoId" });
            }
        }

        // PrimarniZdroj (string) maxLength
        if (PrimarniZdroj != null && PrimarniZdroj.Length > 30)
        {
            // Exactly 30 characters is accepted; there is no minimum, so an empty string passes.
            yield return new ValidationResult("Invalid value for PrimarniZdroj, length must be less than 30.", new [] { "PrimarniZdroj" });
        }

        // Dic, SubRegistrSzr, DicSkDph, the dates and nested objects are not checked here; nested
        // Validate methods are not invoked.
        yield break;
    }
}
