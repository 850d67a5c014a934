namespace Alvilia.Komunikace.Core.KB.KB05.Model
{
    /// <summary>
    /// A notification subscription of an account.
    /// </summary>
    public class SubscriptionInfo
    {
    }
}
