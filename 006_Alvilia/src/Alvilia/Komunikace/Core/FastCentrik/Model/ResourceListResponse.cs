namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Resource items as the list call returns it.
    /// </summary>
    public class ResourceListResponse
    {
    }
}
