namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of OrderStatusOption items as the list call returns it.
    /// </summary>
    public class OrderStatusOptionListResponse
    {
    }
}
