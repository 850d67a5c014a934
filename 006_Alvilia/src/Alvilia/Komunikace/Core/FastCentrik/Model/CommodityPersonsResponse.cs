namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityPersons of a commodity as the API returns them.
    /// </summary>
    public class CommodityPersonsResponse
    {
    }
}
