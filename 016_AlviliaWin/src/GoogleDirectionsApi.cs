/*
 * Asks the Google Directions web service for a round trip that starts and ends at the depot and
 * passes through every order, optionally letting the service reorder the stops. The JSON reply is
 * deserialized, and DecodePolyline turns the first route's encoded overview line into a red
 * polyline layer. The route's legs give the stop order, the total distance and duration, and
 * arrival times counted from the moment of the call. A null reply, a non-OK status or no routes
 * yields null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Threading.Tasks;
using DevExpress.XtraMap;
using DevExpress.Map;
using System.Linq;
using Alvilia.Komunikace.core.GoogleApi;
using Newtonsoft.Json;

namespace Alvilia.Win
{
    class GoogleDirectionsApi
    {


        private static string Key = "YOUR_GOOGLE_MAPS_API_KEY";

        /// <summary>Adresa služby Directions (nastavení; běh mimo produkci ji nasměruje na vlastní stroj).</summary>
        public static string AdresaSluzby { get; set; } = "https://maps.googleapis.com/maps/api/directions/json";

        /// <summary>Adresa trasy v prohlížeči map (nastavení, jako AdresaSluzby).</summary>
        public static string AdresaMapy { get; set; } = "https://www.google.com/maps/dir/?api=1";

 

        public static async Task<RouteInfo> OptimizeOrdersAsync(List<ObjednavkaNaMape> orders, double depoLatitude, double depoLongitude, string layerName,bool optimize )
        {
            // Invariant culture keeps the decimal separator a dot, so a comma from a Czech locale
            // cannot break the lat,lng pair; destination equals origin to close the loop.
            var origin = $"{depoLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture)},{depoLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture)}";
            var destination = origin;

            List<string> waypoints = new List<string>();

            foreach (var order in orders)
            {
                waypoints.Add($"{order.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture)},{order.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)}");
            }
            var waypointsStr = "";
            if (optimize)
            {
                // The optimize flag goes in front of the pipe-separated stops, and the whole value
                // is URL-encoded below so the pipes and colon survive in the query.
                waypointsStr = "optimize:true|" + string.Join("|", waypoints);
            }
            else
            {
                waypointsStr = "optimize:false|" + string.Join("|", waypoints);
            }

            string url = $"{AdresaSluzby}?origin={origin}&destination={destination}&waypoints={HttpUtility.UrlEncode(waypointsStr)}&key={Key}";

            HttpClient client = new HttpClient();
            var response = await client.GetStringAsync(url);

            var directionsResponse = JsonConvert.DeserializeObject<GoogleDirectionResponse>(response);

            if (directionsResponse == null || directionsResponse.Status != Status.OK || directionsResponse.Routes.Count == 0)
            {
                return null;
            }

            var route = directionsResponse.Routes[0];
            // WaypointOrder lists input indexes in visiting order: for [2,0,1], orders[2] gets
            // Poradi 1, orders[0] gets 2 and orders[1] gets 3.
            var sortedOrders = route.WaypointOrder.Select((index, i) =>
            {
                var order = orders[index];
                order.Poradi = i + 1;
                return order;
            }).ToList();

            var points = DecodePolyline(route.OverviewPolyline.Points);

            // Přidání PolyLine
            var mapLine = new MapPolyline();
            mapLine.Stroke = System.Drawing.Color.Red;
            mapLine.StrokeWidth = 4;

            foreach (var point in points)
            {
                mapLine.Points.Add(new GeoPoint(point.latitude, point.longitude));
            }

            var itemStorage = new MapItemStorage();
            itemStorage.Items.Add(mapLine);

            var drivingLayer = new VectorItemsLayer()
            {
                Name= "Route",
                Data = itemStorage
            };


            // Vypočet celkové vzdálenosti a času
            double totalDistance = route.Legs.Sum(l => l.Distance.Value) / 1000; // v kilometrech
            // The Directions service reports leg distance in meters and duration in seconds, and
            // these sums include the final leg back to the depot.
            double totalDurationSeconds = route.Legs.Sum(l => l.Duration.Value);  // v sekundách

            DateTime? start = DateTime.Now;
            DateTime? end = start?.AddSeconds(totalDurationSeconds);

            // Výpočet a nastavení očekávaného času příjezdu k jednotlivým zakázkám
            var unloadingStartCurrentDate = (DateTime)start;
            // A round trip with 3 stops has 4 legs, and the check stops after leg 2. Each order
            // gets the cumulative driving time to it with no time added for unloading, while the
            // return leg counts only toward End.
            for (int i = 0; i < route.Legs.Count; i++)
            {
                if (i < sortedOrders.Count)
                {
                    unloadingStartCurrentDate = unloadingStartCurrentDate.AddSeconds(route.Legs[i].Duration.Value);
                    sortedOrders[i].PredpokladanyCasVykladky = unloadingStartCurrentDate;
                }
            }

            // Vrácení výsledků
            return new RouteInfo
            {
                SerazeneObjednavky = sortedOrders,
                ItemsLayer = drivingLayer,
                TotalDistance = totalDistance,
                TotalDuration = TimeSpan.FromSeconds(totalDurationSeconds),
                Start = start,
                End = end
            };
        }

        /// <summary>
        /// Decodes a Google encoded polyline. Each value is a run of characters minus 63, five bits
        /// per character, with 0x20 marking that more follow. The low bit then flags a negative
        /// value, and each decoded value is a delta added to the running lat or lng. For example,
        /// the single character 'A' gives 2, an even result, so the delta is 1, which is 0.00001
        /// degrees.
        /// </summary>
        public static List<(double latitude, double longitude)> DecodePolyline(string encoded)
        {
            var points = new List<(double, double)>();
            int index = 0, len = encoded.Length;
            int lat = 0, lng = 0;

            while (index < len)
            {
                int b, shift = 0, result = 0;
                do
                {
                    b = encoded[index++] - 63;
                    result |= (b & 0x1f) << shift;
                    shift += 5;
                } while (b >= 0x20);
                int dlat = ((result & 1) != 0 ? ~(result >> 1) : (result >> 1));
                lat += dlat;

                shift = 0;
                result = 0;
                do
                {
                    b = encoded[index++] - 63;
                    result |= (b & 0x1f) << shift;
                    shift += 5;
                } while (b >= 0x20);
                int dlng = ((result & 1) != 0 ? ~(result >> 1) : (result >> 1));
                lng += dlng;

                points.Add((lat / 1E5, lng / 1E5));
            }

            return points;
        }
    }
}
