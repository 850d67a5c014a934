namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying RelatedObjects.
    /// </summary>
    public class OkResponseOfRelatedObjects
    {
    }
}
