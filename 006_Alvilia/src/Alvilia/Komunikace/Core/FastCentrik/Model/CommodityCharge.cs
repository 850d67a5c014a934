namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityCharge as the API sends and takes it.
    /// </summary>
    public class CommodityCharge
    {
    }
}
