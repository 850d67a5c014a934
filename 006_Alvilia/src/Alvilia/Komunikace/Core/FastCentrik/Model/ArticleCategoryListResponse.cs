namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of ArticleCategory items as the list call returns it.
    /// </summary>
    public class ArticleCategoryListResponse
    {
    }
}
