namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityRelated of a commodity as the API returns them.
    /// </summary>
    public class CommodityRelatedResponse
    {
    }
}
