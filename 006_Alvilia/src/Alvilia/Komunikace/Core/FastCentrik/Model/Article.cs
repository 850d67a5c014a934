namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik Article as the API sends and takes it.
    /// </summary>
    public class Article
    {
    }
}
