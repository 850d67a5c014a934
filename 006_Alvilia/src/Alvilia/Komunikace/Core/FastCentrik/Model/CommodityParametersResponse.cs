namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityParameters of a commodity as the API returns them.
    /// </summary>
    public class CommodityParametersResponse
    {
    }
}
