namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityStockAvailability.
    /// </summary>
    public class OkResponseOfCommodityStockAvailability
    {
    }
}
