namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CategoryOfArticle.
    /// </summary>
    public class OkResponseOfCategoryOfArticle
    {
    }
}
