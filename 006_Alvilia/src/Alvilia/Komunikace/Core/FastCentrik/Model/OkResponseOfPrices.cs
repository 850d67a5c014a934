namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Prices.
    /// </summary>
    public class OkResponseOfPrices
    {
    }
}
