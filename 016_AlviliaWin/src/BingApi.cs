/*
 * Builds Bing Maps route requests that start at a depot and visit the given orders. It turns the
 * first returned route into a red map polyline layer, a total distance and a list of the same
 * order objects stamped with predicted unloading times. Both methods follow the same path: add the
 * depot waypoint first, add one waypoint per order in list order, await the toolkit's
 * ServiceManager, match route legs back to orders by index, and pack everything into a RouteInfo.
 * They differ in optimization, layer naming, distance rounding and duration. A null response
 * yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BingMapsRESTToolkit;
using DevExpress.XtraMap;
using Alvilia.Win;

namespace Alvilia.Win
{
    class BingApi
    {
        public static readonly string BingMapsKey = "YOUR_BING_MAPS_KEY";

        /// <summary>
        /// Requests a route through the orders in their given sequence and sets no Optimize value.
        /// The returned TotalDistance is rounded to whole kilometers, so 42.6 km becomes 43, and
        /// TotalDuration is not filled.
        /// </summary>
        public async static Task<RouteInfo> OptimizeOrdersAsync(List<ObjednavkaNaMape> orders, double depoLatitude, double depoLongitude)
        {

            var request = new RouteRequest
            {
                BingMapsKey = BingMapsKey,
                RouteOptions = new RouteRequestOptions
                {
                    RoutePathOutput = RoutePathType.Points
                }
            };

            // The depot must be added first because it makes leg i end at orders[i], which the
            // index lookup below depends on.
            request.Waypoints.Add(new SimpleWaypoint(depoLatitude, depoLongitude));

            // No return to the depot is added, so the route is one-way: with 3 orders there are 4
            // waypoints and 3 legs.
            request.Waypoints.AddRange(orders.Select(o => new SimpleWaypoint(o.Latitude, o.Longitude)));

            var response = await ServiceManager.GetResponseAsync(request);


            if (response != null)
            {
                var bingFirstRoute = response?.ResourceSets?.FirstOrDefault()?.Resources?.FirstOrDefault() as BingMapsRESTToolkit.Route;

                // pořadí zakázek a časy vykládky
                var sortedOrders = (response.ResourceSets.First().Resources.First() as BingMapsRESTToolkit.Route).RouteLegs
                .Select(
                (leg, legIndex) =>
                {

                    // The leg index picks the order from the input list, so the result keeps the
                    // input order and holds the caller's own objects, which are changed in place.
                    var bookingMapItem = orders[legIndex];

                    bookingMapItem.PredpokladanyCasVykladky = leg.ActualEnd.DateTime;



                    return bookingMapItem;
                }
                )
                .ToList();

                var drivingLayer = new DevExpress.XtraMap.VectorItemsLayer()
                {
                    Data = new MapItemStorage()
                };

                var mapLine = new MapPolyline();
                mapLine.Stroke = System.Drawing.Color.Red;
                mapLine.StrokeWidth = 4;

                var result = new RouteInfo();

                // Distance is asked for in kilometers and rounded with no decimals, using
                // Math.Round's default midpoint handling.
                result.TotalDistance = Math.Round((bingFirstRoute.Distance(DistanceUnitType.Kilometers)),0);


                foreach (var line in bingFirstRoute.RoutePath.Line)
                {
                    // A path point missing a coordinate gets 0 for that value instead of being
                    // skipped.
                    var coord = new GeoPoint(line.Latitude ?? 0, line.Longitude ?? 0);

                    mapLine.Points.Add(coord);

                }


                ((MapItemStorage)drivingLayer.Data).Items.Add(mapLine);

                result.ItemsLayer = drivingLayer;
                result.SerazeneObjednavky = sortedOrders;

                return result;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Works like OptimizeOrdersAsync but passes optimizationType to the service, names the
        /// layer layerName, requests the route path attribute, keeps the distance unrounded and
        /// fills TotalDuration in minutes.
        /// </summary>
        public async static Task<RouteInfo> GetRouteAsync(List<ObjednavkaNaMape> orders, double depoLatitude, double depoLongitude, string layerName, RouteOptimizationType optimizationType)
        {
            var request = new RouteRequest
            {
                BingMapsKey = BingMapsKey,
                Optimize = optimizationType,
                RouteOptions = new RouteRequestOptions
                {
                    RoutePathOutput = RoutePathType.Points,
                    RouteAttributes = new List<RouteRequestRouteAttributes>() { RouteRequestRouteAttributes.RoutePath }
                }
            };

            request.Waypoints.Add(new SimpleWaypoint(depoLatitude, depoLongitude));
            request.Waypoints.AddRange(orders.Select(o => new SimpleWaypoint(o.Latitude, o.Longitude)));

            var response = await ServiceManager.GetResponseAsync(request);


            if (response != null)
            {
                var bingFirstRoute = response?.ResourceSets?.FirstOrDefault()?.Resources?.FirstOrDefault() as BingMapsRESTToolkit.Route;

                // pořadí zakázek a časy vykládky
                var sortedOrders = (response.ResourceSets.First().Resources.First() as BingMapsRESTToolkit.Route).RouteLegs
                .Select(
                (leg, legIndex) =>
                {
                    
                    var bookingMapItem = orders[legIndex];

                    bookingMapItem.PredpokladanyCasVykladky= leg.ActualEnd.DateTime;

                    return bookingMapItem;
                }
                )
                .ToList();

                var drivingLayer = new DevExpress.XtraMap.VectorItemsLayer()
                {
                    Name = layerName,
                    Data = new MapItemStorage()
                };

                var mapLine = new MapPolyline();
                mapLine.Stroke = System.Drawing.Color.Red;
                mapLine.StrokeWidth = 4;

                var result = new RouteInfo();

                result.TotalDistance = bingFirstRoute.Distance(DistanceUnitType.Kilometers);

                // Only Distance and TimeWithTraffic set a duration; any other type leaves
                // TotalDuration at its default.
                switch (optimizationType)
                {
                    case RouteOptimizationType.Distance:
                        result.TotalDuration = bingFirstRoute.TravelDistanceTime(TimeUnitType.Minutes);
                        break;
                      case RouteOptimizationType.TimeWithTraffic:
                        result.TotalDuration = bingFirstRoute.TravelTimeTraffic(TimeUnitType.Minutes);
                        break;
                }
                

                foreach (var line in bingFirstRoute.RoutePath.Line)
                {
                    var coord = new GeoPoint(line.Latitude ?? 0, line.Longitude ?? 0);
                    mapLine.Points.Add(coord);
                }


                ((MapItemStorage)drivingLayer.Data).Items.Add(mapLine);

                result.ItemsLayer = drivingLayer;
                result.SerazeneObjednavky = sortedOrders;

                return result;
            }
            else
            {
                return null;
            }
        }
    }
}
