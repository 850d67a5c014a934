namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityGift.
    /// </summary>
    public class OkResponseOfCommodityGift
    {
    }
}
