namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// Body of the OrderStatus request.
    /// </summary>
    public class OrderStatusRequest
    {
    }
}
