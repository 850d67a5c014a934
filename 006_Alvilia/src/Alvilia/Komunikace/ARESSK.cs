/*
 * Looks up a Slovak company by IČO through the Slovak government company service. It validates the
 * same way as the ARES lookup and maps the JSON answer into ARES.AresFirma.
 */
using System;
using Torravio.Framework;

using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace Alvilia.Komunikace
{
  public static class ARESSK
  {
    public static async Task<ARES.AresFirma> DejFirmyZAresuPodleIca(string ico)
    {
      string? chyba = IdentifikacniUdajeValidation.DejChybuIco(ico);

      if (chyba != null)
      {
        throw new AXValidationException(chyba);
      }

      ico = ico.Trim();

      if (string.IsNullOrWhiteSpace(ico))
      {
        return null;
      }

      ARES.AresFirma vraceni = null;

      // A new HttpClient is created and disposed on each call. HTTP failures from GetStringAsync
      // are not caught here.
      using (var client = new HttpClient())
      {
        client.BaseAddress = new Uri("https://ekosystem.slovensko.sk/");
        string url = $"api/gateway/ekosystem/api/v1/main/company/{ico}";
        var odpoved = await client.GetStringAsync(url);

        var json = Newtonsoft.Json.JsonConvert.DeserializeObject<CompanyResponseAresSK>(odpoved);

        // CO and CP both get "building/street", so 1234 and 5 give "1234/5". If both are missing,
        // the result is "/". Zeme falls back to "SK" when no country code is returned.
        vraceni = new ARES.AresFirma()
        {
          Ico = json.basicInformation?.businessId?.identifier,
          Nazev = json.basicInformation?.name,
          Dic = json.basicInformation?.taxNumber?.identifier,
          AdresaTextem = json.basicInformation?.address?.lines?.n0,
          Adresa = new ARES.AresAdresa()
          {
            Adresa_textem = json.basicInformation?.address?.lines?.n0,
            Ulice = json.basicInformation?.address?.components?.streetName,
            CO = $"{json.basicInformation?.address?.components?.buildingIdentificationNumber}/{json.basicInformation?.address?.components?.streetNumber}",
            CP = $"{json.basicInformation?.address?.components?.buildingIdentificationNumber}/{json.basicInformation?.address?.components?.streetNumber}",
            Okres = json.basicInformation?.address?.components?.country?.region?.district,
            Zeme = json.basicInformation?.address?.components?.country?.alpha2Code ?? "SK"
          }
        };
      }

      return vraceni;
    }
  }
}
