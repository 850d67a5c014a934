/*
 * Map data provider holding a Google tile URL template with x, y and z placeholders.
 */
using DevExpress.XtraMap;

namespace Alvilia.Win
{
    public class GoogleTileProvider : MapDataProviderBase
    {
        private const string UrlTemplate = "https://mt.google.com/vt/lyrs=m&x={x}&y={y}&z={z}&key=YOUR_GOOGLE_MAPS_API_KEY";
    }
}
