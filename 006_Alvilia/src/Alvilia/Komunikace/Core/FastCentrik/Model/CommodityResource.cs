namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityResource as the API sends and takes it.
    /// </summary>
    public class CommodityResource
    {
    }
}
