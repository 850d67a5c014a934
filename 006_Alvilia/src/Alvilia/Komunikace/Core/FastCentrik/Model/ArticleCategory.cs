namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik ArticleCategory as the API sends and takes it.
    /// </summary>
    public class ArticleCategory
    {
    }
}
