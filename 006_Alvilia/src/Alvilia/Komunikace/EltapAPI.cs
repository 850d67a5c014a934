/*
 * Reads product stock from an inventory REST API and deserializes the JSON with Newtonsoft.Json
 * into AvailableProducts holding DataList rows. Each instance owns an HttpClient set up once with
 * a JSON accept header and a base address. GetAvailableProductsAsync asks for the first page with
 * up to 10000 items.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Alvilia.Komunikace;

public class EltapAPI
{
    const string baseAddress = "https://inventory.eltap.com/api/";

    HttpClient httpClient;

    /// <summary>
    /// addressApi must be an absolute URI. It needs a trailing slash, because the relative "v1/..."
    /// path replaces the last segment of a base without one, dropping "api".
    /// </summary>
    public EltapAPI(string addressApi=baseAddress)
    {
        httpClient = new HttpClient();
        httpClient.DefaultRequestHeaders.TryAddWithoutValidation("accept", "application/json");
        httpClient.BaseAddress = new Uri(addressApi);
    }

    public class AvailableProducts
    {
        [JsonProperty("data")]
        public DataList[] Data { get; set; }

        [JsonProperty("total")]
        public long Total { get; set; }

        [JsonProperty("pageSize")]
        public long PageSize { get; set; }

        [JsonProperty("pageCount")]
        public long PageCount { get; set; }
    }

    public class DataList
    {
        [JsonProperty("productId")]
        public Guid ProductId { get; set; }

        [JsonProperty("productName")]
        public string ProductName { get; set; }

        [JsonProperty("productSku")]
        public string ProductSku { get; set; }

        [JsonProperty("ean")]
        public string Ean { get; set; }

        [JsonProperty("quantity")]
        public long Quantity { get; set; }

        [JsonProperty("availableQuantity")]
        public long AvailableQuantity { get; set; }

        /// <summary>
        /// Typed as object so that a number, string or null in this field all deserialize without
        /// error.
        /// </summary>
        [JsonProperty("restockableInDays")]
        public object RestockableInDays { get; set; }

        [JsonProperty("details")]
        public string Details { get; set; }

        [JsonProperty("expectedDelivery")]
        public DateTimeOffset? ExpectedDelivery { get; set; }
    }

    public async Task<AvailableProducts> GetAvailableProductsAsync()
    {
        // Only pageIndex 1 is requested; compare Total or PageCount with the returned rows to tell
        // whether stock was cut off. A body of "null" makes the method return null.
        using (HttpResponseMessage response = await httpClient.GetAsync($"v1/Inventory/availableproducts?pageIndex=1&itemsPerPage=10000"))
        {
            // A non-success status code throws before the body is read.
            response.EnsureSuccessStatusCode();
            var json = await response.Content.ReadAsStringAsync();
            var data = JsonConvert.DeserializeObject<AvailableProducts>(json);
            return data;
        }
    }
}
