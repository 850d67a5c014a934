using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Alvilia.Aplikace.Katalog
{
    /// <summary>
    /// Reads the product feed (<see cref="B2BHelper.FeedProduktu"/> as JSON) that another Torravio
    /// installation publishes at the given address.
    /// </summary>
    public static class TorravioAPI
    {
        public static async Task<B2BHelper.FeedProduktu> GetAvailableProductsAsync(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                throw new InvalidOperationException("Adresa katalogu Torravio není nastavena.");

            using (var httpClient = new HttpClient())
            using (var response = await httpClient.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<B2BHelper.FeedProduktu>(json) ?? new B2BHelper.FeedProduktu();
            }
        }
    }
}
