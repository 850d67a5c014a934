namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityGift as the API sends and takes it.
    /// </summary>
    public class CommodityGift
    {
    }
}
