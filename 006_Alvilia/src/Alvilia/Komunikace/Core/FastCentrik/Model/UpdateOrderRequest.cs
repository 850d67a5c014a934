namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// Body of the UpdateOrder request.
    /// </summary>
    public class UpdateOrderRequest
    {
    }
}
