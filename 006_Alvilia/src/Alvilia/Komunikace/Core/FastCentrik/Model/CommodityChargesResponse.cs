namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityCharges of a commodity as the API returns them.
    /// </summary>
    public class CommodityChargesResponse
    {
    }
}
