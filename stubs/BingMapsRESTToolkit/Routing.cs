// Stand-in for BingMapsRESTToolkit (the Bing Maps REST client isn't served). The delivery map (ObjednavkyOnMap)
// only offers the route optimisation choices and keeps a route slot; its routes come from the Google
// directions client. BingApi, the Bing route client, is called by nothing and stays out of the build, so no
// request type is written here.
namespace BingMapsRESTToolkit
{
    /// <summary>What a route is optimised for.</summary>
    public enum RouteOptimizationType
    {
        Distance,
        Time,
        TimeWithTraffic
    }

    /// <summary>An optimised route as a route result keeps it.</summary>
    public class OptimizeRoute
    {
    }
}
