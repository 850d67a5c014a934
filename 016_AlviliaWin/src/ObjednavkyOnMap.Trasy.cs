/*
 * Looks up GPS coordinates for the delivery addresses of open orders and writes them straight into
 * the address table, and defines the helper types for the order map. TrasyInit takes orders in
 * neither the Vybaveno nor the Vyřízeno state whose address has a street but a zero Longitude. It
 * geocodes each address and stops at the first address that cannot be found.
 * CustomClusterItemFactory draws a cluster of map items as one violet dot labelled with its order
 * count. ItemFactory loads an SVG image from the control's resources, and RouteInfo holds the
 * results of one optimized route.
 */
using BingMapsRESTToolkit;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Svg;
using DevExpress.Xpo;
using DevExpress.XtraMap;
using DevExpress.XtraReports.UI;
using Alvilia.Komunikace.core.GoogleApi;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public partial class ObjednavkyOnMap : DevExpress.XtraEditors.XtraUserControl, Torravio.Win.IAXCustomGrid
    {
        /// <summary>
        /// Pairs a display name with a RouteOptimizationType value.
        /// </summary>
        class TypOptimalizace
        {
            public string Name { get; set; }
            public RouteOptimizationType Type { get; set; }
        }        
        private async Task TrasyInit()
        {
            using (Session sess = Torravio.Framework.SupervisorCore.GetSession())
            {
                // A Longitude of exactly 0 is the test for an address with no coordinates yet, so
                // an address that was stored with coordinates is skipped.
                var qq = sess.Query<Alvilia.Aplikace.ObjednavkaDosla>()
                    .Where(x => x.SystemovyStav != Alvilia.Aplikace.SystemoveStavyObjednavkyEnum.Vybaveno
                    && x.SystemovyStav != Alvilia.Aplikace.SystemoveStavyObjednavkyEnum.Vyřízeno
                    && x.ProvozovnaAdresa.Longitude == 0
                    && x.ProvozovnaAdresa.Ulice != null)
                    .Select(x => new
                    {
                        Oid = x.ProvozovnaAdresa.Oid,
                        Ulice = x.ProvozovnaAdresa.Ulice,
                        PSC = x.ProvozovnaAdresa.PSC,
                        Obec = x.ProvozovnaAdresa.Obec,
                        HS_Obj = x.HS_Obj,
                        ZemeKod= x.ProvozovnaAdresa.Zeme.Kod,

                    });
              
                // The query is deferred, so it runs against the database only when this loop
                // enumerates it.
                foreach (var item in qq)
                {
                    try
                    {
                        // Entities in the stored street or town are decoded before the lookup,
                        // e.g. "&amp;" becomes "&".
                        string adresa = HttpUtility.HtmlDecode($"{item.Ulice}, {item.Obec}");
                        string adresa_final = adresa;
                        // The first lookup includes the postcode, with "CZ" and the address's own
                        // country code passed alongside.
                        GeocodeResult radekAdresa = GoogleGeocodingApi.Geocode(adresa: adresa_final, out var _, "CZ", item.ZemeKod, PSC: item.PSC);
                        if (radekAdresa == null)
                            radekAdresa = GoogleGeocodingApi.Geocode(adresa: adresa_final, out var _, "CZ", item.ZemeKod, PSC: string.Empty);
                        if (radekAdresa != null)
                        {
                            // The update goes through raw SQL rather than the persistent objects,
                            // and the parameter names pair with the values by position.
                            sess.ExecuteScalar("update postovniadresa set Latitude = @latitude, Longitude = @longitude where oid = @oid",
                                new[] { "@latitude", "@longitude", "@oid" },
                                new object[] { radekAdresa.Geometry.Location.Lat, radekAdresa.Geometry.Location.Lng, item.Oid });
                        }
                        else
                        {
                            // This empty exception only routes the no-result case into the catch
                            // below, which adds the order number.
                            throw new Exception();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Lookup errors and empty results both end here, keeping the cause as the
                        // inner exception, so the loop stops and later addresses are not geocoded.
                        throw new Exception($"Došlo k chybě při hledání GPS souřadnic. Zkontrolujte adresu dodání. (Číslo objednávky: {item.HS_Obj})", ex);
                    }

                }

            }

        }
    }
    class CustomClusterItemFactory : IClusterItemFactory
    {
        public MapItem CreateClusterItem(IList<MapItem> objects)
        {
            MapDot dot = new MapDot();
            // Stores the items that make up the cluster
            dot.ClusteredItems = objects;
           
            var objednavky = objects.OfType<ObjednavkaNaMape>().ToArray();
            // Only ObjednavkaNaMape items are counted, so a cluster holding three orders and one
            // other item is titled "(3)".
            var binTitle = $"({objednavky.Count()})";
            dot.TitleOptions.Pattern = binTitle;
            dot.Fill = Color.Violet;
            dot.CanMove = true;
            dot.EnableSelection = DefaultBoolean.False;
            dot.CanResize = true;
            return dot;
        }
        /// <summary>
        /// Left empty, so a cluster keeps exactly what CreateClusterItem set.
        /// </summary>
        public void CustomizeCluster(MapItem cluster)
        {
        }
    }

    public class ItemFactory : DefaultMapItemFactory
    {
        readonly DevExpress.Utils.Svg.SvgImage image;
        public ItemFactory()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjednavkyOnMap));
            // The image is read from the ObjednavkyOnMap resource set under a button's key, and a
            // resource of another type would fail this cast.
            image = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("simpleButton3.ImageOptions.SvgImage");
        }
    }

    /// <summary>
    /// Holds one computed route: the orders in visiting order, the route and its layer, totals, and
    /// optional start and end times.
    /// </summary>
    class RouteInfo
    {
        public List<ObjednavkaNaMape> SerazeneObjednavky { get; set; }
        public OptimizeRoute Route { get; set; }
        public VectorItemsLayer ItemsLayer { get; set; }
        public double TotalDistance { get; set; }
        public TimeSpan TotalDuration { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
    }
}
