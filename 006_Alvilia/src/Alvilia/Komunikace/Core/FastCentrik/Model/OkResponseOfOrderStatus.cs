namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying OrderStatus.
    /// </summary>
    public class OkResponseOfOrderStatus
    {
    }
}
