namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying ArticleCategory.
    /// </summary>
    public class OkResponseOfArticleCategory
    {
    }
}
