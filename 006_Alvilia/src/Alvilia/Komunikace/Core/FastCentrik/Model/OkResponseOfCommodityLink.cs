namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityLink.
    /// </summary>
    public class OkResponseOfCommodityLink
    {
    }
}
