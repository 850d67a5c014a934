namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityUrl.
    /// </summary>
    public class OkResponseOfCommodityUrl
    {
    }
}
