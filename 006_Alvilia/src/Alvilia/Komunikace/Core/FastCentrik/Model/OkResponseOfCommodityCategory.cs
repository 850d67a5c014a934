namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityCategory.
    /// </summary>
    public class OkResponseOfCommodityCategory
    {
    }
}
