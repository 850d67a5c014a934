namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// Body of the CreateOrder request.
    /// </summary>
    public class CreateOrderRequest
    {
    }
}
