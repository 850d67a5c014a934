namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityAttributes of a commodity as the API returns them.
    /// </summary>
    public class CommodityAttributesResponse
    {
    }
}
