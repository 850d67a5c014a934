namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityStockAvailability of a commodity as the API returns them.
    /// </summary>
    public class CommodityStockAvailabilityResponse
    {
    }
}
