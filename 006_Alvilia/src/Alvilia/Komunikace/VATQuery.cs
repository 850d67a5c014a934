using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Alvilia.Komunikace
{
   /// <summary>
   /// Checks a VAT number in the EU's VIES register (its REST interface); the answer carries the fields of
   /// <see cref="VATCheckerResult"/>. Like OvereniPlatceDPH it takes the caller's HttpClient or makes its own.
   /// </summary>
   public class VATQuery : IVATQuery
   {
      private readonly HttpClient? _client;

      public VATQuery(HttpClient? client = null)
      {
         _client = client;
      }

      public async Task<VATCheckerResult> CheckVATNumberAsync(string country, string vatNumber, CancellationToken cancellationToken = default)
      {
         using var vlastni = _client == null ? new HttpClient() : null;
         using var content = new StringContent(JsonConvert.SerializeObject(new { countryCode = country, vatNumber }), Encoding.UTF8, "application/json");
         using var response = await (_client ?? vlastni).PostAsync(
            "https://ec.europa.eu/taxation_customs/vies/rest-api/check-vat-number", content, cancellationToken);
         response.EnsureSuccessStatusCode();
         return JsonConvert.DeserializeObject<VATCheckerResult>(await response.Content.ReadAsStringAsync());
      }
   }
}
