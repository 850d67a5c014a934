namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityParameter.
    /// </summary>
    public class OkResponseOfCommodityParameter
    {
    }
}
