/*
 * Geocode builds a request URL from the address, an optional region, optional country and
 * postal-code filters and the key, fetches it synchronously, parses the JSON into GeocodeResponse
 * and returns the first result. AdresaSluzby and Klic are static, shared by every caller and read
 * afresh on each call. The response classes mirror the service's JSON field names through
 * JsonProperty. The Directions classes are only shapes for parsing JSON, since nothing here sends
 * a Directions request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.core.GoogleApi
{
    /// <summary>
    /// Geokódování adres službou Google Geocoding (JSON): adresa → souřadnice a části adresy.
    /// Adresa služby a klíč jsou nastavení; běh mimo produkci je nasměruje na vlastní stroj.
    /// </summary>
    public static class GoogleGeocodingApi
    {
        /// <summary>
        /// "?address=" is appended directly to this value, so it must not already carry a query
        /// string.
        /// </summary>
        public static string AdresaSluzby { get; set; } = "https://maps.googleapis.com/maps/api/geocode/json";

        /// <summary>
        /// When null or empty, no key parameter is sent at all.
        /// </summary>
        public static string Klic { get; set; }

        /// <summary>
        /// Najde adresu; vrací první výsledek (null, když služba nic nenašla), všechny výsledky v <paramref name="vysledky"/>.
        /// <paramref name="region"/> upřednostní výsledky v regionu, <paramref name="zeme"/> a <paramref name="PSC"/> je omezí.
        /// </summary>
        public static GeocodeResult Geocode(string adresa, out List<GeocodeResult> vysledky, string region = null, string zeme = null, string PSC = null)
        {
            // Assigned first so that every early return, whether for a blank address or a failed
            // status, still hands the caller an empty list rather than null.
            vysledky = new List<GeocodeResult>();
            if (string.IsNullOrWhiteSpace(adresa))
                return null;
            var komponenty = new List<string>();
            // Both filters end up in one components parameter joined by "|", for example
            // "country:CZ|postal_code:11000".
            if (!string.IsNullOrWhiteSpace(zeme)) komponenty.Add("country:" + zeme);
            // Spaces are removed, so "110 00" is sent as 11000.
            if (!string.IsNullOrWhiteSpace(PSC)) komponenty.Add("postal_code:" + PSC.Replace(" ", ""));
            // Each value is URL-encoded, so "Praha 1" goes out as Praha+1, and the region is
            // lowercased first.
            var url = AdresaSluzby + "?address=" + HttpUtility.UrlEncode(adresa)
                + (string.IsNullOrWhiteSpace(region) ? "" : "&region=" + HttpUtility.UrlEncode(region.ToLowerInvariant()))
                + (komponenty.Count == 0 ? "" : "&components=" + HttpUtility.UrlEncode(string.Join("|", komponenty)))
                + (string.IsNullOrEmpty(Klic) ? "" : "&key=" + HttpUtility.UrlEncode(Klic));
            using (var client = new HttpClient())
            {
                // Task.Run moves the async download to the thread pool while the calling thread
                // blocks on it. Failures of the request or of parsing propagate to the caller as
                // exceptions.
                var odpoved = JsonConvert.DeserializeObject<GeocodeResponse>(System.Threading.Tasks.Task.Run(() => client.GetStringAsync(url)).GetAwaiter().GetResult());
                // Any status other than OK, for example ZERO_RESULTS, gives null and leaves
                // vysledky empty.
                if (odpoved?.Status != Status.OK || odpoved.Results == null)
                    return null;
                vysledky = odpoved.Results;
                return vysledky.FirstOrDefault();
            }
        }
    }

    /// <summary>
    /// The converter matches the JSON status string to the member with exactly the same name.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Status { OK, ZERO_RESULTS, NOT_FOUND, MAX_WAYPOINTS_EXCEEDED, MAX_ROUTE_LENGTH_EXCEEDED, INVALID_REQUEST, OVER_DAILY_LIMIT, OVER_QUERY_LIMIT, REQUEST_DENIED, UNKNOWN_ERROR }

    public class GeocodeResponse
    {
        [JsonProperty("status")] public Status Status { get; set; }
        [JsonProperty("results")] public List<GeocodeResult> Results { get; set; }
    }

    public class GeocodeResult
    {
        [JsonProperty("formatted_address")] public string FormattedAddress { get; set; }
        [JsonProperty("address_components")] public List<AddressComponent> AddressComponents { get; set; }
        [JsonProperty("geometry")] public Geometry Geometry { get; set; }
    }

    public class AddressComponent
    {
        [JsonProperty("long_name")] public string LongName { get; set; }
        [JsonProperty("short_name")] public string ShortName { get; set; }
        [JsonProperty("types")] public List<string> Types { get; set; }
    }

    public class Geometry
    {
        [JsonProperty("location")] public Location Location { get; set; }
    }

    public class Location
    {
        /// <summary>
        /// Latitude and longitude in decimal degrees.
        /// </summary>
        [JsonProperty("lat")] public double Lat { get; set; }
        [JsonProperty("lng")] public double Lng { get; set; }
    }

    /// <summary>Odpověď služby Google Directions (trasa přes zastávky).</summary>
    public class GoogleDirectionResponse
    {
        [JsonProperty("status")] public Status Status { get; set; }
        [JsonProperty("routes")] public List<Route> Routes { get; set; } = new List<Route>();
    }

    public class Route
    {
        /// <summary>Pořadí zastávek (indexy zadaných zastávek) v navštíveném pořadí.</summary>
        [JsonProperty("waypoint_order")] public List<int> WaypointOrder { get; set; } = new List<int>();
        [JsonProperty("overview_polyline")] public Polyline OverviewPolyline { get; set; }
        [JsonProperty("legs")] public List<Leg> Legs { get; set; } = new List<Leg>();
    }

    public class Polyline
    {
        /// <summary>Body trasy v zakódovaném tvaru (encoded polyline).</summary>
        [JsonProperty("points")] public string Points { get; set; }
    }

    /// <summary>
    /// One leg of the route, between two consecutive stops.
    /// </summary>
    public class Leg
    {
        [JsonProperty("distance")] public TextValue Distance { get; set; }
        [JsonProperty("duration")] public TextValue Duration { get; set; }
    }

    public class TextValue
    {
        [JsonProperty("text")] public string Text { get; set; }
        /// <summary>Metry u vzdálenosti, sekundy u doby.</summary>
        [JsonProperty("value")] public double Value { get; set; }
    }
}
