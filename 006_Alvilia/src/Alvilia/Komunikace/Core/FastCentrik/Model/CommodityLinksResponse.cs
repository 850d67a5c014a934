namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityLinks of a commodity as the API returns them.
    /// </summary>
    public class CommodityLinksResponse
    {
    }
}
