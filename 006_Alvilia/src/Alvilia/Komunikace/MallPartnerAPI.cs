/*
 * Talks to a marketplace partner REST API about orders: fetching one order, listing unconfirmed
 * order ids and sending status updates, with JSON handled by Newtonsoft.Json. Each instance
 * creates its own HttpClient with a base address and fixed headers, and every request appends the
 * key in the client_id query parameter. The nested classes mirror the reply shapes; Data serves
 * both the id list of the unconfirmed-orders reply and the full order of the detail reply. Reply
 * bodies are parsed whatever the HTTP status.
 */
using System;
using System.Text;
using RestSharp;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Alvilia.Komunikace
{
    public class MallPartnerAPI
    {
        /// <summary>
        /// Static, so each constructor call replaces the key used by every instance of this class,
        /// not only the new one.
        /// </summary>
        private static string clientId = "<CLIENT_ID>";

        private const string baseAddress = "https://mpapi.mallgroup.com/";

        private HttpClient httpClient;

        /// <summary>
        /// An apiAddress with a path should end in a slash, as the default does, because relative
        /// request paths like v1/orders/... otherwise replace its last segment.
        /// </summary>
        public MallPartnerAPI(string apiKey, string apiAddress = baseAddress)
        {
            httpClient = new HttpClient();
            // Every request asks for JSON and carries the same application-name header.
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation("accept", "application/json");
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation("x-application-name", "myApplicationName");
            httpClient.BaseAddress = new Uri(apiAddress);
            clientId = apiKey;
        }


        public async Task UpdateMallOrdersAsync()
        {

        }

        /// <summary>
        /// PUTs the serialized update to v1/orders/{orderId}. The reply body is parsed as Result
        /// whatever the status code, so the outcome must be read from its code and status.
        /// </summary>
        public  async Task<Result> UpdateOrderAsync(long orderId, OrderUpdate order)
        {
            using StringContent jsonContent = new(JsonConvert.SerializeObject(order), Encoding.UTF8, "application/json");
            using HttpResponseMessage response = await httpClient.PutAsync($"v1/orders/{orderId}?client_id={clientId}", jsonContent);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var input = JsonConvert.DeserializeObject<Result>(jsonResponse);
            return input;
        }

        /// <summary>
        /// Fetches one order by id into OrderDetail, whose Data holds the order fields, address and
        /// items.
        /// </summary>
        public async Task<OrderDetail> GetOrderAsync(long orderId)
        {
            using HttpResponseMessage response = await httpClient.GetAsync($"v1/orders/{orderId}?client_id={clientId}");
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var input = JsonConvert.DeserializeObject<OrderDetail>(jsonResponse);
            return input;
        }

        public async Task<UnconfirmedOrders> GetUnconfirmedOrdersAsync( )
        {
            using HttpResponseMessage response = await httpClient.GetAsync("v1/orders/unconfirmed?client_id=" + clientId);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            // The data field may come as an object holding ids or as a bare array of ids, so the
            // object form is tried first. When Newtonsoft throws on an array, the reply is parsed
            // again as UnconfirmedOrders2 and rewrapped. Example: data [5,7] fails the first parse
            // and comes back as Data.Ids = {5, 7}. In the fallback, a missing data gives an empty
            // Ids array rather than null.
            try
            {
                var input = JsonConvert.DeserializeObject<UnconfirmedOrders>(jsonResponse);
                return input;
            }
            catch (Exception)
            {
                var orders2 = JsonConvert.DeserializeObject<UnconfirmedOrders2>(jsonResponse);
                return new UnconfirmedOrders
                {
                    Data = new Alvilia.Komunikace.MallPartnerAPI.Data
                    {
                        Ids = orders2.Data ?? new long[] { }
                    },
                    Paging = orders2.Paging,
                    Result = orders2.Result
                };
            }
 
        }


        /// <summary>
        /// Shape of the unconfirmed-orders reply when data is an object.
        /// </summary>
        public class UnconfirmedOrders
        {
            /// <summary>
            /// Perhaps the simplest answer is to use the DefaultValueHandling setting within 
            /// the JsonPropertyAttribute to specify that when deserialising an empty JSON property, 
            /// it should fall-back to using the default value for the given type
            /// </summary>
            [JsonProperty("result", DefaultValueHandling = DefaultValueHandling.Populate, NullValueHandling = NullValueHandling.Ignore)]
            public Result Result { get; set; }

            [JsonProperty("paging", DefaultValueHandling = DefaultValueHandling.Populate, NullValueHandling = NullValueHandling.Ignore)]
            public Paging Paging { get; set; }

            [JsonProperty("data", DefaultValueHandling = DefaultValueHandling.Populate, NullValueHandling = NullValueHandling.Ignore)]
            public Data Data { get; set; }
        }

        public class Data
        {
            /// <summary>
            /// Holds the order ids of the unconfirmed-orders reply; the remaining fields describe
            /// one order as GetOrderAsync returns it.
            /// </summary>
            [JsonProperty("ids", DefaultValueHandling = DefaultValueHandling.Populate, NullValueHandling = NullValueHandling.Ignore)]
            public long[] Ids { get; set; }

            [JsonProperty("id")]
            public long Id { get; set; }

            [JsonProperty("purchase_id")]
            public long PurchaseId { get; set; }

            [JsonProperty("external_order_id")]
            public long ExternalOrderId { get; set; }

            [JsonProperty("currency")]
            public string Currency { get; set; }

            [JsonProperty("delivery_price")]
            public double DeliveryPrice { get; set; }

            [JsonProperty("delivered_at")]
            public DateTimeOffset DeliveredAt { get; set; }

            [JsonProperty("cod_price")]
            public double CodPrice { get; set; }

            [JsonProperty("cod")]
            public double Cod { get; set; }

            [JsonProperty("discount")]
            public double Discount { get; set; }

            [JsonProperty("payment_type")]
            public string PaymentType { get; set; }

            [JsonProperty("delivery_method")]
            public string DeliveryMethod { get; set; }

            [JsonProperty("delivery_method_id")]
            public long DeliveryMethodId { get; set; }

            /// <summary>
            /// Branch information of an order, here only whether the branch was overridden.
            /// </summary>
            [JsonProperty("branches")]
            public Branches Branches { get; set; }

            [JsonProperty("ship_date")]
            public DateTimeOffset ShipDate { get; set; }

            [JsonProperty("delivery_date")]
            public DateTimeOffset DeliveryDate { get; set; }

            [JsonProperty("address")]
            public Address Address { get; set; }

            [JsonProperty("confirmed")]
            public bool Confirmed { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("items")]
            public Item[] Items { get; set; }

            [JsonProperty("test")]
            public bool Test { get; set; }

            [JsonProperty("mdp")]
            public bool Mdp { get; set; }

            [JsonProperty("mdp_classic")]
            public bool MdpClassic { get; set; }

            [JsonProperty("mdp_spectrum")]
            public bool MdpSpectrum { get; set; }

            [JsonProperty("ready_to_return")]
            public bool ReadyToReturn { get; set; }

            [JsonProperty("blocked")]
            public DateTimeOffset Blocked { get; set; }

            [JsonProperty("ulozenka_status_history")]
            public object[] UlozenkaStatusHistory { get; set; }

            [JsonProperty("consignment_status_history")]
            public object[] ConsignmentStatusHistory { get; set; }
        }

        /// <summary>
        /// Shape of the same reply when data is a bare array of ids; used only as the fallback in
        /// GetUnconfirmedOrdersAsync.
        /// </summary>
        public class UnconfirmedOrders2
        {
            [JsonProperty("result", DefaultValueHandling = DefaultValueHandling.Populate, NullValueHandling = NullValueHandling.Ignore)]
            public Result Result { get; set; }

            [JsonProperty("paging", DefaultValueHandling = DefaultValueHandling.Populate, NullValueHandling = NullValueHandling.Ignore)]
            public Paging Paging { get; set; }

            [JsonProperty("data", DefaultValueHandling = DefaultValueHandling.Populate, NullValueHandling = NullValueHandling.Ignore)]
            public long[] Data { get; set; }
        }

        /// <summary>
        /// Paging block of list replies: total count, number of pages, page size and current page.
        /// </summary>
        public class Paging
        {
            [JsonProperty("total")]
            public long Total { get; set; }

            [JsonProperty("pages")]
            public long Pages { get; set; }

            [JsonProperty("size")]
            public long Size { get; set; }

            [JsonProperty("page")]
            public long Page { get; set; }
        }

        /// <summary>
        /// Status block carried by each reply type here; UpdateOrderAsync returns it alone.
        /// </summary>
        public class Result
        {
            [JsonProperty("code")]
            public long Code { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }
        }


        /// <summary>
        /// Body sent by UpdateOrderAsync. DeliveredAt is a string here, unlike the DateTimeOffset
        /// in Data, so the caller formats the date itself.
        /// </summary>
        public class OrderUpdate
        {
            [JsonProperty("confirmed")]
            public bool Confirmed { get; set; }

            [JsonProperty("delivered_at")]
            public string DeliveredAt { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("tracking_number")]
            public string TrackingNumber { get; set; }

            [JsonProperty("tracking_url")]
            public string TrackingUrl { get; set; }
        }


        public class OrderDetail
        {
            [JsonProperty("result")]
            public Result Result { get; set; }

            [JsonProperty("data")]
            public Data Data { get; set; }
        }


        /// <summary>
        /// Delivery address of an order inside Data.
        /// </summary>
        public class Address
        {
            [JsonProperty("customer_id")]
            public long CustomerId { get; set; }

            [JsonProperty("company")]
            public string Company { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("phone")]
            public string Phone { get; set; }

            [JsonProperty("email")]
            public string Email { get; set; }

            [JsonProperty("street")]
            public string Street { get; set; }

            [JsonProperty("city")]
            public string City { get; set; }

            [JsonProperty("zip")]
            public string Zip { get; set; }

            [JsonProperty("country")]
            public string Country { get; set; }
        }

        public class Branches
        {
            [JsonProperty("overridden")]
            public bool Overridden { get; set; }
        }

        /// <summary>
        /// One order line inside Data.Items; Id is a string while ArticleId is a long.
        /// </summary>
        public class Item
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("article_id")]
            public long ArticleId { get; set; }

            [JsonProperty("quantity")]
            public double Quantity { get; set; }

            [JsonProperty("price")]
            public double Price { get; set; }

            [JsonProperty("discount")]
            public double Discount { get; set; }

            [JsonProperty("vat")]
            public double Vat { get; set; }

            [JsonProperty("commission")]
            public long Commission { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("serial_numbers")]
            public object[] SerialNumbers { get; set; }
        }

        /// <summary>
        /// Lower-case names numbered 0 to 8 in declared order, so open is 3 and storno is 8.
        /// </summary>
        public enum OrderStatus
        {
            blocked = 0, cancelled, delivered, open, lost, returned, shipping, shipped, storno
        }
    }
}
