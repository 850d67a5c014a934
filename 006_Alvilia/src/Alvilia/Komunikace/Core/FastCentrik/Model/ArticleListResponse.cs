namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Article items as the list call returns it.
    /// </summary>
    public class ArticleListResponse
    {
    }
}
