namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityResource.
    /// </summary>
    public class OkResponseOfCommodityResource
    {
    }
}
