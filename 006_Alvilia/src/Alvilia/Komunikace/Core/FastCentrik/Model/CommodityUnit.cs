namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityUnit as the API sends and takes it.
    /// </summary>
    public class CommodityUnit
    {
    }
}
