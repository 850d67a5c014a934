namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Customer.
    /// </summary>
    public class OkResponseOfCustomer
    {
    }
}
