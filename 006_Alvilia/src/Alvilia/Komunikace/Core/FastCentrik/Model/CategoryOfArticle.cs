namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CategoryOfArticle as the API sends and takes it.
    /// </summary>
    public class CategoryOfArticle
    {
    }
}
