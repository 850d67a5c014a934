/*
 * Builds JSON bodies for warehouse receipts and dispatch orders, posts them with a bearer token,
 * and reads warehouse events newer than a given id. A caller first turns the nested DTOs into a
 * string with a static Generate method and then hands that string to PostReceiving or
 * PostDispatching. Both post methods and GetEventStore go through Posli, which returns the status
 * and body instead of throwing on a non-success status. The class keeps only the token and the
 * base address, so the caller tracks which event id it has read up to.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Alvilia.Komunikace.Core;

/// <summary>
/// Client of the fulfilment warehouse's ERP API (JSON over HTTP, bearer token): sends receipts (receiving) and
/// dispatch orders (dispatching) and reads the event store of what the warehouse did with them.
/// </summary>
public class FulfillmentAPI
{
    /// <summary>
    /// Exact name matching would leave Data, RemoteId and the other PascalCase event properties at
    /// their defaults when the API sends lower-camel keys. This one options instance is shared by
    /// every deserialization.
    /// </summary>
    static readonly JsonSerializerOptions cteni = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

    readonly string token;
    readonly string baseUrl;

    public FulfillmentAPI(string token, string baseUrl)
    {
        this.token = token;
        // Posli joins the base and a path by plain concatenation, so ".../api" and ".../api/" both
        // become ".../api/" and "receiving" yields ".../api/receiving". A null baseUrl throws
        // here.
        this.baseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
    }

    /// <summary>The receipt as the API takes it: the header's fields and its lines under "items".</summary>
    public static string GenerateJsonBodyReceiving(ReceivingHeader hlavicka, List<ReceivingItem> polozky)
    {
        // The anonymous object flattens the header's properties into top-level keys beside
        // "items". With no naming policy set, the lower-case DTO property names become the JSON
        // keys as written.
        return JsonSerializer.Serialize(new
        {
            hlavicka.remoteId,
            hlavicka.remoteNumber,
            hlavicka.warehouseId,
            hlavicka.inventoryId,
            hlavicka.dateOfDelivery,
            hlavicka.note,
            items = polozky
        });
    }

    /// <summary>The dispatch order: the header's fields, the recipient, the payment (cash on delivery, may be null), the delivery and the lines.</summary>
    public static string GenerateJsonBodyDispatching(OrderData hlavicka, Recipient prijemce, Payment platba, Delivery doprava, List<OrderItem> polozky)
    {
        // The header is flattened the same way. A null payment is written as "payment": null,
        // because the default options serialize nulls.
        return JsonSerializer.Serialize(new
        {
            hlavicka.remoteId,
            hlavicka.remoteNumber,
            hlavicka.warehouseId,
            hlavicka.inventoryId,
            hlavicka.currencyId,
            hlavicka.note,
            recipient = prijemce,
            payment = platba,
            delivery = doprava,
            items = polozky
        });
    }

    /// <summary>
    /// A non-success status is only reported through IsSuccess and StatusCode, so the caller must
    /// check the result. Network failures still surface as exceptions from SendAsync.
    /// </summary>
    public Task<ApiResult> PostReceiving(string jsonBody) => Posli(HttpMethod.Post, "receiving", jsonBody);

    public Task<ApiResult> PostDispatching(string jsonBody) => Posli(HttpMethod.Post, "dispatching", jsonBody);

    /// <summary>The warehouse's events after the given event id (an empty list when the call fails).</summary>
    public async Task<EventStoreResult> GetEventStore(long lastId)
    {
        // For example, lastId 0 requests "event-store?lastId=0".
        var odpoved = await Posli(HttpMethod.Get, $"event-store?lastId={lastId}", null);
        // A failed call or a blank body gives a result whose Data is an empty list, so callers can
        // loop without a null check. Malformed JSON still throws from Deserialize below.
        if (!odpoved.IsSuccess || string.IsNullOrWhiteSpace(odpoved.ResponseBody))
            return new EventStoreResult();
        // Deserialize returns null for a body of literal "null", and this fallback covers that
        // case.
        return JsonSerializer.Deserialize<EventStoreResult>(odpoved.ResponseBody, cteni) ?? new EventStoreResult();
    }

    async Task<ApiResult> Posli(HttpMethod metoda, string cesta, string jsonBody)
    {
        // Each call builds and disposes its own client, request and response, so no connection or
        // header state is carried between calls.
        using (var klient = new HttpClient())
        using (var pozadavek = new HttpRequestMessage(metoda, baseUrl + cesta))
        {
            pozadavek.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // GET calls pass null and therefore carry no content or content-type header.
            if (jsonBody != null)
                pozadavek.Content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
            using (var odpoved = await klient.SendAsync(pozadavek))
            {
                // The body is read for error statuses too, so on failure ResponseBody holds the
                // server's error text while ErrorMessage holds only the reason phrase.
                string telo = await odpoved.Content.ReadAsStringAsync();
                return new ApiResult
                {
                    IsSuccess = odpoved.IsSuccessStatusCode,
                    StatusCode = (int)odpoved.StatusCode,
                    ErrorMessage = odpoved.IsSuccessStatusCode ? null : odpoved.ReasonPhrase,
                    ResponseBody = telo
                };
            }
        }
    }

    public class ApiResult
    {
        public bool IsSuccess { get; set; }
        public int StatusCode { get; set; }
        public string ErrorMessage { get; set; }
        public string ResponseBody { get; set; }
    }

    public class ReceivingHeader
    {
        public string remoteId { get; set; }
        public string remoteNumber { get; set; }
        public string warehouseId { get; set; }
        public string inventoryId { get; set; }
        public string dateOfDelivery { get; set; }
        public string note { get; set; }
    }

    public class ReceivingItem
    {
        public string remoteCode { get; set; }
        public decimal unitPrice { get; set; }
        public int quantity { get; set; }
    }

    public class OrderData
    {
        public string remoteId { get; set; }
        public string remoteNumber { get; set; }
        public string warehouseId { get; set; }
        public string inventoryId { get; set; }
        public string currencyId { get; set; }
        public string note { get; set; }
    }

    public class Recipient
    {
        public string company { get; set; }
        public string firstname { get; set; }
        public string surname { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string street { get; set; }
        public string city { get; set; }
        public string zipcode { get; set; }
        public string country { get; set; }
    }

    public class Payment
    {
        public decimal amount { get; set; }
        public string reference { get; set; }
    }

    public class Delivery
    {
        public string shipperId { get; set; }
        public string pickupId { get; set; }
        public decimal value { get; set; }
    }

    public class OrderItem
    {
        public string remoteCode { get; set; }
        public int quantity { get; set; }
    }

    /// <summary>Kinds of warehouse events the ERP acts on by name.</summary>
    public enum TypeEventEnum
    {
        ReceivingReceived
    }

    public class EventStoreResult
    {
        /// <summary>
        /// The initializer keeps Data non-null when the key is missing from the JSON. An explicit
        /// "data": null would still set it to null.
        /// </summary>
        public List<EventData> Data { get; set; } = new List<EventData>();
    }

    public class EventData
    {
        public long Id { get; set; }
        public string Type { get; set; }
        public string DateTime { get; set; }
        public Payload Payload { get; set; }
    }

    public class Payload
    {
        public string RemoteId { get; set; }
        public string TrackingNumber { get; set; }
        /// <summary>
        /// The same initializers keep Items and DeliveryUnits non-null for event types whose
        /// payload omits them.
        /// </summary>
        public List<PayloadItem> Items { get; set; } = new List<PayloadItem>();
        public List<DeliveryUnit> DeliveryUnits { get; set; } = new List<DeliveryUnit>();
    }

    public class PayloadItem
    {
        public string RemoteId { get; set; }
        public double Quantity { get; set; }
    }

    public class DeliveryUnit
    {
        public string DeliveryUnitId { get; set; }
        public string SizeId { get; set; }
    }
}
