namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Charge.
    /// </summary>
    public class OkResponseOfCharge
    {
    }
}
