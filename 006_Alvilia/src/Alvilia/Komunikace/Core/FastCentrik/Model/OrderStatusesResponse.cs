namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// OrderStatuses of a commodity as the API returns them.
    /// </summary>
    public class OrderStatusesResponse
    {
    }
}
