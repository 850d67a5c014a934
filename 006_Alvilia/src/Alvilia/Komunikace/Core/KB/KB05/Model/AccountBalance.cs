namespace Alvilia.Komunikace.Core.KB.KB05.Model
{
    /// <summary>
    /// A balance of an account.
    /// </summary>
    public class AccountBalance
    {
    }
}
