namespace Alvilia.Komunikace.Core.KB.KB05.Model
{
    /// <summary>
    /// Body of a new notification subscription.
    /// </summary>
    public class SubscriptionRequest
    {
    }
}
