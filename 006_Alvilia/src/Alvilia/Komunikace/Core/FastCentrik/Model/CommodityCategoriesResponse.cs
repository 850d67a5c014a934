namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// CommodityCategories of a commodity as the API returns them.
    /// </summary>
    public class CommodityCategoriesResponse
    {
    }
}
