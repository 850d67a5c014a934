namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityGifts of a commodity as the API returns them.
    /// </summary>
    public class CommodityGiftsResponse
    {
    }
}
