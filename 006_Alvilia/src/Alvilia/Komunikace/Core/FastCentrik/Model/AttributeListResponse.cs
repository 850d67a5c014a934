namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Attribute items as the list call returns it.
    /// </summary>
    public class AttributeListResponse
    {
    }
}
