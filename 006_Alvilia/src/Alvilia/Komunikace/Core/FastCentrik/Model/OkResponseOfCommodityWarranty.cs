namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityWarranty.
    /// </summary>
    public class OkResponseOfCommodityWarranty
    {
    }
}
