namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityResources of a commodity as the API returns them.
    /// </summary>
    public class CommodityResourcesResponse
    {
    }
}
