namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Category.
    /// </summary>
    public class OkResponseOfCategory
    {
    }
}
