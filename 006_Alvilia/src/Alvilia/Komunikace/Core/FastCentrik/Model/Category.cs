namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik Category as the API sends and takes it.
    /// </summary>
    public class Category
    {
    }
}
