namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityWarranty as the API sends and takes it.
    /// </summary>
    public class CommodityWarranty
    {
    }
}
