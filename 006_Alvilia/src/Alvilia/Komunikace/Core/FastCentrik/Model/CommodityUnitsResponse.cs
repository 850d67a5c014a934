namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityUnits of a commodity as the API returns them.
    /// </summary>
    public class CommodityUnitsResponse
    {
    }
}
