/*
 * Tests DotykackaApiClient against a local listener that answers /signin/token with an access
 * token and every other path with a fixed product or error body. The client is expected to sign in
 * first with the refresh token, then call the cloud's product endpoints with the bearer token it
 * received. A 400 that lists field violations is expected to become a Czech message naming the
 * product at fault.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dotykacka;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    public class DotykackaClientTests
    {
        private static (int, string) SignIn(LocalHttpServer.Request request) =>
            (200, "{\"accessToken\":\"tok-1\"}");

        [Fact]
        public async Task ProductIsFetchedWithTheAccessTokenObtainedFromTheRefreshToken()
        {
            using var server = new LocalHttpServer(r => r.PathAndQuery == "/signin/token"
                ? SignIn(r)
                : (200, "{\"id\":7,\"_cloudId\":42,\"subtitle\":\"Espresso\",\"priceWithVat\":\"49.90\",\"plu\":[\"100\"],\"versionDate\":\"2026-12-01T08:30:00+01:00\"}"));
            // 42 is the cloud id: the sign-in body is expected to carry it as _cloudId, and the
            // product path as /clouds/42.
            using var client = new DotykackaApiClient(new ApiConfiguration(server.BaseUrl + "/", "refresh-1", 42, TimeSpan.FromSeconds(10)));

            Product product = await client.Products.GetAsync(7);

            Assert.Equal(7, product.Id);
            Assert.Equal(42, product.CloudId);
            Assert.Equal("Espresso", product.Subtitle);
            // priceWithVat arrives as the string "49.90" and is expected as the decimal 49.90; plu
            // maps to Plus and versionDate to ModifiedAt.
            Assert.Equal(49.90m, product.PriceWithVat);
            Assert.Equal(new[] { "100" }, product.Plus);
            Assert.Equal(new DateTimeOffset(2026, 12, 1, 8, 30, 0, TimeSpan.FromHours(1)), product.ModifiedAt);

            var requests = server.Requests.ToArray();
            // Exactly two requests are expected, the sign-in and then the product read, so the
            // token is fetched once for this call.
            Assert.Equal(2, requests.Length);
            Assert.Equal("POST", requests[0].Method);
            Assert.Equal("User refresh-1", requests[0].Authorization);
            Assert.Contains("\"_cloudId\":42", requests[0].Body);
            Assert.Equal("GET", requests[1].Method);
            Assert.Equal("/clouds/42/products/7", requests[1].PathAndQuery);
            Assert.Equal("Bearer tok-1", requests[1].Authorization);
        }

        [Fact]
        public async Task MissingUnitViolationBecomesCzechMessageNamingTheProduct()
        {
            using var server = new LocalHttpServer(r => r.PathAndQuery == "/signin/token"
                ? SignIn(r)
                : (400, "{\"violations\":[{\"fieldName\":\"createProducts.products[1].unit\",\"message\":\"must not be null\"}]}"));
            using var client = new DotykackaApiClient(new ApiConfiguration(server.BaseUrl, "refresh-1", 42, TimeSpan.FromSeconds(10)));

            // The violation names products[1].unit, so index 1 picks the second product, and the
            // message names its PLU, 200.
            var products = new[] { new Product { Plus = new() { "100" } }, new Product { Plus = new() { "200" } } };
            var ex = await Assert.ThrowsAsync<DotykackaException>(() => client.Products.CreateAsync(products));

            Assert.Equal(400, ex.StatusCode);
            Assert.Equal("Nenalezena jednotka produktu (MJ). Produkt: 200", ex.Message);
            Assert.Contains("HTTP 400", ex.DetailMessage);
            Assert.Equal("/clouds/42/products", server.Requests.Last().PathAndQuery);
        }
    }
}
