namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityCharge.
    /// </summary>
    public class OkResponseOfCommodityCharge
    {
    }
}
