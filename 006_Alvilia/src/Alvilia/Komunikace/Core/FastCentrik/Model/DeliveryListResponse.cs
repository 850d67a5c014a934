namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Delivery items as the list call returns it.
    /// </summary>
    public class DeliveryListResponse
    {
    }
}
