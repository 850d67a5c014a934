namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityWarranties of a commodity as the API returns them.
    /// </summary>
    public class CommodityWarrantiesResponse
    {
    }
}
