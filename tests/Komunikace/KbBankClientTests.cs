/*
 * Checks that the generated KB history client builds the request path, query and headers from its
 * Configuration. LocalHttpServer answers any request with a page of two empty transactions and
 * three pages in total.
 */
using System;
using System.Linq;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.KB.KB05.Api;
using Alvilia.Komunikace.Core.KB.KB05.Model;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    public class KbBankClientTests
    {
        [Fact]
        public void TransactionPageIsRequestedForTheDateRangeWithTokenAndApiKey()
        {
            using var server = new LocalHttpServer(r => (200, "{\"content\":[{},{}],\"totalPages\":3}"));
            var configuration = new Configuration { BasePath = server.BaseUrl + "/adaa/v2", AccessToken = "at-1", DateTimeFormat = "yyyy-MM-dd" };
            configuration.AddApiKey("apiKey", "key-1");
            var api = new HistoryApi(configuration);

            // The end date has a time of day, but the "yyyy-MM-dd" format drops it, and the space
            // in "acc 1" is escaped as %20 in the path.
            PageSlice slice = api.GetTransactions("corr-1", "acc 1", 2, DateOnly.FromDateTime(new DateTime(2026, 12, 1)), DateOnly.FromDateTime(new DateTime(2026, 12, 13, 17, 5, 0)));

            Assert.Equal(3, slice.TotalPages);
            Assert.Equal(2, slice.Content.Count);
            var request = server.Requests.Single();
            Assert.Equal("GET", request.Method);
            Assert.Equal("/adaa/v2/accounts/acc%201/transactions?fromDate=2026-12-01&toDate=2026-12-13&page=2", request.PathAndQuery);
            Assert.Equal("Bearer at-1", request.Authorization);
            Assert.Equal("key-1", request.Headers["apiKey"]);
            Assert.Equal("corr-1", request.Headers["x-correlation-id"]);
        }
    }
}
