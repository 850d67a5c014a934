namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Payment items as the list call returns it.
    /// </summary>
    public class PaymentListResponse
    {
    }
}
