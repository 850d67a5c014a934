namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityUnit.
    /// </summary>
    public class OkResponseOfCommodityUnit
    {
    }
}
