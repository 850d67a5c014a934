namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Commodity items as the list call returns it.
    /// </summary>
    public class CommodityListResponse
    {
    }
}
