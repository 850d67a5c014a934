namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying StockAvailabilityInfo.
    /// </summary>
    public class OkResponseOfStockAvailabilityInfo
    {
    }
}
