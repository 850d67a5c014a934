namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Attribute.
    /// </summary>
    public class OkResponseOfAttribute
    {
    }
}
