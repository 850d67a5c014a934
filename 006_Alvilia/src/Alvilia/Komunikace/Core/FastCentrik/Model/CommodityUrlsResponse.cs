namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityUrls of a commodity as the API returns them.
    /// </summary>
    public class CommodityUrlsResponse
    {
    }
}
