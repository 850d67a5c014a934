namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Pricing.
    /// </summary>
    public class OkResponseOfPricing
    {
    }
}
