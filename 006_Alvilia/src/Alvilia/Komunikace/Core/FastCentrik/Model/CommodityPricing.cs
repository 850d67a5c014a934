namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityPricing as the API sends and takes it.
    /// </summary>
    public class CommodityPricing
    {
    }
}
