namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying ResourceList.
    /// </summary>
    public class OkResponseOfResourceList
    {
    }
}
