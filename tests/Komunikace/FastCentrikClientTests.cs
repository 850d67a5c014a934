/*
 * Checks how the commodity API builds its list request. Each code in a list parameter becomes its
 * own repeated query key, in the order given, after disabled and before the paging values. The key
 * configured under Authorization is sent with its Bearer prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Api;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    public class FastCentrikClientTests
    {
        [Fact]
        public void CommodityListFiltersRepeatEachCodeAndSendTheShopKeyWithItsPrefix()
        {
            using var server = new LocalHttpServer(r => (200, "{}"));
            var configuration = new Configuration { BasePath = server.BaseUrl + "/" };
            // The key and the prefix are stored separately; the header is expected to join them
            // with a space, as Bearer shop-key.
            configuration.AddApiKey("Authorization", "shop-key");
            configuration.AddApiKeyPrefix("Authorization", "Bearer");
            var api = new CommodityApi(configuration);

            var page = api.OpenApiCommodityList(
                disabled: false,
                categoryCode: new List<string> { "KAVA", "CAJ" },
                commodityCode: new List<string> { "E-100" },
                itemsOnPage: 50,
                page: 2);

            Assert.NotNull(page);
            var request = server.Requests.Single();
            Assert.Equal("GET", request.Method);
            Assert.Equal("/openapi/commodity/list?disabled=false&categoryCode=KAVA&categoryCode=CAJ&commodityCode=E-100&itemsOnPage=50&page=2", request.PathAndQuery);
            Assert.Equal("Bearer shop-key", request.Authorization);
        }
    }
}
