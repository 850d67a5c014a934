namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityStockAvailability as the API sends and takes it.
    /// </summary>
    public class CommodityStockAvailability
    {
    }
}
