/*
 * Looks up Czech companies and addresses in the ARES register through generated API clients built
 * on AdresaSluzby, and maps the results into the nested AresFirma and AresAdresa classes.
 * NactiAdresy turns free address text into standardised addresses. The three company lookups
 * search by IČO or by name, and all of them map the registered seat the same way and add a "CZ"
 * prefix to the DIČ. DejFirmyZAresuPodleIca can hand Slovak lookups to ARESSK, and it turns known
 * ARES error codes into validation messages. The private XML helpers read Odpoved or Zaznam
 * responses and rebuild the address text with DejAdresu.
 */
using Alvilia.Komunikace.Core.Api;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

using static System.Net.Mime.MediaTypeNames;

namespace Alvilia.Komunikace
{
  public static class ARES
  {
    /// <summary>Adresa služby ARES (nastavení: proměnná prostředí ARES_ADRESA).</summary>
    public static string AdresaSluzby { get; set; } = Environment.GetEnvironmentVariable("ARES_ADRESA") ?? "https://ares.gov.cz/ekonomicke-subjekty-v-be/rest";

    /// <summary>
    /// Returns an empty list for blank input, and it never returns null.
    /// </summary>
    public static IEnumerable<AresAdresa> NactiAdresy(string adresa_textem)
    {
      List<AresAdresa> adresy = new List<AresAdresa>();

      if (!string.IsNullOrWhiteSpace(adresa_textem))
      {
        // Any exception is logged and swallowed, so the caller gets the addresses mapped so far,
        // or none, and never sees a failure.
        try
        {
          StandardizovaneAdresyApi loController = new StandardizovaneAdresyApi(AdresaSluzby);
          var loAdresy = loController.VyhledejStandardizovaneAdresy(new StandardizovanaAdresaFiltr(0, 0, null, adresa_textem, "UPLNA_STANDARDIZACE"))?.StandardizovaneAdresy;

          if (loAdresy != null)
          {
            foreach (var lo in loAdresy)
            {
              // CO joins the number and its letter, so 12 and "a" give "12a". If both are missing
              // it is an empty string, not null.
              var adr = new AresAdresa()
              {
                Adresa_textem = lo.TextovaAdresa,
                CO = $"{lo.CisloOrientacni}{lo.CisloOrientacniPismeno}",
                CP = $"{lo.CisloDomovni}",
                CastObce = lo.NazevCastiObce,
                Kraj = lo.NazevKraje,
                Obec = lo.NazevObce,
                Okres = lo.NazevOkresu,
                Psc = lo.Psc.ToString(),
                Ulice = lo.NazevUlice
              };

              adresy.Add(adr);
            }
          }
        }
        catch (Exception exception)
        {
          Torravio.Framework.SupervisorCore.LogException(exception);
        }
      }

      return adresy;
    }

    /// <summary>
    /// funkce, která najde firmu podle IČO
    /// </summary>
    /// <returns></returns>
    public static async Task<AresFirma?> DejFirmyZAresuPodleIca(string ico, bool sk = false)
    {
      {
        // Validation runs before trimming, so the untrimmed input decides whether an
        // AXValidationException is thrown. If trimming leaves nothing, the method returns null
        // without any lookup.
        string? chybaIco = IdentifikacniUdajeValidation.DejChybuIco(ico);

        if (chybaIco != null)
        {
          throw new Torravio.Framework.AXValidationException(chybaIco);
        }

        ico = ico.Trim();

        if (string.IsNullOrWhiteSpace(ico))
        {
          return null;
        }

        // With sk set, the trimmed IČO goes to ARESSK and the ARES client is never built.
        if (sk)
        {
          return await ARESSK.DejFirmyZAresuPodleIca(ico);
        }

        var controller = new EkonomickeSubjektyApi(AdresaSluzby);

        EkonomickySubjekt? firma;

        // The filter lets through only ApiExceptions whose content maps to a user message, and
        // each of these is rethrown as a validation error with the original attached. Every other
        // ApiException propagates unchanged. The helper runs twice, once in the filter and once to
        // build the message.
        try
        {
          firma = controller.VratEkonomickySubjekt(ico);
        }
        catch (ApiException exception)
        when (DejUzivatelskouChybuAres(exception, ico) is not null)
        {
          throw new Torravio.Framework.AXValidationException(DejUzivatelskouChybuAres(exception, ico)!, exception);
        }

        if (firma != null)
        {
          // A DIČ that is null or empty, or that already starts with "CZ" or "cz", is kept as it
          // is. Any other value gets the prefix, so "12345678" becomes "CZ12345678".
          string? fisrmaDic = firma.Dic?.StartsWith("CZ") == true || firma.Dic?.StartsWith("cz") == true || string.IsNullOrEmpty(firma.Dic) ? firma.Dic : "CZ" + firma.Dic;


          return new AresFirma()
          {
            Adresa = new AresAdresa()
            {
              Adresa_textem = firma.Sidlo?.TextovaAdresa,
              CO = $"{firma.Sidlo?.CisloOrientacni}{firma.Sidlo?.CisloOrientacniPismeno}",
              CP = $"{firma.Sidlo?.CisloDomovni}",
              CastObce = firma.Sidlo?.NazevCastiObce,
              Kraj = firma.Sidlo?.NazevKraje,
              Obec = firma.Sidlo?.NazevObce,
              Okres = firma.Sidlo?.NazevOkresu,
              Psc = firma.Sidlo?.Psc.ToString(),
              Ulice = firma.Sidlo?.NazevUlice,
              Zeme = firma.Sidlo?.KodStatu
            },
            AdresaTextem = firma.Sidlo?.TextovaAdresa,
            Dic = fisrmaDic,
            Ico = firma.Ico,
            Nazev = firma.ObchodniJmeno
          };
        }

        // Also reached when the client returns no subject without throwing.
        return null;
      }
    }

    /// <summary>
    /// Looks in the error content, or in the exception message if there is none, for two ARES error
    /// codes and returns a Czech message for each. Anything else gives null, which the filter above
    /// uses to let the exception through.
    /// </summary>
    public static string? DejUzivatelskouChybuAres(ApiException exception, string ico)
    {
      string? context = exception?.ErrorContent?.ToString() ?? exception?.Message;
      if (string.IsNullOrWhiteSpace(context))
      {
        return null;
      }

      if (context.Contains("VSTUP_NEVALIDNI_FORMAT_ICO"))
      {
        return "IČO musí obsahovat přesně 8 číslic.";
      }

      if (context.Contains("VYSTUP_SUBJEKT_NENALEZEN"))
      {
        return $"V ARES nebyl nalezen ekonomický subjekt pro IČO {ico}. Zkontrolujte zadané IČO.";
      }

      return null;
    }

    /// <summary>
    /// funkce, která vrací seznam firem na základě názvu
    /// </summary>
    /// <returns></returns>
    public static IEnumerable<AresFirma> DejFirmyZAresuPodleNazvu(string nazev)
    {
      // Unlike NactiAdresy, this method does not catch client exceptions. Blank input gives an
      // empty list.
      List<AresFirma> firmy = new List<AresFirma>();

      if (!string.IsNullOrWhiteSpace(nazev))
      {
        var controller = new EkonomickeSubjektyApi(AdresaSluzby);
        var loFirmy = controller.VyhledejEkonomickeSubjekty(new EkonomickeSubjektyKomplexFiltr(0, 100, null, null, nazev, null, null, null, null))?.EkonomickeSubjekty;

        if (loFirmy != null)
        {
          foreach (var firma in loFirmy)
          {
            // Same DIČ prefix rule as the single IČO lookup.
            string? firmaDic = firma.Dic?.StartsWith("CZ") == true || firma.Dic?.StartsWith("cz") == true || string.IsNullOrEmpty(firma.Dic) ? firma.Dic : "CZ" + firma.Dic;

            firmy.Add(new AresFirma()
            {
              Adresa = new AresAdresa()
              {
                Adresa_textem = firma.Sidlo?.TextovaAdresa,
                CO = $"{firma.Sidlo?.CisloOrientacni}{firma.Sidlo?.CisloOrientacniPismeno}",
                CP = $"{firma.Sidlo?.CisloDomovni}",
                CastObce = firma.Sidlo?.NazevCastiObce,
                Kraj = firma.Sidlo?.NazevKraje,
                Obec = firma.Sidlo?.NazevObce,
                Okres = firma.Sidlo?.NazevOkresu,
                Psc = firma.Sidlo?.Psc.ToString(),
                Ulice = firma.Sidlo?.NazevUlice,
                Zeme = firma.Sidlo?.KodStatu
              },
              AdresaTextem = firma.Sidlo?.TextovaAdresa,
              Dic = firmaDic,
              Ico = firma.Ico,
              Nazev = firma.ObchodniJmeno
            });
          }
        }
      }

      return firmy;
    }

    /// <summary>
    /// funkce, která najde firmu podle názvu
    /// </summary>
    /// <returns></returns>
    public static AresFirma? DejFirmuZAresuPodleNazvu(string nazev)
    {
      if (!string.IsNullOrWhiteSpace(nazev))
      {
        var controller = new EkonomickeSubjektyApi(AdresaSluzby);
        // Asks for a single result and takes the first, or null if there is none. The mapping
        // matches DejFirmyZAresuPodleNazvu.
        var firma = controller.VyhledejEkonomickeSubjekty(new EkonomickeSubjektyKomplexFiltr(0, 1, null, null, nazev, null, null, null, null))?.EkonomickeSubjekty?.FirstOrDefault();

        if (firma != null)
        {
          string? firmaDic = firma.Dic?.StartsWith("CZ") == true || firma.Dic?.StartsWith("cz") == true || string.IsNullOrEmpty(firma.Dic) ? firma.Dic : "CZ" + firma.Dic;

          return new AresFirma()
          {
            Adresa = new AresAdresa()
            {
              Adresa_textem = firma.Sidlo?.TextovaAdresa,
              CO = $"{firma.Sidlo?.CisloOrientacni}{firma.Sidlo?.CisloOrientacniPismeno}",
              CP = $"{firma.Sidlo?.CisloDomovni}",
              CastObce = firma.Sidlo?.NazevCastiObce,
              Kraj = firma.Sidlo?.NazevKraje,
              Obec = firma.Sidlo?.NazevObce,
              Okres = firma.Sidlo?.NazevOkresu,
              Psc = firma.Sidlo?.Psc.ToString(),
              Ulice = firma.Sidlo?.NazevUlice,
              Zeme = firma.Sidlo?.KodStatu
            },
            AdresaTextem = firma.Sidlo?.TextovaAdresa,
            Dic = firmaDic,
            Ico = firma.Ico,
            Nazev = firma.ObchodniJmeno
          };
        }
      }

      return null;
    }

    /// <summary>
    /// Parses an XML response whose first element with local name Odpoved carries the company.
    /// Namespaces are ignored by matching on local names.
    /// </summary>
    private static AresFirma? DejFirmuAres(Stream data)
    {
      if (data != null)
      {
        XElement? loResult = XDocument.Load(data).Descendants().FirstOrDefault(x => x.Name.LocalName == "Odpoved");
        if (loResult != null)
        {
          AresFirma firma = new AresFirma();

          firma.Nazev = loResult.GetDescendantValue("OF");
          firma.Ico = loResult.GetDescendantValue("ICO");
          firma.Dic = loResult.GetDescendantValue("DIC");
          firma.AdresaTextem = loResult.GetDescendantValue("AT");
          // If any PSC element is present, the text from AT is replaced by an address built from
          // its parts.
          if (loResult.Descendants().Any(x => x.Name.LocalName == "PSC"))
          {
            string ulice = loResult.GetDescendantValue("NU");
            string cp = loResult.GetDescendantValue("CD");
            string co = loResult.GetDescendantValue("CO");
            string nco = loResult.GetDescendantValue("NCO");
            string no = loResult.GetDescendantValue("N");
            string psc = loResult.GetDescendantValue("PSC");

            string adr = DejAdresu(ulice, cp, co, nco, no, psc);
            firma.AdresaTextem = adr;
          }

          if (!string.IsNullOrWhiteSpace(firma.AdresaTextem))
          {
            // Resolves the text into a structured address with NactiAdresy and keeps only the
            // first match. Zeme is set to CZ only when a match was found.
            firma.Adresa = NactiAdresy(firma.AdresaTextem).FirstOrDefault();
            if (firma.Adresa != null)
            {
              firma.Adresa.Zeme = "CZ";
            }
          }

          return firma;
        }
      }

      return null;
    }

    /// <summary>
    /// Builds one line of address text from its parts. For example, ulice "Lipova", cp "12", co
    /// "3", nco "Horni", no "Ves", psc "11000" give "Lipova 12/3,Horni,11000 Ves".
    /// </summary>
    private static string DejAdresu(string ulice, string cp, string co, string nco, string no, string psc)
    {
      string? cislo = null;
      // Both numbers give "cp/co". If only one is present, that one is used. If neither is
      // present, cislo stays null and no number is appended.
      if (string.IsNullOrWhiteSpace(cp) || string.IsNullOrWhiteSpace(co))
      {
        if (!string.IsNullOrWhiteSpace(cp))
        {
          cislo = cp;
        }
        if (!string.IsNullOrWhiteSpace(co))
        {
          cislo = co;
        }
      }
      else
      {
        cislo = $"{cp}/{co}";
      }

      // Without a street, the name in nco takes the street's place, for example "Horni 5".
      string filtr = ulice;
      if (string.IsNullOrWhiteSpace(ulice))
      {
        filtr = nco;
      }

      if (!string.IsNullOrWhiteSpace(cislo))
      {
        filtr = $"{filtr} {cislo}";
      }

      string adr;
      // The part name goes in as its own segment only if a street exists and the part name differs
      // from no. Otherwise the shorter form "filtr,psc no" is used. The segments are joined by
      // commas with no spaces.
      if (nco != no && !string.IsNullOrWhiteSpace(nco) && !string.IsNullOrWhiteSpace(ulice))
      {
        adr = string.Format("{0},{1},{2} {3}", filtr, nco, psc, no);
      }
      else
      {
        adr = string.Format("{0},{1} {2}", filtr, psc, no);
      }

      return adr;
    }

    /// <summary>
    /// Maps each Zaznam element of an XML response into an AresFirma. It returns an empty list for
    /// null data.
    /// </summary>
    private static IEnumerable<AresFirma> DejIcaFirem(Stream data)
    {
      List<AresFirma> ciselnik = new List<AresFirma>();

      if (data != null)
      {
        XDocument odpovedDoc = XDocument.Load(data);

        IEnumerable<XElement> firmy = odpovedDoc.Descendants().Where(x => x.Name.LocalName == "Zaznam");

        // Called after the lazy Where but before the loop, so an error text in the response throws
        // before any row is built.
        ZkontrolujChybu(odpovedDoc);

        foreach (XElement firma in firmy)
        {
          AresFirma ciselnikRow = new AresFirma();

          ciselnikRow.Ico = firma.GetElementValue("ICO");
          ciselnikRow.Nazev = firma.GetElementValue("Obchodni_firma");
          ciselnikRow.AdresaTextem = firma.GetDescendantValue("Adresa_textem");

          if (firma.Descendants().Any(x => x.Name.LocalName == "PSC"))
          {
            // These element names are read exactly as written here. The parts go to DejAdresu in
            // the same order as in DejFirmuAres.
            string ulice = firma.GetDescendantValue("Nazev_ulice");
            string cp = firma.GetDescendantValue("Cislo_domovni");
            string co = firma.GetDescendantValue("Cislo_orientacni");
            string casti = firma.GetDescendantValue("Nazev_cati_obce");
            string obec = firma.GetDescendantValue("Nazev_obce");
            string psc = firma.GetDescendantValue("PSC");

            string adr = DejAdresu(ulice, cp, co, casti, obec, psc);
            ciselnikRow.AdresaTextem = adr;
          }

          ciselnik.Add(ciselnikRow);
        }

      }

      return ciselnik;
    }

    /// <summary>
    /// Throws a plain Exception carrying the Error_text value whenever the lookup returns something
    /// other than null.
    /// </summary>
    private static void ZkontrolujChybu(XDocument loDom)
    {
      var chyba = loDom.Root.GetDescendantValue("Error_text");

      if (chyba != null)
      {
        throw new Exception(chyba);
      }
    }

    #region class

    /// <summary>
    /// Value-equality holder for one address. Every field is a nullable string, compared ordinally.
    /// </summary>
    public class AresAdresa
    {
      public string? CP { get; set; }

      public string? CO { get; set; }

      public string? Psc { get; set; }

      public string? Adresa_textem { get; set; }

      public string? CastObce { get; set; }

      public string? Ulice { get; set; }

      public string? Obec { get; set; }

      public string? Okres { get; set; }

      public string? Kraj { get; set; }

      public string? Zeme { get; set; }

      /// <summary>
      /// Two nulls or the same instance are equal. Exactly one null is unequal. Otherwise all ten
      /// fields must match.
      /// </summary>
      public static bool operator ==(AresAdresa? left, AresAdresa? right)
      {
        if (ReferenceEquals(left, right))
        {
          return true;
        }

        if (left is null || right is null)
        {
          return false;
        }

        return left.CP == right.CP &&
               left.CO == right.CO &&
               left.Psc == right.Psc &&
               left.Adresa_textem == right.Adresa_textem &&
               left.CastObce == right.CastObce &&
               left.Ulice == right.Ulice &&
               left.Obec == right.Obec &&
               left.Okres == right.Okres &&
               left.Kraj == right.Kraj &&
               left.Zeme == right.Zeme;
      }

      /// <summary>
      /// Written on its own but kept as the exact negation of ==. Any field added to one operator
      /// must be added to the other and to GetHashCode.
      /// </summary>
      public static bool operator !=(AresAdresa? left, AresAdresa? right)
      {
        if (ReferenceEquals(left, right))
        {
          return false;
        }

        if (left is null || right is null)
        {
          return true;
        }

        return left.CP != right.CP ||
               left.CO != right.CO ||
               left.Psc != right.Psc ||
               left.Adresa_textem != right.Adresa_textem ||
               left.CastObce != right.CastObce ||
               left.Ulice != right.Ulice ||
               left.Obec != right.Obec ||
               left.Okres != right.Okres ||
               left.Kraj != right.Kraj ||
               left.Zeme != right.Zeme;
      }

      /// <summary>
      /// An object that is not an AresAdresa becomes null, so the comparison gives false.
      /// </summary>
      public override bool Equals(object? obj)
      {
        return this == obj as AresAdresa;
      }

      /// <summary>
      /// Hashes the same ten fields that == compares, so equal addresses hash alike.
      /// </summary>
      public override int GetHashCode()
      {
        var hash = new HashCode();
        hash.Add(CP);
        hash.Add(CO);
        hash.Add(Psc);
        hash.Add(Adresa_textem);
        hash.Add(CastObce);
        hash.Add(Ulice);
        hash.Add(Obec);
        hash.Add(Okres);
        hash.Add(Kraj);
        hash.Add(Zeme);
        return hash.ToHashCode();
      }

      /// <summary>
      /// Gives one "Name: value" line per field, and null values print as empty.
      /// </summary>
      public override string ToString()
      {
        var sb = new StringBuilder();
        sb.AppendLine($"CP: {this.CP}");
        sb.AppendLine($"CO: {this.CO}");
        sb.AppendLine($"Psc: {this.Psc}");
        sb.AppendLine($"Adresa_textem: {this.Adresa_textem}");
        sb.AppendLine($"CastObce: {this.CastObce}");
        sb.AppendLine($"Ulice: {this.Ulice}");
        sb.AppendLine($"Obec: {this.Obec}");
        sb.AppendLine($"Okres: {this.Okres}");
        sb.AppendLine($"Kraj: {this.Kraj}");
        sb.AppendLine($"Zeme: {this.Zeme}");
        return sb.ToString();
      }
    }

    /// <summary>
    /// Company record filled either from the ARES clients, from XML, or by ARESSK.
    /// </summary>
    public class AresFirma
    {
      public string? Ico { get; set; }

      public string? Nazev { get; set; }

      public string? Dic { get; set; }

      public string? AdresaTextem { get; set; }

      public XElement? Xml { get; set; }

      public AresAdresa? Adresa { get; set; }

      public static bool operator ==(AresFirma? left, AresFirma? right)
      {
        if (ReferenceEquals(left, right))
        {
          return true;
        }

        if (left is null || right is null)
        {
          return false;
        }

        // Xml does not take part in equality. Adresa is compared field by field through the
        // AresAdresa operators.
        return left.Ico == right.Ico &&
               left.Nazev == right.Nazev &&
               left.Dic == right.Dic &&
               left.AdresaTextem == right.AdresaTextem &&
               left.Adresa == right.Adresa; // Použije equality pro porovnání objektů AresAdresa
      }

      public static bool operator !=(AresFirma? left, AresFirma? right)
      {
        if (ReferenceEquals(left, right))
        {
          return false;
        }

        if (left is null || right is null)
        {
          return true;
        }

        return left.Ico != right.Ico ||
               left.Nazev != right.Nazev ||
               left.Dic != right.Dic ||
               left.AdresaTextem != right.AdresaTextem ||
               left.Adresa != right.Adresa; // Použije inequality pro porovnání objektů AresAdresa
      }

      public override bool Equals(object? obj)
      {
        return this == obj as AresFirma;
      }

      /// <summary>
      /// Combines the same five members as ==, so Xml does not affect the hash either.
      /// </summary>
      public override int GetHashCode()
      {
        return HashCode.Combine(Ico, Nazev, Dic, AdresaTextem, Adresa);
      }
      public override string ToString()
      {
        var sb = new StringBuilder();
        sb.AppendLine($"Ico: {Ico}");
        sb.AppendLine($"Nazev: {Nazev}");
        sb.AppendLine($"Dic: {Dic}");
        sb.AppendLine($"AdresaTextem: {AdresaTextem}");
        // Adresa prints its own multi-line text here.
        sb.AppendLine($"Adresa: {Adresa}");
        return sb.ToString();
      }

    }

    #endregion
  }
}
