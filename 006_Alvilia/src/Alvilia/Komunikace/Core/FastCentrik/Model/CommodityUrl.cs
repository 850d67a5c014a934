namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityUrl as the API sends and takes it.
    /// </summary>
    public class CommodityUrl
    {
    }
}
