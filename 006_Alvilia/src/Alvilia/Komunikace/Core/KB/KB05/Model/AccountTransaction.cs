namespace Alvilia.Komunikace.Core.KB.KB05.Model
{
    /// <summary>
    /// One transaction of an account's history.
    /// </summary>
    public class AccountTransaction
    {
    }
}
