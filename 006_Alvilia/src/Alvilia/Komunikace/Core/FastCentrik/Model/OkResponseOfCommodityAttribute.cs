namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityAttribute.
    /// </summary>
    public class OkResponseOfCommodityAttribute
    {
    }
}
