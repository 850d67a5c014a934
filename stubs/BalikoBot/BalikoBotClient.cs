// Stand-in for the BalikoBot client library: the client of one carrier. Every call is a POST of a
// JSON body to {ApiUrl}{carrier}/{action} with the configuration's user name and password as basic
// authentication; the JSON answer is read into the result types. An answer with "errors" becomes
// BalikoBotAddException, any other HTTP error status BalikoBotStatusException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BalikoBot
{
    public interface IClient
    {
        Carriers Carrier { get; }

        /// <summary> Has the carrier check the parcels without creating them. </summary>
        Task Check(BalikoBotData[] packages);

        /// <summary> Creates the parcels; one result per accepted record. </summary>
        Task<IEnumerable<BalikoBotPackageResult>> Add(BalikoBotData[] packages);
    }

    public class BalikoBotClient : IClient
    {
        private readonly IBalikoBotConfiguration _configuration;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly string _apiUrl;

        public BalikoBotClient(Carriers carrier, IBalikoBotConfiguration configuration, IHttpClientFactory httpClientFactory, string apiUrl)
        {
            Carrier = carrier;
            _configuration = configuration;
            _httpClientFactory = httpClientFactory;
            _apiUrl = apiUrl.EndsWith("/") ? apiUrl : apiUrl + "/";
        }

        public Carriers Carrier { get; }

        public async Task Check(BalikoBotData[] packages)
            => await Send("check", packages);

        public async Task<IEnumerable<BalikoBotPackageResult>> Add(BalikoBotData[] packages)
            => (await Send("add", packages)).ToObject<List<BalikoBotPackageResult>>();

        /// <summary> Withdraws parcels that were not handed over yet. </summary>
        public async Task<IEnumerable<BalikoBotDropResult>> Drop(int[] packageIds)
            => (await Send("drop", packageIds.Select(x => new { package_id = x }))).ToObject<List<BalikoBotDropResult>>();

        /// <summary> Last state of each parcel, by carrier id. </summary>
        public async Task<IEnumerable<BalikoBotTrackStatus>> TrackStatus(string[] carrierIds)
            => (await Send("trackstatus", carrierIds.Select(x => new { id = x }))).ToObject<List<BalikoBotTrackStatus>>();

        /// <summary> Tracking history of each parcel, by carrier id. </summary>
        public async Task<IEnumerable<BalikoBotTrack>> Track(string[] carrierIds)
            => (await Send("track", carrierIds.Select(x => new { id = x }))).ToObject<List<BalikoBotTrack>>();

        /// <summary> The data of one created parcel as the API holds it. </summary>
        public async Task<Dictionary<string, object>> Package(int packageId)
            => (await Send("package", new { package_id = packageId })).ToObject<Dictionary<string, object>>();

        /// <summary> Orders the pickup of every parcel created and not ordered yet. </summary>
        public async Task<BalikoBotOrder> Order2()
            => (await Send("order", new { })).ToObject<BalikoBotOrder>();

        private async Task<JToken> Send(string action, object body)
        {
            var http = _httpClientFactory.CreateClient(nameof(BalikoBot));
            using (var request = new HttpRequestMessage(HttpMethod.Post, _apiUrl + Carrier.ToString().ToLowerInvariant() + "/" + action))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(_configuration?.Username + ":" + _configuration?.Password)));
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                using (var response = await http.SendAsync(request).ConfigureAwait(false))
                {
                    var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    JToken answer = null;
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(text)) answer = JToken.Parse(text);
                    }
                    catch (JsonReaderException) when (!response.IsSuccessStatusCode)
                    {
                    }
                    if (answer is JObject o && o["errors"] is JArray errors && errors.Count > 0)
                        throw new BalikoBotAddException(errors.ToObject<List<BalikoBotError>>());
                    if (!response.IsSuccessStatusCode)
                        throw new BalikoBotStatusException((int)response.StatusCode, string.IsNullOrWhiteSpace(text) ? response.ReasonPhrase : text);
                    return answer ?? new JArray();
                }
            }
        }
    }
}
