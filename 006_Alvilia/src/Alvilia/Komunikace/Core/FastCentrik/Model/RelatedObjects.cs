namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik RelatedObjects as the API sends and takes it.
    /// </summary>
    public class RelatedObjects
    {
    }
}
