namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Pricelist items as the list call returns it.
    /// </summary>
    public class PricelistListResponse
    {
    }
}
