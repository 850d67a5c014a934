namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Article.
    /// </summary>
    public class OkResponseOfArticle
    {
    }
}
