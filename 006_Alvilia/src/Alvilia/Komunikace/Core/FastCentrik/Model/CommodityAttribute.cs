namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityAttribute as the API sends and takes it.
    /// </summary>
    public class CommodityAttribute
    {
    }
}
