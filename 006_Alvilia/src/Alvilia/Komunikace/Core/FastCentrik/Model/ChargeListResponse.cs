namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Charge items as the list call returns it.
    /// </summary>
    public class ChargeListResponse
    {
    }
}
