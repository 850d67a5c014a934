namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Category items as the list call returns it.
    /// </summary>
    public class CategoryListResponse
    {
    }
}
