namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityPrices of a commodity as the API returns them.
    /// </summary>
    public class CommodityPricesResponse
    {
    }
}
